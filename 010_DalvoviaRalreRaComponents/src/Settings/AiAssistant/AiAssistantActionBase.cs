/*
 * Immutable base for assistant actions. The constructor stores id, type and model as given, and
 * turns a missing readability flag into false.
 */
namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public abstract class AiAssistantActionBase
    {
        public string Id { get; }
        public bool CalculateReadabilityScore { get; }
        public AiAssistantActionType Type { get; }
        public AiAssistantModelBase Model { get; }

        protected AiAssistantActionBase(string id, AiAssistantActionType type, AiAssistantModelBase model, bool? calculateReadabilityScore)
        {
            Id = id;
            Type = type;
            Model = model;
            CalculateReadabilityScore = calculateReadabilityScore ?? false;
        }
    }
}
