using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    /// <summary>
    /// The same element is mapped under two roots, one for a plain field list and one for push
    /// translation event data.
    /// </summary>
    [MappingXPath("/ishfields/ishfield", SchemaType = typeof(IshFieldList))]
    [MappingXPath("/data/ishfields/ishfield", SchemaType = typeof(API25.EventMonitor.PushTranslationEventData))]
    public class IshField : ISerializableModel
    {
        /// <summary>
        /// The name of the ishfield element.
        /// </summary>
        [MappingXPath("/ishfield", "name")]
        public string Name { get; set; }

        /// <summary>
        /// The level of the ishfield element.
        /// </summary>
        [ValueConvertor(typeof(IshLevelConverter))]
        [MappingXPath("/ishfield", "level")]
        public IshLevel Level { get; set; }

        /// <summary>
        /// The value type of the ishfield element.
        /// </summary>
        [ValueConvertor(typeof(IshValueTypeConverter))]
        [MappingXPath("/ishfield", "ishvaluetype")]
        public IshValueType ValueType { get; set; }

        /// <summary>
        /// The element's text content, with no converter, so it is passed through as a raw string.
        /// </summary>
        [MappingXPath("/ishfield")]
        public string Value { get; set; }
    }
}
