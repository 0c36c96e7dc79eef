/*
 * Outcome of AssembleXml: the validation result of the assembled XML plus any messages.
 */
using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    public interface IPublishAssembleXmlResult
    {
        IshXmlValidationResult ValidationResult { get; }
        List<IMessage> Messages { get; }
    }
}
