/*
 * Code-behind for the pane that shows one example. Radio buttons choose how the viewer element
 * lays out the example and its description. An optional panel holds extra context controls. Two
 * dependency properties carry the OLAP control and the description file name. On Loaded, and
 * whenever SetLayoutMode is called, the button for the requested mode is focused and checked. The
 * buttons' click handlers set viewer.LayoutMode and show or hide the context panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  public partial class ExampleTabPane
  {
    public static readonly DependencyProperty OLAPControlProperty =
      DependencyProperty.Register("OLAPControl",
        typeof(Control),
        typeof(ExampleTabPane),
        new UIPropertyMetadata(null));

    /// <summary>
    /// The default is an empty string rather than null, so reading DescriptionFile before it is set
    /// gives "".
    /// </summary>
    public static readonly DependencyProperty DescriptionFileProperty =
      DependencyProperty.Register("DescriptionFile",
        typeof(String),
        typeof(ExampleTabPane),
        new UIPropertyMetadata(string.Empty));

    internal ExampleTabPane()
    {
      InitializeComponent();
      Loaded += ExamplePane_Loaded;
      // This must come after InitializeComponent, because the named button fields are null until
      // it runs.
      layoutButtons = CollectLayoutButtons();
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

    public void AddContextControls(ReadOnlyCollection<Control> controls)
    {
      // An empty collection leaves the panel and separator as the XAML declares them, while a null
      // collection throws NullReferenceException here.
      if (controls.Count > 0)
      {
        foreach (Control control in controls)
          contextPanel.Children.Add(WrapControl(control));
        contextPanel.Visibility = Visibility.Visible;
        separator.Visibility = Visibility.Visible;
      }
    }

    internal void SetLayoutMode(LayoutMode mode)
    {
      CheckLayoutButton(mode);
    }

    private void ExamplePane_Loaded(object sender, RoutedEventArgs e)
    {
      // Every load starts from the vertical split button.
      CheckLayoutButton(LayoutMode.VerticalSplit);
    }

    private void CheckLayoutButton(LayoutMode mode)
    {
      var targetButton = GetButtonByLayoutMode(mode);
      targetButton.Focus();
      targetButton.IsChecked = true;
    }

    private ContentControl WrapControl(Control control)
    {
      // Each context control gets 5 pixels of margin on the left and right, so neighbours in the
      // panel don't touch.
      return new ContentControl { Margin = new Thickness(5, 0, 5, 0), Content = control };
    }

    private IDictionary<LayoutMode, RadioButton> CollectLayoutButtons()
    {
      return new Dictionary<LayoutMode, RadioButton> { 
				{ LayoutMode.ExampleOnly, exampleOnlyButton }, 
				{ LayoutMode.DescriptionOnly, descriptionOnlyButton },
				{ LayoutMode.HorizontalSplit, horizontalSplitButton },
				{ LayoutMode.VerticalSplit, verticalSplitButton } 
			};
    }

    private RadioButton GetButtonByLayoutMode(LayoutMode mode)
    {
      // Only four modes have buttons, so asking for LayoutMode.DefaultVerticalSplit ends up here
      // and throws.
      if (!layoutButtons.ContainsKey(mode))
        throw new InvalidOperationException("Can't find layout button for mode: " + mode);
      return layoutButtons[mode];
    }

    private void ExampleOnlyButton_Click(Object sender, RoutedEventArgs e)
    {
      viewer.LayoutMode = LayoutMode.ExampleOnly;
      contextPanel.Visibility = Visibility.Visible;
    }

    private void DescriptionOnlyButton_Click(Object sender, RoutedEventArgs e)
    {
      viewer.LayoutMode = LayoutMode.DescriptionOnly;
      // Hidden keeps the panel's layout space while showing nothing, unlike Collapsed.
      contextPanel.Visibility = Visibility.Hidden;
    }

    private void HorizontalSplitButton_Click(Object sender, RoutedEventArgs e)
    {
      viewer.LayoutMode = LayoutMode.HorizontalSplit;
      contextPanel.Visibility = Visibility.Visible; 
    }

    private void VerticalSplitButton_Click(Object sender, RoutedEventArgs e)
    {
      // The first vertical split uses the DefaultVerticalSplit template, and every later one uses
      // VerticalSplit.
      if (firstShow)
        viewer.LayoutMode = LayoutMode.DefaultVerticalSplit;
      else
        viewer.LayoutMode = LayoutMode.VerticalSplit;
      firstShow = false;
      contextPanel.Visibility = Visibility.Visible;
    }

    private readonly IDictionary<LayoutMode, RadioButton> layoutButtons;
    /// <summary>
    /// This flag is cleared by the first vertical split click and is never set back to true.
    /// </summary>
    private bool firstShow = true;
  }
}
