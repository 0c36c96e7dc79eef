/*
 * Holds the ishobject entries under an ishobjects root; IshTranslationJobObject names this class
 * as the schema type for its mapping.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public class IshTranslationJobObjectList : ISerializableModel
    {
        [MappingXPath("/ishobjects", isCollectionPlaceholder: true)]
        public IList<IshTranslationJobObject> IshObjects { get { return _ishObjects; } }
        /// <summary>
        /// Only the getter exposes this list, so callers add items in place.
        /// </summary>
        private List<IshTranslationJobObject> _ishObjects = new List<IshTranslationJobObject>();
    }
}
