/*
 * Pairs a display name with an icon URI, both freely settable.
 */
namespace MetroPageTransitions
{
    using System;

    public class ToDoItem
    {
        public string Name { get; set; }

        public Uri Icon { get; set; }
    }
}
