/*
 * Tree nodes for the cube editor's tree view: the base class passes the image enums to TreeNode as
 * image and selected-image indices, and the derived item adds a node type and a sort order.
 */
using System;
using System.Windows.Forms;
using SydeMex.CyriTia.WinForms.Common;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Desktop;

#pragma warning disable 1591
namespace SydeMex.CyriTia.WinForms.Common
{
  internal class TTreeCubeViewNode : TreeNode
  {
    public TTreeCubeViewNode(String AName, TOLAPControlGeneral_TImages AImage1)
      : base(AName, (int)AImage1, (int)AImage1) {
    }

    public TTreeCubeViewNode(String AName, TOLAPControlGeneral_TImages AImage1, TOLAPControlGeneral_TImages AImage2)
      : base(AName, (int)AImage1, (int)AImage2) {
    }

    /// <summary>
    /// Both image indices are -1, so this node gets no image of its own.
    /// </summary>
    public TTreeCubeViewNode(String AName)
      : base(AName, -1, -1) {
    }
  }
}

namespace SydeMex.WinForms.Desktop
{
   internal class TCubeEditorTreeItem : TTreeCubeViewNode
  {
    TTreeNodeType _TreeNodeType;
    int _SortOrder;

    public TCubeEditorTreeItem(String AStr, TTreeNodeType ANodeType,
      TOLAPControlGeneral_TImages Image1,
      TOLAPControlGeneral_TImages Image2)
      : base(AStr, Image1, Image2) {
      _TreeNodeType = ANodeType;
      // -1 is the starting sort order for new items until a caller sets SortOrder.
      _SortOrder = -1;
    }

    /// <summary>
    /// TreeNodeType is left at its default value here.
    /// </summary>
    public TCubeEditorTreeItem(String AStr)
      : base(AStr) {
      _SortOrder = -1;
    }

    public TTreeNodeType TreeNodeType
    {
      get { return _TreeNodeType; }
      set { _TreeNodeType = value; }
    }

    public int SortOrder
    {
      get { return _SortOrder; }
      set { _SortOrder = value; }
    }
  }
}
