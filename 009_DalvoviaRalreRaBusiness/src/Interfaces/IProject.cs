/*
 * Declares operations on projects, keyed by string project ids, and on their assignees, keyed by
 * long assignee card ids. A project is created with its fields and a set of assignee ids, and
 * further assignees are added per project with CreateAssignee, which returns the card id.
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
    /// Business interface for Project operations
    /// </summary>
    [InheritedExport( typeof( IProject ))]
    public interface IProject : IBusinessClass {
        /// <summary>
        /// writeAccess and readAccess are optional and null unless passed.
        /// </summary>
        string Create(IshFields ishFields, UniqueStringList assignees, IshLovValues writeAccess = null, IshLovValues readAccess = null);
        long CreateAssignee(string projectId, IshFields ishFields);
        IshObjects Find(IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects RetrieveMetadata(UniqueStringList projectIds, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        IshObjects GetMetadata(string projectId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        /// <summary>
        /// This GetMetadata overload is picked by its long argument and reads one assignee card
        /// rather than a project.
        /// </summary>
        IshObjects GetMetadata(long assigneeCardId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);
        bool AllowCreate( bool throwException = true );
        bool AllowUpdate( BaseIshObject ishObject, bool throwException = true );
        /// <summary>
        /// Updates and deletes take IshRequiredCurrentFields alongside the id, unlike Create.
        /// </summary>
        void Update( string projectId, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields );
        void Delete( string projectId, IshRequiredCurrentFields ishRequiredCurrentFields );
        void UpdateAssignee( long assigneeCardId, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields );
        void DeleteAssignee( long assigneeCardId, IshRequiredCurrentFields ishRequiredCurrentFields );
    }
}
