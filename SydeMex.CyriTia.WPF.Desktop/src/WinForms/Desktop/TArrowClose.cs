namespace SydeMex.WinForms.Desktop
{
  /// <summary>
  /// Этот тип описыват, какие ключи замыкает элемент.
  /// </summary>
  internal enum TArrowClose
  {
        /// <summary>
        /// Default member (0) is eaNone, so an element closes no key unless one is assigned.
        /// </summary>
        eaNone,	        ///< элемент ни чего не замыкает
        eaChildKey,	    ///< замыкает дочерний ключ
        eaPrimaryKey	///< замыкает родительский ключ
  }

}
