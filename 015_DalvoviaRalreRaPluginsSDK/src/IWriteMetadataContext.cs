using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Provides provider object information during WriteMetadata processing.
    /// </summary>
    public interface IWriteMetadataContext : IMetadataContext
    {
        /// <summary>
        /// The ILogService that is relevant for your local server installation.
        /// </summary>
        [Obsolete("Please use the LogService from the PluginConfiguration instead.")]
        ILogService LogService { get; }

        /// <summary>
        /// Get the original value of a field of type Number.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The decimal value</returns>
        decimal? GetOriginalNumberFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the original value of a field of type DateTime.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The DateTime value</returns>
        DateTime? GetOriginalDateTimeFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the original value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The string value</returns>
        string GetOriginalStringFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the original value of a field.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="valueType">
        /// If the field can be content, the type defines if you want only value, or if you want an
        /// element containing the type, language and a value otherwise.
        /// </param>
        /// <param name="level">The field level</param>
        /// <returns>The original value</returns>
        string GetOriginalStringFieldValue(string name, IshLevel level, IshValueType valueType);

        /// <summary>
        /// Get the original value of a field of type MultiNumber.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>A list of decimal values</returns>
        List<decimal> GetOriginalMultiNumberFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the original value of a field of type MultiDateTime.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>A list of DateTime values</returns>
        List<DateTime> GetOriginalMultiDateTimeFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the original value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>A list of string values</returns>
        List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level);

        /// <summary>
        /// Get the original value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="valueType">
        /// If the field can be content, the type defines if you want only value, or if you want an
        /// element containing the type, language and a value otherwise.
        /// </param>
        /// <param name="level">The field level</param>
        /// <returns>The original value</returns>
        List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level, IshValueType valueType);

        /// <summary>
        /// Get the value converted to the string data type.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>The value as string</returns>
        string GetOriginalFieldValueAsString(string name, IshLevel level);

        /// <summary>
        /// Get the original value of a field.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="valueType">
        /// If the field can be content, the type defines if you want only value, or if you want an
        /// element containing the type, language and a value otherwise.
        /// </param>
        /// <param name="level">The field level</param>
        /// <returns>The original value</returns>
        string GetOriginalFieldValueAsString(string name, IshLevel level, IshValueType valueType);

        /// <summary>
        /// Gets the language of the latest version.
        /// </summary>
        /// <param name="valueType">
        /// If the field can be content, the type defines if you want only value, or if you want an
        /// element containing the type, language and a value otherwise.
        /// </param>
        /// <returns>The language</returns>
        string GetLanguage(IshValueType valueType);

        /// <summary>
        /// Set the value of a field of type Number.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        void SetNumberFieldValue(string name, IshLevel level, decimal? value);

        /// <summary>
        /// Set the value of a field of type DateTime.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        void SetDateTimeFieldValue(string name, IshLevel level, DateTime? value);

        /// <summary>
        /// Set the value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        void SetStringFieldValue(string name, IshLevel level, string value);

        /// <summary>
        /// Set the value of a field of type String.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        /// <param name="valueType">
        /// If the field can be content, the type defines if you want only value, or if you want an
        /// element containing the type, language and a value otherwise. Other options are language or id
        /// </param>
        void SetStringFieldValue(string name, IshLevel level, string value, IshValueType valueType);

        /// <summary>
        /// Set the value of a field of type MultiNumber.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        void SetMultiNumberFieldValue(string name, IshLevel level, List<decimal> value);

        /// <summary>
        /// Set the value of a field of type MultiDateTime.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        void SetMultiDateTimeFieldValue(string name, IshLevel level, List<DateTime> value);

        /// <summary>
        /// Set the value of a field of type MultiString.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        void SetMultiStringFieldValue(string name, IshLevel level, List<string> value);

        /// <summary>
        /// Set the value of a field of type MultiString.
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <param name="value">The value</param>
        /// <param name="valueType">
        /// If the field can be content, the type defines if you want only value, or if you want an
        /// element containing the type, language and a value otherwise. Other options are language or id
        /// </param>
        void SetMultiStringFieldValue(string name, IshLevel level, List<string> value, IshValueType valueType);

        /// <summary>
        /// Returns whether the an editable field has been changed.
        /// 
        /// Only readonly values are coming back empty. Any other field tends to return the empty string when not set.
        /// Result set from webdav get collection respond (setting is per row)
        /// EmptyValueIsNullValue 
        /// T: value, multi-value, milestone, pickup tables, etc.
        /// F: ..., content, label
        /// </summary>
        /// <param name="name">The field name</param>
        /// <param name="level">The field level</param>
        /// <returns>True if it has changed</returns>
        bool IsFieldValueChanged(string name, IshLevel level);

        /// <summary>
        /// Returns whether an object has changed.
        /// </summary>
        /// <returns>True if the object has changed, i.e. if IsFieldValueChanged has been called returning true for any of the editable fields</returns>
        bool IsObjectChanged();
    }
}
