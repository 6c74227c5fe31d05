/*
 * Names the categories that the MDXFunc attribute assigns to formula functions, such as
 * Navigation, Set or Time.
 */
using System;

namespace MDX
{
    enum MDXFuncCategoryName
    {
        Array,
        Conversion,
        DateTime,
        Logical,
        Member,
        Metadata,
        Navigation,
        Numeric,
        Other,
        Properties,
        Set,
        Statistical,
        String,
        Time,
        Value
    }
}
