/*
 * Puts one Example in a closeable tab. The header and an ExampleTabPane content are built only
 * when the tab raises Loaded, from the example's name, OLAP control, description file and context
 * controls. The other members pass through to the example or to that pane, so SetLayoutMode needs
 * Loaded to have run first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SydeMex.CyriTia.WPF;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  internal class ExampleTabItem : CloseableTabItem
  {
    private readonly Example example;

    public ExampleTabItem(Example example)
    {
      if (example == null)
        throw new ArgumentNullException("example is null");
      this.example = example;
      Loaded += ExampleTabItem_Loaded;
    }

    public TreeNode ExampleNode { get { return example; } }

    public TOLAPGridGeneric GridGeneric { get { return example.OLAPControl.GridGeneric; } }

    public bool HasExample(Example example)
    {
      // This compares identity, not equality, so only the exact Example instance this tab was
      // built with matches.
      return ReferenceEquals(this.example, example);
    }

    public void ClearExample()
    {
      example.Clear();
    }

    public void SetLayoutMode(LayoutMode mode)
    {
      ((ExampleTabPane)Content).SetLayoutMode(mode);
    }

    private void ExampleTabItem_Loaded(object sender, RoutedEventArgs e)
    {
      Header = example.DisplayName;
      var examplePane = new ExampleTabPane();
      examplePane.OLAPControl = example.OLAPControl.Self;
      examplePane.DescriptionFile = example.DescriptionFile;
      examplePane.AddContextControls(example.ContextControls);
      // Each Loaded event builds a fresh pane that replaces whatever content the tab held before.
      Content = examplePane;
    }
  }
}
