/*
 * Translation statuses, Initial through Automatic, numbered 0 to 5; their names equal the status
 * strings in Constants.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components
{
    public enum TranslationStatusType
    {
        Initial,
        InTranslation,
        TranslationInReview,
        TranslationApproved,
        TranslationRejected,
        Automatic,
    }
}
