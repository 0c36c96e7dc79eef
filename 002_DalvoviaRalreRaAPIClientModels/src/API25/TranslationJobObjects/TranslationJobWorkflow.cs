using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    /// <summary>
    /// Each workflow comes from one translationjobworkflow element in the list reply.
    /// </summary>
    [MappingXPath("/translationjobworkflows/translationjobworkflow")]
    public class TranslationJobWorkflow : ISerializableModel
    {
        /// <summary>
        /// Externally stored workflow Id (stored in database).
        /// If you set workflow by reference (<see cref="WorkflowRef"/> this WorkflowId should be 0.
        /// </summary>
        [MappingXPath("/translationjobworkflow", "ishworkflowref")]
        public long WorkflowId { get; set; }

        /// <summary>
        /// External refference to a wrokflow stored under GUID parameter *TranslationJobWFRules* in Linguistic Management.
        /// If you set workflow by Id (<see cref="WorkflowId"/> this WorfklowRef should be <value>null</value>.
        /// </summary>
        /// <remarks>
        /// Reference name is a value of the Reference column in Translation Workflow Definitions grid in
        /// Linguistic Management under the page Translation Workflow Definitions (Tab Translations).
        /// This ID is reference name that you have created in Worfklow Management page in Linguistic Management.
        /// </remarks>
        [MappingXPath("/translationjobworkflow")]
        [MandatoryField]
        public string WorkflowRef { get; set; }

        /// <summary>
        /// Workflow host language.
        /// </summary>
        [MappingXPath("/translationjobworkflow", "language")]
        [MandatoryField]
        public string Language { get; set; }
    }
}
