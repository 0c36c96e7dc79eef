using System.IO;
using System.Text;
using System.Xml;

namespace Dalvovia.Utilities.Common.Helpers
{
    /// <summary>
    /// Helper methods for reading XML strings and writing text into XML.
    /// </summary>
    public static class IshXmlHelper
    {
        /// <summary>
        /// Creates an <see cref="XmlReader"/> over the given XML string. The reader owns the underlying
        /// <see cref="StringReader"/> and closes it when it is disposed.
        /// </summary>
        public static XmlReader CreateXmlReader(string xml)
        {
            XmlReaderSettings settings = new XmlReaderSettings
            {
                CloseInput = true
            };
            return XmlReader.Create(new StringReader(xml), settings);
        }

        /// <summary>
        /// Removes the characters that are not allowed in XML 1.0, so the text can be written by an <see cref="XmlWriter"/>.
        /// Valid surrogate pairs are kept; null or empty text is returned as it is.
        /// </summary>
        public static string RemoveInvalidXmlChars(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder stringBuilder = null;
            for (int index = 0; index < text.Length; index++)
            {
                char character = text[index];
                if (XmlConvert.IsXmlChar(character))
                {
                    stringBuilder?.Append(character);
                    continue;
                }
                if (index + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[index + 1], character))
                {
                    stringBuilder?.Append(character).Append(text[index + 1]);
                    index++;
                    continue;
                }
                if (stringBuilder == null)
                {
                    stringBuilder = new StringBuilder(text.Length);
                    stringBuilder.Append(text, 0, index);
                }
            }
            return stringBuilder == null ? text : stringBuilder.ToString();
        }
    }
}
