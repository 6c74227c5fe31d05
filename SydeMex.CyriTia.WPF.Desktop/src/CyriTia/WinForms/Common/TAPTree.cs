/*
 * Hosts a searchable tree of cube items inside an advanced panel and lets the user drag the
 * current node out of it to the pivot manager. Init builds the controls: the tree, docked to fill
 * a transparent panel, and a top strip holding a search label, a text box and a clear button. Text
 * typed in the box refills the tree, and the clear button empties it again. Mouse moves on the
 * tree hand the panel itself to Manager.DoDrag, which reads DragAvaliable and Data back through
 * the drag interfaces.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WinForms.Common
{
 internal partial class TAPTree : TAPChildOfAdvancedPanel, IAPDragContainer, IAPDragItem, IAPDrag
  {
    TTreeCubeView _Tree;
    TPanelTransparent searchpanel;
    Label _Label;
    Button _Button;
    TextBox _TextBox;
    internal TreeView Tree
      {
      get { return _Tree; }
      } 


    /// <summary>
    /// Unhooks both mouse handlers, so the tree no longer computes DragAvaliable or calls
    /// Manager.DoDrag.
    /// </summary>
    internal void DisableGridFunction()
      {
      _Tree.MouseMove -= Tree_MouseMove;
      _Tree.MouseDown -= Tree_MouseDown;
      }

    protected override void Init()
		  {
		  base.Init();

      // The tree becomes a child of dragpanel further down, so this Fill dock is set again after
      // reparenting.
      Padding = new System.Windows.Forms.Padding(1, 1, 1, 2);
      _Tree = new TTreeCubeView();
      _Tree.Dock = DockStyle.Fill;
      _Tree.MouseMove += Tree_MouseMove;
      _Tree.MouseDown += Tree_MouseDown;

      TPanelTransparent dragpanel = new TPanelTransparent();
      dragpanel.BackColor = System.Drawing.Color.FromArgb(200, System.Drawing.Color.Magenta);
      dragpanel.Parent = this;
      dragpanel.Dock = DockStyle.Fill;

      _Tree.Parent = dragpanel;
      _Tree.Dock = DockStyle.Fill;

       searchpanel = new TPanelTransparent();
      // Layout is suspended while the three search controls are created and parented, then resumed
      // once at the end.
      searchpanel.SuspendLayout();
      searchpanel.Dock = DockStyle.Top;
      searchpanel.AutoSize = true;
      searchpanel.Layout += new LayoutEventHandler(searchpanel_Layout);


      _Label = new Label();
      _Label.AutoSize = true;
      _Label.Text = RadarUtils.GetResStr("rep_Search");
      _Label.Name = "Label1";

      _Button = new Button();
     
      _Button.AutoSize = true;
      _Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      _Button.Text = RadarUtils.GetResStr("rep_Clear");
      _Button.Click+= new EventHandler(_Button_Click);
      // Starts disabled because the search text starts empty; the TextChanged handler keeps this
      // in step afterwards.
      _Button.Enabled = false;
      _Button.Name = "Button1";
      
      _TextBox = new TextBox();
      _TextBox.TextChanged += new EventHandler(_TextBox_TextChanged);
      _TextBox.Name = "TextBox1";

      

      _TextBox.Text = String.Empty;
      _Button.BringToFront();

      ToolTip tip = new ToolTip();

      tip.SetToolTip(_TextBox, RadarUtils.GetResStr("rep_QuickSearch"));


      _Label.Parent = searchpanel;
      _Button.Parent = searchpanel;
      _TextBox.Parent = searchpanel;
      searchpanel.Parent = this;

      searchpanel.ResumeLayout();
      }

    /// <summary>
    /// Places the label 2 px from the left, the button 2 px from the right, and centres all three
    /// vertically. The text box starts at the label's right edge and takes the rest of the width:
    /// with a panel 300 wide, a button 60, a label 50 and a horizontal margin of 6, it gets 300 -
    /// (60 + 50 + 6) = 184.
    /// </summary>
    void searchpanel_Layout(object sender, LayoutEventArgs e)
      {


      SizeF sizel = TextRenderer.MeasureText(_Label.Text, _Label.Font);

      _Label.Left = 2;
      _Label.Top = (searchpanel.Height - _Label.Height) / 2;



      SizeF sizeb = TextRenderer.MeasureText(_Button.Text, _Button.Font);

      _Button.Left = searchpanel.Width - _Button.Width-2;
      _Button.Top = (searchpanel.Height - _Button.Height) / 2;


      _TextBox.Left = _Label.Right;
      _TextBox.Top = (searchpanel.Height - _TextBox.Height) / 2;

      _TextBox.Width = searchpanel.Width -(_Button.Width+ _Label.Width+ searchpanel.Margin.Horizontal);



	   }

    /// <summary>
    /// Every edit refills the tree with the current text as the search string; the clear button is
    /// usable only while there is text.
    /// </summary>
    void _TextBox_TextChanged(object sender, EventArgs e)
      {
      _Tree.ReFillTree(_TextBox.Text);
      _Button.Enabled = !string.IsNullOrEmpty(_TextBox.Text);
      }


    /// <summary>
    /// Emptying the text raises TextChanged, which also refills the tree with the empty string.
    /// </summary>
    void _Button_Click(object sender, EventArgs e)
      {
      _TextBox.Text = String.Empty;
      _Button.Enabled = !string.IsNullOrEmpty(_TextBox.Text);

      }


    System.Drawing.Point _StartMouse;

    TTreeCubeViewNode _NodeUnderMouse;

    /// <summary>
    /// Dragging counts only with the left button held and the pointer more than 2 px from
    /// _StartMouse. Manager.DoDrag runs while that flag is set, and the flag is cleared right
    /// after, so it is true only during that call. Any move without the left button resets
    /// _StartMouse.
    /// </summary>
    private void Tree_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
      {
      _NodeUnderMouse = _Tree.CurrentNode as TTreeCubeViewNode;
      if (e.Button == System.Windows.Forms.MouseButtons.Left)
        {
        _DragAvaliable = TCommon.Distance(e.Location, _StartMouse) > 2;
        if (_Tree.AllowDrop && Manager != null)
          {
          Manager.DoDrag(this);
          }
        }

      _DragAvaliable = false;
      if (e.Button != System.Windows.Forms.MouseButtons.Left)
        _StartMouse = Point.Empty;
      }

    /// <summary>
    /// After the tree gets the grid, the search strip is detached from the panel, so the search
    /// controls are no longer shown.
    /// </summary>
    public override void Init(TOLAPGridGeneric AGrid)
      {
      base.Init(AGrid);
      _Tree.Init(AGrid);

      OLAPPanelSettings_FilterTreePanelChange(this, EventArgs.Empty);

      }

    void OLAPPanelSettings_FilterTreePanelChange(object sender, EventArgs e)
      {
      searchpanel.Parent = null;
      }


    public override ISettings Settings
      {
      get { return null; }
      }

    #region IAPDrag

    TPivotPanelType IAPDrag.PanelType
        {
        get { return TPivotPanelType.pptTree; }
        }

    bool _DragAvaliable;
    public bool DragAvaliable
      {
      get { return _DragAvaliable; }
      }

    #endregion

    #region IAPDragContainer

    #region IAPDragItem Members

    bool IAPDragItem.DragAvaliable
      {
      get { return DragAvaliable; }
      }
    /// <summary>
    /// The dragged payload is the Tag of the tree's current node, or null when no node is current.
    /// </summary>
    object IAPDragItem.Data
      {
      get { return _Tree.CurrentNode == null ? null : _Tree.CurrentNode.Tag; }
      }

    DragDropEffects IAPDragItem.DoDragDrop(object data, DragDropEffects allowedEffects)
      {
     return  DoDragDrop(data, allowedEffects);
      }

    /// <summary>
    /// These run only the base drag handling, unlike the overrides below, which also forward the
    /// event to the tree.
    /// </summary>
    internal  void DoDragOver(  DragEventArgs drgevent )
    {
        base.OnDragOver(drgevent);
    }

        internal void DoDragDrop( DragEventArgs drgevent )
    {
        base.OnDragDrop(drgevent);
    }

    protected override void OnDragOver(DragEventArgs drgevent)
    {
        base.OnDragOver(drgevent);
        _Tree.DoDragOver(drgevent);
    }

    protected override void OnDragDrop(DragEventArgs drgevent)
    {
        base.OnDragDrop(drgevent);
        _Tree.DoDragDrop(drgevent);
    }

    #endregion

    #region IAPDragContainer Members

    /// <summary>
    /// ALocation is in screen coordinates and is turned into this panel's client coordinates before
    /// the tree lookup. The panel itself is always returned as the drag item.
    /// </summary>
    IAPDragItem IAPDragContainer.GetData(Point ALocation)
      {
      Point p = this.PointToClient(ALocation);
      _NodeUnderMouse = _Tree.GetNodeAt(p) as TTreeCubeViewNode;

      return this;
      }

    IAPContainer IAPDrag.Sender
      {
      get { return this; }
      }
    #endregion

    internal void Clear()
      {
      _Tree.Nodes.Clear();
      }
    #endregion
    }
  
  
  /// <summary>
  /// Panel with a transparent background, double-buffered painting and a full repaint on every
  /// resize.
  /// </summary>
  public class TPanelTransparent : Panel
    {
    public TPanelTransparent()
      {
      SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
      SetStyle(System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
      BackColor = System.Drawing.Color.Transparent;
      }
    }
  }
