using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.Table;

namespace Dalvovia.RalreRa.BorderControl.BackgroundTask
{
    /// <summary>
    /// Represents a meta data field of an IshBackgroundTask object
    /// </summary>
    public class IshBackgroundTaskField : BaseIshField
    {
        public IshBackgroundTaskField(string element, ISHBackgroundTaskLevel level, string value, IshValueType valueType): base(element)
        {
            Value = value;
            ValueType = valueType;
            Level = level;
            // The column definition comes from the current project configuration, using the table
            // for the level and the element name.
            ColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(RalreRa.Configuration.Enumerations.ToTableName(Level), Element);
        }


        /// <summary>
        /// Initializes a new IshBackgroundTaskField instance based on a XPathNavigator.
        /// See XML specification for format.
        /// </summary>
        /// <param name="ishField">XPathNavigator pointing to a "ishfield" XML element.</param>
        public IshBackgroundTaskField(XPathNavigator ishField): base(ishField)
        {
            string levelValue = ishField.GetAttribute("level", "");
            ValueType = GetValueType(ishField);
            // The value is the unescaped text content of the element.
            Value = ishField.Value;

            // A missing or empty level attribute defaults to the task level.
            if (levelValue.Length > 0)
            {
                Level = RalreRa.Configuration.Enumerations.ConvertToISHBackgroundTaskLevel(levelValue);
            }
            else
            {
                Level = ISHBackgroundTaskLevel.Task;
            }
            ColumnDefinition = ProjectConfiguration.Current.GetColumnDefinition(RalreRa.Configuration.Enumerations.ToTableName(Level), Element);
        }

        /// <summary>
        /// Gets the meta data field value.
        /// </summary>
        /// <value>the value for this meta data field.</value>
        public string Value { get; }

        /// <summary>
        /// Gets the meta data field value type.
        /// </summary>
        /// <value>the value type for this meta data field.</value>
        public IshValueType ValueType { get; }

        public ISHBackgroundTaskLevel Level { get; }

        public ColumnDefinition ColumnDefinition { get; }

        public void WriteXml(IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishfield");
            xmlWriter.WriteAttributeString("name", Element);
            xmlWriter.WriteAttributeString("level", RalreRa.Configuration.Enumerations.ToLevelAttribute(Level));
            // For None, the ishvaluetype attribute is left out.
            if (ValueType != IshValueType.none)
                xmlWriter.WriteAttributeString("ishvaluetype", RalreRa.Configuration.Enumerations.ToStringFast(ValueType));
            xmlWriter.WriteString(Value);
            xmlWriter.WriteEndElement();
        }
    }
}
