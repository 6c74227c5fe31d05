using System;

namespace MDX
{
    /// <summary>
    /// Tags an evaluator method as an MDX function of the given category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal class MDXFuncAttribute : Attribute
    {
        public MDXFuncAttribute(MDXFuncCategoryName category)
        {
            Category = category;
        }

        public MDXFuncCategoryName Category { get; private set; }
    }
}
