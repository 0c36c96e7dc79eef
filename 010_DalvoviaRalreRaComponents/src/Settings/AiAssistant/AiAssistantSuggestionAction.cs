namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    /// <summary>
    /// The prompt text is looked up by reference id when the action is read, so it holds the final
    /// text, not the id.
    /// </summary>
    public class AiAssistantSuggestionAction : AiAssistantActionBase
    {
        /// <summary>
        /// The prompt that's used when the client makes the call. This prompt combined with the post data from the client 
        /// determine the full prompt sent to the LLM model
        /// </summary>
        public string Prompt { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AiAssistantSuggestionAction"/> class.
        /// </summary>
        public AiAssistantSuggestionAction(string id, string prompt, AiAssistantModelBase model, bool? calculateReadabilityScore) 
            : base(id, AiAssistantActionType.Suggestion, model, calculateReadabilityScore)
        {
            // Prompt is never changed after construction.
            Prompt = prompt;
        }
    }
}
