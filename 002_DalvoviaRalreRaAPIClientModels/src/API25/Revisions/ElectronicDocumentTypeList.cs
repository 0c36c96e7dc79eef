/*
 * Collects ElectronicDocumentType entries under ishobjects.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Revisions
{
    public class ElectronicDocumentTypeList : ISerializableModel
    {
        [MappingXPath("/ishobjects", "", true)]
        public IList<ElectronicDocumentType> IshObjects => _ishObjects;

        /// <summary>
        /// Initialized inline so IshObjects starts empty and is never null.
        /// </summary>
        private List<ElectronicDocumentType> _ishObjects = new List<ElectronicDocumentType>();
    }
}
