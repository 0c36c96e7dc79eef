/*
 * Has one member, Claude, which is also the type's default value.
 */
namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public enum AiAssistantModelType
    {
        Claude,
    }
}
