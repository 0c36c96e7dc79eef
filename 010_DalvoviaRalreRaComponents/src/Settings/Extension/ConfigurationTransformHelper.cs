using System;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.Components.Settings.Extension
{
    /// <summary>
    /// Helper methods to transform an older format of the extension configuration to the latest format
    /// </summary>
    static class ConfigurationTransformHelper
    {
        // Constants
        public const string VersionAttributeKey = "version";

        /// <summary>
        /// Verifies if the given configuration can be upgraded to the current version
        /// </summary>
        /// <param name="configuration">The extension configuration as an <see cref="XDocument"/></param>
        /// <param name="minimumSupportedVersion">The minimum version that the for which the configuration can be upgraded</param>
        /// <param name="currentVersion">The current version of the configuration model</param>
        /// <returns>Returns <value>true</value> when the configureation can be upgraded; otherwise <value>false</value></returns>
        public static bool IsConfigurationTransformSupported(this XDocument configuration, string minimumSupportedVersion, string currentVersion) {
            // Check if the given model version is bigger than the minimum supported version
            var versionAttribute = configuration.Root?.Attribute(VersionAttributeKey);
            // Versions are compared as ordinal strings, not numerically, so "10.0" sorts below
            // "2.0". A document already at the current version is reported as not needing a
            // transform.
            return versionAttribute != null && string.Compare(versionAttribute.Value, minimumSupportedVersion, StringComparison.Ordinal) >= 0 && versionAttribute.Value != currentVersion;
        }

        /// <summary>
        /// Sets the version number of the current extension configuration
        /// </summary>
        /// <param name="configuration">The extension configuration to patch</param>
        /// <param name="newVersion">The new version number that needs to be patched</param>
        public static void SetConfigurationVersion(this XDocument configuration, string newVersion) {
            // If the document has no root element, nothing is set.
            configuration.Root?.SetAttributeValue(VersionAttributeKey, newVersion);
        }
    }
}
