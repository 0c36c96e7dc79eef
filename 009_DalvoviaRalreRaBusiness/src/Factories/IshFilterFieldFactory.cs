/*
 * Builds the IshFilterField for a StatusFilter: a FISHSTATUSTYPE filter at the language level
 * whose values are status ids as strings, with value type id.
 */
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Business.Factories
{
    internal static class IshFilterFieldFactory
    {      
        /// <summary>
        /// Extension method with the same case mapping as
        /// CoreFilterFieldValueFactory.GenerateStatusFilterFieldValue, but the ids are formatted by
        /// int.ToString with the current culture.
        /// </summary>
        public static IshFilterField ToIshFilterField(this StatusFilter statusFilter)
        {
            FilterFieldValueOperator ishOperator;
            UniqueStringList values = new UniqueStringList();
            switch (statusFilter) {
                case StatusFilter.DraftOrLatestReleasedVersions:
                    ishOperator = FilterFieldValueOperator.Between;
                    // Between takes Draft as the lower bound and Released as the upper, so the
                    // order of these two lines matters.
                    values.Add(((int)StatusType.Draft).ToString());
                    values.Add(((int)StatusType.Released).ToString());
                    break;
                case StatusFilter.LatestReleasedVersions:
                    ishOperator = FilterFieldValueOperator.Equal;
                    values.Add(((int)StatusType.Released).ToString());
                    break;
                case StatusFilter.AllReleasedVersions:
                    ishOperator = FilterFieldValueOperator.GreaterThanOrEqual;
                    values.Add(((int)StatusType.Released).ToString());
                    break;
                // No status filter means no field, so callers get null.
                case StatusFilter.NoStatusFilter:
                    return null;
                // Any StatusFilter value not listed above throws NotImplementedException.
                default:
                    throw new NotImplementedException($"Unknown statusFilter '{statusFilter.ToString()}'.");
            }

            return new IshFilterField(
                "FISHSTATUSTYPE",
                ISHLevel.Language, 
                ishOperator,
                values, //the Id's as string's
                IshValueType.id,
                null);
        }
    }
}
