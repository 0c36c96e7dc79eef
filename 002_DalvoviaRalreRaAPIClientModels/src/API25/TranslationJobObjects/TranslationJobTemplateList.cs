/*
 * Holds TranslationJobTemplate items under translationjobtemplates and can fill a chosen
 * collection from an XML string.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class TranslationJobTemplateList : ISerializableModel
    {
        [MappingXPath("/translationjobtemplates")]
        public string TemplatesPlaceholder { get; set; }

        /// <summary>
        /// Two MappingXPath attributes target this path; the second names TranslationJobTemplate as
        /// its schema type.
        /// </summary>
        [MappingXPath("/translationjobtemplates", "", true)]
        [MappingXPath("/translationjobtemplates", SchemaType = typeof(TranslationJobTemplate))]
        public IList<TranslationJobTemplate> Templates => _templates;
        
        private List<TranslationJobTemplate> _templates = new List<TranslationJobTemplate>();

        /// <summary>
        /// Passes this instance, the XML and the collection selector to
        /// XmlSerialization.LoadFromXml, as in LoadFromXml(xml, l =&gt; l.Templates). The
        /// constraint requires items with a public parameterless constructor.
        /// </summary>
        public void LoadFromXml<TCollectionItem>(string xmlString,
                System.Linq.Expressions.Expression<Func<TranslationJobTemplateList, IList<TCollectionItem>>> collection)
            where TCollectionItem : ISerializableModel, new()
        {
            XmlSerialization.LoadFromXml(this, xmlString, collection);
        }
    }
}
