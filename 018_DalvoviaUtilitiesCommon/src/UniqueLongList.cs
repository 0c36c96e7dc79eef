/*
 * Specializes UniqueList for long values; its constructors add nothing and pass an empty start, a
 * single item or a collection straight to the base.
 */
using System.Collections.Generic;

namespace Dalvovia.Utilities.Common
{
    public class UniqueLongList : UniqueList<long>
    {
        public UniqueLongList()
        { }

        public UniqueLongList(long item)
            : base(item)
        { }

        public UniqueLongList(UniqueLongList collection)
            : base(collection)
        { }

        public UniqueLongList(IEnumerable<long> collection)
            : base(collection)
        { }
    }
}
