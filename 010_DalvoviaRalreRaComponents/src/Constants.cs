/*
 * Holds the string forms of baseline entry sources and translation statuses. Being internal, they
 * are usable only inside this assembly, and as const values they are copied into each place that
 * uses them at compile time.
 */
namespace Dalvovia.RalreRa.Components
{
    internal static class Constants
    {
        /// <summary>
        /// Manual has no prefix. Each other source is "expand:" or "save:" followed by the matching
        /// BaselineEntrySource member name without its Expand or Save part, as in "save:Copy" for
        /// SaveCopy. There is no string for None.
        /// </summary>
        public const string BaselineEntrySourceManual = "Manual";
        public const string BaselineEntrySourceExpandNone = "expand:None";
        public const string BaselineEntrySourceExpandLatestAvailable = "expand:LatestAvailable";
        public const string BaselineEntrySourceExpandLatestReleased = "expand:LatestReleased";
        public const string BaselineEntrySourceExpandByBaseline = "expand:ByBaseline";
        public const string BaselineEntrySourceExpandCandidate = "expand:Candidate";
        public const string BaselineEntrySourceExpandFirstVersion = "expand:FirstVersion";
        public const string BaselineEntrySourceSaveManual= "save:Manual";
        public const string BaselineEntrySourceSaveLatestAvailable = "save:LatestAvailable";
        public const string BaselineEntrySourceSaveLatestReleased = "save:LatestReleased";
        public const string BaselineEntrySourceSaveByBaseline = "save:ByBaseline";
        public const string BaselineEntrySourceSaveCandidate = "save:Candidate";
        public const string BaselineEntrySourceSaveFirstVersion = "save:FirstVersion";
        public const string BaselineEntrySourceSaveCopy = "save:Copy";
        public const string BaselineEntrySourceSaveCreateReuse = "save:CreateReuse";

        /// <summary>
        /// These strings match the TranslationStatusType member names exactly, so ToString on a
        /// member gives the same text.
        /// </summary>
        public const string TranslationStatusTypeInitial = "Initial";
        public const string TranslationStatusTypeInTranslation = "InTranslation";
        public const string TranslationStatusTypeTranslationInReview = "TranslationInReview";
        public const string TranslationStatusTypeTranslationApproved = "TranslationApproved";
        public const string TranslationStatusTypeTranslationRejected = "TranslationRejected";
        public const string TranslationStatusTypeAutomatic = "Automatic";
    }
}
