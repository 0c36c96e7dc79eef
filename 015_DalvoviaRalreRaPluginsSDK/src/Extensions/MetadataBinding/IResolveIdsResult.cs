/*
 * Output of ResolveIds: the tags found for the requested ids.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IResolveIdsResult
    {
        IEnumerable<ITag> Tags { get; }
    }
}
