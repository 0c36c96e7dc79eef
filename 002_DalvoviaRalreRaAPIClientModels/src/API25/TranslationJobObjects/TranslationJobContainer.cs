/*
 * Describes one container entry of a translation job, mapped under
 * /translationjobcontainers/translationjobcontainer; each property points at the same node and
 * differs only in the second MappingXPath argument.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;


namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    [MappingXPath(@"/translationjobcontainers/translationjobcontainer", "", false)]
    public class TranslationJobContainer: ISerializableModel
    {
        [MappingXPath(@"/translationjobcontainer", "ishcontainerref", false)]
        public long ContainerId { get; set; }

        [MappingXPath(@"/translationjobcontainer", "ref", false)]
        [MandatoryField]
        public string LogicalId { get; set; }

        [MappingXPath(@"/translationjobcontainer", "versionnumber", false)]
        [MandatoryField]
        public string VersionNumber { get; set; }

        /// <summary>
        /// TranslationJobContainerTypeConverter maps the container type between its text and the
        /// enum.
        /// </summary>
        [ValueConvertor(typeof(TranslationJobContainerTypeConverter))]
        [MappingXPath(@"/translationjobcontainer", "containertype", false)]
        [MandatoryField]
        public TranslationJobContainerType ContainerType { get; set; }
    }
}
