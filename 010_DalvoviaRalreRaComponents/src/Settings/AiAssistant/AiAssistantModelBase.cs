using System;

namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    /// <summary>
    /// Holds the id, provider and prompt texts a model needs; subclasses add provider-specific
    /// tuning.
    /// </summary>
    public abstract class AiAssistantModelBase
    {
        /// <summary>
        /// Id of the model. This ID is used to determine the model that's need to be invoked during the request.
        /// Also this id is used to determine to which provider the model belongs to.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Type of the model. Determines the request body that's need to be formed for the providers.
        /// </summary>
        public AiAssistantModelType Type { get; set; }

        /// <summary>
        /// The system prompt that's used for this model. This system prompt may be used in combination with model properties
        /// to generate the prompt used in the request.
        /// </summary>
        public string SystemPrompt { get; set; }

        /// <summary>
        /// The content wrapper for the content that's send from the client. Content sent from the client is injected 
        /// in the <see cref="ContentWrapper"></see> prior to the calling the LLM model.
        /// </summary>
        public string ContentWrapper { get; set; }

        /// <summary>
        /// The provider the model belongs to.
        /// </summary>
        public AiAssistantProviderBase Provider { get; }

        /// <summary>
        /// Only the id and provider are fixed here; SystemPrompt and ContentWrapper are filled in
        /// afterwards from prompt references.
        /// </summary>
        protected AiAssistantModelBase(string id, AiAssistantProviderBase provider)
        {
            Id = id;
            Provider = provider;
        }
    }
}
