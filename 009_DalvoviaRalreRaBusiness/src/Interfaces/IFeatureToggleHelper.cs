/*
 * Declares six parameterless boolean checks, one per feature switch. InheritedExport lets MEF
 * export any implementing class under this interface type.
 */
using System.ComponentModel.Composition;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for FeatureToggle operations
    /// </summary>
    [InheritedExport( typeof( IFeatureToggleHelper ))]
    public interface IFeatureToggleHelper {
        bool IsDraftSpaceEnabled();
        bool IsSmartTaggingEnabled();
        bool IsReviewSpaceEnabled();
        bool IsDraftSpaceDocumentHistoryEnabled();
        bool IsReviewSpaceDocumentHistoryEnabled();
        bool IsDraftCompanionEnabled();
    }
}
