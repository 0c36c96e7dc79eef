/*
 * Turns the AI assistant XML into provider, model and action objects. GetProviders reads each
 * provider element, copying its connection properties and building its models, whose system prompt
 * and content wrapper are looked up in the shared prompts list by id. GetActions calls
 * GetProviders once, then builds suggestion and conversation actions, each resolving its model
 * reference through an XPath that finds the provider declaring that model id and then matching the
 * parsed provider and model by id. Each call builds new objects from the stored XDocument, so
 * repeated calls return separate object graphs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Dalvovia.RalreRa.Components.Settings.AiAssistant
{
    public sealed class AiAssistantXmlConfiguration
    {
        /// <summary>
        /// Suggestion actions and conversation actions live in separate lists but end up in one
        /// dictionary keyed by id.
        /// </summary>
        private const string SuggestionActionXPath                      = "/ralreRaAIAssistant/actions/action";
        private const string ConversationActionXPath                    = "/ralreRaAIAssistant/conversationActions/action";

        private const string ProviderXPath                              = "/ralreRaAIAssistant/providers/provider";
        private const string PromptXPath                                = "/ralreRaAIAssistant/prompts/prompt";

        private const string ProviderByModelIdXPath                     = "/ralreRaAIAssistant/providers/provider[models/model/@id=\"{0}\"]";
        private const string PromptRelativeXPath                        = "./prompt";
        private const string ModelRelativeXPath                         = "./model";
        private const string ModelsModelRelativeXPath                   = "./models/model";
        private const string ConnectionPropertyRelativeXPath            = "./connection/property";
        private const string PropertiesPropertyRelativeXPath            = "./properties/property";

        private const string IdAttributeName                            = "id";
        private const string CalculateReadabilityScoreAttributeName     = "calculateReadabilityScore";
        private const string TypeAttributeName                          = "type";
        private const string NameAttributeName                          = "name";
        private const string RefIdAttributeName                         = "refId";
        private const string ContentWrapperRefIdAttributeName           = "contentWrapperRefId";
        private const string SystemPromptRefIdAttributeName             = "systemPromptRefId";

        /// <summary>
        /// Names matched against the name attribute of connection/property elements; any other name
        /// is ignored.
        /// </summary>
        private const string NumberOfRetriesProviderPropertyName        = "numberOfRetries";
        private const string RequestTimeoutSecProviderPropertyName      = "requestTimeoutSec";
        private const string AccessKeyIdProviderPropertyName            = "accessKeyId";
        private const string SecretAccessKeyProviderPropertyName        = "secretAccessKey";
        private const string RegionProviderPropertyName                 = "region";
        private const string RoleProviderPropertyName                   = "role";

        /// <summary>
        /// Names matched against the name attribute of a model's properties/property elements; any
        /// other name is ignored.
        /// </summary>
        private const string TemperatureModelPropertyName               = "temperature";
        private const string TopPModelPropertyName                      = "topP";
        private const string TopKModelPropertyName                      = "topK";
        private const string MaxTokensToSampleModelPropertyName         = "maxTokensToSample";

        /// <summary>
        /// Values assumed when the type attribute is missing, and the only types the parser builds.
        /// </summary>
        private const string AwsBedrockProviderTypeName                 = "awsBedrock";
        private const string ClaudeModelTypeName                        = "claude";

        /// <summary>
        /// Parsed once in the constructor and only read afterwards.
        /// </summary>
        private readonly XDocument _configuration;

        public AiAssistantXmlConfiguration(string configuration)
        {
            // Rejects null and empty text before parsing; malformed XML still throws from
            // XDocument.Parse.
            if (string.IsNullOrEmpty(configuration))
                throw new Utilities.Common.Exceptions.RequiredParameterNotFoundException(nameof(configuration), "Configuration XML can't be empty.");

            // PreserveWhitespace keeps line breaks and indentation inside prompt text, which is
            // later read as element values.
            _configuration = XDocument.Parse(configuration, LoadOptions.PreserveWhitespace);
        }

        /// <summary>
        /// Gets a dicationary of actions in the configuration. Keys being the id of the action extracted from the configuration. 
        /// </summary>
        /// <returns>Dictionary of the action (<see cref="AiAssistantSuggestionAction"/>, <see cref="AiAssistantConversationAction"/>).</returns>
        public IDictionary<string, AiAssistantActionBase> GetActions()
        {
            // One dictionary for both kinds, so an id used twice, even once as suggestion and once
            // as conversation, makes Add throw ArgumentException.
            var actions = new Dictionary<string, AiAssistantActionBase>();
            // Providers are built once here and shared by all actions, so actions pointing at the
            // same model id get the same model instance.
            var providers = GetProviders();
            foreach (var actionElement in _configuration.XPathSelectElements(SuggestionActionXPath))
            {
                var action = GetSuggestionAction(actionElement, providers);
                actions.Add(action.Id, action);
            }

            foreach (var actionElement in _configuration.XPathSelectElements(ConversationActionXPath))
            {
                var action = GetConversationAction(actionElement, providers);
                actions.Add(action.Id, action);
            }

            return actions;
        }

        /// <summary>
        /// This method creates a <see cref="AiAssistantSuggestionAction"/> from an XML element. 
        /// </summary>
        /// <param name="actionElement">Action element from the the configuration</param>
        /// <returns>Instance of the <see cref="AiAssistantSuggestionAction"/> that represents the action in the configuration.</returns>
        private AiAssistantSuggestionAction GetSuggestionAction(XElement actionElement, IList<AiAssistantProviderBase> providers)
        {
            // A fresh Lazy per action; the prompt dictionary is only built when its Value is read.
            var lazyPromptsDictionary = GetLazyPromptsDictionary();

            var actionId = actionElement.Attribute(IdAttributeName).Value;
            var model = GetModel(actionElement, providers);
            // The explicit XAttribute cast yields null when the attribute is absent and otherwise
            // parses XML booleans such as true, false, 1 or 0.
            var calculateReadabilityScore = (bool?)actionElement.Attribute(CalculateReadabilityScoreAttributeName);

            return new AiAssistantSuggestionAction(actionId, GetSuggestionActionPrompt(actionElement, lazyPromptsDictionary), model, calculateReadabilityScore);
        }

        /// <summary>
        /// This method creates a <see cref="AiAssistantConversationAction"/> from an XML element. 
        /// </summary>
        /// <param name="actionElement">Action element from the the configuration</param>
        /// <returns>Instance of the <see cref="AiAssistantConversationAction"/> that represents the action in the configuration.</returns>
        private AiAssistantConversationAction GetConversationAction(XElement actionElement, IList<AiAssistantProviderBase> providers)
        {
            var actionId = actionElement.Attribute(IdAttributeName).Value;
            var model = GetModel(actionElement, providers);
            var calculateReadabilityScore = (bool?)actionElement.Attribute(CalculateReadabilityScoreAttributeName);

            return new AiAssistantConversationAction(actionId, model, calculateReadabilityScore);
        }

        private AiAssistantModelBase GetModel(XElement actionElement, IList<AiAssistantProviderBase> providers)
        {
            // The model child's refId names a model id, not a provider; the null-conditional chain
            // gives a null id when the child or its attribute is absent.
            var modelId = actionElement.XPathSelectElement(ModelRelativeXPath)?.Attribute(RefIdAttributeName)?.Value;
            // InvariantCulture keeps the template formatting independent of the server locale.
            var xpath = string.Format(CultureInfo.InvariantCulture, ProviderByModelIdXPath, modelId);
            var providerElement = _configuration.XPathSelectElement(xpath);
            // Two steps: the XPath finds which provider element declares the model, then the
            // matching parsed provider and its model are picked by id; First throws
            // InvalidOperationException when either is not found and takes the earliest when ids
            // repeat.
            return providers.First(x => x.Id == providerElement.Attribute(IdAttributeName)?.Value).Models.First(x => x.Id == modelId);
        }

        /// <summary>
        /// Gets a list of providers and their models from the configuration.
        /// </summary>
        /// <returns>A list of providers. Each provider includes a list of models.</returns>
        public IList<AiAssistantProviderBase> GetProviders()
        {
            // Providers come back in document order.
            var providers = _configuration.XPathSelectElements(ProviderXPath).Select(GetProvider);

            return providers.ToList();
        }

        private AiAssistantProviderBase GetProvider(XElement providerElement)
        {
            // A missing type attribute counts as awsBedrock.
            var providerType = providerElement.Attribute(TypeAttributeName)?.Value ?? AwsBedrockProviderTypeName;

            if (providerType == AwsBedrockProviderTypeName)
            {
                var aiAssistantAwsBedrockProvider = new AiAssistantAwsBedrockProvider(providerElement.Attribute(IdAttributeName).Value);

                // Unknown property names fall through the switch; a later property with the same
                // name overwrites an earlier one.
                foreach (var connectionPropertyElement in providerElement.XPathSelectElements(ConnectionPropertyRelativeXPath))
                {
                    switch (connectionPropertyElement.Attribute(NameAttributeName).Value)
                    {
                        case NumberOfRetriesProviderPropertyName:
                            // Values that fail to parse leave the base defaults in place, 3
                            // retries and 100 seconds; for example "ten" keeps 3.
                            if (int.TryParse(connectionPropertyElement.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int numberOfRetries))
                                aiAssistantAwsBedrockProvider.NumberOfRetries = numberOfRetries;
                            break;
                        case RequestTimeoutSecProviderPropertyName:
                            if (int.TryParse(connectionPropertyElement.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int requestTimeoutSec))
                                aiAssistantAwsBedrockProvider.RequestTimeoutSec = requestTimeoutSec;
                            break;
                        // Credential and location values are copied as raw strings without checks.
                        case AccessKeyIdProviderPropertyName:
                            aiAssistantAwsBedrockProvider.AccessKeyId = connectionPropertyElement.Value;
                            break;
                        case RoleProviderPropertyName:
                            aiAssistantAwsBedrockProvider.Role = connectionPropertyElement.Value;
                            break;
                        case SecretAccessKeyProviderPropertyName:
                            aiAssistantAwsBedrockProvider.SecretAccessKey = connectionPropertyElement.Value;
                            break;
                        case RegionProviderPropertyName:
                            aiAssistantAwsBedrockProvider.Region = connectionPropertyElement.Value;
                            break;
                    }
                }

                // Models are added in document order with this provider as owner, and GetModel
                // later searches this list by id.
                foreach (var modelElement in providerElement.XPathSelectElements(ModelsModelRelativeXPath))
                    aiAssistantAwsBedrockProvider.Models.Add(GetModelFromXml(modelElement, aiAssistantAwsBedrockProvider));

                return aiAssistantAwsBedrockProvider;
            }
#pragma warning disable CA1303 // Do not pass literals as localized parameters
            // Any provider type other than awsBedrock is rejected with the attribute name and the
            // offending value.
            throw new Utilities.Common.Exceptions.InvalidConfigurationPartException(TypeAttributeName, providerType);
#pragma warning restore CA1303
        }

        /// <summary>
        /// This method creates a model instance from an XML element.
        /// </summary>
        /// <param name="modelElement">Model element from the the configuration.</param>
        /// <returns>Instance of the model.</returns>
        private AiAssistantModelBase GetModelFromXml(XElement modelElement, AiAssistantAwsBedrockProvider aiAssistantAwsBedrockProvider)
        {
            // A fresh Lazy per model, so the prompt list is parsed only for models that carry a
            // prompt reference.
            var lazyPromptsDictionary = GetLazyPromptsDictionary();

            // A missing type attribute counts as the default model type.
            var modelType = modelElement.Attribute(TypeAttributeName)?.Value ?? ClaudeModelTypeName;
            if (modelType == ClaudeModelTypeName)
            {
                var claudeModel = new AiAssistantClaudeModel(modelElement.Attribute(IdAttributeName).Value, aiAssistantAwsBedrockProvider);

                var contentWrapperRefId = modelElement.Attribute(ContentWrapperRefIdAttributeName)?.Value;
                // Both references index the prompts dictionary directly, so an id with no matching
                // prompt throws KeyNotFoundException.
                if (contentWrapperRefId != null)
                    claudeModel.ContentWrapper = lazyPromptsDictionary.Value[contentWrapperRefId];

                var systemPromptRefId = modelElement.Attribute(SystemPromptRefIdAttributeName)?.Value;
                if (systemPromptRefId != null)
                    claudeModel.SystemPrompt = lazyPromptsDictionary.Value[systemPromptRefId];

                foreach (var propElement in modelElement.XPathSelectElements(PropertiesPropertyRelativeXPath))
                {
                    switch (propElement.Attribute(NameAttributeName).Value)
                    {
                        case TemperatureModelPropertyName:
                            // InvariantCulture with NumberStyles.Float accepts "0.7" on any server
                            // locale, while "0,7" fails and leaves Temperature null.
                            if (double.TryParse(propElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double temperature))
                                claudeModel.Temperature = temperature;
                            break;
                        case TopPModelPropertyName:
                            if (double.TryParse(propElement.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double topP))
                                claudeModel.TopP = topP;
                            break;
                        case TopKModelPropertyName:
                            // TopK and MaxTokensToSample need whole numbers; "1.5" fails, leaving
                            // TopK null and MaxTokensToSample at 500.
                            if (int.TryParse(propElement.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int topK))
                                claudeModel.TopK = topK;
                            break;
                        case MaxTokensToSampleModelPropertyName:
                            if (int.TryParse(propElement.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int maxTokensToSample))
                                claudeModel.MaxTokensToSample = maxTokensToSample;
                            break;
                    }
                }
                return claudeModel;
            }
            // Any other model type yields null, which GetProvider adds to the provider's Models
            // list as is.
            return null;
        }

        /// <summary>
        /// Prompt ids must be unique or ToDictionary throws ArgumentException on first use;
        /// Regex.Unescape turns escape sequences in the text into characters, so a literal
        /// backslash-n becomes a line break.
        /// </summary>
        private Lazy<Dictionary<string, string>> GetLazyPromptsDictionary() => new (() => _configuration.XPathSelectElements(PromptXPath).ToDictionary(promptElement => promptElement.Attribute(IdAttributeName).Value,
                                                                                                                                                    promptElement => Regex.Unescape(promptElement.Value)));

        private static string GetSuggestionActionPrompt(XElement actionElement, Lazy<Dictionary<string, string>> prompts)
        {
            // Each suggestion action needs a prompt child whose refId names an existing prompt;
            // otherwise this throws.
            var promptRefId = actionElement.XPathSelectElement(PromptRelativeXPath).Attribute(RefIdAttributeName).Value;

            return prompts.Value[promptRefId];
        }
    }
}
