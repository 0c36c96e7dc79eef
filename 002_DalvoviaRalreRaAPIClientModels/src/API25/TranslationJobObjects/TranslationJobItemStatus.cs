/*
 * Item states implicitly numbered 0 to 7, so default is Resolved.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public enum TranslationJobItemStatus
    {
        Resolved,

        InTranslation,

        TranslationInReview,

        TranslationApproved,

        Cancelled,

        CancellationRequested,

        SkippedSending,

        SkippedRetrieving
    }
}
