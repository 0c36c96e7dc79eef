/*
 * Output of RetrieveTagStructure: structure tags, FromId/ToId relations that link them by id, and
 * any messages.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IRetrieveTagStructureResult
    {
        IEnumerable<IStructureTag> Tags { get; }
        IEnumerable<ITagRelation> Relations { get; }
        IEnumerable<IMessage> Messages { get; }
    }
}
