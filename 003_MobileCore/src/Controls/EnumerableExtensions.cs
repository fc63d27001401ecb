using System.Collections.Generic;

namespace Mobile.Core.Controls
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The position of the first element equal to item, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, T item)
        {
            var index = 0;
            foreach (var element in source)
            {
                if (Equals(element, item)) return index;
                index++;
            }
            return -1;
        }
    }
}
