/*
 * Abstract WPF OLAP grid control built on TCustomOLAPGrid that adds template-part wiring, context
 * menus, drag and drop between pivot panels, an active-filter list, writeback of edited cells and
 * sizing of the side panel rows. OnApplyTemplate looks up the named template parts only while a
 * cube is active and then sets IsTemplateApplied, which ResizeCommonPivotPanels checks before it
 * touches any of them. EndChange reacts to grid events by reinitialising pivot areas or rebuilding
 * ActiveFilters and the filter grid. StartDrag and EndDrag share draggedObject, draggedPopup and
 * the cDragDropHelpers canvas, and EndDrag undoes every handler StartDrag attaches. Subclasses
 * supply the toolbox, menu provider, factory and quick-filter logic.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Xml.Schema;
using System.Xml.Serialization;

using Microsoft.Win32;

using SydeMex.CyriTia.WPF.Common;
using System.Windows.Media.Animation;

using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF
{
	/// <summary>
	/// The class serves to implement functionality.
	/// </summary>
	public abstract class TOLAPGridGeneric : TCustomOLAPGrid 
	{
		public delegate void WritebackHandler(object sender, WritebackArgs e);
		[Description("Handling of the current event allows you to handle the parameters of the writeback command after the cell editing operation accomplished by a user")]
		[Category ( "Behavior" )]
		public event WritebackHandler OnWriteback;

		/// <summary>
		/// Created on first read of OLAPExport and reused after that.
		/// </summary>
		private TOLAPExport _OLAPExport;

		#region Create Components

		/// <summary>
		/// Supplied by the subclass; may be null, in which case SetConnectionEnabled does nothing.
		/// </summary>
		protected abstract IToolboxProvider ToolboxProvider { get; }

		[Browsable(false)]
		public abstract System.Collections.ObjectModel.ReadOnlyCollection<TConvertType> AllowedConvertType { get; }
		internal abstract TInstanceFabrica InstanceFabrica { get; }

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void OnCubeProperyChanged(TCyriTia newValue, TCyriTia oldValue)
		{
			base.OnCubeProperyChanged( newValue,  oldValue );
			// Re-evaluated on every cube change, so the connection command follows the kind of
			// cube now assigned.
			SetConnectionEnabled(ToolboxProvider);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetConnectionEnabled(IToolboxProvider toolbox)
		{
			// With no toolbox or no cube the toolbox is left as it is, neither enabled nor
			// disabled.
			if (toolbox == null || Cube == null) return;
			if (Cube is IMSASConnectionInfoProvider)
			{
				var connProvider = Cube as IMSASConnectionInfoProvider;
				// The callback shows the connection dialog. If the user confirms it, the cube is
				// switched off and on again so that it reconnects with the new settings.
				toolbox.EnableConnection(delegate()
				{
					if (connProvider.ShowConnectionDialog())
					{
						Cube.Active = false;
						Cube.Active = true;
					}
				});
			}
			else toolbox.DisableConnection();
		}


		#region OLAP Source

		public static readonly DependencyProperty OLAPSourceProperty =
		  DependencyProperty.Register ( "OLAPSource" ,
		  typeof ( OLAPSource ) ,
		  typeof ( TOLAPGridGeneric ) ,
		  new FrameworkPropertyMetadata ( null ) );

		/// <summary>
		/// Gets or sets a reference to the data cube.
		/// </summary>
		[Category ( "Data" )]
		public OLAPSource OLAPSource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ( OLAPSource ) GetValue ( OLAPSourceProperty ); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue ( OLAPSourceProperty , value ); }
		}

		#endregion

		#region Cut Length

		/// <summary>
		/// Defaults to 30 when not set.
		/// </summary>
		public static readonly DependencyProperty CutLengthProperty =
		  DependencyProperty.Register ( "CutLength" ,
		  typeof ( int ) ,
		  typeof ( TOLAPGridGeneric ) ,
		  new FrameworkPropertyMetadata ( 30 ) );

		public int CutLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ( int ) GetValue ( CutLengthProperty ); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetValue ( CutLengthProperty , value ); }
		}

		#endregion


		/// <summary>
		/// Lazily creates a single export helper bound to this grid.
		/// </summary>
		public TOLAPExport OLAPExport
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_OLAPExport == null)
				{
					_OLAPExport = new TOLAPExport(this);
				}
				return _OLAPExport;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void EndChange(SydeMex.CyriTia.WPF.Common.TGridEventType EventType, params object[] Data)
		{
			// Base handling runs first, so the pivot areas and filter panels below read state that
			// has already been updated.
			base.EndChange(EventType, Data);
			switch (EventType)
			{
				case SydeMex.CyriTia.WPF.Common.TGridEventType.geEndUpdate:
				case SydeMex.CyriTia.WPF.Common.TGridEventType.gePivotAction:
					// ToList takes a snapshot of the found PivotArea elements before each Init
					// runs, so the visual tree is no longer being enumerated during the calls.
					RadarUtilsWPF.GetElemenstOfType<PivotArea>(this).ToList().ForEach(item => item.Init());
					break;
				case SydeMex.CyriTia.WPF.Common.TGridEventType.geFilterAction:
					// A filter change refreshes the filtered marks on every PivotPanel and then
					// rebuilds the ActiveFilters list.
					RadarUtilsWPF.GetElemenstOfType<PivotPanel>(this).ToList().ForEach(item => item.ChangeFiltered());
					UpdateActiveFilters();
					break;
			}
			// The quick filter is reinitialised after every event type, not only the ones handled
			// in the switch.
			if (pnQuickFilter != null)
			{
				pnQuickFilter.InitFilter(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateActiveFilters()
		{
			// The list is rebuilt from scratch each time, so a filter that was removed disappears
			// and no filter is added twice.
			ActiveFilters.Clear();
			// Measures come first, one entry for each measure whose Filter is set. Hierarchies
			// follow in dimension order, one entry for each hierarchy with a non-empty
			// FilterDescription.
			foreach (TMeasure m in Measures)
			{
				if (m.Filter != null)
					ActiveFilters.Add(new ActiveFilter(m));
			}
			foreach (THierarchy h in Dimensions.SelectMany<TDimension, THierarchy>(dim => dim.Hierarchies))
			{
				if (!string.IsNullOrEmpty(h.FilterDescription))
					ActiveFilters.Add(new ActiveFilter(h));
			}
			if (gFilter != null)
			{
				// The filter grid gets its own copy of the list. It is cleared first so that its
				// rows match ActiveFilters exactly.
				gFilter.dg.Items.Clear();
				foreach (ActiveFilter filter in ActiveFilters)
				{
					gFilter.dg.Items.Add(filter);
				}
			}
		}

		#region Cell Events etc.
		
		private ContextMenuProvider fMenuProvider;

		/// <summary>
		/// The provider comes from the subclass's CreateMenuProvider on first use and is cached
		/// after that.
		/// </summary>
		internal ContextMenuProvider MenuProvider
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (fMenuProvider == null)
				{
					fMenuProvider = CreateMenuProvider();
				}
				return fMenuProvider;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnContextMenuOpening(ContextMenuEventArgs e)
		{
			// A new menu is built for each opening from the element under the mouse. An empty menu
			// is replaced by null so that nothing is shown.
			ContextMenu = MenuProvider.CreateContextMenu(this, e.OriginalSource as FrameworkElement);
			if (ContextMenu.Items.Count == 0) ContextMenu = null;
			base.OnContextMenuOpening(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnContextMenuClosing(ContextMenuEventArgs e)
		{
			base.OnContextMenuClosing(e);
			// Cleared on close so the next opening always builds a menu for the new target.
			ContextMenu = null;
		}

		internal abstract ContextMenuProvider CreateMenuProvider();
		internal abstract void ApplyQuickFilter(TMeasure m, double minRange, double maxRange);

		#endregion

		#region Template Members

		/// <summary>
		/// Set to true only at the end of a successful OnApplyTemplate. Until then the template
		/// fields below may be null.
		/// </summary>
		internal bool IsTemplateApplied { get; set; }

		private System.Windows.Controls.Canvas cDragDropHelpers;
		internal Grid mainGrid;
		internal CubeStructureTree _structureTree;
		internal QuickFilter pnQuickFilter;


		internal SydeMex.CyriTia.WPF.InternalGrid iGrid;
		internal TextBlock tbStatus;


		internal System.Windows.Controls.RowDefinition QuickFilterPanel;
		internal System.Windows.Controls.RowDefinition TreePanel;
		internal System.Windows.Controls.RowDefinition RowPanel;
		internal System.Windows.Controls.RowDefinition ValuePanel;

		internal CollapsiblePanel dgTreeArea;
		internal CollapsiblePanel dgValueArea;
		internal CollapsiblePanel dgRowArea;
		internal CollapsiblePanel dgQuickFilter;
		internal CollapsiblePanel dgFilter;
		internal FilterGrid gFilter;
		internal CollapsiblePanel dgColumnArea;

		internal PivotArea pRowArea;
		internal PivotArea pValueArea;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// With no cube, or an inactive one, no parts are looked up, IsTemplateApplied keeps
			// its value and panel resizing is skipped.
			if(Cube == null || !Cube.Active)
				return;
			// A part missing from the template gives null. A part of another type makes the cast
			// throw.
			cDragDropHelpers = ( Canvas ) GetTemplateChild( "cDragDropHelpers" );
			mainGrid = ( Grid ) GetTemplateChild( "mainGrid" );

			dgQuickFilter = ( CollapsiblePanel ) GetTemplateChild( "dgQuickFilter" );
			if (dgQuickFilter != null)
			{
				// The title text is read from the string resources under the key rsQuickFilter.
				dgQuickFilter.Title = RadarUtils.GetResStr("rsQuickFilter");
			}
			_structureTree = ( CubeStructureTree )GetTemplateChild( "pTree" );
			pnQuickFilter = ( QuickFilter )GetTemplateChild( "pnQuickFilter" );
			iGrid = ( InternalGrid ) GetTemplateChild( "iGrid" );

			QuickFilterPanel = ( System.Windows.Controls.RowDefinition )GetTemplateChild( "QuickFilterPanel" );
			TreePanel = ( System.Windows.Controls.RowDefinition )GetTemplateChild( "TreePanel" );
			RowPanel = ( System.Windows.Controls.RowDefinition )GetTemplateChild( "RowPanel" );
			ValuePanel = ( System.Windows.Controls.RowDefinition )GetTemplateChild( "ValuePanel" );


			dgTreeArea = ( CollapsiblePanel ) GetTemplateChild( "dgTreeArea" );
			dgValueArea = ( CollapsiblePanel ) GetTemplateChild( "dgValueArea" );
			dgRowArea = ( CollapsiblePanel ) GetTemplateChild( "dgRowArea" );
			dgFilter = ( CollapsiblePanel ) GetTemplateChild( "dgFilter" );
			// Keeps the filter grid's width in step with its panel; see dgFilter_SizeChanged.
			dgFilter.SizeChanged += dgFilter_SizeChanged;
			gFilter = ( FilterGrid ) GetTemplateChild( "gFilter" );
			dgColumnArea = ( CollapsiblePanel ) GetTemplateChild( "dgColumnArea" );

			pRowArea = ( PivotArea ) GetTemplateChild( "pRowArea" );
			pValueArea = ( PivotArea ) GetTemplateChild( "pValueArea" );

			tbStatus = ( TextBlock ) GetTemplateChild( "tbStatus" );

			IsTemplateApplied = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void dgFilter_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Leaves a 2 px margin and clamps at zero, since a negative Width is not accepted; a
			// panel 1 px wide gives 0 rather than -1.
			gFilter.Width = Math.Max(dgFilter.ActualWidth - 2d, 0d);
		}


		#endregion

		#region QuickFilterRange

		/// <summary>
		/// Backing field of QuickFilterRange. Only this class and its subclasses can set it.
		/// </summary>
		private Dual<double> quickFilterRange;

	  
		/// <summary>
		/// Readable by anyone, but only this class and its subclasses can assign it.
		/// </summary>
		public Dual<double> QuickFilterRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return quickFilterRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected set { quickFilterRange = value; }
		}
	  
		#endregion

		/// <summary>
		/// Backing delegate for the DrawCell event, whose add and remove accessors combine handlers
		/// into it.
		/// </summary>
		private EventHandler<DrawCellEventArgs> _DrawCell;

		[Category("Cube Structure Tree")]
		[Description("If true, the dimension names will be hidden for the dimensions containing the only one hierarchy.")]
		[DefaultValue(true)]
		public bool HideDimensionNameIfPossible { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void OnDrawCell(Cell cell)
		{
		  // Event arguments are created only when at least one handler is subscribed.
		  if (_DrawCell != null )
		  {
			DrawCellEventArgs args = new DrawCellEventArgs(cell);
			_DrawCell(this, args);
		  }
		}

		public event EventHandler<DrawCellEventArgs> DrawCell
		{
		  [MethodImpl(MethodImplOptions.NoInlining)]
		  add { _DrawCell += value; }
		  [MethodImpl(MethodImplOptions.NoInlining)]
		  remove { _DrawCell -= value; }
		}

		#region Draging

		private IDraggableObject draggedObject;
		private TPopup _draggedPopup;

		public TPopup draggedPopup
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _draggedPopup; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _draggedPopup = value; }
		}

		/// <summary>
		/// Returns true only when the mouse is captured and a new drag popup is opened. Items of
		/// type DummyDescriptionable are never dragged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool StartDrag(IDraggableObject dragObject, MouseEventArgs e)
		{
			if (dragObject.Item is DummyDescriptionable) return false;
			draggedObject = dragObject;
			if (CaptureMouse())
			{
				if (draggedPopup == null)
				{
					// The popup shows a copy made by the dragged object, not the object itself.
					draggedPopup = new TPopup() { Child = dragObject.CloneForDrag() };
					//MainWindow is null! Added for Silverlight
					System.Windows.Media.Visual rootVisual = this;
					System.Windows.IInputElement rootInput = this;
					if (Application.Current != null && Application.Current.MainWindow != null)
					{
						rootVisual = Application.Current.MainWindow;
						rootInput = Application.Current.MainWindow;
					}

					var mainWindowPoint = rootVisual.PointToScreen(e.GetPosition(rootInput));
					var mousePoint = Mouse.GetPosition(this);
					// The popup sits 2 px right of and below the cursor, measured in this grid's
					// coordinates.
					draggedPopup.HorizontalOffset = mousePoint.X + 2;
					draggedPopup.VerticalOffset = mousePoint.Y + 2;
					// Turned off so the hit test in EndDrag finds the element under the cursor
					// rather than the popup.
					draggedPopup.IsHitTestVisible = false;
					draggedPopup.SetIsOpen(true);

					// These three handlers follow the drag and are removed again in EndDrag.
					this.MouseLeftButtonUp += DragAction_MouseLeftButtonUp;
					this.MouseMove += DragAction_MouseMove;
					this.LostMouseCapture += DragAction_LostMouseCapture;
					// The helper canvas covers the whole grid so drop-target highlights can be
					// placed anywhere over it.
					cDragDropHelpers.Width = this.ActualWidth;
					cDragDropHelpers.Height = this.ActualHeight;
					cDragDropHelpers.Children.Clear();
					cDragDropHelpers.Children.Add(draggedPopup);

					foreach (var receiver in RadarUtilsWPF.GetDragDropReceivers(this))
					{
						var control = (Control)receiver;
						bool invis = false;
						// Walks up the logical Control parents. A receiver with any collapsed
						// ancestor gets no highlight.
						for (; control != null; control = control.Parent as Control)
						{
							if (control.Visibility == Visibility.Collapsed)
							{
								invis = true;
								break;
							}
						}
						if (!invis)
						{
							// AllowDrop returns Rect.Empty to refuse the object; any other
							// rectangle is where the highlight is placed on the canvas.
							var place = receiver.AllowDrop(dragObject);
							if (place != Rect.Empty)
							{
								var dragDropTarget = new DragDropTarget()
								{
									Width = place.Width,
									Height = place.Height,
								};
								cDragDropHelpers.Children.Add(dragDropTarget);
								Canvas.SetLeft(dragDropTarget, place.X);
								Canvas.SetTop(dragDropTarget, place.Y);
							}
						}
					}
					return true;
				}
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DragAction_MouseMove(object sender, MouseEventArgs e)
		{
			//MainWindow is null! Added for Silverlight
			System.Windows.Media.Visual rootVisual = this;
			System.Windows.IInputElement rootInput = this;
			if (Application.Current != null && Application.Current.MainWindow != null)
			{
				rootVisual = Application.Current.MainWindow;
				rootInput = Application.Current.MainWindow;
			}

			var mainWindowPoint = rootVisual.PointToScreen(e.GetPosition(rootInput));
			var mousePoint = Mouse.GetPosition(this);
			// Keeps the popup following the cursor at the same 2 px offset used in StartDrag.
			draggedPopup.HorizontalOffset = mousePoint.X + 2;
			draggedPopup.VerticalOffset = mousePoint.Y + 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DragAction_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			EndDrag(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DragAction_LostMouseCapture(object sender, MouseEventArgs e)
		{
			// Losing capture cancels the drag: EndDrag gets no position and drops nothing.
			EndDrag(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EndDrag(MouseButtonEventArgs e)
		{
			// Animations on the highlight targets are stopped before the canvas is cleared.
			foreach (var dragDropTarget in GetDragDropTarget())
			{
				dragDropTarget.StopAnimation();
			}
			cDragDropHelpers.Children.Clear();
			if (draggedPopup != null) draggedPopup.IsOpen = false;
			// A drop happens only on a real button release during an active drag.
			if (e != null && draggedObject != null)
			{
				var visualHit = VisualTreeHelper.HitTest(this, e.GetPosition(this));
				if (visualHit != null)
				{
					// Starts at the element under the release point and walks up its ancestors to
					// the nearest IDragDropReceiver, which receives the object.
					var dest = visualHit.VisualHit.WalkToParent().FirstOrDefault(item => item is IDragDropReceiver) as IDragDropReceiver;
					if (dest != null)
					{
						dest.Drop(draggedObject);
					}
				}
			}
			this.CaptureMouse();
			draggedPopup = null;
			//detach all mouse events from drag/drop
			this.LostMouseCapture -= DragAction_LostMouseCapture;
			this.MouseLeftButtonUp -= DragAction_MouseLeftButtonUp;
			this.MouseMove -= DragAction_MouseMove;
			this.ReleaseMouseCapture();
			draggedObject = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private IEnumerable<DragDropTarget> GetDragDropTarget()
		{
			// Lazy query over the canvas children; EndDrag enumerates it fully before clearing
			// them.
			return cDragDropHelpers.Children.Cast<UIElement>().Where(x => x is DragDropTarget).Cast<DragDropTarget>();
		}
		#endregion

		/// <summary>
		/// ActualHeight at the last resize, used to tell whether the control's height has changed
		/// since.
		/// </summary>
		private double oldHeight;

		internal ObservableCollection<ActiveFilter> ActiveFilters { get; private set; }


		#region TOLAPGridGeneric()
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TOLAPGridGeneric()
			: base()
		{
			// Matches the DefaultValue(true) declared on the property.
			HideDimensionNameIfPossible = true;
			ActiveFilters = new ObservableCollection<ActiveFilter>();
			this.Loaded += TOLAPGridGeneric_Loaded;
			this.SizeChanged += new SizeChangedEventHandler(TOLAPGridGeneric_SizeChanged);
			ActiveFilters.CollectionChanged += ActiveFilters_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ActiveFilters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TOLAPGridGeneric_Loaded(object sender, RoutedEventArgs e)
		{
			// Once loaded, a pivot action is raised so the pivot areas and quick filter initialise
			// against the live control.
			EndChange(SydeMex.CyriTia.WPF.Common.TGridEventType.gePivotAction, null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TOLAPGridGeneric_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Every size change of the grid redistributes the side panel rows.
			ResizeCommonPivotPanels();
		}

		#endregion

		bool suspendMouseEvents;

		/// <summary>
		/// Writes the new value back into the specified data cell.
		/// </summary>
		/// <param name="cell">The cell being edited.</param>
		/// <param name="newValue">The new value of the cell.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Writeback(ICell cell, object newValue) {
			// The cell is expected to be an IDataCell.
			var dataCell = cell as IDataCell;
			if (OnWriteback == null)
			{
				// With no OnWriteback handler the value is written using equal allocation.
				dataCell.Writeback(newValue, SydeMex.CyriTia.WPF.Common.TWritebackMethod.wmEqualAllocation);
			} 
			else
			{
				var args = new WritebackArgs(dataCell, newValue);
				OnWriteback(this, args);
				// A handler can veto the write and can also change the value and the allocation
				// method before it is applied.
				if (!args.AllowWriteback) return;
				dataCell.Writeback(args.NewValue, args.WritebackMethod);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Conditional("DEBUG")]
		internal static void Debug_WriteLine(string arg)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown(e);
		}

		internal bool SuspendMouseEvents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return suspendMouseEvents; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { suspendMouseEvents = value; }
		}

		bool runTimeMode;

		[Browsable(false)]
		[XmlIgnore]
		public bool RunTimeMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return runTimeMode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { runTimeMode = value; }
		}

		/// <summary>
		/// Virtualized cellset
		/// </summary>
		internal virtual ICellSet CellSetInterface
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return CellSet; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal bool GetCellText(int p, int p_2, out string res)
		{
		  // Always sets an empty string and returns false, so callers get no text from here.
		  res = string.Empty;
		  return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void RefreshChartsType()
		{
			base.RefreshChartsType();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void AdditionPrepeare()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void ResizeCommonPivotPanels()
		{
			// Does nothing until the template parts have been found, since every step below uses
			// them.
			if (!IsTemplateApplied) return;

			// Each row's minimum height is 0 when its panel exists, has zero height and is not
			// visible. Otherwise it gets the default: 40 here and for the row and value panels, 60
			// for the tree.
			if (dgQuickFilter != null && dgQuickFilter.ActualHeight == 0d && !dgQuickFilter.IsVisible)
				QuickFilterPanel.MinHeight = 0d;
			else
				QuickFilterPanel.MinHeight = 40d;
			// The panel looked up again from the template. If its content is collapsed while its
			// header still takes space, the row keeps only the 20 px header; otherwise a 20 px
			// minimum goes back to the default.
			if (((QuickFilter)GetTemplateChild("pnQuickFilter")).Visibility == Visibility.Collapsed)
			{
				if (dgQuickFilter.ActualHeight != 0d)
					QuickFilterPanel.MinHeight = 20d;
			}
			else if (QuickFilterPanel.MinHeight == 20d)
				QuickFilterPanel.MinHeight = 40d;

			if (dgTreeArea != null && dgTreeArea.ActualHeight == 0d && !dgTreeArea.IsVisible)
				TreePanel.MinHeight = 0d;
			else
				TreePanel.MinHeight = 60d;
			// Same rule for the structure tree row, with 60 as the default.
			if (((CubeStructureTree)GetTemplateChild("pTree")).Visibility == Visibility.Collapsed)
			{
				if (dgTreeArea.ActualHeight != 0d)
					TreePanel.MinHeight = 20d;
			}
			else if (TreePanel.MinHeight == 20d)
				TreePanel.MinHeight = 60d;

			if (dgRowArea != null && dgRowArea.ActualHeight == 0d && !dgRowArea.IsVisible)
				RowPanel.MinHeight = 0d;
			else
				RowPanel.MinHeight = 40d;
			// Same rule for the row area, with 40 as the default.
			if (pRowArea.Visibility == Visibility.Collapsed)
			{
				if (dgRowArea.ActualHeight != 0d)
					RowPanel.MinHeight = 20d;
			}
			else if (RowPanel.MinHeight == 20d)
				RowPanel.MinHeight = 40d;

			if (dgValueArea != null && dgValueArea.ActualHeight == 0d && !dgValueArea.IsVisible)
				ValuePanel.MinHeight = 0d;
			else
				ValuePanel.MinHeight = 40d;
			// Same rule for the value area, with 40 as the default.
			if (pValueArea.Visibility == Visibility.Collapsed)
			{
				if (dgValueArea.ActualHeight != 0d)
					ValuePanel.MinHeight = 20d;
			}
			else if (ValuePanel.MinHeight == 20d)
				ValuePanel.MinHeight = 40d;

			int headerHeight = 20;
			bool treeCollapsed = dgTreeArea.Visibility == Visibility.Collapsed;
			bool valueCollapsed = dgValueArea.Visibility == Visibility.Collapsed;
			bool rowCollapsed = dgRowArea.Visibility == Visibility.Collapsed;

			// Needed height is the content's desired height plus the 20 px header, or 0 when the
			// panel is collapsed. For example, a row area wanting 100 gives 120.
			double rowHeight = rowCollapsed ? 0d : pRowArea.DesiredSize.Height + headerHeight;
			double valueHeight = valueCollapsed ? 0d : pValueArea.DesiredSize.Height + headerHeight;
			double treeHeight = treeCollapsed ? 0d : ((CubeStructureTree)GetTemplateChild("pTree")).DesiredSize.Height + headerHeight;

			// Heights are reassigned only when the control's height changed, a row has no height
			// yet, or some panel needs 20 px or less.
			if (oldHeight != ActualHeight || RowPanel.ActualHeight == 0d || ValuePanel.ActualHeight == 0d || TreePanel.ActualHeight == 0d
				|| rowHeight <= 20d || treeHeight <= 20d || valueHeight <= 20d)
			{
				// Small needs become fixed pixel heights. Larger ones become star weights, so the
				// space is shared in proportion: rows needing 120 and 60 split it 2:1.
				if (rowHeight <= 20d)
					RowPanel.Height = new GridLength(rowHeight, GridUnitType.Pixel);
				else
					RowPanel.Height = new GridLength(rowHeight, GridUnitType.Star);
				if (valueHeight <= 20d)
					ValuePanel.Height = new GridLength(valueHeight, GridUnitType.Pixel);
				else
					ValuePanel.Height = new GridLength(valueHeight, GridUnitType.Star);
				if (treeHeight <= 20d)
					TreePanel.Height = new GridLength(treeHeight, GridUnitType.Pixel);
				else
					TreePanel.Height = new GridLength(treeHeight, GridUnitType.Star);
			}

			// A row stuck at the 20 px minimum whose content now needs more is switched back to a
			// star height.
			if (TreePanel.ActualHeight == 20d && TreePanel.ActualHeight < treeHeight)
				TreePanel.Height = new GridLength(treeHeight, GridUnitType.Star);
			if (RowPanel.ActualHeight == 20d && RowPanel.ActualHeight < rowHeight)
				RowPanel.Height = new GridLength(rowHeight, GridUnitType.Star);
			if (ValuePanel.ActualHeight == 20d && ValuePanel.ActualHeight < valueHeight)
				ValuePanel.Height = new GridLength(valueHeight, GridUnitType.Star);

			// Recorded so the next call can tell whether the control's height has changed.
			oldHeight = ActualHeight;
		}
	}
}
