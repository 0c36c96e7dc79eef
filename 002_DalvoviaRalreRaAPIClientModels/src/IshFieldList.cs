using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    /// <summary>
    /// Model representing the "ishfields" element
    /// </summary>
    public class IshFieldList : ISerializableModel
    {
        /// <summary>
        /// Do not use! This property is used internally to control serialization behavior.
        /// </summary>
        [MappingXPath("/ishfields", isCollectionPlaceholder: false)]
        public string IshFieldsPlaceholder { get; set; }

        /// <summary>
        /// The list is created once and exposed read-only, so callers add to it rather than
        /// replacing it.
        /// </summary>
        List<IshField> _ishFields = new List<IshField>();

        /// <summary>
        /// The list of ishfield elements.
        /// </summary>
        [MappingXPath("/ishfields", isCollectionPlaceholder: true)]
        public IList<IshField> IshFields { get { return _ishFields; } }
    }
}
