/*
 * Holds the document objects parsed from an ishobjects root.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.DocumentObj
{
    
    public class DocumentObjectList : ISerializableModel
    {
        private List<DocumentObject> _documentObjects = new List<DocumentObject>();

        /// <summary>
        /// The list is created once and exposed without a setter, so it starts empty and is filled
        /// in place.
        /// </summary>
        [MappingXPath("/ishobjects", "", true)]
        public IList<DocumentObject> DocumentObjects => _documentObjects;
    }
}
