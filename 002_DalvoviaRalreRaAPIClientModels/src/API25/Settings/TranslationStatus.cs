/*
 * Holds one status from a translationstatuses document. Type and ishref are named on the status
 * element, while label and description come from its child elements.
 */
using System;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Settings
{
    [MappingXPath("/translationstatuses/status", SchemaType = typeof(TranslationStatuses))]
    public class TranslationStatus : ISerializableModel
    {
        [MappingXPath("/status", "type")]
        [MandatoryField]
        public string Type { get; set; }

        [MappingXPath("/status", "ishref")]
        [MandatoryField]
        public string Reference { get; set; }

        [MappingXPath("/status/label")]
        [MandatoryField]
        public string Label { get; set; }

        /// <summary>
        /// Description is the only field not marked MandatoryField.
        /// </summary>
        [MappingXPath("/status/description")]
        public string Description { get; set; }
    }
}
