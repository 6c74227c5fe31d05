/*
 * Delegate for computing a value of type T when it is called.
 */
namespace SydeMex.CyriTia.WPF.Chart.MathLib
{
  internal delegate T OnDemandCompute<T>();
}
