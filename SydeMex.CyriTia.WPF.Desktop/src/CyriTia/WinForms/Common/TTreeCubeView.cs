#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SydeMex.CyriTia;

using System.Drawing;
using System.Reflection;
using SydeMex.CyriTia.WPF.Export;
using TMeasures = SydeMex.CyriTia.WPF.TMeasures;
using TDimensions = SydeMex.CyriTia.WPF.TDimensions;
using TDimension = SydeMex.CyriTia.WPF.TDimension;
using THierarchy = SydeMex.CyriTia.WPF.THierarchy;
using TMeasure = SydeMex.CyriTia.WPF.TMeasure;
using TOLAPGridGeneric = SydeMex.CyriTia.WPF.TOLAPGridGeneric;
using TGridEventType = SydeMex.CyriTia.WPF.Common.TGridEventType;
using TGridEventArgs = SydeMex.CyriTia.WPF.TGridEventArgs;
using RadarUtils = SydeMex.CyriTia.WPF.Common.RadarUtils;

#endregion Using

namespace SydeMex.CyriTia.WinForms.Common {

internal partial class TTreeCubeView : TreeView
{
    private bool _CancelExpandDoubleClick=false;


    public bool CancelExpandDoubleClick
    {
      get{ return _CancelExpandDoubleClick;}
      set{ _CancelExpandDoubleClick=value;}
    }


    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      base.OnBeforeExpand (e);
      if(_CancelExpandDoubleClick ) {
        Rectangle r = e.Node.Bounds;
        r = RectangleToScreen(r);
        if( r.Contains(Control.MousePosition)){
          e.Cancel = true;
        }
      }
    }

    protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
    {
      base.OnBeforeCollapse (e);
      if(_CancelExpandDoubleClick) {
        Rectangle r = e.Node.Bounds;
        r = RectangleToScreen(r);
        if( r.Contains(Control.MousePosition)){
          e.Cancel = true;
        }
      }
    }


    private bool _WithoutContextMenu = false;
    public bool WithoutContextMenu
    {
      get {return _WithoutContextMenu;}
      set {_WithoutContextMenu = value;}
    }

    public bool KPIFill
    {
      get { return _KPIFill; }
      set { _KPIFill = value; }
    }

    internal virtual int CompareTree(object x, object y)
    {
      int result = 0;
      TreeNode txt = x as TreeNode;
      TreeNode txt1 = y as TreeNode;
      result = String.Compare(txt.Text,txt1.Text);
      if(txt.ImageIndex == txt1.ImageIndex){ return result; }
      if(txt.ImageIndex != txt1.ImageIndex){
        if(txt.ImageIndex > txt1.ImageIndex){ result += 10; } else { result -= 10; }
      }
      return result;
    }

#region ToolTip (pivot)

    public bool ToolTipEnabled
    {
      get { return _ToolTip != null; }
      set
      {
        if (value) {
          _ToolTip = new ToolTip();
        } else {
          _ToolTip = null;
        }
      }
    }

#endregion ToolTip (pivot)
#region Fields
    private ToolTip _ToolTip;
    private object _OLAPGrid;
    public SydeMex.CyriTia.WPF.TCyriTia _Cube;
    private bool _Already = false;
private bool _KPIFill = false;
#endregion Fields

#region Properties (Already)

    public void ReFillTree()
    {
      FillTree(String.Empty);
    }

    internal void ReFillTree(string AFilter)
    {
      FillTree(AFilter);
    }

    protected TreeNode _FilteredNode = null;
    protected int _CountFilteredNode = 0;

    protected void RemoveByFilter(TreeNodeCollection ANodes, string AFilter)
    {
      if (String.IsNullOrEmpty(AFilter)) { return; }
      var filter = AFilter.ToUpperInvariant();
      var lst  = new List<TreeNode>();
      foreach (TreeNode curNode in ANodes)
      {
        string s  = String.IsNullOrEmpty(curNode.Text)?string.Empty:curNode.Text;
        s = s.ToUpperInvariant();

        RemoveByFilter(curNode.Nodes,filter);

        if( !String.IsNullOrEmpty(s) && s.Contains(filter))
        {
          if( _FilteredNode == null){
            _FilteredNode = curNode;
          }
          _CountFilteredNode++;
        }else if(curNode.Nodes.Count == 0){
          lst.Add(curNode);
        }
      }
      foreach (TreeNode curNode in lst)
      {
        ANodes.Remove(curNode);
      }
    }



    public bool Already
    {
      get { return _Already; }
      set
      {
        _Already = value;
      }
    }






