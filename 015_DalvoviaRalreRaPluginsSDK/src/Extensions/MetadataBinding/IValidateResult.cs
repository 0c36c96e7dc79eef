/*
 * Output of Validate: messages held in a dictionary keyed by string.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding
{
    public interface IValidateResult
    {
        IDictionary<string, IMessage> Messages { get; }
    }
}
