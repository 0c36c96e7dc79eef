/*
 * Holds the dump settings: a log level that defaults to Info, an enabled flag and a path. Writing
 * the element in configuration turns it on, because DeserializeElement sets isEnabled to true
 * before the attributes are parsed. When the element is absent, it stays disabled.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Xml;
using NLog;

namespace Dalvovia.Utilities.Logging.Configuration
{
    internal sealed class DumpElement : ConfigurationElement
    {
        private readonly ConfigurationProperty _logLevel = 
            new ConfigurationProperty("logLevel", typeof(LogLevel), DefaultDumpLogLevel, ConfigurationPropertyOptions.None);

        private readonly ConfigurationProperty _isEnabled =
            new ConfigurationProperty("isEnabled", typeof(bool), false, ConfigurationPropertyOptions.None);
        
        private readonly ConfigurationProperty _path =
            new ConfigurationProperty("path", typeof(string), null, ConfigurationPropertyOptions.None);

        public DumpElement()
        {
            Properties.Add(_logLevel);
            Properties.Add(_isEnabled);
            Properties.Add(_path);
        }

        [ConfigurationProperty("logLevel")]
        public LogLevel LogLevel => (LogLevel) base[_logLevel];
        
        [ConfigurationProperty("isEnabled", DefaultValue = false)]
        public bool Enabled =>  Convert.ToBoolean(base[_isEnabled], CultureInfo.InvariantCulture);

        [ConfigurationProperty("path")]
        public string Path => (string) base[_path];

        protected override void DeserializeElement(XmlReader reader, bool serializeCollectionKey) {
            // This is set before the base parsing runs, so an explicit isEnabled attribute in the
            // element still overrides it.
            this["isEnabled"] = true;//! Important, it makes this ConfigurationElement enumerable
            base.DeserializeElement(reader, serializeCollectionKey);
        }

        /// <summary>
        /// Static fields are initialized before any instance is created, so the _logLevel default
        /// above already sees Info.
        /// </summary>
        private static readonly LogLevel DefaultDumpLogLevel = LogLevel.Info;
    }
}
