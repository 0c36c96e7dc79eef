/*
 * Reads the dalvovia.utilities.logging section from the application configuration and exposes its
 * four optional child elements (method, query, timer and dump) as typed properties. Instance loads
 * the section through GetSection. When no section is configured, it builds a new one instead, so
 * it never returns null. GetSection unwraps load errors wrapped by the section handler, so callers
 * see the underlying exception.
 */
using System.Configuration;
using System.Reflection;

namespace Dalvovia.Utilities.Logging.Configuration {
    internal sealed class AssemblyConfigurationSection : ConfigurationSection
    {
        private const string SECTION_NAME = "dalvovia.utilities.logging";

        private readonly ConfigurationProperty _method = 
            new ConfigurationProperty("method", typeof(MethodElement));

        private readonly ConfigurationProperty _query = 
            new ConfigurationProperty("query", typeof(QueryElement));

        private readonly ConfigurationProperty _timer =
            new ConfigurationProperty("timer", typeof(TimerElement));

        private readonly ConfigurationProperty _dump =
            new ConfigurationProperty("dump", typeof(DumpElement));

        /// <summary>
        /// Each property is registered here so that the base indexer lookups in the getters below
        /// resolve against this section's property collection.
        /// </summary>
        public AssemblyConfigurationSection()
        {
            Properties.Add(_method);
            Properties.Add(_query);
            Properties.Add(_timer);
            Properties.Add(_dump);
        }

        [ConfigurationProperty("method", IsRequired = false)]
        public MethodElement Method => (MethodElement)base[_method];

        [ConfigurationProperty("query", IsRequired = false)]
        public QueryElement Query => (QueryElement)base[_query];

        [ConfigurationProperty("timer", IsRequired = false)]
        public TimerElement Timer => (TimerElement)base[_timer];

        [ConfigurationProperty("dump", IsRequired = false)]
        public DumpElement Dump => (DumpElement)base[_dump];

        public static AssemblyConfigurationSection Instance
        {
            get
            {
                var section = GetSection(SECTION_NAME);
                // An absent section comes back as null, and a fresh instance is returned whose
                // child elements carry their own defaults.
                return section != null ? (AssemblyConfigurationSection)section : new AssemblyConfigurationSection();
            }
        }


        private static object GetSection(string sectionName)
        {
            try
            {
                return ConfigurationManager.GetSection(sectionName);
            }
            catch (ConfigurationErrorsException exception)
            {
                // we need to unwrap TargetInvocationException, because it is wrapped by SectionHandler.Create
                // https://msdn.microsoft.com/en-us/library/641x9xtd.aspx
                if (exception.InnerException is TargetInvocationException invocationException && invocationException.InnerException != null)
                {
                    // The innermost exception is thrown instead of the configuration wrapper, so a
                    // failure inside the section handler reaches the caller as its own exception
                    // type.
                    throw invocationException.InnerException;
                }

                throw;
            }
        }
    }
}
