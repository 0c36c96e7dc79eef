/*
 * Output of RetrieveTags: the tags found plus any messages to report.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IRetrieveTagsResult
    {
        IEnumerable<ITag> Tags { get; }
        IEnumerable<IMessage> Messages { get; }
    }
}
