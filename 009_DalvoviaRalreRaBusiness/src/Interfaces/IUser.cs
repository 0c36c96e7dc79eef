/*
 * Declares user operations keyed mainly by string user id, with one metadata read by long userRef,
 * plus role listing, privileges and per-user preference sets addressed by set name. MEF exports
 * implementers under IUser.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Preferences;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for User operations / BorderControl User
    /// </summary>
    [InheritedExport( typeof( IUser ))]
    public interface IUser : IBusinessClass {
        /// <summary>
        /// Role ids come back as a ReadOnlyCollection of NameValue pairs, which callers cannot
        /// change through that collection.
        /// </summary>
        ReadOnlyCollection<NameValue> GetUserRoleIds();
        IshObjects RetrieveMetadata(UniqueStringList userIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects GetMetadata( long userRef, IshRequestedFields ishFieldsRequestedMetadata );
        /// <summary>
        /// Unlike the other reads, this overload requires includeActions explicitly.
        /// </summary>
        IshObjects GetMetadata( string userId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions );
        string Create( string userName, IshFields ishFields );
        void Update( string userId, IshFields ishFields );
        void Delete( string userId );
        /// <summary>
        /// Preference sets are fetched and stored as a whole by setName; DeletePreference can
        /// narrow to one item.
        /// </summary>
        IshPreferenceSet GetPreferenceSet( string userId, string setName );
        void SetPreferenceSet( string userId, IshPreferenceSet ishPreferenceSet );
        IshLovValues GetPrivileges();
        bool AllowUpdate( IshObjectUser ishObject, bool throwException = true );
        bool AllowCreate( bool throwException = true );
        IshObjectUser GetIshObjectUser( string id );
        /// <summary>
        /// itemName is null when omitted.
        /// </summary>
        void DeletePreference(string userId, string setName, string itemName = null);
    }
}
