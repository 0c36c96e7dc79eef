/*
 * Holds the ishlov entries under an ishlovs root; IshLov names this class as its schema type.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    public class IshLovList : ISerializableModel
    {
        [MappingXPath("/ishlovs", isCollectionPlaceholder: true)]
        public IList<IshLov> IshLovs { get { return _ishLovs; } }
        /// <summary>
        /// Only the getter exposes this list, so it is filled in place.
        /// </summary>
        private List<IshLov> _ishLovs = new List<IshLov>();
    }
}
