/*
 * Holds the sampling settings of the default model type, tied to its AWS Bedrock provider;
 * MaxTokensToSample starts at 500, the other three stay null unless configured.
 */
namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public sealed class AiAssistantClaudeModel : AiAssistantModelBase
    {
        public int MaxTokensToSample { get; set; } = 500;

        public double? Temperature { get; set; }

        public double? TopP { get; set; }

        public int? TopK { get; set; }

        public AiAssistantClaudeModel(string id, AiAssistantAwsBedrockProvider aiAssistantAwsBedrockProvider)
            : base(id, aiAssistantAwsBedrockProvider)
        {
        }
    }
}
