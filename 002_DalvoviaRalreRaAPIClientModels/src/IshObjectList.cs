/*
 * Holds the ishobject entries under an ishobjects root; IshObject's first mapping names this class
 * as its schema type.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels
{
    public class IshObjectList : ISerializableModel
    {
        [MappingXPath("/ishobjects", isCollectionPlaceholder: true)]
        public IList<IshObject> IshObjects { get { return _ishObjects; } }
        /// <summary>
        /// Only the getter exposes this list, so it is filled in place.
        /// </summary>
        private List<IshObject> _ishObjects = new List<IshObject>();
    }
}
