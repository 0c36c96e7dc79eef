/*
 * Declares retrieval of IshObjects by three kinds of key: string logical ids, long version
 * references and long lngRefs, plus a lookup for one IshVersion. Most keys have a short overload
 * and a fuller one that adds a UniqueList of IshType as filter together with a parent folder.
 * IManagedObject builds on this interface.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.Interfaces {
    /// <summary>
    /// Defining a 'RetrieveMetadata' operation that can retrieve an IshObject from the business, 'RetrieveMetadata' is capable of retrieving a well-known (least common denominator style) set of metadata fields.
    /// </summary>
    public interface IMetadataRetrievable {
        /// <summary>
        /// includeActions has no default in any overload here, so callers must always pass it.
        /// </summary>
        IshObjects RetrieveMetadata(UniqueStringList logicalIdList, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions);
        IshObjects RetrieveMetadata(UniqueList<IshType> ishTypeFilter, UniqueStringList logicalIdList, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder);
        IshObjects RetrieveMetadataByIshVersionRefs(UniqueLongList versionRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder);
        IshObjects RetrieveMetadataByIshVersionRefs(UniqueList<IshType> ishTypeFilter, UniqueLongList versionRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder);
        /// <summary>
        /// This short lngRefs overload takes no StatusFilter or metadata filter, unlike its fuller
        /// form below.
        /// </summary>
        IshObjects RetrieveMetadataByIshLngRefs(UniqueLongList lngRefs, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder);
        IshObjects RetrieveMetadataByIshLngRefs(UniqueList<IshType> ishTypeFilter, UniqueLongList lngRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder);
        /// <summary>
        /// A single IshVersion is passed alongside the whole list of logical ids.
        /// </summary>
        IshObjects RetrieveVersionMetadata(UniqueStringList logicalIds, IshVersion ishVersion, IshRequestedFields ishFieldsRequestedMetadata);
    }
}
