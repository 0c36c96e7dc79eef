/*
 * Declares publication output operations on top of the members inherited from IManagedObject. An
 * output is addressed either by logical id, version, output format and language combination
 * together, or by a single long lngRef; publishing, releasing and their reversals take the lngRef
 * form. MEF exports implementers.
 */
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Business interface for PublicationOutput operations
    /// </summary>
    /// <remarks>Most operations for PublicationOutputs are shared with other managed objects and hence inherit from that business interface.</remarks>
    [InheritedExport( typeof( IPublicationOutput ))]
    public interface IPublicationOutput : IBusinessClass, IManagedObject {
        /// <summary>
        /// ishVersion is passed by ref here and in SetMetadata, TryGetMetadata and Create, so the
        /// implementation can hand a version back.
        /// </summary>
        IshObjects GetMetadata( string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false );
        void SetMetadata( string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields );
        /// <summary>
        /// Reports success as a bool and returns the objects through an out parameter.
        /// </summary>
        bool TryGetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshRequestedFields ishFieldsRequestedMetadata, out IshObjects ishObjects);
        /// <summary>
        /// logicalId is also passed by ref, so the caller's variable can receive the id used.
        /// </summary>
        void Create( long folderRef, ref string logicalId, ref IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshFields ishFields );
        IshObjects Find( StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false );
        void CancelPublish(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields);
        /// <summary>
        /// Publish and Unpublish return a string, while CancelPublish, Release and Unrelease return
        /// nothing.
        /// </summary>
        string Publish( long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields );
        void Release( long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields );
        void Unrelease( long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields );
        string Unpublish(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields);
        IshObjects Containing(string logicalId, IshVersion ishVersion, IshRequestedFields ishFieldsRequestedMetadata);
        void Delete( string logicalId, IshVersion ishVersion, IshLovValue outputFormat, IshLanguageCombination languageCombination, IshRequiredCurrentFields ishRequiredCurrentFields );
        bool AllowUpdate(BaseIshObject ishObject, bool throwException = true);
    }
}
