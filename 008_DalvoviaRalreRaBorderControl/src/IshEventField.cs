using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Table.FieldValues;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Authorization = Dalvovia.RalreRa.Core.Identity.Authorization;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// A container which holds the value of a specific event column.
    /// </summary>
    public class IshEventField : BaseIshField
    {
        /// <summary>
        /// Gets the inner level this event field is located on.
        /// </summary>
        /// <value>
        /// The event monitor level.
        /// </value>
        public ISHEventMonitorLevel Level { get; private set; }
        /// <summary>
        /// Gets the value, which is starts out empty.
        /// </summary>
        /// <value>A string represenation of the value.</value>
        public string Value { get; private set; }
        /// <summary>
        /// Gets the raw value, for accessor usage.
        /// </summary>
        /// <value>One of many subclasses of a table field value.</value>
        public TableFieldValue FieldValue { get; }
        /// <summary>
        /// Gets the underlaying column definition of the table.
        /// </summary>
        /// <value>The definition of the column in the table.</value>
        public ColumnDefinition ColumnDefinition { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IshEventField"/> class.
        /// </summary>
        /// <param name="element">The identifier, corresponding to the name of the column.</param>
        /// <param name="level">The inner level this object wasfrom.</param>
        public IshEventField(string element, ISHEventMonitorLevel level) : base(element)
        {
            // This constructor leaves FieldValue null; only Level, Value and ColumnDefinition are
            // set.
            Level = level;
            Value = string.Empty;
            // The column is looked up by the table name of the level together with the element
            // name, using the Configuration of the base class.
            ColumnDefinition = Configuration.GetColumnDefinition(level.ToTableName(), element);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="IshEventField"/> class.
        /// </summary>
        /// <param name="element">The identifier, corresponding to the name of the column.</param>
        /// <param name="level">The inner level this object wasfrom.</param>
        /// <param name="value">The field table value containing the column's value.</param>
        /// <param name="configuration">For testing purposes to pass in a configuration to use.</param>
        public IshEventField(string element, ISHEventMonitorLevel level, TableFieldValue value, IProjectConfiguration configuration = null) : base(element, configuration)
        {
            FieldValue = value;
            Level = level;
            ColumnDefinition = Configuration.GetColumnDefinition(level.ToTableName(), element);
            Value = string.Empty;
            // For a DateTime column the value must be a DateTableFieldValue, or the cast throws
            // InvalidCastException. A null date leaves Value empty.
            if (ColumnDefinition.Type == ColumnType.Date)
            {
                DateTableFieldValue dateTimeValue = (DateTableFieldValue)value;
                if (dateTimeValue.Value != null)
                    Value = IshConverter.ToString(dateTimeValue.Value.Value, Authorization.Current.DisplayDateTimeFormat, System.DateTimeKind.Local);
                // Returning here skips the string parsing below for date columns.
                return;
            }
            Value = StringParser.ParseString(element, value.ToXmlString(), true, true);
        }
        /// <summary>
        /// Writes the event field to an xml.
        /// </summary>
        /// <param name="writer">The stream writer which contains the xml.</param>
        /// <param name="valueType">Determines how the value is redered.</param>
        public void WriteXml(IshXmlWriter writer, IshValueType valueType)
        {
            writer.WriteStartElement("ishfield");
            writer.WriteAttributeString("name", Element);
            writer.WriteAttributeString("level", Level.ToLevelAttribute());
            // ishvaluetype is omitted for IshValueType.value, so a missing attribute means the
            // plain value.
            if (valueType != IshValueType.value)
            {
                writer.WriteAttributeString("ishvaluetype", valueType.ToStringFast());
            }
            
            // xml:space="preserve" keeps leading and trailing whitespace of the value for XML
            // readers.
            writer.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
            string valueString = Value;
            // Card-typed columns render the referenced card in the requested value type instead of
            // the stored Value, and for that FieldValue must be a NumberTableFieldValue. The card
            // check is made before the LOV check.
            if (ColumnDefinition.IshType != null)
            {
                valueString = ((NumberTableFieldValue)FieldValue).CardValue.ToString(valueType);
            }
            else if (!string.IsNullOrEmpty(ColumnDefinition.ReferenceLovId))
            {
                valueString = ((NumberTableFieldValue) FieldValue).LovValue.ToString(valueType);
            }

            // An empty value leaves the ishfield element without text.
            if (valueString.Length > 0)
            {
                writer.WriteString(valueString);
            }

            writer.WriteEndElement();
        }
    }
}
