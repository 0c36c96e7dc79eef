/*
 * A message with a level, resource keys, a number, a description and named parameters. The two
 * settable properties let a producer attach the object concerned and the specific related item.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Plugins.SDK.MessageRelatedInfo;

namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Data about a message.
    /// </summary>
    public interface IMessage
    {
        MessageLevel Level { get; }
        string ResourceId { get; }
        string ResouceLib { get; }
        int Number { get; }
        string Description { get; }
        IEnumerable<IMessageParam> Parameters { get; }
        IshObject RelatedInfoIshObject { get; set; }
        RelatedInfo RelatedInfo { get; set; }
    }
}
