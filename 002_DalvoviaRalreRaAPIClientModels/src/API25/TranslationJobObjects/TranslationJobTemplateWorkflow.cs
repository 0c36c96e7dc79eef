using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    /// <summary>
    /// SchemaType ties this item mapping to TranslationJobTemplate, which contains the workflows
    /// element.
    /// </summary>
    [MappingXPath("/translationjobtemplate/translationjobtemplatedata/workflows/workflow", SchemaType = typeof(TranslationJobTemplate))]
    public class TranslationJobTemplateWorkflow : ISerializableModel
    {
        /// <summary>
        /// Translation job workflow host language.
        /// </summary>
        [MappingXPath("/workflow", "language")]
        [MandatoryField]
        public string Language { get; set; }

        /// <summary>
        /// External workflow refference.
        /// This refferance points to external system workflow.
        /// </summary>
        [MappingXPath("/workflow", "reference")]
        [MandatoryField]
        public string ExternalWorkflowRef { get; set; }

        /// <summary>
        /// Translation job workflow name.
        /// </summary>
        [MappingXPath("/workflow")]
        [MandatoryField]
        public string WorkflowName { get; set; }
    }
}
