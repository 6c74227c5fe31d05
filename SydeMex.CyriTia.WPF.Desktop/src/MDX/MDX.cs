using System;

namespace MDX
{
  /// <summary>
  /// Defines whether part of MDX is statement, expression or script.
  /// </summary>
  internal enum MDXConstruct { Unknown, Expression, Statement, Script }

  /// <summary>
  /// Defines MDX data type
  /// </summary>
  public enum MDXDataType { Unknown, Number, String, Member, Tuple, Set, Level, Hierarchy, Dimension, Missing, Flag };
}
