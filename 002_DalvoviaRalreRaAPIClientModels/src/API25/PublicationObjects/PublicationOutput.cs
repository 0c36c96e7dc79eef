using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.PublicationObjects
{
    /// <summary>
    /// Maps card fields by field name instead of XPath. LogicalId has no mapping attribute, so it
    /// is not filled from card fields.
    /// </summary>
    public class PublicationOutput : ISerializableModel
    {
        /// <summary>
        /// Publication output logical Id.
        /// </summary>
        public string LogicalId { get; set; }

        /// <summary>
        /// Publication output title.
        /// </summary>
        [CardField("FTITLE")]
        [MandatoryField]
        public string Title { get; set; }


        /// <summary>
        /// Publication output description.
        /// </summary>
        [CardField("FDESCRIPTION")]
        public string Description { get; set; }

        /// <summary>
        /// Publication output master Id.
        /// </summary>
        [CardField("FISHMASTERREF", level: IshLevel.version)]
        public string MasterId { get; set; }

        /// <summary>
        /// Publication output resource Ids.
        /// </summary>
        [ValueConvertor(typeof(MultiValueStringConverter))]
        [CardField("FISHRESOURCES", level: IshLevel.version)]
        public List<string> ResourceIds { get; set; }

        /// <summary>
        /// Publication output requested languages.
        /// </summary>
        [ValueConvertor(typeof(MultiValueStringConverter))]
        [CardField("FREQUESTEDLANGUAGES", level: IshLevel.version)]
        public List<string> RequestedLanguages { get; set; }

        /// <summary>
        /// Publication output baseline Id.
        /// </summary>
        [CardField("FISHBASELINE", level: IshLevel.version, valueType: IshValueType.id)]
        [MandatoryField]
        public string BaselineId { get; set; }
    }
}
