/*
 * Shows a member's name, color and size value, drawn with an Ellipse template part. It carries the
 * same name, color, UniqueName and Member data as ColoredItem, adds ItemSize, and reports a
 * right-click hint as its status text.
 */
using SydeMex.CyriTia.WPF.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
namespace SydeMex.CyriTia.WPF.Chart
{
    public class SizedItem : TCSSItem, IStatusable, IMembered
    {
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName",
            typeof(string), typeof(SizedItem));

        public static readonly DependencyProperty ItemColorProperty = DependencyProperty.Register("ItemColor",
            typeof(Brush), typeof(SizedItem));

        /// <summary>
        /// Registered without metadata, so ItemSize defaults to 0.0 until it is set.
        /// </summary>
        public static readonly DependencyProperty ItemSizeProperty = DependencyProperty.Register("ItemSize",
            typeof(double), typeof(SizedItem));

        public SizedItem(InternalGridChart grid)
        {
            _grid = grid;
            DefaultStyleKey = typeof(SizedItem);
        }

        private InternalGridChart _grid;

        System.Windows.Shapes.Ellipse ell;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ell = GetTemplateChild("ell") as System.Windows.Shapes.Ellipse;

            // AllowChangeSize may have been set before the template existed; running the setter
            // again now gives the ellipse its hand cursor.
            if (fAllowChangeSize)
                AllowChangeSize = true;

            ell.MouseLeftButtonUp += iColor_MouseLeftButtonUp;
        }

        private void iColor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private bool fAllowChangeSize;

        public bool AllowChangeSize
        {
            get { return fAllowChangeSize; }
            set
            {
                fAllowChangeSize = value;
                // Before the template is applied ell is null, so only the flag is stored and
                // OnApplyTemplate sets the cursor later.
                if (ell != null && fAllowChangeSize)
                    ell.Cursor = Cursors.Hand;
            }
        }

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public Brush ItemColor
        {
            get { return (Brush)GetValue(ItemColorProperty); }
            set { SetValue(ItemColorProperty, value); }
        }

        public double ItemSize
        {
            get { return (double)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        private string fUniqueName;

        public string UniqueName
        {
            get
            {
                return fUniqueName;
            }
            set
            {
                fUniqueName = value;
            }
        }

        string IStatusable.ApplyStatus(IEnumerable<UIElement> list)
        {
            // Returns the resource string for the right-click hint instead of an empty status.
            return RadarUtils.GetResStr("hint_RightClickToContext");
        }

        TMember fMember;
        public TMember Member
        {
            get
            {
                return fMember;
            }
            set
            {
                fMember = value;
            }
        }
    }
}
