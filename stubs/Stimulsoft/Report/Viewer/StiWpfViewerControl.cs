// Stand-in for the Stimulsoft reporting library: the WPF viewer control. There is no report renderer: it shows
// the report's rendered pages as text pages and carries out the viewer commands on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Stimulsoft.Base;
using Stimulsoft.Report.Wpf;

namespace Stimulsoft.Report.Viewer
{
    public class StiWpfViewerControl : UserControl
    {
        private enum ZoomFit { None, OnePage, TwoPages, PageWidth }

        private readonly ScrollViewer scroll = new ScrollViewer { Background = Brushes.Gray, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        private readonly DockPanel findBar = new DockPanel { Visibility = Visibility.Collapsed };
        private readonly TextBox findText = new TextBox();
        private readonly ListBox bookmarks = new ListBox { Width = 180, Visibility = Visibility.Collapsed };
        private readonly ListBox thumbnails = new ListBox { Width = 140, Visibility = Visibility.Collapsed };
        private readonly List<TextBox> pageBoxes = new List<TextBox>();
        private StiReport report;
        private int pageIndex;
        private double zoom = 1;
        private ZoomFit zoomFit;
        private bool editor;
        private bool dotMatrix;
        private bool fullScreen;
        private WindowStyle savedStyle;
        private WindowState savedState;

        public event EventHandler RefreshControlState;
        public event RoutedEventHandler Close;

        public StiWpfViewerControl()
        {
            var find = new Button { Content = "Find Next", Padding = new Thickness(8, 0, 8, 0) };
            find.Click += (sender, e) => FindNext();
            findText.KeyDown += (sender, e) => { if (e.Key == Key.Enter) FindNext(); };
            DockPanel.SetDock(find, Dock.Right);
            findBar.Children.Add(find);
            findBar.Children.Add(findText);
            bookmarks.SelectionChanged += (sender, e) => GoToPage(bookmarks.SelectedIndex);
            thumbnails.SelectionChanged += (sender, e) => GoToPage(thumbnails.SelectedIndex);
            scroll.ScrollChanged += (sender, e) => { if (zoomFit != ZoomFit.None && (e.ViewportWidthChange != 0 || e.ViewportHeightChange != 0)) ApplyZoom(); };
            var root = new DockPanel();
            DockPanel.SetDock(findBar, Dock.Top);
            DockPanel.SetDock(bookmarks, Dock.Left);
            DockPanel.SetDock(thumbnails, Dock.Left);
            root.Children.Add(findBar);
            root.Children.Add(bookmarks);
            root.Children.Add(thumbnails);
            root.Children.Add(scroll);
            Content = root;
            PreviewKeyDown += OnPreviewKeyDown;
            ShowPages();
        }

        public StiReport Report
        {
            get { return report; }
            set
            {
                report = value;
                pageIndex = 0;
                Refresh();
            }
        }

        public StiPageViewMode PageViewMode { get; private set; } = StiPageViewMode.Continuous;
        public bool IsToolFindActivated => findBar.Visibility == Visibility.Visible;
        public bool IsZoomOnePageChecked => zoomFit == ZoomFit.OnePage;
        public bool IsZoomTwoPagesChecked => zoomFit == ZoomFit.TwoPages;
        public bool IsZoomPageWidthChecked => zoomFit == ZoomFit.PageWidth;

        private List<StiPage> Pages => report?.RenderedPages ?? new List<StiPage>();

        #region Commands
        public void InvokeReportOpen()
        {
            var dialog = new OpenFileDialog { Filter = "Reports and documents|*.mrt;*.mrz;*.mrx;*.mdc;*.mdz;*.mdx|All files|*.*" };
            if (dialog.ShowDialog() != true) return;
            Run(() =>
            {
                var file = dialog.FileName;
                var extension = Path.GetExtension(file).ToLowerInvariant();
                string password = null;
                if (extension == ".mrx" || extension == ".mdx")
                {
                    var passwordWindow = new StiLoadPasswordWindow { FileName = file, Owner = Window.GetWindow(this) };
                    if (passwordWindow.ShowDialog() != true) return;
                    password = passwordWindow.Password;
                }
                var newReport = new StiReport();
                if (extension.StartsWith(".md"))
                {
                    if (password == null) newReport.LoadDocument(file);
                    else newReport.LoadEncryptedDocument(file, password);
                }
                else
                {
                    if (password == null) newReport.Load(file);
                    else newReport.LoadEncryptedReport(file, password);
                    newReport.RenderWithWpf(false);
                }
                Report = newReport;
            });
        }

        public void InvokeReportPrint()
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true) return;
            Run(() =>
            {
                var document = new FixedDocument();
                foreach (var page in Pages)
                {
                    var fixedPage = new FixedPage { Width = page.PageWidth, Height = page.PageHeight };
                    fixedPage.Children.Add(page.CreateVisual(dotMatrix));
                    document.Pages.Add(new PageContent { Child = fixedPage });
                }
                dialog.PrintDocument(document.DocumentPaginator, report.ReportName);
            });
        }

