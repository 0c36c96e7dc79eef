namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    /// <summary>
    /// Conversation actions carry no prompt of their own; only the model and the readability flag
    /// are kept.
    /// </summary>
    public sealed class AiAssistantConversationAction : AiAssistantActionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AiAssistantConversationAction"/> class.
        /// </summary>
        public AiAssistantConversationAction(string id, AiAssistantModelBase model, bool? calculateReadabilityScore)
            : base(id, AiAssistantActionType.Conversation, model, calculateReadabilityScore) { }
    }
}
