/*
 * Declares a single readable and writable Text string property for implementing types.
 */
namespace SydeMex.CyriTia.WinForms.Common
{
    internal interface ITextProperty
    {
        string Text { get; set; }
    }
}
