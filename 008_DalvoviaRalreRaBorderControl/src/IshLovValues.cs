using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.Utilities.Logging;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Collection of IshLovValue
    /// </summary>
    public class IshLovValues
    {
        /// <summary>
        /// May hold empty IshLovValue items, since Add accepts any instance.
        /// </summary>
        private List<IshLovValue> _list;

        /// <summary>
        /// Returns the lov values as LOVValues
        /// </summary>
        public LOVValues LovValues
        {
            get
            {
                // Builds a new LOVValues on every read. Empty items pass their null LovValue
                // along.
                LOVValues lovValues = new LOVValues();
                foreach (IshLovValue ishLovValue in _list)
                {
                    lovValues.Add(ishLovValue.LovValue);
                }
                return lovValues;
            }
        }
        /// <summary>
        /// The number of items
        /// </summary>
        public int Count => _list.Count;

        /// <summary>
        /// Indexer
        /// </summary>
        public IshLovValue this[int index] => _list[index];

        /// <summary>
        /// Creates a new instance of the IshLovValues object
        /// </summary>
        /// <param name="lovValues">LovValues collection</param>
        public IshLovValues(LovValues lovValues) : this()
        {
            // The source must be non-null, or the foreach throws NullReferenceException.
            foreach (LovValue lovValue in lovValues)
            {
                _list.Add(new IshLovValue(lovValue));
            }
        }

        /// <summary>
        /// Creates a new instance of the IshLovValues object
        /// </summary>
        /// <param name="lovValue">LovValue instance created by the LovValueFactory</param>
        public IshLovValues(LovValue lovValue) : this()
        {
            _list.Add(new IshLovValue(lovValue));
        }

        /// <summary>
        /// Creates an empty IshLovValues object
        /// </summary>
        public IshLovValues()
        {
            _list = new List<IshLovValue>();
        }

        /// <summary>
        /// Creates a new instance of the IshLovValues object
        /// </summary>
        /// <param name="lovValues">LovValue array</param>
        public IshLovValues(LovValue[] lovValues) : this()
        {
            foreach (LovValue lovValue in lovValues)
            {
                _list.Add(new IshLovValue(lovValue));
            }
        }


        /// <summary>
        /// Appends the ish lovvalues to the current collection
        /// </summary>
        /// <param name="ishLovValues"></param>
        public void Add(IshLovValues ishLovValues)
        {
            // The same instances are shared, not copied. Adding a collection to itself throws
            // InvalidOperationException, because the list changes while it is being enumerated.
            if (ishLovValues.Count > 0)
            {
                foreach (IshLovValue ishLovValue in ishLovValues)
                {
                    _list.Add(ishLovValue);
                }
            }
        }

        /// <summary>
        /// Adds the ish lovvalue to the current collection
        /// </summary>
        /// <param name="ishLovValue"></param>
        public void Add(IshLovValue ishLovValue)
        {
            _list.Add(ishLovValue);
        }

        /// <summary>
        /// Gets the Xml of the lov values
        /// </summary>
        /// <param name="xmlWriter">So it can be inserted in the Xml stream</param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishlovvalues");
            foreach (IshLovValue ishLovValue in _list)
            {
                // Every item must be non-empty, or its GetXml throws.
                ishLovValue.GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Gets the string of XML representing the IshLovValues object
        /// </summary>
        /// <returns>Gets the string of xml representing the IshLovValues object</returns>
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Gets an enumerator that can iterate through the IshLovValues.
        /// </summary>
        public IEnumerator<IshLovValue> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Converts IshLovValues into a List of string
        /// </summary>
        /// <returns>List of string</returns>
        public List<string> ToStringList()
        {
            // Reads Value, which throws ObjectNotInitializedException for any empty item.
            return _list.Select(ishLovValue => ishLovValue.Value).ToList();
        }
    }
}