    /// <summary>Reference to the TOLAPGrid object. </summary>
    public TOLAPGridGeneric Grid
    {
      get { return (TOLAPGridGeneric)_OLAPGrid;}
      set{ Init(value);}
    }

    internal TDimensions Dimensions
    {
      get { return Grid.Dimensions; }
    }

    internal TMeasures Measures
    {
      get { return Grid.Measures; }
    }




#endregion Properties (Already)
#region Methods (Already)

    /// <summary>Fill the treeview</summary>
    private void FillTree()
    {
      FillTree(String.Empty);
    }

    private bool ContainFilter(string AData, string AFilter)
    {
      if (string.IsNullOrEmpty(AFilter)) { return false; }
      if (string.IsNullOrEmpty(AFilter)) { return false; }
      if (AData.Contains(AFilter)) { return true; }
      return false;
    }




    internal virtual TTreeCubeViewNode GetHierarchyNode(THierarchy AHierarchy)
    {
      var node = new TTreeCubeViewNode(AHierarchy.DisplayName);
      node.ToolTipText = AHierarchy.Description;
      SetImagesForDimentionNode(AHierarchy, node);
      return node;
    }

    /// <summary>Fill the treeview</summary>
    protected virtual void FillTree(string  AFilter)
    {
      if(Grid == null || Grid.Cube == null || !Grid.Cube.Active){ Nodes.Clear();   return; }

      int i, j;
      TMeasure CurrentMeasure;
      TDimension CurrentDimension;
      THierarchy CurrentHierarchy, StoredHierarchy=null;

      TTreeCubeViewNode NodeHierarchy;
      TTreeCubeViewNode ParentNode, MeasureNode, CurrentNode, TmpNode;
      CurrentNode = null;

      BeginUpdate();

      this.BeginUpdate();

      System.Windows.Forms.TreeViewDrawMode savedDrawMode = this.DrawMode ;
      this.DrawMode = System.Windows.Forms.TreeViewDrawMode.Normal;

      List<string>  expandedString =new List<string>();
      SaveExpandedNode(this.Nodes, expandedString);

      this.Nodes.Clear();

      CurrentNode = new TTreeCubeViewNode(RadarUtils.GetResStr("rsMeasures"),
                                     TOLAPControlGeneral_TImages.MeasuresRoot );

      this.Nodes.Add(CurrentNode);
      TreeNode kpiRoot = null;
      for (i = 0; i < Measures.Count; i++)
      {
        CurrentMeasure = Measures[i];

        if( CurrentMeasure.VisibleInTree)
        {
          if(CurrentMeasure.IsKPI && KPIFill ) {
            if ( kpiRoot == null ) {
              kpiRoot = new TTreeCubeViewNode(RadarUtils.GetResStr("rsKPIs"),
                                          TOLAPControlGeneral_TImages.picKPI);
              kpiRoot.Tag = "KPI";
              this.Nodes.Add(kpiRoot);
            }
            TTreeCubeViewNode MNode0 = new TTreeCubeViewNode( CurrentMeasure.DisplayName,
              TOLAPControlGeneral_TImages.picKPI);
            MNode0.Tag = CurrentMeasure;
            kpiRoot.Nodes.Add(MNode0);
          }else
            if( CurrentMeasure.DisplayFolder.Length == 0 )
          {
            TTreeCubeViewNode MNode = new TTreeCubeViewNode( CurrentMeasure.DisplayName,
                                                        TOLAPControlGeneral_TImages.MeasureFile);
            MNode.Tag = CurrentMeasure;
            CurrentNode.Nodes.Add(MNode);
          }
          else
          {
            string[] folderPaths = CurrentMeasure.DisplayFolder.Split(new char[]{';'});
            foreach (var folderPath in folderPaths)
            {
              var folderNames = folderPath.Split(new char[]{'\\'});
              TTreeCubeViewNode pnode = CurrentNode;
              TTreeCubeViewNode resnode = pnode;
              foreach (var folderName in folderNames)
              {
                resnode = (TTreeCubeViewNode)this.FindItemByName(pnode.Nodes, folderName, false);
                if (resnode == null)
                {
                  resnode = new TTreeCubeViewNode(folderName, TOLAPControlGeneral_TImages.Folder,
                                                         TOLAPControlGeneral_TImages.FolderOpened);
                  pnode.Nodes.Add(resnode);
                }
                pnode = resnode;
              }
              TTreeCubeViewNode MNode = new TTreeCubeViewNode( CurrentMeasure.DisplayName,
                                                          TOLAPControlGeneral_TImages.MeasureFile);
              MNode.Tag = CurrentMeasure;
              pnode.Nodes.Add(MNode);
            }
          }
        }
      }
      for (i = 0; i < Dimensions.Count; i++)
      {
        CurrentDimension = Dimensions[i];
        if(CurrentDimension.Visible)
        {
          TmpNode = new TTreeCubeViewNode(CurrentDimension.DisplayName,
                                     TOLAPControlGeneral_TImages.FolderDimen);
          TmpNode.Tag = CurrentDimension;
          this.Nodes.Add(TmpNode);
          CurrentHierarchy = null;
          StoredHierarchy = null;
          for (j = 0; j < CurrentDimension.Hierarchies.Count; j++)
          {
            CurrentHierarchy = CurrentDimension.Hierarchies[j];
            if(CurrentHierarchy.Visible)
            {
              StoredHierarchy = CurrentHierarchy;
              if(String.IsNullOrEmpty(CurrentHierarchy.CubeHierarchy.DisplayFolder))
              {
                NodeHierarchy = GetHierarchyNode(CurrentHierarchy);
                TmpNode.Nodes.Add(NodeHierarchy);
              }else
              {
                if(TmpNode == null){
                  ParentNode = (TTreeCubeViewNode)this.FindItemByName(this.Nodes, CurrentHierarchy.CubeHierarchy.DisplayFolder, false);
                } else {
                  ParentNode = (TTreeCubeViewNode)this.FindItemByName(TmpNode.Nodes, CurrentHierarchy.CubeHierarchy.DisplayFolder, false);
                }
                if(ParentNode == null)
                {
                  ParentNode = new TTreeCubeViewNode(CurrentHierarchy.CubeHierarchy.DisplayFolder, TOLAPControlGeneral_TImages.Folder,
                                                                     TOLAPControlGeneral_TImages.FolderOpened);
                  TmpNode.Nodes.Add(ParentNode);
                }
                NodeHierarchy = GetHierarchyNode(CurrentHierarchy);
                ParentNode.Nodes.Add(NodeHierarchy);
              }
            }
          }
          if(TmpNode.Nodes.Count == 1 && TmpNode.Nodes[0].Nodes.Count <= 1)
          {
            if(StoredHierarchy != null) { CurrentHierarchy = StoredHierarchy; }
            TmpNode.Nodes.Clear();
            TmpNode.Text = CurrentHierarchy.DisplayName;
            SetImagesForDimentionNode(CurrentHierarchy, TmpNode);
          }
        }
      }

      LoadExpandedNode(this.Nodes, expandedString);

      _CountFilteredNode = 0;
      _FilteredNode = null;
      RemoveByFilter(this.Nodes, AFilter);

      this.Sort();

      if(_CountFilteredNode == 1 && _FilteredNode != null)
      {
        this.SelectedNode = _FilteredNode;
        for (var node = _FilteredNode; node != null; node = node.Parent)
        {
          if(!node.IsExpanded){node.Expand();}
        }
      }
      this.EndUpdate();
      EndUpdate();
      this.DrawMode = savedDrawMode;
    }

