/*
 * XPath selectors and attribute names for the plugin configuration document rooted at
 * ralreRaPluginConfig, with parallel write and delete sections.
 */
namespace Dalvovia.RalreRa.Plugins.Host
{
    public class Constants
    {
        public static readonly string WriteSequenceSelectorXPath = "/ralreRaPluginConfig/write";
        /// <summary>
        /// The double slash matches plugin elements at any depth under body, not only direct
        /// children.
        /// </summary>
        public static readonly string WritePluginsSelectorXPath = "/ralreRaPluginConfig/write/body//plugin";
        /// <summary>
        /// Relative to a plugin element, so it is evaluated once per plugin.
        /// </summary>
        public static readonly string PluginParametersSelectorXPath = "./initialize/parameters/parameter";
        /// <summary>
        /// Gathers the ishfield elements from every plugin's working set into one result for
        /// GetWorkingSet.
        /// </summary>
        public static readonly string WritePluginsWorkingSetFieldSelectorXPath = "/ralreRaPluginConfig/write/body//plugin/workingset/ishfields/ishfield";

        public static readonly string DeleteSequenceSelectorXPath = "/ralreRaPluginConfig/delete";
        public static readonly string DeletePluginsSelectorXPath = "/ralreRaPluginConfig/delete/body//plugin";
        public static readonly string DeletePluginsWorkingSetFieldSelectorXPath = "/ralreRaPluginConfig/delete/body//plugin/workingset/ishfields/ishfield";

        public static readonly string NameSpaceSelectorXPath = "/ralreRaPluginConfig/namespaces//namespace";
        /// <summary>
        /// The same attribute name serves both plugin names and parameter names.
        /// </summary>
        public static readonly string PluginNameAttributeName = "name";
        public static readonly string PluginHandlerAttributeName = "handler";
        public static readonly string PluginParameterNameAttributeName = "name";
        public static readonly string NameSpacePrefixAttributeName = "prefix";

        public static readonly string WriteMetadataPluginLogLoggerName = "WriteMetadataPlugin";
    }
}
