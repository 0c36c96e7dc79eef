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
        /// Builds the same status filter as GenerateStatusFilterFieldValue, but as an API filter
        /// field with Id values. Both switches must be kept in step.
        /// </summary>
        public static IshFilterField ToIshFilterField(this StatusFilter statusFilter)
        {
            FilterFieldValueOperator ishOperator;
            UniqueStringList values = new UniqueStringList();
            switch (statusFilter) {
                case StatusFilter.InProcessAndOnHold:
                    ishOperator = FilterFieldValueOperator.Between;
                    // Between takes OnHold as the lower bound and InProcess as the upper, so the
                    // order of these two lines matters.
                    values.Add(((int)StatusValue.OnHold).ToString());
                    values.Add(((int)StatusValue.InProcess).ToString());
                    break;
                case StatusFilter.InProcessOnly:
                    ishOperator = FilterFieldValueOperator.Equal;
                    values.Add(((int)StatusValue.InProcess).ToString());
                    break;
                case StatusFilter.InProcessAndLater:
                    ishOperator = FilterFieldValueOperator.GreaterThanOrEqual;
                    values.Add(((int)StatusValue.InProcess).ToString());
                    break;
                case StatusFilter.Any:
                    return null;
                default:
                    throw new NotImplementedException($"Unknown statusFilter '{statusFilter.ToString()}'.");
            }

            return new IshFilterField(
                "FISHSTATUSTYPE",
                ISHLevel.Lng, 
                ishOperator,
                values, //the Id's as string's
                IshValueType.Id,
                null);
        }
    }
}