    protected void LoadExpandedNode(TreeNodeCollection ANodes, List<string> AExpandedList)
    {
      foreach (TreeNode curNode in ANodes)
      {
        if(AExpandedList.Contains(curNode.Text)){ curNode.Expand(); }
        LoadExpandedNode(curNode.Nodes, AExpandedList);
      }
    }

    protected void SaveExpandedNode(TreeNodeCollection ANodes, List<string> AExpandedList)
    {
      foreach (TreeNode curNode in ANodes)
      {
        if(curNode.IsExpanded  && !AExpandedList.Contains(curNode.Text)){ AExpandedList.Add(curNode.Text); }
        SaveExpandedNode(curNode.Nodes,AExpandedList);
      }
    }

    public TTreeCubeView()
    {
      this.SetStyle(ControlStyles.UserMouse ,true);
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      this.SetStyle(ControlStyles.Opaque, true);

      TreeViewNodeSorter = new TTreeCubeView.NodeSorter(this);
      this.ResizeRedraw = true;

      ToolTipEnabled=true;
      _KPIFill = true;
      HideSelection = true;

#if ! SILVERLIGHT
      DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
#endif
      this.Disposed+=new EventHandler(TTreeCubeView_Disposed);
      this.BackColorChanged+=new EventHandler(TTreeCubeView_BackColorChanged);
    }


    void  TTreeCubeView_BackColorChanged(object sender, EventArgs e)
    {
    }
    void TTreeCubeView_Disposed(object sender, EventArgs e)
    {
      ReleaseGrid();
      _Cube=null;
    }

