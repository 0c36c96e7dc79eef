/*
 * Two action kinds: Suggestion as 0, the default, and Conversation as 1.
 */
namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public enum AiAssistantActionType
    {
        Suggestion,
        Conversation,
    }
}