        public void InvokeReportSaveDocument()
        {
            var dialog = new SaveFileDialog { Filter = "Document (*.mdc)|*.mdc|Compressed document (*.mdz)|*.mdz", FileName = report.ReportName };
            if (dialog.ShowDialog() == true) Run(() => report.SaveDocument(dialog.FileName));
        }

        public void InvokeReportSendEMailDocument()
        {
            Run(() =>
            {
                var file = Path.Combine(Path.GetTempPath(), report.ReportName + ".mdc");
                report.SaveDocument(file);
                StiEMail.Send(file);
            });
        }

        public void InvokePageNew()
        {
            var size = Pages.Count > 0 ? Pages[pageIndex] : new StiPage();
            var page = new StiPage { PageWidth = size.PageWidth, PageHeight = size.PageHeight };
            Pages.Insert(Math.Min(pageIndex + 1, Pages.Count), page);
            pageIndex = Pages.IndexOf(page);
            Refresh();
        }

        public void InvokePageDelete()
        {
            if (Pages.Count < 2) return;
            Pages.RemoveAt(pageIndex);
            pageIndex = Math.Min(pageIndex, Pages.Count - 1);
            Refresh();
        }

        public void InvokePageDesign()
        {
            var text = StiDialogHelper.Ask(this, "Page " + (pageIndex + 1), Pages[pageIndex].Text, true);
            if (text == null) return;
            Pages[pageIndex].Text = text;
            Refresh();
        }

        public void InvokePageSize()
        {
            var page = Pages[pageIndex];
            var text = StiDialogHelper.Ask(this, "Page size (width; height)",
                page.PageWidth.ToString(CultureInfo.InvariantCulture) + "; " + page.PageHeight.ToString(CultureInfo.InvariantCulture), false);
            if (text == null) return;
            Run(() =>
            {
                var parts = text.Split(';');
                if (parts.Length != 2) throw new FormatException("Enter the page size as: width; height");
                double width = double.Parse(parts[0], CultureInfo.InvariantCulture), height = double.Parse(parts[1], CultureInfo.InvariantCulture);
                if (width <= 0 || height <= 0) throw new FormatException("The page size must be positive.");
                page.PageWidth = width;
                page.PageHeight = height;
                Refresh();
            });
        }

        public void InvokePageGoTo()
        {
            int number;
            var text = StiDialogHelper.Ask(this, "Go to page (1 - " + Pages.Count + ")", (pageIndex + 1).ToString(), false);
            if (int.TryParse(text, out number)) GoToPage(number - 1);
        }

        public void InvokeToolFindSwitch()
        {
            findBar.Visibility = IsToolFindActivated ? Visibility.Collapsed : Visibility.Visible;
            if (IsToolFindActivated) findText.Focus();
            OnRefreshControlState();
        }

        public void InvokeToolEditorSwitch()
        {
            editor = !editor;
            foreach (var box in pageBoxes) box.IsReadOnly = !editor;
            OnRefreshControlState();
        }

        public void InvokeBookmarksSwitch()
        {
            Switch(bookmarks);
        }

        public void InvokeThumbnailsSwitch()
        {
            Switch(thumbnails);
        }

        public void InvokeSetZoom(int percent)
        {
            zoomFit = ZoomFit.None;
            zoom = percent / 100.0;
            ApplyZoom();
        }

        public void InvokeZoomOnePage()
        {
            zoomFit = ZoomFit.OnePage;
            ApplyZoom();
        }

        public void InvokeZoomTwoPages()
        {
            zoomFit = ZoomFit.TwoPages;
            SetViewMode(StiPageViewMode.MultiplePages);
        }

        public void InvokeZoomPageWidth()
        {
            zoomFit = ZoomFit.PageWidth;
            ApplyZoom();
        }

        public void InvokeDotMatrixMode()
        {
            dotMatrix = !dotMatrix;
            Refresh();
        }

        public void InvokeFullScreen()
        {
            var window = Window.GetWindow(this);
            if (window == null) return;
            if (!fullScreen)
            {
                savedStyle = window.WindowStyle;
                savedState = window.WindowState;
                window.WindowStyle = WindowStyle.None;
                window.WindowState = WindowState.Normal;
                window.WindowState = WindowState.Maximized;
            }
            else
            {
                window.WindowStyle = savedStyle;
                window.WindowState = savedState;
            }
            fullScreen = !fullScreen;
            OnRefreshControlState();
        }

