/*
 * Maps one translationjobtemplate element. The template reference sits on the outer element, while
 * the other values come from the translationjobtemplatedata child: source language, type, alias,
 * review flag, name, external reference and workflows. The type text goes through
 * TranslationTemplateTypeConverter, so it uses the short WS, FS or TMS codes, and the review flag
 * goes through BooleanConverter. Workflows are held as TranslationJobTemplateWorkflow items.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    [MappingXPath("/translationjobtemplates/translationjobtemplate")]
    public class TranslationJobTemplate : ISerializableModel
    {
        /// <summary>
        /// Translation job template Id.
        /// </summary>
        [MappingXPath("/translationjobtemplate", "ishtemplateref")]
        public long TemplateId { get; set; }

        /// <summary>
        /// Translation job template source language.
        /// </summary>
        [MappingXPath("/translationjobtemplate/translationjobtemplatedata", "sourcelanguage")]
        [MandatoryField]
        public string SourceLanguage { get; set; }

        /// <summary>
        /// Translation job template type.
        /// </summary>
        [ValueConvertor(typeof(TranslationTemplateTypeConverter))]
        [MappingXPath("/translationjobtemplate/translationjobtemplatedata", "type")]
        [MandatoryField]
        public TranslationJobType TemplateType { get; set; }

        /// <summary>
        /// Alias, like SourceLanguage and TemplateType, is read from the translationjobtemplatedata
        /// element and marked MandatoryField.
        /// </summary>
        [MappingXPath("/translationjobtemplate/translationjobtemplatedata", "alias")]
        [MandatoryField]
        public string Alias { get; set; }

        /// <summary>
        /// Translation job template name.
        /// </summary>
        [MappingXPath("/translationjobtemplate/translationjobtemplatedata/name")]
        [MandatoryField]
        public string TemplateName { get; set; }

        /// <summary>
        /// External refference for the translation job template.
        /// </summary>
        [MappingXPath("/translationjobtemplate/translationjobtemplatedata/reference")]
        [MandatoryField]
        public string ExternalTemplateRef { get; set; }

        /// <summary>
        /// Maps the same workflows path as Workflows, but as a single string alongside the item
        /// collection.
        /// </summary>
        [MappingXPath("/translationjobtemplate/translationjobtemplatedata/workflows")]
        public string WorkflowsPlaceholder { get; set; }

        [MappingXPath("/translationjobtemplate/translationjobtemplatedata/workflows", "", true)]
        public IList<TranslationJobTemplateWorkflow> Workflows => _workflows;

        /// <summary>
        /// Created inline so Workflows starts empty and never returns null; the property has no
        /// setter.
        /// </summary>
        private List<TranslationJobTemplateWorkflow> _workflows = new List<TranslationJobTemplateWorkflow>();

        /// <summary>
        /// Determines if review flag is enabled for this template.
        /// </summary>
        [ValueConvertor(typeof(BooleanConverter))]
        [MappingXPath("/translationjobtemplate/translationjobtemplatedata", "review")]
        public bool IsReviewAvailable { get; set; }
    }
}
