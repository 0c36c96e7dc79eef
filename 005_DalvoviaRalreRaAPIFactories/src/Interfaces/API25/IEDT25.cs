/*
 * Declares API25 operations on EDTs, addressed by string id: list, create, update, delete, and
 * read metadata singly, in batches or by search with an ActivityFilter and XML metadata filters.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 EDT service that the factory hands out.
    /// </summary>
    public interface IEDT25 : IBaseAPI25
    {
        /// <summary>
        /// GetList has only an out-parameter form and takes no filter, unlike RetrieveMetadata and
        /// Find.
        /// </summary>
        void GetList(out string outXmlObjectList);
        string Create(string edtName, string xmlMetadata);
        /// <summary>
        /// Update takes xmlRequiredCurrentMetadata alongside the new metadata, while Delete takes
        /// only the id.
        /// </summary>
        void Update(string edtId, string xmlMetadata, string xmlRequiredCurrentMetadata);
        void Delete(string edtId);
        void GetMetadata(string edtId, string xmlRequestedMetadata, out string xmlObjectList);
        string GetMetadata(string edtId, string xmlRequestedMetadata);
        void RetrieveMetadata(List<string> edtIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string RetrieveMetadata(List<string> edtIds, ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
        void Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata, out string xmlObjectList);
        string Find(ActivityFilter activityFilter, string xmlMetadataFilter, string xmlRequestedMetadata);
    }
}
