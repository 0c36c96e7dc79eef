/*
 * Specializes UniqueList for string values; its constructors add nothing and pass an empty start,
 * a single item or a collection straight to the base.
 */
using System.Collections.Generic;

namespace Dalvovia.Utilities.Common
{
    public class UniqueStringList : UniqueList<string>
    {
        public UniqueStringList()
        { }

        public UniqueStringList(string item)
            : base(item)
        { }

        public UniqueStringList(UniqueStringList collection)
            : base(collection)
        { }

        public UniqueStringList(IEnumerable<string> collection)
            : base(collection)
        { }
    }
}
