/*
 * Loads the settings of one named application from a fixed path under HKEY_LOCAL_MACHINE into
 * memory, and then answers lookups from that copy with caller-given defaults. On a 64-bit OS the
 * constructor uses the WOW6432Node root if that key exists, and otherwise falls back to the native
 * root. It then reads every value under the application's subkey. Value names are stored
 * lower-cased, and each value is stored as its string form. Any failure while reading the
 * application key is raised as a ConfigurationRegistryCannotReadApplicationNameKeyException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Microsoft.Win32;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Configuration.Setup
{
    [SuppressMessage("ReSharper", "CommentTypo")]
    public class RegistrySetup : IRegistrySetup
    {
        private static readonly ILogService _logService = LogService.Create(null);

        /// <summary>
        /// Filled once by the constructor and only read afterwards. Keys are lower-cased value
        /// names.
        /// </summary>
        private readonly Dictionary<string, string> _applicationNameRegistry = null;
        /// <summary>
        /// Default root, replaced by whichever root the constructor selects.
        /// </summary>
        private string _projectConfigurationRegistryKeyPath = @"SOFTWARE\Dalvovia\Tridk\TridkApp";

        /// <inheritdoc cref="IRegistrySetup.RegistryKeyApplicationNamePath"/>
        public string RegistryKeyApplicationNamePath { get; }

        /// <inheritdoc cref="IRegistrySetup.this{T}"/>
        public string this[string registryKey, string defaultValue]
        {
            get
            {
                // Both the stored names and the requested key are lower-cased, so lookups ignore
                // case: "AuthTriesBeforeLockout" finds the stored "authtriesbeforelockout".
                if (!_applicationNameRegistry.TryGetValue(registryKey.ToLower(), out string value))
                {
                    value = defaultValue;
                }
                return value;
            }
        }

        internal RegistrySetup(string applicationName)
        {
            // Stays empty until the application key has been opened, so an exception thrown before
            // that reports an empty path.
            RegistryKeyApplicationNamePath = "";
            if (EnvironmentStatistics.IsOSRunning64Bit())
            {
                try
                {
                    // OpenSubKey returns null when the key is missing and does not throw, so a
                    // missing key is raised as an exception here to fall back to the native root.
                    using (RegistryKey wow6432NodeKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Dalvovia\Tridk\TridkApp"))
                    {
                        if (wow6432NodeKey == null)
                        {
                            throw new InvalidOperationException("Registry key not found.");
                        }
                    }
                    // Reached only when the WOW6432Node key exists.
                    _projectConfigurationRegistryKeyPath = @"SOFTWARE\WOW6432Node\Dalvovia\Tridk\TridkApp";
                }
                catch (Exception wow6432Node)
                {
                    try
                    {
                        // Only a probe: the result is not kept, and the native path is recorded.
                        Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Dalvovia\Tridk\TridkApp");
                        _projectConfigurationRegistryKeyPath = @"SOFTWARE\Dalvovia\Tridk\TridkApp";
                    }
                    catch
                    {
                        // Wraps the first exception from the WOW6432Node attempt, not the one from
                        // the fallback.
                        throw new ConfigurationRegistryCannotReadApplicationNameKeyException(wow6432Node, applicationName, @"SOFTWARE\WOW6432Node\Dalvovia\Tridk\TridkApp");
                    }
                }
            }
            else
            {
                try
                {
                    Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Dalvovia\Tridk\TridkApp");
                    _projectConfigurationRegistryKeyPath = @"SOFTWARE\Dalvovia\Tridk\TridkApp";
                }
                catch (Exception exception)
                {
                    throw new ConfigurationRegistryCannotReadApplicationNameKeyException(exception, applicationName, @"SOFTWARE\Dalvovia\Tridk\TridkApp");
                }
            }

            try
            {
                // The subkey name is appended to the chosen root, for example the native root
                // followed by a backslash and the application name.
                using (RegistryKey appRegistryKey = Registry.LocalMachine.OpenSubKey(_projectConfigurationRegistryKeyPath + "\\" + applicationName))
                {
                    if (appRegistryKey != null)
                    {
                        // RegistryKey.ToString gives the full key name, including the
                        // HKEY_LOCAL_MACHINE prefix.
                        RegistryKeyApplicationNamePath = appRegistryKey.ToString();
                        this._applicationNameRegistry = new Dictionary<string, string>();
                        _logService.Debug("[" + RegistryKeyApplicationNamePath + "]");
                        var valueNames = appRegistryKey.GetValueNames();
                        foreach (string valueName in valueNames)
                        {
                            // Each value is stored as its ToString text, so a DWORD becomes
                            // decimal text.
                            var valueStr = appRegistryKey.GetValue(valueName).ToString();
                            this._applicationNameRegistry.Add(valueName.ToLower(), valueStr);
                            _logService.Debug("\"" + valueName + "\"=\"" + valueStr + "\"");
                        }
                    }
                    else
                    {
                        // Raised inside the try block, so the catch below wraps it again as the
                        // inner exception of a new exception of the same type.
                        throw new ConfigurationRegistryCannotReadApplicationNameKeyException(applicationName, RegistryKeyApplicationNamePath);
                    }
                }
            }
            catch (Exception inner)
            {
                // Any failure while opening or reading the application key ends up as this one
                // exception type.
                throw new ConfigurationRegistryCannotReadApplicationNameKeyException(inner, applicationName, RegistryKeyApplicationNamePath);
            }
        }

        /// <summary>Will display all registry keys with their values</summary>
        public override string ToString()
        {
            // Lists the lower-cased names as they are stored, not the names as they appear in the
            // registry.
            StringBuilder settings = new StringBuilder("[" + RegistryKeyApplicationNamePath + "]" + Environment.NewLine + Environment.NewLine);
            foreach (KeyValuePair<string, string> kvp in _applicationNameRegistry)
            {
                settings.Append("\"" + kvp.Key + "\"=\"" + kvp.Value + "\"" + Environment.NewLine);
            }
            return settings.ToString();
        }
    }
}
