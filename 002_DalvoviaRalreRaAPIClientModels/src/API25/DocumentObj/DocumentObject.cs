/*
 * Maps one ishobject element of a document object list onto a typed model. On top of what it
 * inherits from IshObject, each property selects a single ishfield by name, level and value type.
 * StatusType is read as an int. NoTranslationManagement is read from an element-typed field
 * through BooleanConverter.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.DocumentObj
{
    [MappingXPath("/ishobjects/ishobject", "", SchemaType = typeof(DocumentObjectList))]
    public class DocumentObject : IshObject, ISerializableModel
    {
        /// <summary>
        /// The predicate must match all three attributes, so a VERSION field stored at another
        /// level or value type is not picked up here.
        /// </summary>
        [MappingXPath("/ishobject/ishfields/ishfield[@name='VERSION' and @level='version' and @ishvaluetype='value']", "")]
        public string VersionNumber { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='DOC-LANGUAGE' and @level='lng' and @ishvaluetype='value']", "")]
        public string Language { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='FSTATUS' and @level='lng' and @ishvaluetype='value']", "")]
        public string Status { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='FISHSTATUSTYPE' and @level='lng' and @ishvaluetype='value']", "")]
        public int StatusType { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='FRESOLUTION' and @level='lng' and @ishvaluetype='value']", "")]
        public string Resolution { get; set; }

        /// <summary>
        /// Unlike the other fields, this one uses the logical level and element value type, which
        /// is why it needs a converter to become a bool.
        /// </summary>
        [MappingXPath("/ishobject/ishfields/ishfield[@name='FNOTRANSLATIONMGMT' and @level='logical' and @ishvaluetype='element']", "")]
        [ValueConvertor(typeof(BooleanConverter))]
        public bool NoTranslationManagement { get; set; }

        [MappingXPath("/ishobject/ishfields/ishfield[@name='FCOMMENTS' and @level='lng' and @ishvaluetype='value']", "")]
        public string Comments { get; set; }
    }
}
