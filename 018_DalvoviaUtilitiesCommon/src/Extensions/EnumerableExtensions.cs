using System.Collections.Generic;
using System.Linq;

namespace Dalvovia.Utilities.Common.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Enumerates the sequence once into a list, so it can be enumerated again without running the query again.
        /// A null sequence gives an empty list.
        /// </summary>
        public static IList<T> EnsureEnumerated<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                return new List<T>();
            }
            return source as IList<T> ?? source.ToList();
        }
    }
}
