/*
 * Declares access to settings metadata and to field and status setup per IshType.
 */
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for Setting operations
    /// </summary>
    [InheritedExport( typeof( ISettings ))]
    public interface ISettings : IBusinessClass {
        IshObjects GetMetadata(IshRequestedFields ishFieldsRequestedMetadata);
        IshFieldSetup RetrieveFieldSetupByIshType(UniqueList<IshType> ishTypes);
        /// <summary>
        /// Takes the user roles and fromStatus as inputs; activityFilter defaults to
        /// ActivityFilter.Active when omitted.
        /// </summary>
        IshLovs GetPossibleTargetStatuses( TargetStatus targetStatus, IshType ishObjectType, UniqueStringList userRoles, string fromStatus, ActivityFilter activityFilter = ActivityFilter.Active );
        IshLovValue GetDefaultInitialStatus( TargetStatus targetStatus, IshType ishObjectType );
        /// <summary>
        /// SetMetadata takes IshRequiredCurrentFields beside the new fields, and AllowUpdate is a
        /// separate check whose throwException defaults to true.
        /// </summary>
        void SetMetadata( IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields );
        bool AllowUpdate( bool throwException = true );
        IshTranslationStatuses GetTranslationStatuses(IshType ishObjectType);
    }
}
