/*
 * Declares the API25 document object operations: reading metadata, data objects, folder locations
 * and linked objects, searching by type, condition, variable or containment, changing metadata,
 * checking objects out and in, creating, updating and deleting them, and raising publish and other
 * events. An object is addressed by logical id with version, language and resolution, by a long
 * language reference, by a version reference or by a revision id. Most reads come in pairs: a void
 * overload with an out parameter and an overload returning the value.
 */
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 DocumentObj service that the factory hands out.
    /// </summary>
    public interface IDocumentObj25 : IBaseAPI25
    {
        /// <summary>
        /// version is passed by ref here and in the other logical-id overloads that write it, so
        /// the call can change the caller's variable, while CheckIn, UndoCheckOut, Delete,
        /// RetrieveVersionMetadata and RetrieveLanguageMetadata take it by value.
        /// </summary>
        void GetMetadata(string logicalId, ref string version, string language, string resolution, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string logicalId, ref string version, string language, string resolution, string xmlRequestedMetadata);
        void GetMetadata(long lngRef, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(long lngRef, string xmlRequestedMetadata);
        /// <summary>
        /// TryGetMetadata has the same inputs as the first GetMetadata overload but returns a bool
        /// alongside the out result.
        /// </summary>
        bool TryGetMetadata(string logicalId, ref string version, string language, string resolution, string xmlRequestedMetadata, out string xmlObjectList);
        /// <summary>
        /// Batch retrievals take a list of logical ids, language references or version references;
        /// StatusFilter and xmlMetadataFilter narrow them, and one RetrieveMetadataByIshLngRefs
        /// pair takes neither, only requested metadata.
        /// </summary>
        void RetrieveMetadata(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata);
        void RetrieveMetadataByIshLngRefs(List<long> lngRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadataByIshLngRefs(List<long> lngRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveMetadataByIshVersionRefs(List<long> versionRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadataByIshVersionRefs(List<long> versionRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveVersionMetadata(List<string> logicalIds, string version, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveVersionMetadata(List<string> logicalIds, string version, string xmlRequestedMetadata);
        /// <summary>
        /// The DataObjectInfo methods yield XML in xmlIshDataObjects, while
        /// GetDataObjectByIshLngRef and GetDataObjectByRevisionId write the content into a
        /// caller-supplied Stream and return nothing.
        /// </summary>
        void GetDataObjectInfoByIshLngRef(long lngRef, out string xmlIshDataObjects);
        string GetDataObjectInfoByIshLngRef(long lngRef);
        void GetDataObjectByIshLngRef(long lngRef, Stream stream);
        void GetDataObjectByRevisionId(string revisionId, Stream stream);
        void RetrieveDataObjectInfoByIshLngRefs(List<long> lngRefs, out string xmlIshDataObjects);
        string RetrieveDataObjectInfoByIshLngRefs(List<long> lngRefs);
        void FolderLocations(List<string> logicalIds, out string xmlObjLocationList);
        string FolderLocations(List<string> logicalIds);
        void Find(string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveLanguageMetadata(List<string> logicalIds, string version, List<string> languages, List<string> resolutions, StatusFilter statusFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveLanguageMetadata(List<string> logicalIds, string version, List<string> languages, List<string> resolutions, StatusFilter statusFilter, string xmlRequestedMetadata);
        /// <summary>
        /// FolderLocation returns its whole result through three out parameters: the base folder, a
        /// list of folder path names and a list of folder references.
        /// </summary>
        void FolderLocation(string logicalId, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs);
        /// <summary>
        /// A LinkType is passed to ContainingLogicalId and GetChildren; GetChildren returns logical
        /// ids as a List&lt;string&gt; rather than XML.
        /// </summary>
        void ContainingLogicalId(string logicalId, LinkType linkType, string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string ContainingLogicalId(string logicalId, LinkType linkType, string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void ContainingCondition(string conditionName, string conditionValue, string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string ContainingCondition(string conditionName, string conditionValue, string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void ContainingVariable(string variable, string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string ContainingVariable(string variable, string ishTypeFilter, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void GetChildren(long lngRef, LinkType linkType, out List<string> logicalIds);
        List<string> GetChildren(long lngRef, LinkType linkType);
        /// <summary>
        /// Unlike the API20 form, GetPossibleTargetStatuses here takes no StatusValueOption and
        /// yields a list-of-values XML string instead of a string array.
        /// </summary>
        void GetPossibleTargetStatuses(string logicalId, ref string version, string language, string resolution, out string xmlLovValueList);
        string GetPossibleTargetStatuses(string logicalId, ref string version, string language, string resolution);
        void GetPossibleTargetStatuses(long lngRef, out string xmlLovValueList);
        string GetPossibleTargetStatuses(long lngRef);
        /// <summary>
        /// GetObject and RetrieveObjects add xmlProductDefinition to the requested metadata;
        /// RetrieveObjects has two List&lt;string&gt; overloads, logical ids and revision ids, told
        /// apart only by statusFilter and xmlMetadataFilter being present.
        /// </summary>
        void GetObject(string logicalId, ref string version, string language, string resolution, string xmlProductDefinition, string xmlRequestedMetadata, out string xmlObjectList);
        string GetObject(string logicalId, ref string version, string language, string resolution, string xmlProductDefinition, string xmlRequestedMetadata);
        void RetrieveObjects(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlProductDefinition, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveObjects(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlProductDefinition, string xmlRequestedMetadata);
        void RetrieveObjects(List<long> lngRefs, string xmlProductDefinition, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveObjects(List<long> lngRefs, string xmlProductDefinition, string xmlRequestedMetadata);
        void RetrieveObjects(List<string> revisionIds, string xmlProductDefinition, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveObjects(List<string> revisionIds, string xmlProductDefinition, string xmlRequestedMetadata);
        void RetrieveRevisionInfo(List<long> lngRefs, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveRevisionInfo(List<long> lngRefs, string xmlRequestedMetadata);
        /// <summary>
        /// xmlRequiredCurrentMetadata is taken by every metadata, check-out, check-in, update and
        /// delete call; the batch SetMetadata over a list of references yields an xmlErrorReport,
        /// out or returned.
        /// </summary>
        void SetMetadata(long lngRef, string xmlMetadata, string xmlRequiredCurrentMetadata);
        void SetMetadata(string logicalId, ref string version, string language, string resolution, string xmlMetadata, string xmlRequiredCurrentMetadata);
        void SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata, out string xmlErrorReport);
        string SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// CheckOut yields the object list XML; CheckIn and Update take new content as edt plus a
        /// byte array, and UndoCheckOut takes only the address and required current metadata.
        /// </summary>
        void CheckOut(long lngRef, string xmlRequiredCurrentMetadata, string xmlRequestedMetadata, out string xmlObjectList);
        string CheckOut(long lngRef, string xmlRequiredCurrentMetadata, string xmlRequestedMetadata);
        void CheckOut(string logicalId, ref string version, string language, string resolution, string xmlRequiredCurrentMetadata, string xmlRequestedMetadata, out string xmlObjectList);
        string CheckOut(string logicalId, ref string version, string language, string resolution, string xmlRequiredCurrentMetadata, string xmlRequestedMetadata);
        void CheckIn(long lngRef, string xmlMetadata, string xmlRequiredCurrentMetadata, string edt, byte[] data);
        void CheckIn(string logicalId, string version, string language, string resolution, string xmlMetadata, string xmlRequiredCurrentMetadata, string edt, byte[] data);
        void UndoCheckOut(long lngRef, string xmlRequiredCurrentMetadata);
        void UndoCheckOut(string logicalId, string version, string language, string resolution, string xmlRequiredCurrentMetadata);
        void Update(long lngRef, string xmlMetadata, string xmlRequiredCurrentMetadata, string edt, byte[] data);
        void Update(string logicalId, ref string version, string language, string resolution, string xmlMetadata, string xmlRequiredCurrentMetadata, string edt, byte[] data);
        /// <summary>
        /// Create takes logicalId and version by ref, so both can be written back into the caller's
        /// variables, and places the object under folderRef with the given ISHType.
        /// </summary>
        void Create(long folderRef, ISHType ishType, ref string logicalId, ref string version, string language, string resolution, string xmlMetadata, string edt, byte[] data);
        void Delete(string logicalId, string version, string language, string resolution, string xmlRequiredCurrentMetadata);
        void Delete(long lngRef, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// RaisePublishEvent returns a long and takes the publish inputs, fallback language lists
        /// and a separate compare set of version, start document, resources, baseline id and
        /// product definition.
        /// </summary>
        long RaisePublishEvent(string logicalId, string version, string outputFormat, List<string> languages, List<string> resources, string baselineId, BaselineAutoCompleteMode baselineAutoCompleteMode, string workingLanguage, string workingResolution, List<string> fallbackLanguages, List<string> resourceFallbackLanguages, List<string> illustrationFallbackLanguages, string xmlProductDefinition, string compareVersion, string compareVersionStartDocument, List<string> compareVersionResources, string compareVersionBaselineId, string compareVersionXmlProductDefinition, string eventType, string xmlParameters);
        /// <summary>
        /// SmartTagByIshLngRef takes field tags XML and a UI language and returns a string;
        /// RaiseEventByIshLngRefs takes one eventType for a list of references and returns a long.
        /// </summary>
        string SmartTagByIshLngRef(long lngRef, string xmlFieldTags, string uiLanguage);
        long RaiseEventByIshLngRefs(List<long> lngRefs, string eventType);
    }
}
