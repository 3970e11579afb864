/*
 * Extension helpers: CompareTo tests element-by-element, order-sensitive equality with an array,
 * and AddRange adds items to a set one at a time.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Extensions.Core
{
    public static class CoreExtensions
    {
        //--------------------------------------------------------
        public static bool CompareTo(this IEnumerable<byte> source, byte[] other)
        {
            return source.SequenceEqual(other);
        }

        //--------------------------------------------------------
        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
        {
            // HashSet.Add ignores an item already present, so duplicates are dropped silently.
            foreach (T item in items)
                set.Add(item);
        }
    }
}
