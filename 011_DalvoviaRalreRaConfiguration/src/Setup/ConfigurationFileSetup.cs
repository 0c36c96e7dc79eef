using System;
using System.Configuration;
using System.Text;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Configuration.Setup
{
    /// <summary>Implementation of the <see cref="IConfigurationFileSetup"/> interface read information from <see cref="ConfigurationManager"/> appsettings section.</summary>
    public class ConfigurationFileSetup : IConfigurationFileSetup
    {
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create(null);

        /// <inheritdoc cref="IConfigurationFileSetup.this{T}"/>
        public string this[string name, string defaultValue]
        {
            get
            {
                string value;
                try
                {
                    // A missing key gives null rather than an exception; it is turned into one so
                    // that it shares the default-value path below.
                    value = ConfigurationHelper.AppSettings[name];
                    if (value == null)
                    {
                        throw new ConfigurationErrorsException();
                    }
                }
                catch (ConfigurationErrorsException)
                {
                    // The default value is written to the debug log, so it should not hold
                    // anything secret.
                    LogService.Debug("Key '" + name + "' is not configured, returning the provided default value '" + defaultValue + "'");
                    // An appSettings section that fails to load also ends up here, so the caller
                    // gets the default instead of an error.
                    value = defaultValue;
                }
                return value;
            }
        }
        
        /// <summary>Create a ConfigurationFileSetup object reading information from <see cref="ConfigurationManager"/> appsettings section.</summary>
        public ConfigurationFileSetup()
        {
            // By definition the appsetting section will only be loaded once during any application's run
        }

        /// <summary>Will display all AppSettings keys with their values</summary>
        public override string ToString()
        {
            StringBuilder settings = new StringBuilder(base.ToString() + " holds" + Environment.NewLine);
            var nvcAppSettings = ConfigurationHelper.AppSettings;
            for (int i = 0; i < nvcAppSettings.Count; i++)
            {
                // Every key and value is written out, including any secrets held in appSettings.
                settings.Append("\"" + nvcAppSettings.GetKey(i) + "\"=\"" + nvcAppSettings.Get(i) + "\"" + Environment.NewLine);
            }
            return settings.ToString();
        }
    }
}
