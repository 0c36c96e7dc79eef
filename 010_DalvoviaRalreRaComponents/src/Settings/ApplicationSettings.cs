/*
 * Holds general settings for the application: a Timestamps value given at construction and a list
 * of server configurations, which the constructor seeds with one default entry.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Core.Settings;

namespace Dalvovia.RalreRa.Components.Settings
{
    /// <summary>
    /// A class to represent general application settings
    /// </summary>
    public class ApplicationSettings
    {
        #region Fields
        /// <summary>
        /// Assigned only in the constructor and exposed read-only. A null argument is stored as is.
        /// </summary>
        private Timestamps _timestamps;
        #endregion
        #region Properties
        /// <summary>
        /// The Timestamps
        /// </summary>
        public Timestamps Timestamps { get { return _timestamps; } }

        /// <summary>
        /// Collection of configured ServerConfigurations
        /// </summary>
        public List<ServerConfiguration> ServerConfigurations { get { return _serverConfigurations; } }
        /// <summary>
        /// The field initializer runs before the constructor body, so the list exists when the
        /// default entry is added. The getter returns this same list, so callers can change its
        /// contents.
        /// </summary>
        private List<ServerConfiguration> _serverConfigurations = new List<ServerConfiguration>();
        #endregion

        public ApplicationSettings(Timestamps timestamps)
        {
            _timestamps = timestamps;
            // Ensures ServerConfigurations starts with exactly one element.
            ServerConfiguration serverConfiguration = new ServerConfiguration();
            _serverConfigurations.Add(serverConfiguration);
        }
    }
}
