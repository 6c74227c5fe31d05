/*
 * Static WPF extension helpers for layout sizes, visual and logical tree walks, colour sampling
 * along a gradient, and rendering an element to an image. The tree helpers build on
 * VisualTreeHelper: ParentOfType climbs upward, ChildrenOfType recurses downward, and WalkToParent
 * lazily yields the ancestor chain that GetCoord searches. GetImageSource draws an element into a
 * RenderTargetBitmap. GetDrawingImage instead goes through the UIelement2Jpg exporter and decodes
 * the PNG stream into a System.Drawing bitmap. No state is shared between calls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using SydeMex.CyriTia.WPF.Export;

namespace SydeMex.CyriTia.WPF
{
	public static class RadarExtensions
	{
		#region Size

		/// <summary>
		/// NoInlining keeps each helper as its own stack frame. Each axis takes the smaller of the
		/// measured and the arranged size, so desired 200x50 with actual 150x80 gives 150x50.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Size GetMinActualSize(this FrameworkElement AFrameworkElement) {
			var desiredSize = AFrameworkElement.DesiredSize;
			var requiredWidth = Math.Min(desiredSize.Width, AFrameworkElement.ActualWidth);
			var requiredHeight = Math.Min(AFrameworkElement.DesiredSize.Height, AFrameworkElement.ActualHeight);
			return new Size(requiredWidth, requiredHeight);
		}
		#endregion

		#region Element Tree

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static T ParentOfType<T>(this UIElement element) where T : DependencyObject {
			if (element == null)
				return null;

			// The search starts at the parent, so the element itself is never returned even when
			// it is a T.
			var item = VisualTreeHelper.GetParent(element);
			while (item != null && !(item is T)) {
				var tmpItem = VisualTreeHelper.GetParent(item);
				// When the visual chain ends, the walk continues through the logical Parent of a
				// FrameworkElement. This lets it cross into popups and other detached visual
				// trees.
				if (tmpItem != null) {
					item = tmpItem;
				} else {
					if (item is FrameworkElement) {
						var fe = item as FrameworkElement;
						item = fe.Parent;
					} else {
						break;
					}
				}
			}

			// The walk ends either on a T or on null. It also stops on a non-FrameworkElement with
			// no visual parent, and that node is not a T, so the cast gives null.
			return item as T;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static IList<T> ChildrenOfType<T>(this UIElement element, ref List<T> list) where T : UIElement {
			// Depth-first and pre-order: a match is added before its own children are searched, so
			// nested matches follow their container. The list is shared across all recursion
			// levels.
			var count = VisualTreeHelper.GetChildrenCount(element);
			for (var i = 0; i < count; i++) {
				var item = VisualTreeHelper.GetChild(element, i);
				if (item is T)
					list.Add((T)item);
				var control = item as UIElement;
				if (control != null)
					ChildrenOfType(control, ref list);
			}
			return list;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static IList<T> ChildrenOfType<T>(this UIElement element) where T : UIElement {
			var list = new List<T>();
			// A null element yields an empty list rather than null.
			if (element != null)
				ChildrenOfType(element, ref list);
			return list;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool IsDesignMode(this DependencyObject item) {
			var result = DesignerProperties.GetIsInDesignMode(item);
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static IEnumerable<DependencyObject> WalkToParent(this DependencyObject item) {
			while (item != null) {
				yield return item;
				item = VisualTreeHelper.GetParent(item);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static IEnumerable<TreeViewItem> GetDescendants(this TreeViewItem item, bool returnSelf) {
			// Post-order: the subtree of each child comes before the child, and the item itself
			// comes last when returnSelf is set. Entries that are not TreeViewItem containers are
			// skipped along with everything below them.
			foreach (var child in item.Items) {
				var tvi = child as TreeViewItem;
				if (tvi != null) {
					foreach (var descendant in GetDescendants(tvi, false))
						yield return descendant;
					yield return tvi;
				}
			}

			if (returnSelf) yield return item;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SetVisible(this UIElement item, bool visible) {
			// Collapsed rather than Hidden, so a hidden element also gives up its layout space.
			item.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
		}


		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static IEnumerable<TMember> GetDescendants(this TMember item, bool returnSelf) {
			// Union removes entries that appear in both collections using default equality. It
			// also removes duplicates within them, so each child is visited once per level.
			foreach (var child in item.NextLevelChildren.Union(item.Children)) {
				foreach (var descendant in GetDescendants(child, false))
					yield return descendant;
				yield return child;
			}

			if (returnSelf) yield return item;
		}
		#endregion

		#region Element Properties

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static T ConvertTag<T>(this object obj) {
			var fe = obj as FrameworkElement;
			if (fe == null)
				return default(T);

			// The Tag is cast directly to T, so a value type is unboxed. A non-FrameworkElement
			// gives default(T).
			return (T)fe.Tag;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Point GetCoord(this UIElement e, UIElement relativeTo = null) {
			if (relativeTo == null) {
				// WalkToParent includes e itself, and Last picks the outermost TCustomOLAPGrid on
				// the chain.
				relativeTo = e.WalkToParent().Last(item => item is CyriTia.WPF.TCustomOLAPGrid) as UIElement;
			}

			var transform = e.TransformToVisual(relativeTo);
			// The origin of e mapped into relativeTo's space gives the element's top-left corner
			// there.
			return transform.Transform(new Point(0, 0));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Size GetActualSize(this FrameworkElement e)
		{
			return new Size(e.ActualWidth, e.ActualHeight);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ImageSource GetAppMainWinIcon(this Window w) {
			ImageSource licon = null;
			// The application's main window icon wins, and w's own icon is used only when there is
			// no main window or it has no icon.
			if (Application.Current != null && Application.Current.MainWindow != null) {
				licon = Application.Current.MainWindow.Icon;
			}
			if (licon == null) {
				return w.Icon;
			}
			return Application.Current.MainWindow.Icon;
		}

       #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Windows.Media.Color GetColor(this System.Windows.Media.LinearGradientBrush brush, double position)
        {
            System.Windows.Media.GradientStop minustop = null;
            System.Windows.Media.GradientStop plustop = null;
            // One pass finds an exact match or the nearest stop on each side of position. A
            // position outside all stops takes the colour of the nearest end stop.
            foreach (System.Windows.Media.GradientStop stop in brush.GradientStops)
            {
                if (stop.Offset == position) return stop.Color;
                if (stop.Offset < position)
                    if (minustop == null || minustop.Offset < stop.Offset) minustop = stop;
                if (stop.Offset > position)
                    if (plustop == null || plustop.Offset > stop.Offset) plustop = stop;
            }
            if (minustop == null) return plustop.Color;
            if (plustop == null) return minustop.Color;
            // With stops black at 0 and white at 1, position 0.25 gives division 0.25. Each
            // channel is then 0.25*255 = 63.75, which Convert.ToByte rounds to 64.
            double division = (position - minustop.Offset) / (plustop.Offset - minustop.Offset);
            System.Windows.Media.Color plus = plustop.Color;
            System.Windows.Media.Color minus = minustop.Color;
            byte A = Convert.ToByte(division * (plus.A - minus.A) + minus.A);
            byte R = Convert.ToByte(division * (plus.R - minus.R) + minus.R);
            byte G = Convert.ToByte(division * (plus.G - minus.G) + minus.G);
            byte B = Convert.ToByte(division * (plus.B - minus.B) + minus.B);

            return System.Windows.Media.Color.FromArgb(A, R, G, B);
        }



		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static ImageSource GetImageSource(this FrameworkElement AVisual)
		{
			var source = AVisual;
			double dpi = 1;
			var height = source.ActualHeight;
			var width = source.ActualWidth;

			// w is taken from the height and h from the width. Passing h then w to the bitmap
			// yields ActualWidth by ActualHeight pixels at 96 dpi.
			var w = height * dpi;
			var h = width * dpi;
			// An element that has not been laid out, or has zero size, returns null instead of an
			// empty bitmap.
			if (w <= 0 || h <= 0)
				return null;

			var renderTarget = new RenderTargetBitmap((int)h, (int)w, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);

			var sourceBrush = new VisualBrush(source);
			var drawingVisual = new DrawingVisual();

			using (var drawingContext = drawingVisual.RenderOpen())
			{
				drawingContext.PushTransform(new ScaleTransform(dpi, dpi));
				Brush whiteBrush = null;
				// A white fill is drawn under the VisualBrush, so transparent regions of the
				// element come out white.
				whiteBrush = new SolidColorBrush(Colors.White);
				drawingContext.DrawRectangle(whiteBrush, null, new Rect(new Point(0, 0), new Point(width, height)));
				drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(width, height)));
			}

			renderTarget.Render(drawingVisual);

			return renderTarget;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static System.Drawing.Image GetDrawingImage(this FrameworkElement AVisual)
		{
			var ms = new System.IO.MemoryStream();
			UIelement2Jpg.SetJpgImage(AVisual, ms, 1, 100, ExportFormat.png);
			// The stream is rewound so Bitmap decodes from the start. It is left open because a
			// GDI+ Bitmap built from a stream needs that stream for its lifetime.
			ms.Position = 0;
			var w = new System.Drawing.Bitmap(ms);
			return w;
		}
	}
}
