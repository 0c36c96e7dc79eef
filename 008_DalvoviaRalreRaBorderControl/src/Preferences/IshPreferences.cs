/*
 * Parses preference sets from xml and writes them back in the same shape, taking every element and
 * attribute name from Constants. The constructor visits each set element under the root, then each
 * item inside its items wrapper, and builds IshPreferenceSet and IshPreferenceItem objects in
 * document order. TryGetValue looks up a set by name, and GetXml or ToString write every set in
 * insertion order.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Common.Helpers;

namespace Dalvovia.RalreRa.BorderControl.Preferences
{
    /// <summary>
    /// Preference sets by name, read from and written as
    /// <code><![CDATA[
    /// <ishpreferencesets>
    ///   <ishpreferenceset name="set"><items><item name="item">value</item></items></ishpreferenceset>
    /// </ishpreferencesets>
    /// ]]></code>
    /// </summary>
    public class IshPreferences
    {
        private readonly List<IshPreferenceSet> _sets = new List<IshPreferenceSet>();

        public IshPreferences()
        {
        }

        /// <summary>
        /// Null or empty input gives no sets. Any other input must have the sets element as its
        /// root, or an XMLParseErrorException names the missing node.
        /// </summary>
        public IshPreferences(string xmlPreferences)
        {
            if (string.IsNullOrEmpty(xmlPreferences)) return;

            XPathNavigator root;
            using (var reader = IshXmlHelper.CreateXmlReader(xmlPreferences))
            {
                root = new XPathDocument(reader).CreateNavigator();
            }
            XPathNavigator setsNavigator = root.SelectSingleNode(Constants.IshPreferenceSetsNode);
            if (setsNavigator == null)
            {
                throw new XMLParseErrorException("xmlPreferences", "Node \"" + Constants.IshPreferenceSetsNode + "\" was not found");
            }
            XPathNodeIterator sets = setsNavigator.Select(Constants.IshPreferenceSetNode);
            while (sets.MoveNext())
            {
                var ishPreferenceSet = new IshPreferenceSet(sets.Current.GetAttribute(Constants.IshPreferenceSetNameAttribute, string.Empty));
                // Only items inside the items wrapper are read; an item placed directly under the
                // set element is not picked up.
                XPathNodeIterator items = sets.Current.Select(Constants.IshPreferenceItemsNode + "/" + Constants.IshPreferenceItemNode);
                while (items.MoveNext())
                {
                    // The value is the element's full text content, including the text of any
                    // child elements. A missing name attribute becomes an empty string.
                    ishPreferenceSet.Add(new IshPreferenceItem(items.Current.GetAttribute(Constants.IshPreferenceItemNameAttribute, string.Empty), items.Current.Value));
                }
                Add(ishPreferenceSet);
            }
        }

        /// <summary>
        /// Names are not checked for duplicates: a second set with the same name is kept, but
        /// TryGetValue returns only the first.
        /// </summary>
        public void Add(IshPreferenceSet ishPreferenceSet)
        {
            _sets.Add(ishPreferenceSet);
        }

        /// <summary>
        /// Finds the set with the given name (ordinal comparison)
        /// </summary>
        public bool TryGetValue(string name, out IshPreferenceSet ishPreferenceSet)
        {
            // Find returns the first set whose Name matches exactly and case-sensitively, or null,
            // in which case the method returns false.
            ishPreferenceSet = _sets.Find(set => set.Name == name);
            return ishPreferenceSet != null;
        }

        public IEnumerator<IshPreferenceSet> GetEnumerator()
        {
            return _sets.GetEnumerator();
        }

        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(Constants.IshPreferenceSetsNode);
            foreach (IshPreferenceSet set in _sets)
            {
                set.GetXml(ref xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }

        public override string ToString()
        {
            // Builds the whole document in a new writer and closes the writer before taking its
            // text.
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }
    }
}
