using System.Collections.Generic;

namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    /// <summary>
    /// Settings shared by every connection provider; Models is filled while the configuration is
    /// read.
    /// </summary>
    public abstract class AiAssistantProviderBase
    {
        /// <summary>
        /// The unique id of this provider. Must be different from other providers
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// The type of this provider. Determines the body of the request.
        /// </summary>
        public AiAssistantProviderType Type { get; }

        /// <summary>
        /// The list of models that belong to this provider.
        /// </summary>
        public IList<AiAssistantModelBase> Models { get; } = new List<AiAssistantModelBase>();

        /// <summary>
        /// The number of retries the request makes until a success response is received.
        /// </summary>
        public int NumberOfRetries { get; set; } = 3;

        /// <summary>
        /// Number of seconds the connection times out if no responses is received.
        /// </summary>
        public int RequestTimeoutSec { get; set; } = 100;

        /// <summary>
        /// NumberOfRetries and RequestTimeoutSec keep their defaults of 3 and 100 unless the
        /// configuration overrides them.
        /// </summary>
        public AiAssistantProviderBase(string id, AiAssistantProviderType type)
        {
            Id = id;
            Type = type;
        }
    }
}