    protected override void OnDrawNode(DrawTreeNodeEventArgs e)
    {
      if(_OLAPGrid == null){
        e.DrawDefault = true;
        base.OnDrawNode(e);
        return;
      }

      e.DrawDefault = true;
      if(e.DrawDefault)
      {
        base.OnDrawNode(e);
        return;
      }

    }


#endregion Methods (Already)

#region Constructor

/// <summary> Create the new instance of TTreeCubeView </summary>
public TTreeCubeView (TOLAPGridGeneric AGrid):this()
{
  Init(AGrid);
  _KPIFill = true;
}
#endregion Constructor

#region Methods

    void Grid_OnGridEvent(object Sender, TGridEventArgs e)
    {
      switch (e.EventType)
      {
        case TGridEventType.etCubeStateChanged:
            ReFillTree();
          break;
        case TGridEventType.etRefreshDone:
          ReFillTree();
          break;
      }
    }



    internal TreeNode CurrentNode
    {
      get{
        return _CurrentNode[0];
      }
      set {


        if(_CurrentNode[0] != value && value != null ) {
          string ss = GetDescription(value.Tag);
          if(!string.IsNullOrEmpty(ss ) && _ToolTip != null){
            _ToolTip.RemoveAll();
            _ToolTip.SetToolTip(this, ss);
          }
        }


       _CurrentNode[1] = _CurrentNode[0];
        _CurrentNode[0] =  value;
        SelectedNode = value;
      }
    }
    private TreeNode[] _CurrentNode = new TreeNode[2];
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      CurrentNode = GetNodeAt(e.Location);
      base.OnMouseDown(e);
    }
    protected override void OnDragOver(DragEventArgs drgevent)
    {
      TAPTree ap = Parent as TAPTree;
      if(Parent != null && Parent.Parent != null) { ap = Parent.Parent as TAPTree; }
      if(ap != null) { ap.DoDragOver(drgevent); return;}

      base.OnDragOver(drgevent);
    }

    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      TAPTree ap = Parent as TAPTree;
      if(Parent != null && Parent.Parent != null) { ap = Parent.Parent as TAPTree; }
      if(ap != null) { ap.DoDragDrop(drgevent); return;}
      base.OnDragDrop(drgevent);
    }

    internal void DoDragOver(DragEventArgs drgevent)
    {
      base.OnDragOver(drgevent);
    }

    internal void DoDragDrop(DragEventArgs drgevent)
    {
      base.OnDragDrop(drgevent);
    }



    private string GetDescription(object ATag)
    {
      if(ATag == null) { return string.Empty; }
      Type t = ATag.GetType();
      var pi = t.GetProperty("Description");
      if( pi == null) { return string.Empty; }

      var s = pi.GetValue(ATag, null) as string;
      return s;
    }


    internal TreeNode FindItemInternal(TreeNodeCollection Nodes, string AStr, bool SearchAllChild)
    {
      TreeNode Result = null;
      foreach (TreeNode Node in Nodes)
      {
        if (Node.Text == AStr) { return Node; }
        if(SearchAllChild) { Result = FindItemInternal(Node.Nodes,  AStr,SearchAllChild); }
        if(Result != null)   { return Result; }
      }
      return Result;
    }



    internal TreeNode FindItemByName(TreeNodeCollection RootNodes, string AStr, bool SearchAllChild)
    {
      return FindItemInternal(RootNodes, AStr, SearchAllChild);
    }
    internal TreeNode FindItemByNameInParent(string AStr, TreeNode AParent)
    {
      TreeNode[] r;
      if(AParent == null )
      {
        r = Nodes.Find(AStr, false );
      }
      else
      {
        r = AParent.Nodes.Find(AStr, false );
      }
      if(r != null && r.Length > 0) { return r[0]; }
      return null;
    }



#endregion Methods

#region internal

internal class NodeSorter : IComparer
{
    TTreeCubeView cubeView;

    internal NodeSorter(TTreeCubeView ACubeView)
    {
      cubeView = ACubeView;
    }

    public int Compare (Object x, Object y)
    {
      return cubeView.CompareTree(x, y);
    }
   }


#endregion internal
  private TDrawDataAdvanced _DrawData;

  private TDrawDataAdvanced DrawData
  {
    get
    {
      if (_DrawData == null)
      {
        if (_OLAPGrid==null)
        {
          return null;
        }
        _DrawData = new TDrawDataAdvanced(null){TextSTART = RadarUtils.GetResStr("rsCubeTree")  };
      }
      return _DrawData;
    }
  }

  void OLAPPivotAppearanceGeneral_OnChanged(object sender, EventArgs e)
  {
    _DrawData = null;
  }

  protected override void OnPaint(PaintEventArgs e)
  {
    base.OnPaint(e);
  }

  protected override void OnPaintBackground(PaintEventArgs pevent)
  {
    base.OnPaintBackground(pevent);
  }

}

}
