using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components.LovObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// This object represent an Ish LOV value
    /// </summary>
    public class IshLovValue
    {
        /// <summary>
        /// An empty Lovvalue
        /// </summary>
        public static readonly IshLovValue Empty = new IshLovValue();
        /// <summary>
        /// An actual Lovvalue object
        /// </summary>
        public LovValue LovValue { get; private set; }

        /// <summary>
        /// The Id of the ishlovvalue
        /// </summary>
        public long Id
        {
            get
            {
                // Every accessor throws ObjectNotInitializedException on an empty instance.
                // LovValue has a private setter and is only assigned in constructors, so emptiness
                // never changes after construction.
                if (this.IsEmpty()) { throw new ObjectNotInitializedException("object", "IshLovValue"); }
                return LovValue.Id;
            }
        }
        /// <summary>
        /// The Element of the ishlovvalue
        /// </summary>
        public string Element
        {
            get
            {
                if (this.IsEmpty()) { throw new ObjectNotInitializedException("object", "IshLovValue"); }
                return LovValue.Element;
            }
        }

        /// <summary>
        /// The Value of the ishlovvalue
        /// </summary>
        public string Value
        {
            get
            {
                if (this.IsEmpty()) { throw new ObjectNotInitializedException("object", "IshLovValue"); }
                return LovValue.Value;
            }
        }

        /// <summary>
        /// The LovId of the ishlovvalue
        /// </summary>
        public long LovId
        {
            get
            {
                if (this.IsEmpty()) { throw new ObjectNotInitializedException("object", "IshLovValue"); }
                return LovValue.LovId;
            }
        }

        /// <summary>
        /// The Active of the ishlovvalue
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (this.IsEmpty()) { throw new ObjectNotInitializedException("object", "IshLovValue"); }
                return LovValue.IsActive;
            }
        }

        /// <summary>
        /// The Description of the ishlovvalue
        /// </summary>
        public string Description
        {
            get
            {
                if (this.IsEmpty()) { throw new ObjectNotInitializedException("object", "IshLovValue"); }
                return LovValue.Description;
            }
        }

        /// <summary>
        /// Creates a new IshLovValue from a string value and the hosting LOV definition.
        /// </summary>
        /// <param name="objectName">The object name (used in exceptions for readability)</param>
        /// <param name="lovDefinition">Hosting LOV definition</param>
        /// <param name="value">The value of the ish lovvalue</param>
        /// <param name="allowEmpty">Determines if null or empty is allowed</param>
        internal IshLovValue(string objectName, LOVDefinition lovDefinition, string value, bool allowEmpty)
        {
            // The parsed text only decides whether the instance is empty. The factory still
            // receives the original value.
            if (string.IsNullOrEmpty(StringParser.ParseString(objectName, value, allowEmpty, true)))
            {
                this.LovValue = null;
            }
            else
            {
                // A non-empty value is turned into a LovValue by the factory using the hosting LOV
                // definition.
                this.LovValue = LovValueFactory.GenerateLovValue(lovDefinition, value);
            }
        }

        /// <summary>
        /// Creates a new IshLovValue from a string value and the hosting LOV definition.
        /// </summary>
        /// <param name="objectName">The object name (used in exceptions for readability)</param>
        /// <param name="lovDefinition">Hosting LOV definition</param>
        /// <param name="value">The value of the ish lovvalue</param>
        /// <param name="isElement">Determines if the specified value is an element</param>
        /// <param name="allowEmpty">Determines if null or empty is allowed</param>
        internal IshLovValue(string objectName, LOVDefinition lovDefinition, string value, bool isElement, bool allowEmpty)
        {
            if (string.IsNullOrEmpty(StringParser.ParseString(objectName, value, allowEmpty, true)))
            {
                this.LovValue = null;
            }
            else
            {
                // isElement tells the factory whether the value is an element rather than a
                // display value.
                this.LovValue = LovValueFactory.GenerateLovValue(lovDefinition, value, isElement);
            }
        }

        /// <summary>
        /// Creates an empty IshLovValue
        /// </summary>
        public IshLovValue()
        {
            // Same state as Empty. Every property accessor throws until a LovValue is present.
            LovValue = null;
        }

        /// <summary>
        /// Creates a new IshLovValue from a LovValue RalreRa.Components instance
        /// </summary>
        /// <param name="lovValue">Instance of generated LOV class</param>
        public IshLovValue(LovValue lovValue)
        {
            // Passing null yields an empty instance.
            LovValue = lovValue;
        }

        /// <summary>
        /// Gets the Xml of the lov value
        /// </summary>
        /// <param name="xmlWriter">So it can be inserted in the Xml stream</param>
        public void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishlovvalue");
            // Requires a non-empty instance. On an empty one, LovValue is null and a
            // NullReferenceException is thrown here.
            xmlWriter.WriteAttributeString("ishlovvalueref", this.LovValue.Id.ToString());
            xmlWriter.WriteAttributeString("ishref", this.LovValue.Element);
            // Child order is fixed: label, description, active.
            AppendLabel(xmlWriter);
            AppendDescription(xmlWriter);
            AppendActive(xmlWriter);
            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Gets the string of XML representing the IshLovValue object
        /// </summary>
        /// <returns>Gets the string of xml representing the IshLovValue object</returns>
        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter();
            GetXml(ref xmlWriter);
            xmlWriter.Close();
            return xmlWriter.ToString();
        }

        /// <summary>
        /// Determines if the object has been set
        /// </summary>
        public bool IsEmpty()
        {
            return (this.LovValue == null);
        }
        /// <summary>
        /// Appends the label
        /// </summary>
        internal void AppendLabel(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("label");
            xmlWriter.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
            // The label text is the value of the LovValue. There is no separate label field.
            xmlWriter.WriteString(this.LovValue.Value);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Appends the description
        /// </summary>
        internal void AppendDescription(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("description");
            xmlWriter.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
            string description = this.LovValue.Description;
            // A missing description is written as an empty element rather than omitted.
            if (description == null)
            {
                description = string.Empty;
            }
            xmlWriter.WriteString(description);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Appends the active value
        /// </summary>
        /// <param name="xmlWriter"></param>
        private void AppendActive(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("active");
            // XmlConvert writes lowercase "true"/"false" as XML Schema requires, whereas
            // bool.ToString would give "True"/"False".
            xmlWriter.WriteString(System.Xml.XmlConvert.ToString(LovValue.IsActive));
            xmlWriter.WriteEndElement();
        }
    }
}
