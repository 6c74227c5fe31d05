/*
 * Extends IDisposable with a read-only IsDisposed flag that implementers report.
 */
using System;

namespace SydeMex.CyriTia.WinForms.Common
{
    internal interface IIsDisposable : IDisposable
    {
        bool IsDisposed { get; }
    }
}
