/*
 * Maps one ishobject entry of an ElectronicDocumentTypeList. It adds candidate, name, MIME type
 * and file extension fields on top of what IshObject carries.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Revisions
{
    [MappingXPath("/ishobjects/ishobject", SchemaType = typeof(ElectronicDocumentTypeList))]
    public class ElectronicDocumentType : IshObject, ISerializableModel
    {
        /// <summary>
        /// These fields are matched by name alone, with no level condition, unlike the event
        /// mappings.
        /// </summary>
        [MappingXPath("/ishobject/ishfields/ishfield[@name='EDT-CANDIDATE']")]
        public string Candidate { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='FISHEDTNAME']")]
        public string Name { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='EDT-MIME-TYPE']")]
        public string MimeType { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='EDT-FILE-EXTENSION']")]
        public string FileExtension { get; set; }
    }
}
