/*
 * Exposes one settable Action<object> callback, EventHandlerRemover, for implementers to hold.
 */
using System;

namespace SydeMex.CyriTia.WinForms.Common
{
    internal interface IEventCleaner
    {
        Action<object> EventHandlerRemover { get; set; }
    }
}
