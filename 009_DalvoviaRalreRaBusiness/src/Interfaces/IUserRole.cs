/*
 * Declares user role operations keyed by string role id, with the same shape as the user group
 * interface: permission checks, filtered lookups, and create, update and delete.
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
    /// Business interface for UserRole operations
    /// </summary>
    [InheritedExport( typeof( IUserRole ))]
    public interface IUserRole : IBusinessClass {
        /// <summary>
        /// AllowUpdate works on the role object that GetIshObjectUserRole returns for an id;
        /// throwException defaults to true.
        /// </summary>
        bool AllowUpdate( IshObjectUserRole ishObjectUserRole, bool throwException = true );
        IshObjects RetrieveMetadata(UniqueStringList userRoleIds, ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects Find(ActivityFilter activityFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        /// <summary>
        /// includeActions has no default here, unlike in RetrieveMetadata and Find.
        /// </summary>
        IshObjects GetMetadata( string userRoleId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions  );
        IshObjectUserRole GetIshObjectUserRole( string id );
        /// <summary>
        /// Create returns the new role's string id.
        /// </summary>
        string Create( string userRoleName, IshFields ishFields );
        void Update( string userRoleId, IshFields ishFields );
        void Delete( string userRoleId );
        bool AllowCreate( bool throwException = true );
    }
}