        public void InvokeViewModeSinglePage()
        {
            SetViewMode(StiPageViewMode.SinglePage);
        }

        public void InvokeViewModeContinuous()
        {
            SetViewMode(StiPageViewMode.Continuous);
        }

        public void InvokeViewModeMultiplePages()
        {
            SetViewMode(StiPageViewMode.MultiplePages);
        }
        #endregion

        private void SetViewMode(StiPageViewMode mode)
        {
            PageViewMode = mode;
            ShowPages();
            ApplyZoom();
        }

        private void Switch(UIElement pane)
        {
            pane.Visibility = pane.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            OnRefreshControlState();
        }

        private void Refresh()
        {
            bookmarks.ItemsSource = Pages.Select((page, index) =>
                page.Text.Split('\n').Select(line => line.Trim()).FirstOrDefault(line => line.Length > 0) ?? "Page " + (index + 1)).ToList();
            thumbnails.ItemsSource = Pages.Select(page => new Border
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Margin = new Thickness(4),
                Child = new Viewbox { Width = 100, Child = page.CreateVisual(dotMatrix) }
            }).ToList();
            ShowPages();
            ApplyZoom();
        }

        private void ShowPages()
        {
            pageBoxes.Clear();
            Panel panel = PageViewMode == StiPageViewMode.MultiplePages ? (Panel)new WrapPanel() : new StackPanel();
            for (int index = 0; index < Pages.Count; index++)
            {
                var page = Pages[index];
                int number = index;
                var box = new TextBox
                {
                    Text = page.Text,
                    IsReadOnly = !editor,
                    IsInactiveSelectionHighlightEnabled = true,
                    AcceptsReturn = true,
                    TextWrapping = TextWrapping.Wrap,
                    Width = page.PageWidth,
                    Height = page.PageHeight,
                    Padding = new Thickness(48),
                    Margin = new Thickness(8),
                    BorderThickness = new Thickness(0),
                    FontFamily = dotMatrix ? new FontFamily("Courier New") : SystemFonts.MessageFontFamily
                };
                box.TextChanged += (sender, e) => page.Text = box.Text;
                box.GotKeyboardFocus += (sender, e) => pageIndex = number;
                pageBoxes.Add(box);
                if (PageViewMode != StiPageViewMode.SinglePage || index == pageIndex) panel.Children.Add(box);
            }
            scroll.HorizontalScrollBarVisibility = PageViewMode == StiPageViewMode.MultiplePages ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;
            scroll.Content = panel;
        }

        private void ApplyZoom()
        {
            var page = Pages.Count > 0 ? Pages[pageIndex] : new StiPage();
            double width = page.PageWidth + 16, height = page.PageHeight + 16;
            double viewWidth = scroll.ViewportWidth, viewHeight = scroll.ViewportHeight;
            if (viewWidth > 0 && viewHeight > 0)
            {
                if (zoomFit == ZoomFit.OnePage) zoom = Math.Min(viewWidth / width, viewHeight / height);
                else if (zoomFit == ZoomFit.TwoPages) zoom = Math.Min(viewWidth / (2 * width), viewHeight / height);
                else if (zoomFit == ZoomFit.PageWidth) zoom = viewWidth / width;
            }
            ((Panel)scroll.Content).LayoutTransform = new ScaleTransform(zoom, zoom);
            OnRefreshControlState();
        }

        private void GoToPage(int index)
        {
            if (index < 0 || index >= Pages.Count) return;
            pageIndex = index;
            if (PageViewMode == StiPageViewMode.SinglePage) ShowPages();
            ApplyZoom();
            pageBoxes[index].BringIntoView();
        }

        private void FindNext()
        {
            var text = findText.Text;
            if (text.Length == 0 || Pages.Count == 0) return;
            var current = pageBoxes[pageIndex];
            int start = current.SelectionStart + current.SelectionLength;
            for (int step = 0; step <= Pages.Count; step++)
            {
                int index = (pageIndex + step) % Pages.Count;
                int position = Pages[index].Text.IndexOf(text, step == 0 ? start : 0, StringComparison.CurrentCultureIgnoreCase);
                if (position >= 0)
                {
                    GoToPage(index);
                    pageBoxes[index].Select(position, text.Length);
                    return;
                }
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape) return;
            if (fullScreen) InvokeFullScreen();
            else Close?.Invoke(this, new RoutedEventArgs());
            e.Handled = true;
        }

        private void OnRefreshControlState()
        {
            RefreshControlState?.Invoke(this, EventArgs.Empty);
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                StiExceptionProvider.Show(exception);
            }
        }
    }
}
