/*
 * Lets the user pick text formatting, a highlight colour and a font colour in a picker popup, and
 * applies them to a preview text only when OK is pressed. After loading, each colour panel's
 * toggle buttons behave like a radio group: checking one unchecks the others in the same panel.
 * The app bar's OK button first writes a summary of the chosen styles into the picker, then reads
 * every panel's button states into the preview. Colors.Purple is used as the marker for "no colour
 * button checked", and in that case the preview's local value is cleared instead of being set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.PickerBox
{
    public partial class FirstLook : UserControl
    {
        /// <summary>
        /// True while OnColorButton_Checked is unchecking sibling buttons, so that changes it makes
        /// itself are ignored by the handler.
        /// </summary>
        private bool processingChecked;

        public FirstLook()
        {
            InitializeComponent();
            // The button handlers are attached in Loaded rather than here, so the panels' children
            // are already in place when they are walked.
            this.Loaded += new RoutedEventHandler(FirstLook_Loaded);
        }

        private void FirstLook_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton btn in this.HighlightPanel.Children)
            {
                btn.Checked += new RoutedEventHandler(OnColorButton_Checked);
            }

            foreach (ToggleButton btn in this.FontColorPanel.Children)
            {
                btn.Checked += new RoutedEventHandler(OnColorButton_Checked);
            }
        }

        /// <summary>
        /// Leaves only the sender checked within its panel, so at most one colour per panel stays
        /// selected.
        /// </summary>
        private void OnColorButton_Checked(object sender, RoutedEventArgs e)
        {
            if (processingChecked)
            {
                return;
            }

            this.processingChecked = true;
            ToggleButton btn = sender as ToggleButton;
            // Siblings are found through the Panel that is the button's visual ancestor, so the
            // same handler serves both colour panels.
            Panel panel = btn.FindVisualAncestor<Panel>();

            foreach (ToggleButton otherbtn in panel.Children)
            {
                if (otherbtn != btn)
                {
                    otherbtn.IsChecked = false;
                }
            }
            this.processingChecked = false;
        }
        /// <summary>
        /// The text is lower-cased, so "OK" and "ok" both apply the choices; any other button just
        /// closes the popup and leaves the preview as it was.
        /// </summary>
        private void ApplicationBarInfo_ButtonClick(object sender, ApplicationBarButtonClickEventArgs e)
        {
            if (e.Button.Text.ToLower() == "ok")
            {
                OnOKButton();
            }
            this.formatPicker.IsPopupOpen = false;
        }

        private void OnOKButton()
        {
            // Runs first so that the picker's label shows the new selection before the preview is
            // restyled.
            UpdatePickerContent();

            foreach (ToggleButton btn in this.FormatPanel.Children)
            {
                TextBlock txtBlock = btn.Content as TextBlock;

                bool isChecked = btn.IsChecked.GetValueOrDefault();
                // The button caption picks the property; a caption other than "B", "I" or "U" is
                // skipped.
                switch (txtBlock.Text)
                {
                    case "B":
                        this.preview.FontFamily = isChecked ? Application.Current.Resources["PhoneFontFamilySemiBold"] as FontFamily : Application.Current.Resources["PhoneFontFamilyNormal"] as FontFamily;
                        break;
                    case "I":
                        this.preview.FontStyle = isChecked ? FontStyles.Italic : FontStyles.Normal;
                        break;
                    case "U":
                        this.preview.TextDecorations = isChecked ? TextDecorations.Underline : null;
                        break;
                }
            }

            Color highlightColor = Colors.Purple;
            foreach (ToggleButton btn in HighlightPanel.Children)
            {
                // A null (indeterminate) IsChecked counts as unchecked; the first checked button
                // wins.
                if (btn.IsChecked.GetValueOrDefault() && btn.IsChecked.HasValue)
                {
                    highlightColor = (btn.Background as SolidColorBrush).Color;
                    break;
                }
            }

            Color fontColor = Colors.Purple;
            foreach (ToggleButton btn in FontColorPanel.Children)
            {
                if (btn.IsChecked.GetValueOrDefault() && btn.IsChecked.HasValue)
                {
                    fontColor = (btn.Background as SolidColorBrush).Color;
                    break;
                }
            }

            // Purple means no font colour was chosen, so the local Foreground is cleared and the
            // inherited or styled colour shows again.
            if (fontColor == Colors.Purple)
            {
                this.preview.ClearValue(TextBlock.ForegroundProperty);
            }
            else
            {
                this.preview.Foreground = new SolidColorBrush(fontColor);
            }
            if (highlightColor == Colors.Purple)
            {
                this.previewBorder.ClearValue(Border.BackgroundProperty);
            }
            else
            {
                this.previewBorder.Background = new SolidColorBrush(highlightColor);
            }
        }

        /// <summary>
        /// Builds a comma-separated list in bold, italic, underline order; for example, bold and
        /// underline checked gives "Bold,Underline", and nothing checked gives "Default".
        /// </summary>
        private void UpdatePickerContent()
        {
            string content = string.Empty;
            if (this.boldBtn.IsChecked.GetValueOrDefault() && this.boldBtn.IsChecked.HasValue)
            {
                content = "Bold";
            }
            if (this.italicBtn.IsChecked.GetValueOrDefault() && this.italicBtn.IsChecked.HasValue)
            {
                if (content.Length > 0)
                {
                    content += ",";
                }
                content += "Italic";
            }
            if (this.underlineBtn.IsChecked.GetValueOrDefault() && this.underlineBtn.IsChecked.HasValue)
            {
                if (content.Length > 0)
                {
                    content += ",";
                }
                content += "Underline";
            }
            if (content.Length == 0)
            {
                content = "Default";
            }
            this.formatPicker.Content = content;
        }

    }
}
