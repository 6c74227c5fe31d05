using System.Windows.Forms;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.WinForms.Common
{
  internal partial class TTreeCubeView
  {
    /// <summary>
    /// Binds the tree to a grid and fills it from the grid's measures and dimensions; null unbinds
    /// and empties the tree. Only methods that run with a grid name the WPF grid type in their
    /// body or signature, so a tree that never gets one (the cube editor) runs on Mono.
    /// </summary>
    public void Init(TOLAPGridGeneric AGrid)
    {
      ReleaseGrid();
      _OLAPGrid = AGrid;
      if (AGrid == null) { Nodes.Clear(); return; }
      AttachGrid();
    }

    void ReleaseGrid()
    {
      if (_OLAPGrid != null) { DetachGrid(); }
      _OLAPGrid = null;
      _DrawData = null;
    }

    void AttachGrid()
    {
      Grid.OnGridEvent += Grid_OnGridEvent;
      _Cube = Grid.Cube;
      ReFillTree();
    }

    void DetachGrid()
    {
      Grid.OnGridEvent -= Grid_OnGridEvent;
    }

    /// <summary>Picks the node images from the origin of the hierarchy's cube hierarchy.</summary>
    internal void SetImagesForDimentionNode(THierarchy AHierarchy, TreeNode ANode)
    {
      TOLAPControlGeneral_TImages image;
      TCubeHierarchy ch = AHierarchy.CubeHierarchy;
      switch (ch.Origin)
      {
        case THierarchyOrigin.hoUserDefined: image = TOLAPControlGeneral_TImages.hoUserDefined; break;
        case THierarchyOrigin.hoParentChild: image = TOLAPControlGeneral_TImages.hoParentChild; break;
        case THierarchyOrigin.hoEmpty: image = TOLAPControlGeneral_TImages.hoEmpty; break;
        default:
          image = ch.CalculatedByRows ? TOLAPControlGeneral_TImages.CalcHierarchy : TOLAPControlGeneral_TImages.hoAttribute;
          break;
      }
      ANode.ImageIndex = (int)image;
      ANode.SelectedImageIndex = (int)image;
      ANode.Tag = AHierarchy;
    }
  }
}
