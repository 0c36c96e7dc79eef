using System.Collections.Generic;
using System.Text;
using Dalvovia.RalreRa.Configuration;

using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.LovObjects
{
    /// <summary>
    /// Values keyed by their id; enumeration and ToString follow the dictionary order, not the
    /// order of the value texts.
    /// </summary>
    public class LovValues : IEnumerable<LovValue>
    {
        private readonly Dictionary<long, LovValue> _list;

        // <summary>Number of LOVValues defined for a given LOV defined by Element, read only</summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Initialize 
        /// </summary>
        /// <param name="lovValues"></param>
        public LovValues(Dalvovia.RalreRa.Configuration.LOVValues lovValues)
        {
            _list = new Dictionary<long, LovValue>();
            Add(lovValues);
        }

        /// <summary>
        /// Initialize constructor with a LovValue
        /// </summary>
        /// <param name="lovValue"></param>
        public LovValues(Dalvovia.RalreRa.Configuration.LOVValue lovValue)
        {
            _list = new Dictionary<long, LovValue>();
            Add(new LovValue(lovValue));
        }

        /// <summary>
        /// Initialize empty constructor
        /// </summary>
        public LovValues()
        {
            _list = new Dictionary<long, LovValue>();
        }

        /// <summary>
        /// Add a list of lov values
        /// </summary>
        /// <param name="lovValues">List of lov values</param>
        public void Add(Dalvovia.RalreRa.Configuration.LOVValues lovValues)
        {
            foreach (Dalvovia.RalreRa.Configuration.LOVValue lovValue in lovValues)
                _list.Add(lovValue.Id, new LovValue(lovValue));
        }

        /// <summary>
        /// Add a LovValue
        /// </summary>
        /// <param name="lovValue">LovValue</param>
        public void Add(LovValue lovValue)
        {
            // Throws when a value with the same id is already in the list.
            _list.Add(lovValue.Id, lovValue);
        }

        /// <summary>
        /// Retrives the LovValue from the list
        /// </summary>
        /// <param name="lovValueId">id to retrieve</param>
        /// <param name="lovValue">lovValue to trievie</param>
        /// <returns>indicator if success</returns>
        public bool TryGetValue(long lovValueId, out LovValue lovValue)
        {
            return _list.TryGetValue(lovValueId, out lovValue);
        }

        /// <summary>
        /// Check if a lovValue object already exists in the list.
        /// </summary>
        /// <param name="lovValueId">Id to check</param>
        /// <returns>yes or no</returns>
        public bool ContainsKey(long lovValueId)
        {
            return _list.ContainsKey(lovValueId);
        }

        /// <summary>
        /// Formats the lovValues of the set into a single string using the custom string to seperate LOV values. for SINGLEOCCURRENCE lovdefs, use the ToString()
        /// </summary>
        /// <param name="valueSeparator">The value separator.</param>
        /// <returns>formatted string</returns>
        public string ToString(string valueSeparator)
        {
            StringBuilder sValues = new StringBuilder("");
            foreach (LovValue lovValue in _list.Values)
            {
                // The separator is written only between values: values "A", "B" with separator ",
                // " give "A, B", and an empty list gives an empty string.
                if (sValues.Length > 0)
                    sValues.Append(valueSeparator);
                sValues.Append(lovValue.Value);
            }
            return sValues.ToString();
        }

        public override string ToString()
        {
            // Uses the multi-value separator of the current authorization context, so the result
            // differs per context.
            return this.ToString(Core.Identity.Authorization.Current.MultiValueSeparator);
        }

        public IEnumerator<LovValue> GetEnumerator()
        {
            return new DictionaryEnumerator<long, LovValue>(_list);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
