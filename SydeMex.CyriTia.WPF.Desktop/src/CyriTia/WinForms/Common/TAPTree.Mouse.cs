using System.Windows.Forms;

namespace SydeMex.CyriTia.WinForms.Common
{
  internal partial class TAPTree
  {
    /// <summary>A press starts a possible drag: it keeps the point and the node under it.</summary>
    private void Tree_MouseDown(object sender, MouseEventArgs e)
    {
      _StartMouse = e.Location;
      _NodeUnderMouse = _Tree.GetNodeAt(e.Location) as TTreeCubeViewNode;
    }
  }
}
