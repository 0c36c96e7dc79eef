/*
 * A named preference set whose items are kept in insertion order. GetXml writes the set element
 * with its name attribute, an items wrapper, and one item element per entry with the value as
 * text. The element and attribute names come from Constants, which the IshPreferences parser also
 * reads, so the written xml can be parsed back.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.PreferenceObjects;

namespace Dalvovia.RalreRa.BorderControl.Preferences
{
    /// <summary>
    /// A named set of preference items, written as an ishpreferenceset element with its items.
    /// </summary>
    public class IshPreferenceSet
    {
        private readonly List<IshPreferenceItem> _items = new List<IshPreferenceItem>();

        public string Name { get; }

        public IshPreferenceSet(string name)
        {
            Name = name;
        }

        public IshPreferenceSet(PreferenceSet preferenceSet) : this(preferenceSet.Name)
        {
        }

        public void Add(IshPreferenceItem ishPreferenceItem)
        {
            _items.Add(ishPreferenceItem);
        }

        /// <summary>
        /// A public GetEnumerator allows foreach over the items without implementing IEnumerable.
        /// </summary>
        public IEnumerator<IshPreferenceItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(Constants.IshPreferenceSetNode);
            xmlWriter.WriteAttributeString(Constants.IshPreferenceSetNameAttribute, Name);
            xmlWriter.WriteStartElement(Constants.IshPreferenceItemsNode);
            foreach (IshPreferenceItem item in _items)
            {
                xmlWriter.WriteStartElement(Constants.IshPreferenceItemNode);
                xmlWriter.WriteAttributeString(Constants.IshPreferenceItemNameAttribute, item.Name);
                // A null value is written as empty text, so after a round trip through
                // IshPreferences it reads back as an empty string, not null.
                xmlWriter.WriteString(item.Value ?? string.Empty);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }
}
