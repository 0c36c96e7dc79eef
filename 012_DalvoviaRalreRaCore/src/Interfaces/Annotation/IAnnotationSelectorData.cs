/*
 * Reads annotation data as DataSets, either by annotation id or by reply reference. It builds
 * annotation filter result sets from filter field values, optionally limited to given annotation
 * ids, or from logical cards. RequestedLevel and FilterLevel report the levels it works at.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Interfaces.Annotation
{
    public interface IAnnotationSelectorData
    {
        ISHLevel RequestedLevel { get; }
        ISHLevel FilterLevel { get; }

        DataSet Get(string annotationId);
        IAnnotationFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues, UniqueStringList annotationIds);
        IAnnotationFilterResultSet GenerateFilterResultSet(FilterFieldValues filterFieldValues);

        DataSet Get(long replyRef);
        IAnnotationFilterResultSet GenerateFilterResultSet(MultiCardFieldValue logicalCardFieldValues);
    }
}
