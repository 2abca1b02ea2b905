using System;
using System.Collections.Generic;
using System.Linq;

namespace peldador.Utils
{
    public static class EnumerableExtensions
    {
        /// <summary>The items ordered by the key, ascending; items with equal keys keep their order.</summary>
        public static IEnumerable<T> NewOrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key)
        {
            return source.OrderBy(key);
        }
    }
}
