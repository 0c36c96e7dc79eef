/*
 * Read-only view of other field values that a handler can consult, with each field addressed by
 * name and IshLevel. Single-value getters return nullable or string results, and multi-value
 * getters return lists. The IshValueType overloads pick which form of a string field is read.
 * IsFieldAvailable and GetFieldType let a caller check a field before choosing a typed getter.
 */
using System;
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IFieldsFilter
    {
        decimal? GetNumberFieldValue(string name, IshLevel level);
        DateTime? GetDateTimeFieldValue(string name, IshLevel level);
        string GetStringFieldValue(string name, IshLevel level);
        string GetStringFieldValue(string name, IshLevel level, IshValueType valueType);
        List<decimal> GetMultiNumberFieldValue(string name, IshLevel level);
        List<DateTime> GetMultiDateTimeFieldValue(string name, IshLevel level);
        List<string> GetMultiStringFieldValue(string name, IshLevel level);
        List<string> GetMultiStringFieldValue(string name, IshLevel level, IshValueType valueType);
        bool IsFieldAvailable(string name, IshLevel level);
        FieldType GetFieldType(string name, IshLevel level);
    }
}
