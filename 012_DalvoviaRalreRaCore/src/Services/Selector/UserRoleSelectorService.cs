using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Core.Services.Selector
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UserRoleSelectorService"/>; wrapper class around lowlevel classes of selectorservice
    /// </summary> 
    public class UserRoleSelectorService : SelectorService
    {
        /// <summary>
        /// The card types are read from the current configuration on every access.
        /// </summary>
        private static CardTypes CardTypes => ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTUSERROLE);

        /// <summary>
        /// User roles are selected at level none.
        /// </summary>
        public UserRoleSelectorService()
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
            FilterByIds(out objectFilterResultSet, new UniqueStringList(id), CardTypes);
        }

        /// <summary>
        /// .Filter is a starting point for filtering given an cardType and first filterValue. There are many things that can be influenced regarding how a filter will return results (especially for versionables). ⏎  
        /// When filtered out the read-permission is applied restricting access given the user and his/her user-group. The results are further restricted by the status profile and the versionKeyword that is provided.⏎  
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, UniqueStringList ids, FilterFieldValue filterFieldValue)
        {
            // The optional condition is applied in the same query and then flagged, so a later
            // Refine skips it.
            FilterByIds(out objectFilterResultSet, ids, CardTypes, filterFieldValue);
        }

        /// <summary>
        /// .Filter is a starting point for filtering given an cardType and first filterValue. There are many things that can be influenced regarding how a filter will return results (especially for versionables). ⏎  
        /// When filtered out the read-permission is applied restricting access given the user and his/her user-group. The results are further restricted by the status profile and the versionKeyword that is provided.⏎  
        /// </summary>
        public void Filter(out ObjectFilterResultSet objectFilterResultSet, FilterFieldValues filterFieldValues)
        {
            // All pending conditions must be on level none, otherwise FilterByCardTypes throws.
            FilterByCardTypes(out objectFilterResultSet, CardTypes, filterFieldValues);
        }
        #endregion
    }
}
