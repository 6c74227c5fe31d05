namespace MDX
{
    public enum MDXSyntaxForm { Function, Method, Property };

    //This enumeration indicates the the level of optimization.
    //obviously, users will want to always use opt functions, but not all MDX functions are opt, unfortunately    
    public enum MDXFunctionOpt
    {
        /// <summary>
        /// Unknown is listed first, so it is the value of any unassigned field of this type.
        /// </summary>
        Unknown,
        Deprecated,
        Bad,
        Normal,
        Optimized
    };

    public enum MessageType { Informational, Warning, Error };
    public enum OutputFormat { Text, HTML, RTF };

}
