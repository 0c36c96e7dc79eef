/*
 * Declares user group operations keyed by string group id: permission checks, lookups filtered by
 * ActivityFilter, and create, update and delete.
 */
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for UserGroup operations
    /// </summary>
    [InheritedExport( typeof( IUserGroup ))]
    public interface IUserGroup : IBusinessClass {
        bool AllowCreate( bool throwException = true );
        /// <summary>
        /// AllowUpdate takes the group object that GetIshObjectUserGroup returns for an id;
        /// throwException defaults to true.
        /// </summary>
        bool AllowUpdate( IshObjectUserGroup ishObjectUserGroup, bool throwException = true );
        /// <summary>
        /// RetrieveMetadata takes an explicit list of group ids, whereas Find takes only filters.
        /// </summary>
        IshObjects RetrieveMetadata(UniqueStringList userGroupIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects GetMetadata( string userGroupId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false );
        IshObjectUserGroup GetIshObjectUserGroup( string id );
        void Delete( string userGroupId );
        void Update( string userGroupId, IshFields ishFields );
        /// <summary>
        /// Create returns the new group's string id, the key that Update, Delete and GetMetadata
        /// take.
        /// </summary>
        string Create( string userGroupName, IshFields ishFields );
    }
}
