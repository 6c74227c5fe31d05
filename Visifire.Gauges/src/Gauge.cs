/*
 * Hosts scales, ranges and indicators kept in four observable collections. Each add or remove sets
 * the element's Gauge link and z-order, then mirrors the element into GaugeChildren. GaugeChildren
 * is in turn mirrored into the template's grid, but only once OnApplyTemplate has found that grid;
 * before then elements wait in GaugeChildren and are moved over in one pass. Changes to Type or
 * DefaultTemplate re-run the default scale check, the background sizing and the layout pass.
 * Removing a default scale is deferred through the Dispatcher, because a collection cannot be
 * changed inside its own change event.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Visifire.Commons;

namespace Visifire.Gauges
{
    /// <summary>
    /// The gauge control. Type chooses circular or linear: only the scales of that kind show. Scales, ranges and indicators
    /// all lie on one grid over the gauge's background, so an indicator sized to its scale shares the scale's coordinates.
    /// A gauge without a scale of its kind gets an unnamed default scale until one is added.
    /// </summary>
    [TemplatePart(Name = ContentControlBackgroundName, Type = typeof(Border))]
    [TemplatePart(Name = GaugeChildrenGridName, Type = typeof(Grid))]
    [TemplatePart(Name = ToolTipCanvasName, Type = typeof(Canvas))]
    public class Gauge : Control
    {
        /// <summary>
        /// The collections are created with their handlers attached, so elements added from XAML
        /// before the template exists are still tracked. _toolTip exists from the start, so
        /// elements can call Hide at any time.
        /// </summary>
        public Gauge()
        {
            DefaultStyleKey = typeof(Gauge);

            _toolTip = new Visifire.Commons.ToolTip();
            GaugeChildren = new ObservableCollection<UIElement>();
            GaugeChildren.CollectionChanged += GaugeChildren_CollectionChanged;

            LinearScales = CreateElementCollection<LinearScale>();
            CircularScales = CreateElementCollection<CircularScale>();
            Ranges = CreateElementCollection<Range>();
            Indicators = CreateElementCollection<Indicator>();

            // Keeps the round background fitted while the control resizes.
            SizeChanged += (sender, e) => UpdateBackground();
        }

        public GaugeTypes Type
        {
            get { return (GaugeTypes)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public DefaultTemplates DefaultTemplate
        {
            get { return (DefaultTemplates)GetValue(DefaultTemplateProperty); }
            set { SetValue(DefaultTemplateProperty, value); }
        }

        public bool AnimationEnabled
        {
            get { return (bool)GetValue(AnimationEnabledProperty); }
            set { SetValue(AnimationEnabledProperty, value); }
        }

        /// <summary>
        /// When set, this text shows over every element of the gauge instead of their own tool tips.
        /// </summary>
        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// The collections are getter-only, so the instances and their change handlers are never
        /// replaced.
        /// </summary>
        public ObservableCollection<LinearScale> LinearScales { get; }

        public ObservableCollection<CircularScale> CircularScales { get; }

        public ObservableCollection<Range> Ranges { get; }

        public ObservableCollection<Indicator> Indicators { get; }

        public bool IsInDesignMode
        {
            get { return DesignerProperties.GetIsInDesignMode(this); }
        }

        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register("Type", typeof(GaugeTypes), typeof(Gauge), new PropertyMetadata(GaugeTypes.Circular, OnLookPropertyChanged));

        public static readonly DependencyProperty DefaultTemplateProperty = DependencyProperty.Register("DefaultTemplate", typeof(DefaultTemplates), typeof(Gauge), new PropertyMetadata(DefaultTemplates.Default, OnLookPropertyChanged));

        /// <summary>
        /// There is no change callback, so changing this value does not redraw anything.
        /// </summary>
        public static readonly DependencyProperty AnimationEnabledProperty = DependencyProperty.Register("AnimationEnabled", typeof(bool), typeof(Gauge), new PropertyMetadata(true));

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(Gauge), new PropertyMetadata(OnToolTipTextPropertyChanged));

        /// <summary>
        /// Everything drawn on the gauge's grid, in the order added.
        /// </summary>
        internal ObservableCollection<UIElement> GaugeChildren { get; private set; }

        /// <summary>
        /// Without graphics hardware WPF renders in software, as it does in emulators and virtual machines; animations
        /// then start sooner there.
        /// </summary>
        internal bool CheckIfRunningInEmulator()
        {
            // The rendering tier sits in the high word. For example, a Tier of 0x00020000 shifts
            // to 2, while 0 means rendering is done in software.
            return (System.Windows.Media.RenderCapability.Tier >> 16) == 0;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without these parts leaves the fields null, and every method that uses
            // them then returns early.
            _contentControlBackground = GetTemplateChild(ContentControlBackgroundName) as Border;
            _gaugeChildrenGrid = GetTemplateChild(GaugeChildrenGridName) as Grid;

            Canvas toolTipCanvas = GetTemplateChild(ToolTipCanvasName) as Canvas;
            if (toolTipCanvas != null)
            {
                // A UIElement can have only one parent, so re-applying a template must first
                // remove the tip from the old canvas.
                Detach(_toolTip);
                toolTipCanvas.Children.Add(_toolTip);
            }

            // Children added before this point exist only in GaugeChildren, because
            // GaugeChildren_CollectionChanged returned early without a grid.
            if (_gaugeChildrenGrid != null)
                foreach (UIElement child in GaugeChildren)
                {
                    Detach(child);
                    _gaugeChildrenGrid.Children.Add(child);
                }

            // Running this only after the grid exists means scales declared in XAML are already
            // counted, so no default scale is added next to them.
            EnsureDefaultScale();
            UpdateBackground();
        }

        private ObservableCollection<T> CreateElementCollection<T>() where T : VisifireElement
        {
            ObservableCollection<T> collection = new ObservableCollection<T>();
            // All four collections share this one handler.
            collection.CollectionChanged += Elements_CollectionChanged;
            return collection;
        }

        private void Elements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Old items are handled before new ones, so a Replace first removes the old element
            // and then adds the new one.
            if (e.OldItems != null)
                foreach (VisifireElement element in e.OldItems)
                    RemoveElement(element);

            // Clear() reports no old items: whatever is no longer in a collection goes.
            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (VisifireElement element in GaugeChildren.OfType<VisifireElement>().Where(child => !Contains(child)).ToList())
                    RemoveElement(element);

            if (e.NewItems != null)
                foreach (VisifireElement element in e.NewItems)
                    AddElement(element);

            // Runs after every change; it does nothing until the grid exists.
            RefreshLayout();
        }

        /// <summary>
        /// Scales lie lowest, ranges over them and indicators on top.
        /// </summary>
        private void AddElement(VisifireElement element)
        {
            // The Gauge link is set first, so the calls below can already reach this gauge.
            element.Gauge = this;
            // Scales get 0, ranges 1, everything else 2; elements with equal z-order keep the
            // order in which they were added.
            Panel.SetZIndex(element, element is Scale ? 0 : element is Range ? 1 : 2);
            GaugeChildren.Add(element);

            Indicator indicator = element as Indicator;
            if (indicator != null)
                indicator.Scale = indicator.GetReferringScale();

            // A scale of the user's replaces the default ones; the collections may not change inside their own change event.
            Scale scale = element as Scale;
            // Example: adding a LinearScale to a circular gauge that holds a default circular
            // scale still queues the removal. RemoveDefaultScales then calls EnsureDefaultScale,
            // which adds a fresh default circular scale because CircularScales is empty. That new
            // scale is itself a default, so it queues nothing.
            if (scale != null && !scale._isDefault && CircularScales.Cast<Scale>().Concat(LinearScales).Any(s => s._isDefault))
                Dispatcher.BeginInvoke(new Action(RemoveDefaultScales));
        }

        private void RemoveElement(VisifireElement element)
        {
            Scale scale = element as Scale;
            // The call runs only for a scale that this gauge still owns.
            if (scale != null && element.Gauge == this)
                scale.RemoveReferringIndicatorsAndRanges();

            GaugeChildren.Remove(element);
            // The link is cleared last, after the element has left GaugeChildren.
            element.Gauge = null;
        }

        private bool Contains(VisifireElement element)
        {
            // A linear search over all four collections, used to find what a Reset left behind.
            return LinearScales.Concat<VisifireElement>(CircularScales).Concat(Ranges).Concat(Indicators).Contains(element);
        }

        /// <summary>
        /// Adds at most one scale, and only of the current Type's kind; the _isDefault mark lets a
        /// user scale replace it later.
        /// </summary>
        private void EnsureDefaultScale()
        {
            if (_gaugeChildrenGrid == null)
                return;

            if (Type == GaugeTypes.Circular && CircularScales.Count == 0)
                CircularScales.Add(new CircularScale { _isDefault = true });
            else if (Type == GaugeTypes.Linear && LinearScales.Count == 0)
                LinearScales.Add(new LinearScale { _isDefault = true });
        }

        private void RemoveDefaultScales()
        {
            // ToList takes a copy, so items can be removed while looping.
            foreach (CircularScale scale in CircularScales.Where(s => s._isDefault).ToList())
                CircularScales.Remove(scale);

            foreach (LinearScale scale in LinearScales.Where(s => s._isDefault).ToList())
                LinearScales.Remove(scale);

            // Refills with a new default if the current kind is left with no scale.
            EnsureDefaultScale();
        }

        /// <summary>
        /// Shows the scales of the gauge's kind and redraws them with everything placed on them.
        /// </summary>
        private void RefreshLayout()
        {
            if (_gaugeChildrenGrid == null)
                return;

            // Scales of both kinds are visited. Those whose ValidateParent returns false are
            // collapsed but are still updated.
            foreach (Scale scale in CircularScales.Cast<Scale>().Concat(LinearScales))
            {
                scale.Visibility = scale.ValidateParent() ? Visibility.Visible : Visibility.Collapsed;
                scale.UpdateElementsWithRespectToScale(true);
            }

            // State indicators get their own layout pass after the scales.
            foreach (StateIndicator stateIndicator in Indicators.OfType<StateIndicator>())
                stateIndicator.UpdateIndicatorLayout();
        }

        /// <summary>
        /// The full circular dial gets a round background in the middle; every other look fills the gauge.
        /// </summary>
        private void UpdateBackground()
        {
            if (_contentControlBackground == null)
                return;

            // Example: a 300 by 200 gauge gets a 200 by 200 border with corner radius 100, which
            // is a circle.
            if (Type == GaugeTypes.Circular && DefaultTemplate == DefaultTemplates.Default)
            {
                double side = Math.Min(ActualWidth, ActualHeight);
                _contentControlBackground.Width = side;
                _contentControlBackground.Height = side;
                _contentControlBackground.CornerRadius = new CornerRadius(side / 2);
            }
            else
            {
                // Clearing the local values returns the border to its template or style values.
                _contentControlBackground.ClearValue(WidthProperty);
                _contentControlBackground.ClearValue(HeightProperty);
                _contentControlBackground.ClearValue(Border.CornerRadiusProperty);
            }
        }

        private void GaugeChildren_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Before a template is applied the grid is missing; OnApplyTemplate later moves the
            // waiting children over.
            if (_gaugeChildrenGrid == null)
                return;

            if (e.OldItems != null)
                foreach (UIElement child in e.OldItems)
                    _gaugeChildrenGrid.Children.Remove(child);

            if (e.NewItems != null)
                foreach (UIElement child in e.NewItems)
                    _gaugeChildrenGrid.Children.Add(child);
        }

        private static void Detach(UIElement element)
        {
            // Only a Panel parent is handled; an element with any other parent is left where it
            // is.
            Panel panel = VisualTreeHelper.GetParent(element) as Panel;
            if (panel != null)
                panel.Children.Remove(element);
        }

        private static void OnLookPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Gauge gauge = (Gauge)d;
            // The default scale is settled before the layout pass, so that pass already sees the
            // scale matching the new Type.
            gauge.EnsureDefaultScale();
            gauge.UpdateBackground();
            gauge.RefreshLayout();
        }

        private static void OnToolTipTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Gauge)d)._toolTip.Hide();
        }

        /// <summary>
        /// These must match the x:Name of the parts in the control template.
        /// </summary>
        private const string ContentControlBackgroundName = "ContentControlBackground";
        private const string GaugeChildrenGridName = "GaugeChildrenGrid";
        private const string ToolTipCanvasName = "ToolTipCanvas";

        /// <summary>
        /// Internal so that elements can show and hide the shared tip.
        /// </summary>
        internal Border _contentControlBackground;
        internal Visifire.Commons.ToolTip _toolTip;
        /// <summary>
        /// Stays null until OnApplyTemplate finds the grid.
        /// </summary>
        private Grid _gaugeChildrenGrid;
    }
}
