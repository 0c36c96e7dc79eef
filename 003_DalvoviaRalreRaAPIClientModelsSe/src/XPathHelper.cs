/*
 * Splits one XPath step of the form name[@a='x' and @b='y'] into an element name and a list of
 * attributes, so GetOrCreateElement can build the element that step describes. Only equality
 * predicates joined by and are understood.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public static class XPathHelper
    {
        /// <summary>
        /// Returns everything before the first bracket, with line breaks removed and trimmed. A
        /// bracket at position 0 counts as no predicate, and blank input gives an empty string.
        /// </summary>
        public static string GetElementNameWithoutAttributes(string nextElementPath)
        {
            if(string.IsNullOrWhiteSpace(nextElementPath))
            {
                return string.Empty;
            }
            int index = nextElementPath.IndexOf("[");
            if(index > 0)
            {
                nextElementPath = nextElementPath.Substring(0, index);
            }
            nextElementPath = nextElementPath.Replace(Environment.NewLine, string.Empty);
            return nextElementPath.Trim();
        }

        public static List<XAttribute> GetAttributes(string nextElementPath)
        {
            var attributes = new List<XAttribute>();
            if(string.IsNullOrWhiteSpace(nextElementPath))
            {
                return attributes;
            }
            int index = nextElementPath.IndexOf("[");
            if (index > 0)
            {
                // Example: ishfield[@name='FTITLE' and @level='logical'] becomes [name='FTITLE'
                // and level='logical']; the brackets are then trimmed and the text is split on
                // and, giving name='FTITLE' and level='logical'.
                var attributeString = nextElementPath.Substring(index, nextElementPath.Length - index)
                    .Replace("@", "")
                    .Replace(Environment.NewLine, string.Empty)
                    .Trim();
                var attributePairs = attributeString.Trim(new [] { '[', ']'})
                    .Split(new [] { "and" }, StringSplitOptions.None);
                foreach (var attributePair in attributePairs)
                {
                    var kvps = attributePair.Split(new [] { '='});
                    if (kvps.Length == 0)
                    {
                        continue;
                    }
                    var name = kvps[0].Trim();
                    string value = string.Empty;
                    if (kvps.Length > 1)
                    {
                        // The name is trimmed, and the value loses surrounding spaces and single
                        // or double quotes, so the example yields attributes name=FTITLE and
                        // level=logical. A pair without = gets an empty value.
                        value = kvps[1].Trim(new[] { ' ', '\'', '"' });
                    }
                    var xAttribute = new XAttribute(name, value);
                    attributes.Add(xAttribute);
                }
            }
            return attributes;
        }
    }
}
