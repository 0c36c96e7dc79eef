/*
 * Write-side context that WritePluginEngine wraps in a WriteMetadataContext for write plugins. For
 * a field named by a string at an IshLevel, it adds reads of the original value, setters for a new
 * value, and change queries. Members come in single-value and Multi list forms for numbers, dates
 * and strings. Every string member has an extra overload taking an IshValueType, and
 * GetOriginalFieldValueAsString returns any field as text.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public interface IPluginEngineWriteMetadataContext : IPluginEngineReadMetadataContext, IMetadataProvider
    {
        /// <summary>
        /// The GetOriginal members read by field name and level; the single forms return nullable
        /// types, the Multi forms lists.
        /// </summary>
        decimal? GetOriginalNumberFieldValue(string name, IshLevel level);

        DateTime? GetOriginalDateTimeFieldValue(string name, IshLevel level);

        string GetOriginalStringFieldValue(string name, IshLevel level);

        string GetOriginalStringFieldValue(string name, IshLevel level, IshValueType valueType);

        List<decimal> GetOriginalMultiNumberFieldValue(string name, IshLevel level);

        List<DateTime> GetOriginalMultiDateTimeFieldValue(string name, IshLevel level);

        List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level);

        List<string> GetOriginalMultiStringFieldValue(string name, IshLevel level, IshValueType valueType);

        string GetOriginalFieldValueAsString(string name, IshLevel level);

        string GetOriginalFieldValueAsString(string name, IshLevel level, IshValueType valueType);


        /// <summary>
        /// Setters take nullable single values or lists, matching the types of the getters above.
        /// </summary>
        void SetNumberFieldValue(string name, IshLevel level, decimal? value);

        void SetDateTimeFieldValue(string name, IshLevel level, DateTime? value);

        void SetStringFieldValue(string name, IshLevel level, string value);

        void SetStringFieldValue(string name, IshLevel level, string value, IshValueType valueType);

        void SetMultiNumberFieldValue(string name, IshLevel level, List<decimal> value);

        void SetMultiDateTimeFieldValue(string name, IshLevel level, List<DateTime> value);

        void SetMultiStringFieldValue(string name, IshLevel level, List<string> value);

        void SetMultiStringFieldValue(string name, IshLevel level, List<string> value, IshValueType valueType);


        /// <summary>
        /// IsFieldValueChanged asks about one field at one level; IsObjectChanged takes no
        /// arguments and covers the whole object.
        /// </summary>
        bool IsFieldValueChanged(string name, IshLevel level);

        bool IsObjectChanged();
    }
}
