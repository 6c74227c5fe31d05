/*
 * Adds a close button to a tab item. The button is the template part named PART_Close, and a click
 * on it becomes a bubbling CloseTab routed event. Code above the tab can handle that event to
 * close the tab. ClosingEnabled works by reading and writing that button's Visibility. Until the
 * template has been applied, the getter reports false and the setter does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  public class CloseableTabItem : TabItem
  {
    static CloseableTabItem()
    {
      // The event is registered once per type. With the Bubble strategy, handlers attached to
      // ancestors such as the TabControl or window also receive it.
      CloseTabEvent = EventManager.RegisterRoutedEvent("CloseTab", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CloseableTabItem));
      // Without this override, WPF would keep using the TabItem default style, and the template
      // holding PART_Close would never be found.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(CloseableTabItem), new FrameworkPropertyMetadata(typeof(CloseableTabItem)));
    }

    public static readonly RoutedEvent CloseTabEvent;

    public event RoutedEventHandler CloseTab
    {
      add { AddHandler(CloseTabEvent, value); }
      remove { RemoveHandler(CloseTabEvent, value); }
    }

    public bool ClosingEnabled
    {
      get
      {
        Button closeButton = GetClosingButton();
        if (closeButton != null)
        {
          switch (closeButton.Visibility)
          {
            case Visibility.Hidden:
            case Visibility.Collapsed:
              return false;
            case Visibility.Visible:
              return true;
          }
        }

        // This is reached when the template part is missing, for example before the template has
        // been applied.
        return false;
      }
      set
      {
        Button closeButton = GetClosingButton();
        if (closeButton != null)
          closeButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    private Button GetClosingButton()
    {
      return GetTemplateChild("PART_Close") as Button;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // Template children exist only after the template is applied, so the click is hooked here
      // rather than in the constructor.
      Button closeButton = GetClosingButton();
      if (closeButton != null)
        closeButton.Click += closeButton_Click;
    }

    private void closeButton_Click(Object sender, RoutedEventArgs e)
    {
      // The tab itself is the event source, so a handler higher up can read e.Source to know which
      // tab to remove.
      RaiseEvent(new RoutedEventArgs(CloseTabEvent, this));
    }
  }
}
