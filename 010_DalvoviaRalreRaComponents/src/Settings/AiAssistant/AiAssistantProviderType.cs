/*
 * Has one member, AwsBedrock, which is also the type's default value.
 */
namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public enum AiAssistantProviderType
    {
        AwsBedrock,
    }
}
