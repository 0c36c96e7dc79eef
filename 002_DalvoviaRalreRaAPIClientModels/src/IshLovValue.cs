/*
 * Maps one ishlovvalue element of an IshLov: the id and element come from attributes, while label,
 * description and active are read from child elements.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    /// <summary>
    /// Model representing the "ishlovs/ishlov/ishlovvalues/ishlovvalue" element
    /// </summary>
    [MappingXPath("/ishlov/ishlovvalues/ishlovvalue", SchemaType = typeof(IshLov))]
    public class IshLovValue : ISerializableModel
    {
        /// <summary>
        /// The identifier of the LOV value.
        /// </summary>
        [MappingXPath("/ishlovvalue", "ishlovvalueref")]
        [MandatoryField]
        public long Id { get; set; }

        [MappingXPath("/ishlovvalue", "ishref")]
        [MandatoryField]
        public string Element { get; set; }

        [MappingXPath("/ishlovvalue/label")]
        [MandatoryField]
        public string Label { get; set; }

        /// <summary>
        /// Description and IsActive are the only members here without MandatoryField.
        /// </summary>
        [MappingXPath("/ishlovvalue/description")]
        public string Description { get; set; }

        /// <summary>
        /// Unlike properties that use BooleanConverter or LowerCaseBooleanConverter, this one has
        /// no ValueConvertor attribute.
        /// </summary>
        [MappingXPath("/ishlovvalue/active")]
        public bool IsActive { get; set; }
    }
}
