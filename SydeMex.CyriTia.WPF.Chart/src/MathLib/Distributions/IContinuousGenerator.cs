/*
 * Contract for a generator of doubles that can optionally be reset.
 */
namespace SydeMex.CyriTia.WPF.Chart.MathLib.Distributions
{
  internal interface IContinuousGenerator
  {
    double NextDouble();
    bool CanReset { get; }
    void Reset();
  }

}
