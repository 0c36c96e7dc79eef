/*
 * Contract for document object operations that also combines IBusinessClass, IManagedObject and
 * IMetadataRetrievable. It retrieves metadata by revision id, by logical id with version, language
 * and resolution, or by language card references. It also covers finding, creating, updating and
 * deleting objects, check-out and check-in, data object reads, events, target statuses, link
 * lookups and smart tagging.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    public interface IDocumentObject : IBusinessClass, IManagedObject, IMetadataRetrievable
    {
        IshObjects RetrieveMetadataByBaselineReportLanguageItems(List<BaselineReportLanguageItem> reportItems, IshRequestedFields ishFieldsRequestedMetadata);

        IshObjects RetrieveMetadataByIshLngRefs(UniqueLongList lngRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder = null);

        IshDataObject GetDataObjectInfoByRevisionId(string revisionId);

        /// <summary>
        /// Writes the data object into a stream the caller supplies. The overload below adds an
        /// explicit encoding, and the one-argument overload returns an IshDataStreamObject instead.
        /// </summary>
        void GetDataObjectByRevisionId(string revisionId, Stream stream);

        void GetDataObjectByRevisionId(string revisionId, Stream stream, Encoding encoding);

        IshObjects Find(UniqueList<IshType> ishTypeFilter, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null);

        /// <summary>
        /// Returns a long and also hands back a task id through an out parameter.
        /// </summary>
        long RaiseEventByIshLngRefs(UniqueLongList lngRefs, IshLovValue eventType, out long taskId);

        string Update(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, Stream data);

        IshObjects GetMetadata(string revisionId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null);

        /// <summary>
        /// ishVersion is passed by ref here and in SetMetadata, TryGetMetadata and Create, so the
        /// implementation can replace the caller's version object.
        /// </summary>
        IshObjects GetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null);

        void SetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields);

        /// <summary>
        /// This overload works on many language card references at once and returns a LogObject,
        /// while the logical id overload returns nothing.
        /// </summary>
        LogObject SetMetadata(UniqueLongList lngRefs, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields);

        IshLovs GetPossibleTargetStatuses(long lngRef, ActivityFilter activityFilter = ActivityFilter.None);

        /// <summary>
        /// Returns a bool and delivers the objects through an out parameter instead of a return
        /// value.
        /// </summary>
        bool TryGetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshRequestedFields ishFieldsRequestedMetadata, out IshObjects ishObjects);

        /// <summary>
        /// logicalId is passed by ref alongside ishVersion, so both can come back changed.
        /// </summary>
        void Create(long folderRef, IshType ishType, ref string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, string edtId, Stream data);

        void AppendDataObjectBySourceLngRef(long lngRef, Stream stream, out string edtId);

        void Delete(string logicalId, IshVersion version, IshLovValue language, IshLovValue resolution, IshRequiredCurrentFields ishRequiredCurrentFields);

        string CheckOut(long languageCardId, IshRequiredCurrentFields ishRequiredCurrentFields);

        /// <summary>
        /// CheckOut, CheckIn and UndoCheckOut all return strings. CheckIn also takes
        /// keepCheckedOut, which is false unless given.
        /// </summary>
        string CheckIn(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, Stream data, bool keepCheckedOut = false);

        string UndoCheckOut(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields);

        IshObjectsRevisionInfo RetrieveRevisionInfo(UniqueLongList lngRefs, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false);

        IshDataStreamObject GetDataObjectByRevisionId(string revisionId);

        /// <summary>
        /// ContainingLogicalId and GetChildren both take an IshLinkType to choose the kind of link.
        /// </summary>
        IshObjects ContainingLogicalId(string logicalId, IshLinkType linkType, UniqueList<IshType> ishTypeFilter, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata);

        List<string> GetChildren(long lngRef, IshLinkType linkType);

        bool AllowUpdate(BaseIshObject ishObject, bool throwException = true);

        Dalvovia.RalreRa.BorderControl.MetadataBinding.IshSmartTagResult SmartTagByIshLngRef(long lngRef, Dalvovia.RalreRa.BorderControl.MetadataBinding.IshFieldTags ishFieldTags, string uiLanguage = null, bool overwrite = false);
    }
}
