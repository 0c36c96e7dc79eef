/*
 * Contract for annotation operations: create, read, find, update and delete annotations. It also
 * creates, updates and deletes replies, which are addressed by a numeric reply reference rather
 * than the annotation id.
 */
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Business.Interfaces
{
    public interface IAnnotation : IBusinessClass
    {
        string Create(IshFields ishFields);

        IshObjects GetMetadata(string annotationId, IshRequestedFields ishFieldsRequestedMetadata);

        IshObjects RetrieveMetadata(UniqueStringList annotationIds, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata);

        void Delete(string annotationId);

        /// <summary>
        /// Update takes IshRequiredCurrentFields alongside the new fields, as UpdateReply does.
        /// </summary>
        void Update(string annotationId, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields);

        long CreateReply(string annotationId, IshFields ishFields);

        void DeleteReply(long replyRef);

        IshObjects Find(IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata);

        void UpdateReply(long replyRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields);
    }
}
