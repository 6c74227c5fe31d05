/*
 * Small WPF helpers: two lazy recursive walks of the visual tree, two properties that read
 * localized resource strings by key, and a rectangle type that may hold a negative width or
 * height. The walks go depth-first through VisualTreeHelper and yield results only as the caller
 * enumerates them, so the tree is read at that time rather than when the method is called. The
 * rectangle's Valid members turn a start point with a signed size into its normalized left, top
 * and positive size.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SydeMex.CyriTia.WPF.Common;
using System.Collections;
using System.Windows.Interop;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;

namespace SydeMex.CyriTia.WPF {
    public class RadarUtilsWPF {

        /// <summary>
        /// Pre-order walk that keeps descending below a match, so a receiver nested inside another
        /// receiver is also returned, after its ancestor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<IDragDropReceiver> GetDragDropReceivers(DependencyObject src) {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(src); i++) {
                DependencyObject child = VisualTreeHelper.GetChild(src, i);
                if (child is IDragDropReceiver) {
                    yield return (IDragDropReceiver)child;
                }
                foreach (var item in RadarUtilsWPF.GetDragDropReceivers(child)) {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Unlike GetDragDropReceivers, this stops at a match: the children of a TResult element
        /// are not searched, so TResult elements nested inside a match are not returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<TResult> GetElemenstOfType<TResult>(System.Windows.DependencyObject src) where TResult : UIElement {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(src); i++) {
                DependencyObject child = VisualTreeHelper.GetChild(src, i);
                if (child is TResult) {
                    yield return (TResult)child;
                } else {
                    foreach (var item in RadarUtilsWPF.GetElemenstOfType<TResult>(child)) {
                        yield return item;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each getter calls RadarUtils.GetResStr with its own name as the key, so the string is looked
    /// up again on every read.
    /// </summary>
    public static class ResStrStatic {
        public static string repResetFilter { [MethodImpl(MethodImplOptions.NoInlining)] get { return SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("repResetFilter"); } }
        public static string rsEditFilter { [MethodImpl(MethodImplOptions.NoInlining)] get { return SydeMex.CyriTia.WPF.Common.RadarUtils.GetResStr("rsEditFilter"); } }
    }

    class Rect2 {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect2(double x, double y, double width, double height) {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Builds a new instance on each read, so a caller can change the result without affecting
        /// later reads.
        /// </summary>
        public static Rect2 Empty { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Rect2(0, 0, 0, 0); } }

        /// <summary>
        /// Compares the four stored values exactly, sign included, so (10,0,-5,0) and (5,0,5,0) are
        /// unequal although both cover the span 5..10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Rect2 rect1, Rect2 rect2) {
            return rect1.X == rect2.X && rect1.Y == rect2.Y && rect1.Width == rect2.Width && rect1.Height == rect2.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Rect2 rect1, Rect2 rect2) {
            return !(rect1 == rect2);
        }

        public double X { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double Y { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double Width { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public double Height { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Example: X=10 and Width=-4 give ValidX=min(10,6)=6 and ValidWidth=4, which is the span
        /// 6..10.
        /// </summary>
        public double ValidX { [MethodImpl(MethodImplOptions.NoInlining)] get { return Math.Min(X, X + Width); } }
        public double ValidY { [MethodImpl(MethodImplOptions.NoInlining)] get { return Math.Min(Y, Y + Height); } }
        public double ValidWidth { [MethodImpl(MethodImplOptions.NoInlining)] get { return Math.Abs(Width); } }
        public double ValidHeight { [MethodImpl(MethodImplOptions.NoInlining)] get { return Math.Abs(Height); } }
    }
}
