/*
 * Settings for one AWS Bedrock provider. The id and the fixed provider type go to the base
 * constructor, while role, keys and region are set afterwards and may stay null.
 */
namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public sealed class AiAssistantAwsBedrockProvider : AiAssistantProviderBase
    {
        public string Role { get; set; }
        public string AccessKeyId { get; set; }
        public string SecretAccessKey { get; set; }
        public string Region { get; set; }

        public AiAssistantAwsBedrockProvider(string id) : base(id, AiAssistantProviderType.AwsBedrock)
        {
        }
    }
}
