using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Translation
{
    /// <summary>
    /// The parameter element can contain one or more resolution elements.
    /// When publishing for a number of resolutions, the channel, once it runs the translation management, can use the configuration and send files to the right location.
    /// </summary>
    public class Parameter
    {
        internal const string ElementName = "parameter";
        internal const string NameAttribute = "name";
  
        #region Public Properties

        /// <summary>
        /// Contains the xml of the parameter element
        /// </summary>
        public XElement Xml { get; }

        /// <summary>
        /// Name of the parameter taken from name attribute of the parameter element.
        /// </summary>
        public string Name
        {
            // Null when the name attribute is absent. Parameters uses this value as the lookup
            // key.
            get
            {
                var attribute = Xml.Attribute(NameAttribute);
                return attribute?.Value;
            }
        }

        /// <summary>
        /// The parameter element can contain one or more resolution elements.
        /// When publishing for a number of resolutions, the channel, once it runs the translation management, can use the configuration and send files to the right location.
        /// </summary>
        public List<Resolution> Resolutions { get; }

        #endregion

        /// <summary>
        /// The parameter element can contain one or more resolution elements.
        /// When publishing for a number of resolutions, the channel, once it runs the translation management, can use the configuration and send files to the right location.
        /// </summary>
        public Parameter(XElement xml)
        {
            // Resolutions are read once, here. Resolution elements added to Xml later are not
            // picked up.
            Xml = xml;
            Resolutions = new List<Resolution>();
            foreach (XElement element in Xml.Elements(Resolution.ElementName))
            {
                Resolutions.Add(new Resolution(element));
            }
        }

        /// <summary>
        /// Returns the string representation of the Xml of this parameter element.
        /// </summary>
        public override string ToString()
        {
            return Xml.ToString();
        }
  
    }
}
