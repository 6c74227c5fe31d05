namespace SydeMex.CyriTia.WPF.Chart.MathLib.Interpolation
{

  #region Spline boundary conditions

  /// <summary>
  /// Defines the boundary conditions for the spline interpolation.
  /// </summary>
  internal enum SplineBoundaryCondition
  {
    /// <summary>
    /// Natural sets the second derivatives at both ends to zero.
    /// </summary>
    Natural = 0,
    ParabolicallyTerminated = 1,
    FirstDerivative = 2,
    SecondDerivative = 3
  };
  #endregion

}
