/*
 * Shows a member's name and a color swatch, and lets the user change the color by clicking the
 * swatch. The swatch Border comes from the template. When changing is allowed, a click opens a
 * ColorDialog, writes the picked color into the swatch brush, passes it to ColorManager under
 * UniqueName with the owning grid, and rebuilds that grid.
 */
using SydeMex.CyriTia.WPF.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace SydeMex.CyriTia.WPF.Chart
{
    public class ColoredItem : TCSSItem, IStatusable, IMembered
    {
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register("DisplayName",
            typeof(string), typeof(ColoredItem));

        public static readonly DependencyProperty ItemColorProperty = DependencyProperty.Register("ItemColor",
            typeof(Brush), typeof(ColoredItem));

        public ColoredItem(InternalGridChart grid)
        {
            _grid = grid;
            DefaultStyleKey = typeof(ColoredItem);
        }

        private InternalGridChart _grid;

        internal System.Windows.Controls.Border iColor { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            iColor = GetTemplateChild("iColor") as System.Windows.Controls.Border;

            // AllowChangeColor may have been set before the template existed; running the setter
            // again now gives the swatch its hand cursor.
            if (fAllowChangeColor)
                AllowChangeColor = true;

            iColor.MouseLeftButtonUp += iColor_MouseLeftButtonUp;
        }

        private void iColor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is checked on every click, so turning it off stops color changes while the
            // handler stays attached.
            if (!fAllowChangeColor)
                return;
            var cd = new ColorDialog();
            // The swatch background must be a SolidColorBrush; the dialog opens on its current
            // color.
            cd.ColorPicker.SelectedColor = ((SolidColorBrush)iColor.Background).Color;
            cd.ShowDialog();
            // DialogResult is null or false when the dialog is cancelled; only an explicit true
            // applies the color.
            if (cd.DialogResult ?? false)
            {
                ((SolidColorBrush)iColor.Background).Color = cd.ColorPicker.SelectedColor;
                // The swatch brush is changed in place first; then the color is recorded and the
                // grid is rebuilt so the chart shows it.
                ColorManager.ChangeColor(UniqueName, cd.ColorPicker.SelectedColor, _grid);
                _grid.Rebuild();
            }
        }

        private bool fAllowChangeColor;

        public bool AllowChangeColor
        {
            get { return fAllowChangeColor; }
            set
            {
                fAllowChangeColor = value;
                if (iColor != null && fAllowChangeColor)
                    iColor.Cursor = Cursors.Hand;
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
            // Gives no status text for this item.
            return string.Empty;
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
