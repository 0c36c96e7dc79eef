using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using Dalvovia.RalreRa.Configuration.Common;

namespace Dalvovia.RalreRa.Configuration.Helpers
{
    /// <summary>
    /// Helper class to retrieve application settings. When a local RalreRa.config file is present, the settings are read from it
    /// and from the optional environment-specific RalreRa.{environment}.config file.
    /// Otherwise the application settings of System.Configuration.ConfigurationManager are used.
    /// </summary>
    internal static class ConfigurationHelper
    {
        /// <summary>
        /// Runs once, on first use of the class; an exception here makes every later use of the
        /// class fail with TypeInitializationException.
        /// </summary>
        static ConfigurationHelper()
        {

            // check for local configuration RalreRa.config (.NET Core) or use system app.config (.NET Framework)
            const string localConfigurationFile = $"{ConfigFileNameWithoutExtension}.config";
            // Relative path, so it is resolved against the process working directory, not the
            // assembly folder.
            if (File.Exists(localConfigurationFile))
            {
                ConfigurationHelper.AppSettings = new NameValueCollection();

                // select base configuration settings for all environments
                ConfigurationHelper.ConfigureRalreRa(localConfigurationFile);

                // select environment-specific settings
                var environment = Environment.GetEnvironmentVariable(EnvironmentVariable) ?? "Production";
                if (!string.IsNullOrEmpty(environment))
                {
                    string environmentConfigurationFile = $"{ConfigFileNameWithoutExtension}.{environment}.config";
                    // Loaded after the base file, so its keys override base values with the same
                    // name.
                    if (File.Exists(environmentConfigurationFile))
                        ConfigurationHelper.ConfigureRalreRa(environmentConfigurationFile);
                }
                // In local-file mode, ISH_APPLICATION_NAME is not applied; only the file settings
                // are used.
                return;
            }

            ConfigurationHelper.AppSettings = new NameValueCollection(ConfigurationManager.AppSettings);
            var appName = Environment.GetEnvironmentVariable(EnvironmentVariableApplicationName);
            if (!string.IsNullOrEmpty(appName))
                ConfigurationHelper.AppSettings.Set(Constants.AppSettingKeyApplicationName, appName);

        }

        private static void ConfigureRalreRa(string path)
        {
            // Malformed XML throws here and breaks the static constructor.
            var config = XDocument.Load(path);
            IEnumerable<XElement> keyValue = config.XPathSelectElements("//configuration/appSettings/add");
            foreach (var item in keyValue)
            {
                var key = item.Attribute("key");
                if (key != null)
                {
                    var value = item.Attribute("value")?.Value;
                    // Entries without a key or value attribute are skipped; a later duplicate key
                    // replaces the earlier value.
                    if (value != null)
                        ConfigurationHelper.AppSettings.Set(key.Value, value);
                }
            }
        }

        /// <summary>
        /// Provides indexer access to app settings.
        /// </summary>
        /// <value>The key value.</value>
        public static NameValueCollection AppSettings { get; }

        public static string ApplicationName { get { return ConfigurationHelper.AppSettings[Constants.AppSettingKeyApplicationName]; } }

        /// <summary>
        /// Name of the environment variable to differentiate between deployment environment: Development, QualityAssurance, Production etc..
        /// </summary>
        private const string EnvironmentVariable = "ASPNETCORE_ENVIRONMENT";
        private const string EnvironmentVariableApplicationName = "ISH_APPLICATION_NAME";
        private const string ConfigFileNameWithoutExtension = "RalreRa";
    }
}
