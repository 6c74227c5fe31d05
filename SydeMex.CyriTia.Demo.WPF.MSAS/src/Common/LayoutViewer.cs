/*
 * A control that replaces its whole control template to match a layout mode. It chooses among five
 * templates read once from application resources. Setting LayoutMode swaps the template. The first
 * time a mode other than ExampleOnly is chosen, it also creates a WebBrowser for the description,
 * and then it records the mode. Templates that contain swapPanesButton, paneOne and paneTwo let
 * the user exchange the two panes' content.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
	internal class LayoutViewer : Control
	{
		#region Static

    public static DependencyProperty OLAPControlProperty;

    public static DependencyProperty DescriptionFileProperty;

    /// <summary>
    /// Stays null until CreateBrowserIfNeeded creates the browser, and is then reused for every
    /// later mode.
    /// </summary>
    public static readonly DependencyProperty BrowserProperty =
      DependencyProperty.Register("Browser",
        typeof(WebBrowser),
        typeof(LayoutViewer),
        new UIPropertyMetadata(null));

    static LayoutViewer()
    {
      OLAPControlProperty =
        DependencyProperty.Register("OLAPControl",
			    typeof(Control),
			    typeof(LayoutViewer));

      DescriptionFileProperty =
        DependencyProperty.Register("DescriptionFile",
			    typeof(String),
			    typeof(LayoutViewer));

			// These lookups run on first use of the type. They need Application.Current, and a
			// missing key stores a null template for that mode.
			templates = new Dictionary<LayoutMode, ControlTemplate>();
      templates.Add(LayoutMode.ExampleOnly, (ControlTemplate)System.Windows.Application.Current.Resources["ExampleOnlyTemplate"]);
      templates.Add(LayoutMode.DescriptionOnly, (ControlTemplate)System.Windows.Application.Current.Resources["DescriptionOnlyTemplate"]);
			templates.Add(LayoutMode.HorizontalSplit, (ControlTemplate)System.Windows.Application.Current.Resources["HorizontalSplitTemplate"]);
			templates.Add(LayoutMode.VerticalSplit, (ControlTemplate)System.Windows.Application.Current.Resources["VerticalSplitTemplate"]);
			templates.Add(LayoutMode.DefaultVerticalSplit, (ControlTemplate)System.Windows.Application.Current.Resources["DefaultVerticalSplitTemplate"]);
		}

		private static readonly IDictionary<LayoutMode, ControlTemplate> templates;
		
		#endregion
		
		public LayoutMode LayoutMode
		{
			get
			{
				return layoutMode;
			}
			set
			{
				// The mode is stored last, so a mode without a template throws before layoutMode
				// changes.
				SetTemplateByMode(value);
				CreateBrowserIfNeeded(value);
				layoutMode = value;
			}
		}
		
    public Control OLAPControl
    {
      get { return (Control)GetValue(OLAPControlProperty); }
      set { SetValue(OLAPControlProperty, value); }
    }

    public string DescriptionFile
    {
      get { return (string)GetValue(DescriptionFileProperty); }
      set { SetValue(DescriptionFileProperty, value); }
    }

    private WebBrowser Browser
    {
      get { return (WebBrowser)GetValue(BrowserProperty); }
      set { SetValue(BrowserProperty, value); }
    }


    public override void OnApplyTemplate()
    {
      // This runs again after each template swap, so the new template's swap button gets hooked
      // too.
      base.OnApplyTemplate();
      Button swapPanesButton = GetTemplateChild("swapPanesButton") as Button;
      if (swapPanesButton != null)
        swapPanesButton.Click += swapPanesButton_Click;
    }

    private void swapPanesButton_Click(object sender, RoutedEventArgs e)
    {
      ContentControl paneOne = GetTemplateChild("paneOne") as ContentControl;
      ContentControl paneTwo = GetTemplateChild("paneTwo") as ContentControl;
      if (paneOne == null || paneTwo == null)
        return;
      // Both panes are emptied before the contents are reassigned. An element can have only one
      // parent, so moving it while the other pane still holds it would throw.
      object tmpContent = paneOne.Content;
      paneOne.Content = null;
      object tmpBrowser = paneTwo.Content;
      paneTwo.Content = null;
      paneOne.Content = tmpBrowser;
      paneTwo.Content = tmpContent;
    }

    private void SetTemplateByMode(LayoutMode mode)
    {
      if (!templates.ContainsKey(mode))
        throw new InvalidOperationException("Can't get control template by layout mode: " + mode);
      Template = templates[mode];
    }

    private void CreateBrowserIfNeeded(LayoutMode mode)
    {
      // The description is loaded only when the browser is created. DescriptionFile must therefore
      // be set before the first mode other than ExampleOnly is chosen.
      if (Browser == null && mode != LayoutMode.ExampleOnly)
      {
        Browser = new WebBrowser();
        Browser.ShowDescriptionFile(DescriptionFile);
      }
    }

		/// <summary>
		/// Until LayoutMode is first set, this holds the enum's default value and no template has
		/// been applied.
		/// </summary>
		private LayoutMode layoutMode;
	}
}
