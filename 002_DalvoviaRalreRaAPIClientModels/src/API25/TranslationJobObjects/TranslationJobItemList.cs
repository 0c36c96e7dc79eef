/*
 * Wraps the items of one translation job under /translationjobitems, pairing the job id with a
 * list of TranslationJobItem. XML conversion is forwarded to XmlSerialization. The list is created
 * with the object and exposed read-only, so callers fill it in place.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationJobItemList : ISerializableModel
    {
        /// <summary>
        /// TranslationJobId starts as the string form of Guid.Empty, so this mandatory field is
        /// non-null even before it is assigned.
        /// </summary>
        public TranslationJobItemList()
        {
            TranslationJobId = Guid.Empty.ToString();
        }

        [MappingXPath(@"/translationjobitems", "ref", false, SchemaType = typeof(TranslationJobItem))]
        [MandatoryField]
        public string TranslationJobId { get; set; }

        [MappingXPath(@"/translationjobitems", "", false, SchemaType = typeof(TranslationJobItem))]
        public IList<TranslationJobItem> Items
        {
            get { return _items; }
        }

        private List<TranslationJobItem> _items = new List<TranslationJobItem>();

        #region ISerializableModel implementation

        /// <summary>
        /// Both methods take the collection as an expression, e.g. l =&gt; l.Items, and forward it
        /// unchanged; LoadFromXml fills this instance rather than returning a new one.
        /// </summary>
        public string ToXml<TCollectionItem>(
            System.Linq.Expressions.Expression<Func<TranslationJobItemList, IList<TCollectionItem>>> collection,
            PropertyFilter<TCollectionItem> filter = null)
            where TCollectionItem : ISerializableModel
        {
            return XmlSerialization.ToXml<TranslationJobItemList, TCollectionItem, TCollectionItem>(this, collection, filter, false);
        }

        public void LoadFromXml<TCollectionItem>(
            string xmlString,
            System.Linq.Expressions.Expression<Func<TranslationJobItemList, IList<TCollectionItem>>> collection)
            where TCollectionItem : ISerializableModel, new()
        {
            XmlSerialization.LoadFromXml<TranslationJobItemList, TCollectionItem>(this, xmlString, collection);
        }

        #endregion
    }
}
