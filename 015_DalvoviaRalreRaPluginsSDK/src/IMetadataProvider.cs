using System;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Provides provider object information during WriteMetadata processing.
    /// It gives current metadata its getter methods.
    /// </summary>
    public interface IMetadataProvider
    {
        /// <summary>
        /// Check availability first, since getters for a missing field or level may not return a
        /// usable value.
        /// </summary>
        bool IsFieldAvailable(string name, IshLevel level);

        /// <summary>
        /// Get the field type of a certain field
        /// </summary>
        /// <param name="name">field name</param>
        /// <param name="level">field level</param>
        /// <returns>FieldType</returns>
        FieldType GetFieldType(string name, IshLevel level);

        /// <summary>
        /// Gets the multivalue separator.
        /// </summary>
        string MultiValueSeparator { get; }

        /// <summary>
        /// Gets the DateTime format.
        /// </summary>
        string DateTimeFormat { get; }

        /// <summary>
        /// Get the value converted to the string data type.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The value as string</returns>
        string GetFieldValueAsString(string name, IshLevel level);

        /// <summary>
        /// Get the value converted to the string data type.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="valueType">
        /// If the field can be content, the type defines if you prefer element, value, label or id.
        /// none and value both return value
        /// element is the content xml <![CDATA[<con>test</con>]]>
        /// value and none is just test
        /// id returns the ID of the content item (number) and label returns the label associated to the content entry.
        /// </param>
        /// <returns>The value as string</returns>
        string GetFieldValueAsString(string name, IshLevel level, IshValueType valueType);

        /// <summary>
        /// Get the value of a field of type Number.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The decimal value</returns>
        decimal? GetNumberFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the value of a field of type DateTime.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The DateTime value</returns>
        DateTime? GetDateTimeFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The string value</returns>
        string GetStringFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        string GetStringFieldValue(string name, IshLevel level, IshValueType valueType);

        /// <summary>
        /// Get the value of a field of type MultiNumber.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>A list of decimal values</returns>
        List<decimal> GetMultiNumberFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the value of a field of type MultiDateTime.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>A list of DateTime values</returns>
        List<DateTime> GetMultiDateTimeFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>A list of string values</returns>
        List<string> GetMultiStringFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The string value</returns>
        List<string> GetMultiStringFieldValue(string name, IshLevel level, IshValueType valueType);
    }
}
