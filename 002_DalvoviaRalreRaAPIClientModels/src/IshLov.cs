using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    /// <summary>
    /// Model representing the "ishlovs/ishlov" element
    /// </summary>
    [MappingXPath("/ishlovs/ishlov", SchemaType = typeof(IshLovList))]
    public class IshLov : ISerializableModel
    {
        /// <summary>
        /// The reference of the LOV element.
        /// </summary>
        [MappingXPath("/ishlov", "ishlovref")]
        [MandatoryField]
        public long Id { get; set; }

        /// <summary>
        /// Read from the "ishref" attribute and required.
        /// </summary>
        [MappingXPath("/ishlov", "ishref")]
        [MandatoryField]
        public string Name { get; set; }

        /// <summary>
        /// The list of the LOV values.
        /// </summary>
        [MappingXPath("/ishlov/ishlovvalues", isCollectionPlaceholder: true)]
        public IList<IshLovValue> IshLovValues { get { return _ishLovValues; } }
        /// <summary>
        /// Initialised here, so IshLovValues is never null even when the element has no values.
        /// </summary>
        private List<IshLovValue> _ishLovValues = new List<IshLovValue>();
    }

}
