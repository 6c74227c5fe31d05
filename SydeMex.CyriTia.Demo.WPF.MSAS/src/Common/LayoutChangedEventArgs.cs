/*
 * Event data carrying one layout mode, fixed when the object is created.
 */
using System;
using SydeMex.CyriTia.WPF.Common;

namespace SydeMex.CyriTia.Demo.WPF.Common
{
  internal class LayoutChangedEventArgs : EventArgs
  {
    public LayoutMode LayoutMode { get; private set; }

    public LayoutChangedEventArgs(LayoutMode mode) : base()
    {
      LayoutMode = mode;
    }
  }
}
