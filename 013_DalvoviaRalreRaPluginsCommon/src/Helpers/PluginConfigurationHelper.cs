using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Common.Helpers
{
    public static class PluginConfigurationHelper
    {
        /// <summary>
        /// The separator is comma plus space, so "a,b" stays one entry. "a, , b" splits into "a"
        /// and "b" because empty entries are removed.
        /// </summary>
        private const string PluginConfigurationStringSeparator = ", ";

        /// <summary>
        /// Callers supply the exception to throw, and the helpers throw whatever the handler
        /// returns.
        /// </summary>
        public delegate Exception PluginParameterHandler(string parameterName, string parameterValue, string reason);

        public static List<string> SplitConfigurationString(string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            return new List<string>(value.Split(new [] {PluginConfigurationStringSeparator}, StringSplitOptions.RemoveEmptyEntries));
        }

        public static string JoinConfigurationString<T>(List<T> list)
        {
            if (list == null) throw new ArgumentNullException(nameof(list));
            return string.Join(PluginConfigurationStringSeparator, list);
        }

        /// <summary>
        /// Values starting with '&lt;' are returned as raw XML. Anything else is parsed as element
        /// text, so "a &amp;amp; b" becomes "a &amp; b", and an empty string stays empty.
        /// </summary>
        private static string XmlDecodeParameterValue(string encodedValue)
        {
            if (encodedValue == null)
                throw new ArgumentNullException(nameof(encodedValue));

            if (encodedValue.StartsWith("<"))
                return encodedValue;

            // While we generate well-formatted entity values which could be parsed quickly through simple string replacement
            // we also want to gracefully handle non-well formed strings, particularly strings with ampersands.  
            // Since it's just xml text (and that's an atomic type), we should just be able to wrap it in a root element and 
            // have an XmlDocument parse the XML which will decode the encoded parameter as text
            var document = new XmlDocument();
            try
            {
                document.LoadXml("<root>" + encodedValue + "</root>");
            }
            catch (XmlException)
            {
                return System.Net.WebUtility.HtmlDecode(encodedValue);
            }
            return document.DocumentElement?.InnerText;
        }

        /// <summary>
        /// Decodes the encoded value of the requested parameter if any were found
        /// </summary>
        /// <param name="configurationParameters">The plugin configuration parameters</param>
        public static bool TryGetConfigurationParameter(IDictionary<string, string> configurationParameters, string parameterName, out string parameterValue)
        {
            if (configurationParameters == null)
                throw new ArgumentNullException(nameof(configurationParameters));
            if (parameterName == null)
                throw new ArgumentNullException(nameof(parameterName));

            bool result = configurationParameters.TryGetValue(parameterName, out var configurationValue);
            parameterValue = result ? XmlDecodeParameterValue(configurationValue) : string.Empty;
            return result;
        }

        /// <summary>
        /// Returns the default value if the parameter was not set in the client.
        /// </summary>
        public static string GetConfigurationParameter(IDictionary<string, string> configurationParameters, string parameterName, string defaultValue = "")
        {
            // A parameter that is present but empty returns "" rather than defaultValue.
            return TryGetConfigurationParameter(configurationParameters, parameterName, out var value) ? value : defaultValue;
        }

        public static bool IsConfigurationParameterProvided(IDictionary<string, string> configurationParameters, string parameterName)
        {
            if (configurationParameters == null)
                throw new ArgumentNullException(nameof(configurationParameters));

            // This checks presence only, without decoding, so a parameter with an empty value
            // counts as provided.
            return configurationParameters.ContainsKey(parameterName);
        }

        /// <summary>
        /// Returns the boolean value of the parameter ('YES'/'TRUE'/'Y'/'T' or 'NO'/'FALSE'/'N'/'F') and defaultValue if not provided
        /// </summary>
        public static bool GetConfigurationParameterAsBoolean(
            string pluginName, 
            IDictionary<string, string> configurationParameters, 
            string parameterName, 
            bool defaultValue = false, 
            PluginParameterHandler invalidParameterHandler = null)
        {
            if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));

            return TryGetConfigurationParameterAsBoolean(pluginName, configurationParameters, parameterName, out var value, invalidParameterHandler) ? value : defaultValue;
        }

        /// <summary>
        /// Parses the boolean value of the parameter that was requested
        /// </summary>
        /// <param name="parameterName">Must not be null</param>
        /// <param name="parameterValue">The value provided.</param>
        public static bool TryGetConfigurationParameterAsBoolean(
            string pluginName, 
            IDictionary<string, string> configurationParameters,
            string parameterName, 
            out bool parameterValue,
            PluginParameterHandler parameterHandler)
        {
            parameterValue = false;
            if (!TryGetConfigurationParameter(configurationParameters, parameterName, out var value))
                return false;

            // Upper-casing makes the match case-insensitive. Whitespace is not trimmed, so " yes"
            // and "" are invalid and throw.
            value = value.ToUpperInvariant();
            if (value == "YES" || value == "TRUE" || value == "Y" || value == "T")
                parameterValue = true;
            else if (value == "NO" || value == "FALSE" || value == "N" || value == "F")
                parameterValue = false;
            else
            {
                var description = $"For {pluginName} the parameter '{parameterName}' contains an invalid value '{value}'. The allowed values are: 'YES', 'NO'.";
                // If the handler is null or returns null, an ArgumentException is thrown instead.
                // The message shows the upper-cased value.
                throw parameterHandler?.Invoke(parameterName, value, description) ?? new ArgumentException(description, nameof(parameterName));
            }

            return true;
        }

        /// <summary>
        /// Used in all plugins to retrieve a plugin parameter that is mandatory
        /// </summary>
        /// <param name="logService">Used to log an error message if the parameter was not found.</param>
        public static string GetRequiredConfigurationParameter(IDictionary<string, string> parameters, string parameterName, ILogService logService, PluginParameterHandler parameterHandler)
        {
            // The handler is invoked without a null check and receives string.Empty as the value.
            if (!TryGetConfigurationParameter(parameters, parameterName, out var value))
            {
                var description = $"Parameter '{parameterName}' was not provided in the configuration";
                var exception = parameterHandler(parameterName, value, description);
                logService?.ErrorException($"Publish failed because parameter '{parameterName}' was not provided in the configuration", exception);
                throw exception;
            }
            return value;
        }

        /// <summary>
        /// An unparsable value always throws the handler's exception; no default is returned. For
        /// example, "00:05:00" is five minutes and "1.02:00:00" is one day and two hours.
        /// </summary>
        public static TimeSpan TryParseTimeSpan(string pluginName, string parameterName, string timeSpan, ILogService logService, PluginParameterHandler parameterHandler)
        {
            if (!TimeSpan.TryParse(timeSpan, CultureInfo.InvariantCulture, out var parsedTimeSpan))
            {
                var description = $"The value \"{timeSpan}\" of the parameter \"{parameterName}\" for the plugin \"{pluginName}\" is not a valid TimeSpan";
                var exception = parameterHandler(parameterName, timeSpan, description);
                logService?.ErrorException(description, exception);
                throw exception;
            }
            return parsedTimeSpan;
        }

        public static int GetMaxDegreeOfParallelism(IDictionary<string, string> parameters)
        {
            // Convert.ToInt32 uses the current culture. A non-numeric or empty value throws
            // FormatException.
            return TryGetConfigurationParameter(parameters, Constants.PublishMaxDegreeOfParallelismParameterName, out var maxDegreeOfParallelism)
                ? Convert.ToInt32(maxDegreeOfParallelism)
                : Constants.PublishDefaultMaxDegreeOfParallelism;
        }

        public static List<string> GetSkipPersistFixedAttributesList(IDictionary<string, string> parameters)
        {
            // A value that is present but empty gives an empty list, the same as a missing one.
            return TryGetConfigurationParameter(parameters, Constants.SkipPersistFixedAttributesListParameterName, out var skipPersistFixedAttributesList) 
                   && !string.IsNullOrEmpty(skipPersistFixedAttributesList)
                ? PluginConfigurationHelper.SplitConfigurationString(skipPersistFixedAttributesList)
                : new List<string>();
        }

        /// <summary>
        /// Unlike the other getters, this reads the raw value without XML decoding.
        /// Convert.ChangeType then converts it with the current culture, for example "42" to an
        /// int.
        /// </summary>
        public static T GetOptionalConfigurationParameterValue<T>(IDictionary<string, string> parameters, string parameterName, T defaultValue)
        {
            return parameters.TryGetValue(parameterName, out var parameterValue)
                ? (T) Convert.ChangeType(parameterValue, typeof(T))
                : defaultValue;
        }
    }
}
