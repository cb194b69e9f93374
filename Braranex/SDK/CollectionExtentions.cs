using System;
using System.Collections.Generic;

namespace Braranex.SDK
{
    /// <summary>
    /// A Class that contains some useful extension methods related to collection types
    /// </summary>
    public static class CollectionExtentions
    {
        /// <summary>
        /// A null sequence does nothing; a null action still throws once the sequence has an item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null) { return; }

            foreach (T Item in source)
            {
                action(Item);
            }
        }
    }
}
