/*
 * Holds one translation job as a flat set of card fields plus two child collections, for
 * conversion to and from XML through XmlSerialization. Scalar properties carry CardField
 * attributes naming their field. Required ones also carry MandatoryField, and those whose text
 * needs a custom mapping (status, job type, booleans, multi-value lists) carry ValueConvertor.
 * Containers and Workflows are read-only views of lists created with the object, so callers fill
 * them in place. ToXml and LoadFromXml both forward to XmlSerialization, with the collection
 * chosen by an expression.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationJob : ISerializableModel
    {
        /// <summary>
        /// Starts TranslationJobId as the string form of Guid.Empty, so it is non-null before any
        /// value is assigned.
        /// </summary>
        public TranslationJob()
        {
            TranslationJobId = Guid.Empty.ToString();
        }

        /// <summary>
        /// TranslationJobId and TranslationJobRef carry no CardField attribute, unlike the
        /// properties below.
        /// </summary>
        public string TranslationJobId { get; set; }

        public long TranslationJobRef { get; set; }

        [CardField("FNAME", IshLevel.none, IshValueType.value)]
        [MandatoryField]
        public string Name { get; set; }

        [CardField("FDESCRIPTION", IshLevel.none, IshValueType.value)]
        [MandatoryField]
        public string Description { get; set; }

        [ValueConvertor(typeof(TranslationJobStatusConverter))]
        [CardField("FISHTRANSJOBSTATUS", IshLevel.none, IshValueType.element)]
        [MandatoryField]
        public TranslationJobStatus Status { get; set; }

        [CardField("FISHTRANSJOBSENTOUTBY", IshLevel.none, IshValueType.value)]
        [MandatoryField]
        public string SentOutBy { get; set; }

        [CardField("FISHTRANSJOBSRCLNG", IshLevel.none, IshValueType.value)]
        [MandatoryField]
        public string SourceLanguage { get; set; }

        [CardField("FISHTRANSJOBTRANSTEMPLID", IshLevel.none, IshValueType.value)]
        public string TemplateId { get; set; }

        /// <summary>
        /// Unlike Containers and Workflows, this list has no initializer and stays null until
        /// assigned.
        /// </summary>
        [CardField("FISHTRANSJOBRESOLUTIONS", IshLevel.none, IshValueType.element)]
        [ValueConvertor(typeof(MultiValueStringConverter))]
        public List<string> Resolutions { get; set; }

        /// <summary>
        /// Being a non-nullable DateTime, an unset RequiredDate holds DateTime.MinValue rather than
        /// null; the same holds for LeasedOn, CreationDate and ModificationDate.
        /// </summary>
        [CardField("FISHTRANSJOBREQUIREDDATE", IshLevel.none, IshValueType.value)]
        [MandatoryField]
        public DateTime RequiredDate { get; set; }

        [ValueConvertor(typeof(BooleanConverter))]
        [CardField("FISHTRANSJOBINCLTRANSLTD", IshLevel.none, IshValueType.element)]
        [MandatoryField]
        public bool IncludeTranslated { get; set; }

        [ValueConvertor(typeof(BooleanConverter))]
        [CardField("FISHTRANSJOBRETRANSL", IshLevel.none, IshValueType.element)]
        [MandatoryField]
        public bool IsForRetranslation { get; set; }

        [CardField("FISHTRANSJOBTARGETFIELDS", IshLevel.none, IshValueType.value)]
        public string TargetFields { get; set; }

        [CardField("FISHTRANSJOBPROGRESSID", IshLevel.none, IshValueType.value)]
        public long ProgressId { get; set; }

        /// <summary>
        /// Marked IshValueType.value like ProgressId, but split through MultiValueNumberConverter;
        /// the array is null until assigned.
        /// </summary>
        [CardField("FISHPUSHTRANSPROGRESSIDS", IshLevel.none, IshValueType.value)]
        [ValueConvertor(typeof(MultiValueNumberConverter))]
        public long[] PushTranslationProgressIds { get; set; }

        [ValueConvertor(typeof(TranslationJobTypeConverter))]
        [CardField("FISHTRANSJOBTYPE", IshLevel.none, IshValueType.element)]
        [MandatoryField]
        public TranslationJobType JobType { get; set; }

        [CardField("FISHLEASEDBY", IshLevel.none, IshValueType.value)]
        public string LeasedBy { get; set; }

        [CardField("FISHLEASEDON", IshLevel.none, IshValueType.value)]
        public DateTime LeasedOn { get; set; }

        [CardField("CREATED-ON", IshLevel.none, IshValueType.value)]
        public DateTime CreationDate { get; set; }

        [CardField("MODIFIED-ON", IshLevel.none, IshValueType.value)]
        public DateTime ModificationDate { get; set; }

        [CardField("FISHMAXIMUMPROGRESS", IshLevel.none, IshValueType.value)]
        public long MaximumProgress { get; set; }

        [CardField("FISHCURRENTPROGRESS", IshLevel.none, IshValueType.value)]
        public long CurrentProgress { get; set; }

        [CardField("FISHTRANSJOBALIAS", IshLevel.none, IshValueType.value)]
        public string Alias { get; set; }

        /// <summary>
        /// The path matches the parent segment of TranslationJobContainer's own MappingXPath, and
        /// SchemaType names the item class.
        /// </summary>
        [MappingXPath(@"/translationjobcontainers", "", false, SchemaType = typeof(TranslationJobContainer))]
        public IList<TranslationJobContainer> Containers
        {
            get { return _containers; }
        }

        [MappingXPath(@"/translationjobworkflows", "", false, SchemaType = typeof(TranslationJobWorkflow))]
        public IList<TranslationJobWorkflow> Workflows
        {
            get { return _workflows; }
        }

        /// <summary>
        /// Created once with the object and never replaced, so Containers and Workflows never
        /// return null and items added through them stay with this job.
        /// </summary>
        private List<TranslationJobContainer> _containers = new List<TranslationJobContainer>();
        private List<TranslationJobWorkflow> _workflows = new List<TranslationJobWorkflow>();

        #region ISerializableModel implementation

        /// <summary>
        /// The collection is taken as an expression tree rather than a delegate, so the callee
        /// receives the chosen property as data, e.g. j =&gt; j.Containers. The filter defaults to
        /// null, and the result is whatever XmlSerialization.ToXml returns.
        /// </summary>
        public string ToXml<TCollectionItem>(
            Expression<Func<TranslationJob, IList<TCollectionItem>>> collection,
            PropertyFilter<TCollectionItem> filter = null)
            where TCollectionItem : ISerializableModel
        {
            return XmlSerialization.ToXml<TranslationJob, TCollectionItem, TCollectionItem>(this, collection, filter, false);
        }

        /// <summary>
        /// Unlike ToXml, this requires TCollectionItem to have a parameterless constructor, and it
        /// writes into this instance rather than returning a new one.
        /// </summary>
        public void LoadFromXml<TCollectionItem>(
            string xmlString,
            Expression<Func<TranslationJob, IList<TCollectionItem>>> collection)
            where TCollectionItem : ISerializableModel, new()
        {
            XmlSerialization.LoadFromXml<TranslationJob, TCollectionItem>(this, xmlString, collection);
        }

        #endregion
    }
}
