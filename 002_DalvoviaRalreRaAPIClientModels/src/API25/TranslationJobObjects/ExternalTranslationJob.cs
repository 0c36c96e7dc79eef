using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    /// <summary>
    /// The model represents the operation to update a IXM with an IXLF.
    /// </summary>
    [MappingXPath("/externaltranslationjobs/externaltranslationjob")]
    public class ExternalTranslationJob: ISerializableModel
    {
        /// <summary>
        /// The RalreRa translation job identifier
        /// </summary>
        [MappingXPath("/externaltranslationjob", "ishexternaljobref")]
        public long ExternalTranslationJobId { get; set; }

        /// <summary>
        /// The external translation job identifier.
        /// </summary>
        [MappingXPath("/externaltranslationjob", "externaljobref")]
        public string ExternalRef { get; set; }
    }
}
