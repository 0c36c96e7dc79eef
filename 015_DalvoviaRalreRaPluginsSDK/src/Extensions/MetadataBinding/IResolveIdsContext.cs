/*
 * Input for ResolveIds: the tag ids to look up and a language.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IResolveIdsContext
    {
        IEnumerable<string> Ids { get; }
        string Language { get; }
    }
}
