/*
 * Declares the API25 publication-output operations. A publication output is named either by one
 * long lngRef or by four parts: logicalId, version, outputFormat and languageCombination. Most
 * calls come in pairs, one writing XML to an out parameter and one returning it. Binary content,
 * publish logs and publish reports are read in chunks, by a call that returns object info followed
 * by repeated calls that return bytes, and they are written from a Stream. Writes take
 * xmlRequiredCurrentMetadata beside the new data.
 */
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 PublicationOutput service that the factory hands out.
    /// </summary>
    public interface IPublicationOutput25 : IBaseAPI25
    {
        void SetMetadata(long lngRef, string xmlMetadata, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// The four-part form takes version by ref, so the call may write a different version back
        /// into the caller's variable. The same holds in every overload below that has ref string
        /// version.
        /// </summary>
        void SetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlMetadata, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// The list form writes to many lngRefs in one call and hands back an XML error report, by
        /// out parameter or as the return value, where the single-object forms return nothing.
        /// </summary>
        void SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata, out string xmlErrorReport);
        string SetMetadata(List<long> lngRefs, string xmlMetadata, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// Both logicalId and version are ref, so after the call the caller's variables hold
        /// whatever values the call wrote back for the new output.
        /// </summary>
        void Create(long folderRef, ref string logicalId, ref string version, string outputFormat, string languageCombination, string xmlMetadata);
        void Delete(string logicalId, string version, string outputFormat, string languageCombination, string xmlRequiredCurrentMetadata);
        void Delete(long lngRef, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// Three bulk reads exist, keyed by logical ids, by lngRefs or by version refs. The lngRef
        /// form takes no StatusFilter and no metadata filter.
        /// </summary>
        void RetrieveMetadata(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> logicalIds, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadataByIshLngRefs(List<long> lngRefs, string xmlRequestedMetadata);
        void RetrieveMetadataByIshVersionRefs(List<long> versionRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadataByIshVersionRefs(List<long> versionRefs, StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void RetrieveVersionMetadata(List<string> logicalIds, string version, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveVersionMetadata(List<string> logicalIds, string version, string xmlRequestedMetadata);
        void Find(StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(StatusFilter statusFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        /// <summary>
        /// The only call here that reports through a bool instead of leaving the outcome to the out
        /// value alone. It takes the same four-part key as GetMetadata.
        /// </summary>
        bool TryGetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlRequestedMetadata, out string xmlObjectList);
        void GetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string logicalId, ref string version, string outputFormat, string languageCombination, string xmlRequestedMetadata);
        void GetMetadata(long lngRef, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(long lngRef, string xmlRequestedMetadata);
        /// <summary>
        /// Containing and UsingBaseline list outputs by what they relate to, a logical id with its
        /// version number or a baseline id, not by their own keys.
        /// </summary>
        void Containing(string logicalId, string versionNumber, string xmlRequestedMetadata, out string xmlObjectList);
        string Containing(string logicalId, string versionNumber, string xmlRequestedMetadata);
        void UsingBaseline(string baselineId, string xmlRequestedMetadata, out string xmlObjectList);
        string UsingBaseline(string baselineId, string xmlRequestedMetadata);
        /// <summary>
        /// Gives the location in three outs: the base folder, the path of folder names and the
        /// folder refs. All three are set by a single call.
        /// </summary>
        void FolderLocation(string logicalId, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs);
        void FolderLocations(List<string> logicalIds, out string xmlObjLocationList);
        string FolderLocations(List<string> logicalIds);
        void GetDataObjectInfoByIshLngRef(long lngRef, out string xmlIshDataObjects);
        string GetDataObjectInfoByIshLngRef(long lngRef);
        /// <summary>
        /// offSet and size are ref, so each call may rewrite both. A caller that reads a whole
        /// object passes the same variables back into the next call. dataRef comes from the info
        /// that GetDataObjectInfoByIshLngRef returns.
        /// </summary>
        void GetNextDataObjectChunkByIshLngRef(long lngRef, string dataRef, ref long offSet, ref int size, out byte[] outBytes);
        byte[] GetNextDataObjectChunkByIshLngRef(long lngRef, string dataRef, ref long offSet, ref int size);
        /// <summary>
        /// Writing takes a Stream in one call, unlike reading, which is done in chunks.
        /// </summary>
        void SetDataObjectByIshLngRef(long lngRef, Stream inStream, string xmlRequiredCurrentMetadata);
        /// <summary>
        /// Target statuses can be asked for by the four-part key, with version by ref, or by
        /// lngRef.
        /// </summary>
        void GetPossibleTargetStatuses(string logicalId, ref string version, string outputFormat, string languageCombination, out string xmlLovValueList);
        string GetPossibleTargetStatuses(string logicalId, ref string version, string outputFormat, string languageCombination);
        void GetPossibleTargetStatuses(long lngRef, out string xmlLovValueList);
        string GetPossibleTargetStatuses(long lngRef);
        void GetPublishLogObjectInfoByIshLngRef(long lngRef, out string xmlIshPublishLogObjects);
        string GetPublishLogObjectInfoByIshLngRef(long lngRef);
        /// <summary>
        /// Publish logs follow the data-object pattern. The info call comes first, then chunks
        /// keyed by a long publishLogRef with ref offSet and size.
        /// </summary>
        void GetNextPublishLogObjectChunkByIshLngRef(long lngRef, long publishLogRef, ref long offSet, ref int size, out byte[] outBytes);
        byte[] GetNextPublishLogObjectChunkByIshLngRef(long lngRef, long publishLogRef, ref long offSet, ref int size);
        void GetPublishReportInfoByIshLngRef(long lngRef, out string xmlIshPublishReportInfoObjects);
        string GetPublishReportInfoByIshLngRef(long lngRef);
        /// <summary>
        /// Publish reports follow the same pattern, but the report is keyed by a string
        /// publishReportRef, not a long.
        /// </summary>
        void GetNextPublishReportChunkByIshLngRef(long lngRef, string publishReportRef, ref long offSet, ref int size, out byte[] outBytes);
        byte[] GetNextPublishReportChunkByIshLngRef(long lngRef, string publishReportRef, ref long offSet, ref int size);
        void SetPublishReportByIshLngRef(long lngRef, Stream publishReport, string xmlRequiredCurrentMetadata);
    }
}
