using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TranslationJobSelectorService"/>; wrapper class around lowlevel classes of selectorservice
    /// </summary>
    public class TranslationJobSelectorService : SelectorService
    {
        /// <summary>
        /// The card types are read from the current configuration on every access. The
        /// configuration passed to the base constructor is not used for this.
        /// </summary>
        private static CardTypes CardTypes => ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTTRANSJOB);

        /// <summary>
        /// Translation jobs are selected at level none, the level meant for background work without
        /// UI cards.
        /// </summary>
        public TranslationJobSelectorService()
            : base(ISHLevel.None)
        {
        }

        #region Filter overloads UniqueStringList ids, 

        /// <summary>
        /// .Filter is a starting point for filtering given an cardType and first filterValue. There are many things that can be influenced regarding how a filter will return results (especially for versionables). ⏎  
        /// When filtered out the read-permission is applied restricting access given the user and his/her user-group. The results are further restricted by the status profile and the versionKeyword that is provided.⏎  
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, string id)
        {
            // One identifier is looked up with no field condition.
            FilterByIds(out objectFilterResultSet, new UniqueStringList(id), CardTypes);
        }

        /// <summary>
        /// .Filter is a starting point for filtering given an cardType and first filterValue. There are many things that can be influenced regarding how a filter will return results (especially for versionables). ⏎  
        /// When filtered out the read-permission is applied restricting access given the user and his/her user-group. The results are further restricted by the status profile and the versionKeyword that is provided.⏎  
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids)
        {
            FilterByIds(out objectFilterResultSet, ids, CardTypes);
        }

        /// <summary>
        /// .Filter is a starting point for filtering given an cardType and first filterValue. There are many things that can be influenced regarding how a filter will return results (especially for versionables). ⏎  
        /// When filtered out the read-permission is applied restricting access given the user and his/her user-group. The results are further restricted by the status profile and the versionKeyword that is provided.⏎  
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, FilterFieldValues filterFieldValues)
        {
            // All conditions must be on level none, otherwise FilterByCardTypes throws.
            FilterByCardTypes(out objectFilterResultSet, CardTypes, filterFieldValues);
        }
        #endregion
    }
}
