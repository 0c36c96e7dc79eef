/*
 * Holds one ishdataobject entry; its SchemaType ties it to ElectronicDocumentList. Each property
 * is read from the ishdataobject element through its MappingXPath attribute.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Revisions
{
    [MappingXPath("/ishdataobjects/ishdataobject", SchemaType = typeof(ElectronicDocumentList))]
    public class ElectronicDocument : ISerializableModel
    {
        [MappingXPath("/ishdataobject", "ed")]
        public string ElectronicDocumentId { get; set; }

        [MappingXPath("/ishdataobject", "ishdataref")]
        public long ElectronicDocumentRef { get; set; }

        [MappingXPath("/ishdataobject", "ishlngref")]
        public long LanguageRef { get; set; }

        [MappingXPath("/ishdataobject", "edt")]
        public string ElectronicDocumentType { get; set; }

        /// <summary>
        /// Size, MimeType and FileExtension are the only three of the seven properties marked
        /// MandatoryField.
        /// </summary>
        [MappingXPath("/ishdataobject", "size")]
        [MandatoryField]
        public long Size { get; set; }

        [MappingXPath("/ishdataobject", "mimetype")]
        [MandatoryField]
        public string MimeType { get; set; }

        [MappingXPath("/ishdataobject", "fileextension")]
        [MandatoryField]
        public string FileExtension { get; set; }
    }
}
