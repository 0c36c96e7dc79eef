using System.ComponentModel.Composition;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.MetadataBinding;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Basic ManagedObjects share the Save and Work flow functions (BorderControl: AddVersion, AddAttachment, CancelCheckOut, CheckOut, CheckIn)
    /// as well as work flow.
    /// </summary>
    /// <remarks>An example of a ManagedObject can be a image, attachment or piece of XML that lives in a version of a Publication</remarks>
    /// <remarks>Related interface names: IEdt</remarks>
    [InheritedExport( typeof( IManagedObject ))]
    public interface IManagedObject : IMetadataRetrievable {
        /// <summary>
        /// A branch number is always derived from a given version, whereas the next version number
        /// may start from no version at all, since fromVersion defaults to null.
        /// </summary>
        IshVersion CalculateNextBranchNumber( string logicalId, IshVersion fromVersion );
        IshVersion CalculateNextVersionNumber( string logicalId, IshVersion fromVersion = null );
        /// <summary>
        /// ishRequiredCurrentFields carries the field values the caller expects the object to hold
        /// at that moment; SetMetadata takes the same guard.
        /// </summary>
        void Delete( long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields );
        /// <summary>
        /// Works like the folder variant but starts from a logical id; includeBaseFolderInPaths
        /// defaults to false.
        /// </summary>
        void FolderLocation( string logicalId, out BaseFolder baseFolder, out System.Collections.Generic.List<string> folderPath, out System.Collections.Generic.List<long> folderRefs, bool includeBaseFolderInPaths = false );
        IshObjectsFolderLocation FolderLocations( Dalvovia.Utilities.Common.UniqueStringList logicalIds );
        IshDataObjects GetDataObjectInfoByIshLngRef( long lngRef );
        /// <summary>
        /// The optional ishParentFolder and includeActions follow the same pattern as the folder
        /// metadata calls.
        /// </summary>
        IshObjects GetMetadata( long lngRef, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null );
        IshDataStreamObject GetDataObjectByLngRef( long lngRef );
        void SetMetadata( long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields );
    }
}
