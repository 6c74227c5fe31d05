/*
 * Delegate type for axis-replaced notifications that a TChart sends.
 */
namespace SydeMex.CyriTia.WPF.Chart
{
  internal delegate void EventAxisReplaced(TChart sender, EventAxisReplacedArg e);   
}
