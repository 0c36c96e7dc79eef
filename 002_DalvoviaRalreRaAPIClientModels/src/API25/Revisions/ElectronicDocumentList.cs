/*
 * Collects the ElectronicDocument entries found under ishdataobjects.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Revisions
{
    public class ElectronicDocumentList : ISerializableModel
    {
        [MappingXPath("/ishdataobjects", "", true)]
        public IList<ElectronicDocument> ElectronicDocuments => _electronicDocuments;

        /// <summary>
        /// Created inline so ElectronicDocuments is never null; with no setter, this instance can
        /// be added to but not replaced.
        /// </summary>
        private List<ElectronicDocument> _electronicDocuments = new List<ElectronicDocument>();
    }
}
