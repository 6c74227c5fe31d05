/*
 * A cube-editor tree built on the base cube tree. It installs its own sorter, paints only the
 * selected node itself and adds lookups that return editor items by text or by Tag reference. The
 * sorter reads Text, ImageIndex and SortOrder from each node as a TCubeEditorTreeItem.
 */
#region Using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SydeMex.CyriTia;
using SydeMex.CyriTia.WinForms.Common;
using SydeMex.CyriTia.WinForms;
using TTreeCubeView = SydeMex.CyriTia.WinForms.Common.TTreeCubeView;
#endregion Using

namespace SydeMex.WinForms.Desktop {
    internal class TCubeEditorTree : TTreeCubeView
    {
    public TCubeEditorTree():base()
    {
      TreeViewNodeSorter = new NodeSorterCubeEditor();
      // OwnerDrawText makes the DrawNode handler run for every node's text, replacing the
      // OwnerDrawAll mode set by the base constructor.
      DrawMode = TreeViewDrawMode.OwnerDrawText;
      DrawNode += new DrawTreeNodeEventHandler(TCubeEditorTree_DrawNode);
    }
    #region Paint node

    void TCubeEditorTree_DrawNode(object sender, DrawTreeNodeEventArgs e)
    {
      e.DrawDefault = true;
      // Only the selected node is custom painted: its bounds are filled with the highlight colour
      // and the text is drawn in the window colour. Every other node keeps default drawing.
      if (e.Node == SelectedNode)
      {
        e.DrawDefault = false;
        Color fcolor = SystemColors.Highlight;
        Color scolor = SystemColors.Window;

        SolidBrush b = new SolidBrush(fcolor);

        e.Graphics.FillRectangle(b, e.Bounds);
        b.Dispose();

        b = new SolidBrush(scolor);
        e.Graphics.DrawString(e.Node.Text, Font, b, e.Bounds.Location );
        b.Dispose();
      }

    }
    #endregion Paint node

#region Find

    internal TCubeEditorTreeItem FindItemByName(TreeNodeCollection RootNodes, string AStr, bool SearchAllChild)
    {
      // A matched node that is not a TCubeEditorTreeItem yields null.
      return FindItemInternal(RootNodes, AStr, SearchAllChild) as TCubeEditorTreeItem;
    }


        /// <summary>
        /// Depth-first search that matches Tag by reference identity, not Equals. It returns the
        /// first pre-order match, or null.
        /// </summary>
        internal TCubeEditorTreeItem FindByTag(TreeNodeCollection nodes, object AData)
        {
            TCubeEditorTreeItem Result=null;
            foreach (TreeNode node in nodes)
            {
                if ( object.ReferenceEquals(node.Tag,AData) ) { return (TCubeEditorTreeItem)node; }
                var temp  = FindByTag(node.Nodes, AData) ;
                if (temp!=null) { return temp; }
            }
            return Result;
        }
#endregion Find
#region internal

    internal class NodeSorterCubeEditor : IComparer
    {
      public virtual int Compare (Object x, Object y)
      {
        int result = 0;
        TCubeEditorTreeItem txt = x as TCubeEditorTreeItem;
        TCubeEditorTreeItem txt1 = y as TCubeEditorTreeItem;
        result = String.Compare(txt.Text,txt1.Text);
        // If both SortOrder values are above -1, those values decide the order. Otherwise, for two
        // different images with texts comparing as -1, the result is 9 when this item has the
        // higher ImageIndex, so image grouping outweighs text.
        if((txt.ImageIndex == txt1.ImageIndex)  && (txt.SortOrder == -1)&& (txt1.SortOrder ==-1))
        {
          return result;
        }
        if(txt.ImageIndex != txt1.ImageIndex){
          if(txt.ImageIndex > txt1.ImageIndex){ result += 10; } else { result -= 10; }
        }
        if((txt.SortOrder >-1) && (txt1.SortOrder>-1))
        {
          return txt.SortOrder - txt1.SortOrder;

        }
        return result;
      }

    }

  #endregion internal
  }
}
