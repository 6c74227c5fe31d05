/*
 * Base WinForms user control that hosts an OLAP grid and paints its background from drawing data
 * built on first use. Init(grid) stores the grid and drops the cached TDrawDataAdvanced. It then
 * rebuilds that data through the DrawData getter from the abstract Settings, refreshes it, raises
 * OnChangedDrawData and, for an active grid, runs the structure-changed hook. Paint and mouse
 * overrides route through explicit IAPContainer members, where Draw fills the background via
 * TDrawRouting and the mouse hooks are empty. Nested BeginLayout/EndLayout calls are counted, so
 * layout is suspended once and resumed when the outermost pair closes. A settings change saves the
 * drawn text and discards the drawing data so the next paint rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SydeMex.CyriTia.WinForms.Common;
using System.Collections;
using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Export;


namespace SydeMex.CyriTia.WinForms
{
    /// <summary>
    /// Представляет общий контейнер для гридов и других тлементов управления OLAP
    /// </summary>
    internal abstract class TAPContainer : UserControl, IDescriptionable, IPTPlacementGetSet,
        IAPContainer, IDisposable, IMinSizeable, IOLAPGridParent
    {

        #region Protected: Поля: Grid, MinSize, DrawData, NeedToReLayout.
        /// <summary>
        /// Grid bound by Init; null until a grid is passed in and again after Init(null).
        /// </summary>
        private TOLAPGridGeneric _Grid;
        /// <summary>
        /// Caption carried across rebuilds of the drawing data: saved from DrawingText when
        /// settings change, copied into TextSTART on rebuild, and cleared by Init(null).
        /// </summary>
        private string _Text;
        /// <summary>
        /// Настройки контейнера
        /// </summary>
        public abstract ISettings Settings { get; }
        /// <summary>
        /// The three size fields are stored as given, with no check of one against another; the
        /// IMinSizeable and IAPContainer members below read and write these same fields.
        /// </summary>
        private Size _MinSize;
        /// <summary>
        /// Минимальный размер контейнера
        /// </summary>
        public Size MinSize
        {
            get { return _MinSize; }
            set { _MinSize = value; }
        }

        private Size _RecomendedSize;
        /// <summary>
        /// Размер контейнера, рекомендуемый для лучшего отображения  информации в контейнере
        /// </summary>
        public Size RecomendedSize
        {
            get { return _RecomendedSize; }
            set { _RecomendedSize = value; }
        }

        private Size _MaxSize;
        /// <summary>
        /// Максимальный размер контейнера
        /// </summary>
        public Size MaxSize
        {
            get { return _MaxSize; }
            set { _MaxSize = value; }
        }
        internal TOLAPGridGeneric Grid
        {
            get { return _Grid; }
        }

        private TDrawDataAdvanced _DrawData;

        /// <summary>
        /// Параметры отрисовки 
        /// </summary>
        public TDrawDataAdvanced DrawData
        {
            // Builds the drawing data on the first read after a reset; while no grid is bound or
            // Settings is null it returns null and caches nothing, so the next read tries again.
            get
            {
                if (_DrawData == null)
                {
                    if (Grid == null)
                    {
                        _DrawData = null;
                        return null;
                    }
                    if (Settings == null)
                    {
                        _DrawData = null;
                        return null;
                    }
                    _DrawData = new TDrawDataAdvanced(
                        Settings, true);
                    // Restores the caption saved by OLAPAdvancedSettings_OnChanged; _DrawData is
                    // already assigned, so this DrawData read returns the new object without
                    // rebuilding.
                    if (!String.IsNullOrEmpty(_Text))
                        DrawData.TextSTART = _Text;
                }
                return _DrawData;
            }
        }
        /// <summary>
        /// True если Layout нужно будет выполнить после ShowContainer
        /// </summary>
        internal bool NeedToReLayout;
        #endregion

        #region Protected: Методы: Init
        /// <summary>
        /// Sets the control up for user-drawn, double-buffered painting that repaints on resize, so
        /// OnPaint draws the whole surface; Init is virtual and is called from the constructor, so
        /// an override runs before the subclass constructor body.
        /// </summary>
        protected virtual void Init()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.StandardClick, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Обновляет данные визуализации на основе переданного грида.
        /// Обработает событие грида oeGridStructureChanged.
        /// </summary>
        /// <param name="AGrid">грид</param>
        public virtual void Init(TOLAPGridGeneric AGrid)
        {
            
            // The cache is dropped first, even when the same grid is passed again, so the next
            // DrawData read rebuilds it from the current Settings.
            _DrawData = null;
            // Null unbinds: grid, drawing data and saved caption are all cleared, and no event is
            // raised.
            if (AGrid == null)
            {
                if (_Grid != null)
                {
                    _Grid = null;
                }
                _DrawData = null;
                _Text = null;
                return;
            }
            // Passing the grid already held stops here, without refresh or events.
            if (_Grid == AGrid && _Grid != null)
                return;
            
            _Grid = AGrid;

            // This DrawData read builds fresh drawing data for the new grid, which is then
            // refreshed with this control as sender.
            DrawData.Refresh(this, EventArgs.Empty);
            
            // Subscribers hear of the change only after the drawing data has been rebuilt and
            // refreshed.
            ChangedDrawData(EventArgs.Empty);
            // For a grid that is already active, a structure-change event is fed to the hook
            // directly, so subclasses can build from the current structure without waiting for a
            // real grid event.
            if (Grid.Active)
                Grid_OnGridEvent(this, new TGridEventArgs(Grid, SydeMex.CyriTia.WPF.Common.TGridEventType.oeGridStructureChanged));
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The grid constructor chains here first, so the control styles are set before Init(AGrid)
        /// runs.
        /// </summary>
        protected TAPContainer()
        {
            Init();
        }
        protected TAPContainer(TOLAPGridGeneric AGrid):this()
        {
            Init(AGrid);
        }
        #endregion
        #region Public: Статические методы: GetMouseArgs
        /// <summary>
        /// Возвращает аргуметы мыши  с пересчетом координат 
        /// </summary>
        /// <param name="e"></param>
        /// <param name="c"></param>
        /// <param name="ATopShift"></param>
        /// <returns></returns>
        public static MouseEventArgs GetMouseArgs(MouseEventArgs e,
            SydeMex.CyriTia.WinForms.Common.IAPContainer c, int ATopShift)
        {
            // Converts a point from the parent surface into the child container by subtracting its
            // Left, and its Top plus ATopShift. For example, (120, 80) over a child at Left 20,
            // Top 30 with shift 15 gives (100, 35). Button, clicks and delta are copied unchanged.
            return new MouseEventArgs(e.Button, e.Clicks,
                e.X - c.Left, e.Y - c.Top - ATopShift, e.Delta);
        }
        /// <summary>
        /// Возвращает аргуметы мыши  с пересчетом координат.
        /// Вычисление пересчета не учитывает заголовок..
        /// </summary>
        /// <param name="e"></param>
        /// <param name="c"></param>
        /// <returns>Параметры события мышки</returns>
        public static MouseEventArgs GetMouseArgs(MouseEventArgs e,
            SydeMex.CyriTia.WinForms.Common.IAPContainer c)
        {
            // Same conversion with no shift for a header.
            return GetMouseArgs(e, c, 0);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Вызывает IAPContainer.Draw
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            ((IAPContainer)this).Draw(e);
            
        }
        /// <summary>
        /// Вызывает IAPContainer.APMouseMove
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The base handler runs first, so MouseMove subscribers fire before the container's
            // own hook; the other mouse overrides below keep the same order.
            base.OnMouseMove(e);
            ((IAPContainer)this).APMouseMove(e);
            

        }
        /// <summary>
        /// Вызывает IAPContainer.APMouseDown
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            ((IAPContainer)this).APMouseDown(e);
           
        }
        /// <summary>
        /// Вызывает IAPContainer.APMouseUp
        /// </summary>
        /// <param name="e"></param>
       
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ((IAPContainer)this).APMouseUp(e);
            
        }
        /// <summary>
        /// Вызывает IAPContainer.APMouseLeave
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ((IAPContainer)this).APMouseLeave(e);
           
        }
        /// <summary>
        /// Вызывает IAPContainer.APMouseWheel
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ((IAPContainer)this).APMouseWheel(e);
          
        }

        #endregion

        #region Public: события: OnChangedDrawData
        /// <summary>
        /// Backing delegate for OnChangedDrawData; the add and remove accessors replace it whole
        /// rather than changing it in place.
        /// </summary>
        private EventHandler _ChangedDrawDataHandlers;
        /// <summary>
        /// Срабатывает при инициализации данными формы 
        /// </summary>
        protected event EventHandler OnChangedDrawData
        {
            add
            {
                EventHandler _OnChangedDrawData;
                // Delegates are immutable, so Combine builds a new list. The swap is retried until
                // no other add or remove replaced _ChangedDrawDataHandlers between the read and the write.
                do
                {
                    _OnChangedDrawData = _ChangedDrawDataHandlers;
                    EventHandler _OnChangedDrawData2 =
                        (EventHandler)Delegate.Combine(_OnChangedDrawData, value);
                    if (System.Threading.Interlocked.CompareExchange(
                        ref _ChangedDrawDataHandlers, _OnChangedDrawData2, _OnChangedDrawData)
                        == _OnChangedDrawData)
                        break;
                } while (true);
            }
            remove
            {
                EventHandler _OnChangedDrawData;
                // Same retry loop as add; Delegate.Remove returns the list unchanged when the
                // handler is not in it, and null once the last handler is removed.
                do
                {
                    _OnChangedDrawData = _ChangedDrawDataHandlers;
                    EventHandler _OnChangedDrawData2 =
                               (EventHandler)Delegate.Remove(_OnChangedDrawData, value);
                    if (System.Threading.Interlocked.CompareExchange(
                         ref _ChangedDrawDataHandlers, _OnChangedDrawData2, _OnChangedDrawData)
                             == _OnChangedDrawData)
                        break;
                } while (true);


            }
        }
        /// <summary>
        /// вызывает OnChangedDrawData
        /// </summary>
        /// <param name="e"></param>
        protected void ChangedDrawData(EventArgs e)
        {
            // With no subscribers nothing happens; otherwise handlers run in the order they were
            // added, with this control as sender.
            if (_ChangedDrawDataHandlers != null)
                _ChangedDrawDataHandlers(this, e);
        }

        #endregion


       
        #region Interfaces: most: IOLAPGridParent,IMinSizeable,IDisposable
        /// <summary>
        /// These interface members forward to the class's own Grid, Init and size properties, so
        /// both views share one state.
        /// </summary>
        TOLAPGridGeneric IOLAPGridParent.Grid
        {
            get { return Grid; }
        }
        void IOLAPGridParent.Init(TOLAPGridGeneric AGrid)
        {
            Init(AGrid);
        }
        Size IMinSizeable.MaxSize
        {
            get
            {
                return MaxSize;
            }
            set
            {
                MaxSize = value;
            }
        }
        Size IMinSizeable.MinSize
        {
            get
            {
                return MinSize;
            }
            set
            {
                MinSize = value;
            }
        }
        #endregion

        #region Interfaces: IAPContainer Members

        Size IAPContainer.RecomendedSize
        {
            get
            {
                return RecomendedSize;
            }

            set
            {
                RecomendedSize = value;
            }
        }
        ISettings IAPContainer.Settings
        {
            get { return Settings; }
        }
        TDrawDataAdvanced IAPContainer.DrawData
        {
            get { return DrawData; }
        }
        /// <summary>
        /// Placement members map straight onto the Control bounds through base, so they ignore any
        /// Top, Left, Width or Height that a subclass declares with new.
        /// </summary>
        int IPTPlacementGetSet.Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }
        int IPTPlacementGetSet.Left
        {
            get
            {
                return base.Left;
            }
            set
            {
                base.Left = value;
            }
        }
        int IPTPlacementGetSet.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
        int IPTPlacementGetSet.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// All three descriptive names return the same TextSTART caption, each read going through
        /// the DrawData getter.
        /// </summary>
        string IDescriptionable.DisplayName
        {
            get
            {
                return DrawData.TextSTART;
            }
        }

        string IDescriptionable.Description
        {
            get
            {
                return DrawData.TextSTART;
            }
        }

        string IDescriptionable.UniqueName
        {
            get
            {
                return DrawData.TextSTART;
            }
        }
        void IAPContainer.Invalidate()
        {
            Invalidate();
        }
        void IAPContainer.Draw(PaintEventArgs e)
        {

            // Without drawing data, the default UserControl painting runs instead.
            if (DrawData == null)
            {
                base.OnPaint(e);
                return;
            }
            
            // The drawn area is one pixel narrower and two pixels shorter than the control; for
            // example, a 200×100 control gives a rectangle at 0,0 of size 199×98.
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 2);
            
            // Skips drawing when the invalidated area lies wholly outside that rectangle, such as
            // a repaint of only the bottom two pixel rows.
            if (!r.IntersectsWith(e.ClipRectangle))
                return;

            // The DrawData check above has already filled _DrawData, so the field is used
            // directly; ResetChanges is called only after the background is drawn.
            _DrawData.Rect = r;
            TDrawRouting.DrawBackground(e.Graphics, _DrawData);
            _DrawData.ResetChanges();

            
        }
        void IAPContainer.Invalidate(Rectangle ARect)
        {
            Invalidate(ARect);
        }

        /// <summary>
        /// Forwards to the Control events, so interface subscribers get the same notifications as
        /// direct ones.
        /// </summary>
        event System.EventHandler IAPContainer.Resize
        {
            add { Resize += value; }
            remove { Resize -= value; }
        }
        event System.Windows.Forms.PaintEventHandler IAPContainer.Paint
        {
            add { Paint += value; }
            remove { Paint -= value; }
        }


        /// <summary>
        /// Устанавливает или возвращает данные внешнего вида компонента
        /// </summary>
        public Image Image
        {
            get { return _Image; }
            set { _Image = value; }
        }
        private Image _Image;


        
        /// <summary>
        /// No child containers are exposed; the getter returns null rather than an empty sequence.
        /// </summary>
        IEnumerable<IAPContainer> IAPContainer.Items
        {
            get { return null; }
        }
        /// <summary>
        /// The mouse hooks do nothing here, so the mouse overrides above only run the base handlers
        /// unless a subclass reimplements the interface.
        /// </summary>
        void IAPContainer.APMouseMove(MouseEventArgs e)
        {
            
        }
        void IAPContainer.APMouseDown(MouseEventArgs e)
        {
            
        }
        void IAPContainer.APMouseUp(MouseEventArgs e)
        {
            
        }
        void IAPContainer.APMouseLeave(EventArgs e)
        {
           
        }
        void IAPContainer.APMouseWheel(MouseEventArgs e)
        {
            
        }
        #endregion

        #region Interfaces: IAPContainer Members: BeginLayout, EndLayout
        /// <summary>
        /// Depth of nested BeginLayout calls. SuspendLayout runs only when the count goes from 0 to
        /// 1, and EndLayoutAction only when it falls from 1 to 0. For example, Begin, Begin, End,
        /// End suspends once and resumes once. An EndLayout with no matching BeginLayout makes the
        /// count negative and skips EndLayoutAction.
        /// </summary>
        private int CountLayout;
         void IAPContainer.BeginLayout()
        {
            if (CountLayout++ == 0)
                SuspendLayout();
        }

        /// <summary>
        /// Virtual so subclasses can act when the outermost layout block closes;
        /// ResumeLayout(false) resumes without forcing an immediate layout pass.
        /// </summary>
        public virtual void EndLayoutAction()
        {
            ResumeLayout(false);
        }

        void IAPContainer.EndLayout()
        {
            if (--CountLayout == 0)
                EndLayoutAction();
        }

        #endregion

        /// <summary>
        /// Handlers added through the new DragOver and DragDrop events, recorded in one list for
        /// both kinds so ClearEvents can detach them.
        /// </summary>
        private List<DragEventHandler> _Events = new List<DragEventHandler>();

        public new event DragEventHandler DragOver
        {
            add
            {
                base.DragOver += value;
                _Events.Add(value);
            }
            remove
            {
                base.DragOver -= value;
                _Events.Remove(value);
            }
        }
        public new event DragEventHandler DragDrop
        {
            add
            {
                base.DragDrop += value;
                _Events.Add(value);
            }
            remove
            {
                base.DragDrop -= value;
                _Events.Remove(value);
            }
        }
        /// <summary>
        /// Removes every recorded handler from both base events; removing a handler that was
        /// attached to only one of them leaves the other event unchanged, and _Events keeps its
        /// entries.
        /// </summary>
        public void ClearEvents()
        {
            foreach (DragEventHandler o in _Events)
            {
                base.DragOver -= o;
                base.DragDrop -= o;

            }
        }

        #region Protected: Методы: Dispose,CloseContainer
        /// <summary>
        /// Base disposal runs before CloseContainer, and CloseContainer is called whether AClose is
        /// true or false.
        /// </summary>
        protected override void Dispose(bool AClose)
        {
            base.Dispose(AClose);
            CloseContainer();
        }
        protected virtual void CloseContainer()
        {
            if (Grid != null)
            {
                // A new delegate over the same method and target compares equal to the one
                // attached, so this removal finds it without the original instance.
                _Grid.OnGridEvent -= new EventHandler<TGridEventArgs>(Grid_OnGridEvent);

            }
        }
        /// <summary>
        /// Shows the caption when drawing data can be built, otherwise the default control text.
        /// </summary>
        public override string ToString()
        {
            if (DrawData != null)
                return DrawData.TextSTART;
            return base.ToString();
        }

       

        #endregion
        #region Protected: On Events
        /// <summary>
        /// Реагирует на изменения в связанном гриде (структура или данные)
        /// (Только структура)
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="e"></param>
        protected virtual void Grid_OnGridEvent(object Sender, TGridEventArgs e)
        {
        }

        /// <summary>
        /// Реагирует на изменения в параметрах визуализации контейнера.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OLAPAdvancedSettings_OnChanged(object sender, EventArgs e)
        {
            // Saves the drawn text before discarding the data, so the DrawData getter can copy it
            // into TextSTART when it rebuilds; the repaint request then causes that rebuild.
            if (_DrawData != null)
                _Text = _DrawData.DrawingText;
            _DrawData = null;
            Invalidate();
        }
        #endregion


        #region Private: void IDisposable.Dispose
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

       

        #region Interfaces: IAPContainer.Visible
        /// <summary>
        /// Maps to the Control's own Visible, so hiding through the interface hides the control
        /// itself.
        /// </summary>
        bool IAPContainer.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }


        #endregion
    }
}
