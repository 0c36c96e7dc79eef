/*
 * Declares API25 annotation operations: create, update and delete annotations by string id, query
 * them with XML metadata filters and requested-metadata XML, and manage replies, which CreateReply
 * returns as a long and UpdateReply and DeleteReply address by that long rather than by the
 * annotation id.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Interfaces.API25.Base;

namespace Dalvovia.RalreRa.API.Interfaces.API25
{
    /// <summary>
    /// The operations of the API25 Annotation service that the factory hands out.
    /// </summary>
    public interface IAnnotation25 : IBaseAPI25
    {
        string Create(string xmlMetadata);
        void Delete(string annotationId);
        void Update(string annotationId, string xmlMetadata, string xmlRequiredCurrentMetadata);
        string RetrieveMetadata(IList<string> annotationIds, string xmlMetadataFilter, string xmlRequestedMetadata);
        string Find(string xmlMetadataFilter, string xmlRequestedMetadata);
        long CreateReply(string annotationId, string xmlMetadata);
        void UpdateReply(long replyRef, string xmlMetadata, string xmlRequiredCurrentMetadata);
        void DeleteReply(long replyRef);
    }
}
