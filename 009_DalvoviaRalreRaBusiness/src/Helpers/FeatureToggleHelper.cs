/*
 * Exposes feature switches by returning boolean flags read straight from the ConfigurationCard
 * given at construction. No flag is cached or combined with another, so each answer reflects what
 * the card holds at the moment of the call.
 */
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components.Settings;

namespace Dalvovia.RalreRa.Business.Helpers
{
    public class FeatureToggleHelper : IFeatureToggleHelper
    {
        private readonly ConfigurationCard _configurationCard;

        public FeatureToggleHelper(ConfigurationCard configurationCard)
        {
            // The card is stored without a null check, so a null card only surfaces on the first
            // query.
            _configurationCard = configurationCard;
        }

        public bool IsDraftSpaceEnabled()
        {
            return _configurationCard.EnableDraftSpace;
        }

        public bool IsSmartTaggingEnabled()
        {
            return _configurationCard.EnableSmartTagging;
        }

        public bool IsReviewSpaceEnabled()
        {
            return _configurationCard.EnableReviewSpace;
        }

        /// <summary>
        /// Document history has its own flag per space and is not combined with IsDraftSpaceEnabled
        /// or IsReviewSpaceEnabled here.
        /// </summary>
        public bool IsDraftSpaceDocumentHistoryEnabled()
        {
            return _configurationCard.EnableDocumentHistoryForDraftSpace;
        }

        public bool IsReviewSpaceDocumentHistoryEnabled()
        {
            return _configurationCard.EnableDocumentHistoryForReviewSpace;
        }

        public bool IsDraftCompanionEnabled()
        {
            return _configurationCard.EnableDraftCompanion;
        }
    }
}
