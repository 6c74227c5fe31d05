namespace SydeMex.WinForms.Desktop
{
  /// <summary>
  /// Этот тип описывает сторону, к которой примагничен элемент
  /// </summary>
  internal enum TAnchorSide
  {
    /// <summary>
    /// Default member (0) is asToLeft, so an unset anchor side means left.
    /// </summary>
    asToLeft,    ///< Элемент примагничен к левой стороне
    asRight     ///< Элемент примагничен к правой стороне
  }
}
