/*
 * Maps one configuration element for method logging onto typed properties. The element has two
 * optional attributes: logLevel and isEnabled. The constructor registers both
 * ConfigurationProperty instances on the element. The base ConfigurationElement then parses them
 * and applies their defaults, and the getters read the values back through the same instances.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using NLog;

namespace Dalvovia.Utilities.Logging.Configuration
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Document in general")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Document in general")]
    internal sealed class MethodElement : ConfigurationElement
    {
        /// <summary>
        /// Used when the logLevel attribute is missing, so method logging falls back to Debug.
        /// </summary>
        private static readonly LogLevel DefaultMethodLogLevel = LogLevel.Debug;
        private readonly ConfigurationProperty _logLevel = new ConfigurationProperty("logLevel", typeof(LogLevel), DefaultMethodLogLevel, ConfigurationPropertyOptions.None);
        /// <summary>
        /// Defaults to true, so an element that omits isEnabled leaves method logging switched on.
        /// </summary>
        private readonly ConfigurationProperty _isEnabled = new ConfigurationProperty("isEnabled", typeof(bool), true, ConfigurationPropertyOptions.None);

        public MethodElement()
        {
            // These registrations tie both properties to this element, which lets the indexer
            // lookups in the getters below return parsed or default values.
            this.Properties.Add(this._logLevel);
            this.Properties.Add(this._isEnabled);
        }

        [ConfigurationProperty("logLevel")]
        public LogLevel LogLevel => (LogLevel)this[this._logLevel];

        [ConfigurationProperty("isEnabled", DefaultValue = true)]
        public bool Enabled => Convert.ToBoolean(this[this._isEnabled], CultureInfo.InvariantCulture);
    }
}
