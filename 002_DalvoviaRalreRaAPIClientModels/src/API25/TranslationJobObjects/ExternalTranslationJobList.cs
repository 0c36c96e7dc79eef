using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Dalvovia.RalreRa.API.ClientModels.Serialization;


namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    /// <summary>
    /// Model representing the "externaltranslationjobs" element.
    /// </summary>
    public class ExternalTranslationJobList : ISerializableModel
    {
        /// <summary>
        /// Created once; Jobs exposes this same instance and cannot be reassigned.
        /// </summary>
        private List<ExternalTranslationJob> _jobs = new List<ExternalTranslationJob>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ExternalTranslationJobList()
        {
            // Defaults to the all-zero GUID as text, so the mandatory "ref" attribute always has a
            // value even if never set.
            TranslationJobId = Guid.Empty.ToString();
        }

        /// <summary>
        /// The identifier of the translation job.
        /// </summary>
        [MappingXPath("/externaltranslationjobs", "ref", SchemaType = typeof(ExternalTranslationJob))]
        [MandatoryField]
        public string TranslationJobId { get; set; }

        /// <summary>
        /// The list of external translation jobs.
        /// </summary>
        [MappingXPath("/externaltranslationjobs", isCollectionPlaceholder: false, SchemaType = typeof(ExternalTranslationJob))]
        public IList<ExternalTranslationJob> Jobs { get { return _jobs; } }

        /// <summary>
        /// Create an XML serialization with the passed collection property definition in the 
        /// <see cref="PropertyFilter{T}"/> instance and its filter.
        /// </summary>
        /// <typeparam name="TCollectionItem"></typeparam>
        /// <param name="collection"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string ToXml<TCollectionItem>(Expression<Func<ExternalTranslationJobList, IList<TCollectionItem>>> collection, PropertyFilter<TCollectionItem> filter = null)
            where TCollectionItem : ISerializableModel
        {
            // The final false is passed straight to the serializer; the item type is used for both
            // type arguments, so the filter applies to the same items being written.
            return XmlSerialization.ToXml<ExternalTranslationJobList, TCollectionItem, TCollectionItem>(this, collection, filter, false);
        }

        /// <summary>
        /// Restore model from XML string and filter type of collection property.
        /// </summary>
        /// <typeparam name="TCollectionItem"></typeparam>
        /// <param name="xmlString"></param>
        /// <param name="collection">The collection property name.</param>
        public void LoadFromXml<TCollectionItem>(string xmlString, Expression<Func<ExternalTranslationJobList, IList<TCollectionItem>>> collection) where TCollectionItem : ISerializableModel, new()
        {
            // Fills this instance in place from the XML, using the given collection expression to
            // choose which list receives the items.
            XmlSerialization.LoadFromXml<ExternalTranslationJobList, TCollectionItem>(this, xmlString, collection);
        }
    }
}
