using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// LOV values read in this repository context, per LOV id and by value id.
    /// </summary>
    internal class LOVCache
    {
        private readonly Dictionary<long, Dictionary<long, LOVValue>> _lovs = new Dictionary<long, Dictionary<long, LOVValue>>();

        /// <summary>
        /// The cached values of one LOV by value id; an LOV not cached yet gets an empty entry.
        /// </summary>
        public Dictionary<long, LOVValue> this[long lovId]
        {
            get
            {
                if (!_lovs.TryGetValue(lovId, out Dictionary<long, LOVValue> lovValues))
                {
                    lovValues = new Dictionary<long, LOVValue>();
                    _lovs.Add(lovId, lovValues);
                }
                return lovValues;
            }
        }

        public void Add(LOVValue lovValue)
        {
            this[lovValue.LovId][lovValue.Id] = lovValue;
        }

        public bool TryGetLovValue(long lovId, long valueId, out LOVValue lovValue)
        {
            lovValue = null;
            return _lovs.TryGetValue(lovId, out Dictionary<long, LOVValue> lovValues) && lovValues.TryGetValue(valueId, out lovValue);
        }

        /// <summary>
        /// Finds a cached value of the LOV whose value or element is the given text.
        /// </summary>
        public bool TryGetLovValue(long lovId, string value, out LOVValue lovValue)
        {
            lovValue = null;
            if (!_lovs.TryGetValue(lovId, out Dictionary<long, LOVValue> lovValues))
            {
                return false;
            }
            foreach (LOVValue cachedLovValue in lovValues.Values)
            {
                if (string.Equals(cachedLovValue.Value, value, StringComparison.Ordinal) || string.Equals(cachedLovValue.Element, value, StringComparison.Ordinal))
                {
                    lovValue = cachedLovValue;
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            _lovs.Clear();
        }
    }
}
