using System;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    /// A new, unique element name ("GUID-..." like the object ids) for a card that is not stored yet.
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

        public override string ToString()
        {
            return _element;
        }
    }
}
