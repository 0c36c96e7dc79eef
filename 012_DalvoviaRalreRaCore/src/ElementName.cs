using System;
using System.Globalization;
using System.Text;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// An element name: either a new, unique one ("GUID-..." like the object ids) for a card that is
    /// not stored yet, or one conformed from a given value.
    /// </summary>
    public class ElementName
    {
        private readonly string _element;

        /// <summary>
        /// The kind of object the name was made for, e.g. "documentCard".
        /// </summary>
        public string ObjectName { get; }

        public ElementName(string objectName)
        {
            ObjectName = objectName;
            _element = "GUID-" + Guid.NewGuid().ToString("D").ToUpperInvariant();
        }

        /// <summary>
        /// Conforms the value to an element name: trimmed, upper case, every character other than
        /// a letter, digit, '-' or '_' becomes '_', and a 'V' goes before a leading digit. An empty
        /// value throws.
        /// </summary>
        public ElementName(string objectName, string value)
            : this(objectName, string.Empty, value, false, 0)
        {
        }

        /// <summary>
        /// The prefix followed by the conformed value. With truncate and a maximum length above
        /// zero, the value part is cut so the whole name fits.
        /// </summary>
        public ElementName(string objectName, string prefix, string value, bool truncate, int maximumLength)
        {
            ObjectName = objectName;
            string trimmed = (value ?? string.Empty).Trim();
            if (trimmed.Length == 0)
            {
                throw new RequiredParameterNotFoundException(objectName);
            }
            StringBuilder element = new StringBuilder(prefix ?? string.Empty);
            if (element.Length == 0 && char.IsDigit(trimmed[0]))
            {
                element.Append('V');
            }
            foreach (char character in trimmed.ToUpper(CultureInfo.InvariantCulture))
            {
                element.Append((character >= 'A' && character <= 'Z') || (character >= '0' && character <= '9') || character == '-' || character == '_' ? character : '_');
            }
            if (truncate && maximumLength > 0 && element.Length > maximumLength)
            {
                element.Length = maximumLength;
            }
            _element = element.ToString();
        }

        public override string ToString()
        {
            return _element;
        }
    }
}
