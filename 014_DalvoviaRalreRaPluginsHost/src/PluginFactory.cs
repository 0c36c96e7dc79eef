/*
 * Resolves plugins from the inherited composition container, using the handler string as the
 * export contract name, and releases them back to it.
 */
using System;
using System.ComponentModel.Composition;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Plugins.SDK;
using System.Linq;
using System.Collections.Generic;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System.Reflection;
using ILogService = Dalvovia.Utilities.Logging.ILogService;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public class PluginFactory : PluginContainerFactory, IPluginFactory
    {
        private static readonly ILogService Log = LogService.Create();

        public Lazy<T> TryCreatePlugin<T>(string handler) where T : class, IPlugin
        {
            try
            {
                IEnumerable<Lazy<T>> exports = Container.Value.GetExports<T>(handler);
                // Zero matches return null; more than one match is logged and throws, so a handler
                // must identify a single export.
                if (exports.Count() > 1)
                {
                    RalreRaInvalidOperationException ex = new RalreRaInvalidOperationException($"Too many exports for handler {handler}");
                    Log.ErrorException($"Too many exports for handler {handler}", ex);
                    throw ex;
                }
                return exports.FirstOrDefault();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Type load failures log the main error and each loader exception, then rethrow
                // the original exception.
                Log.ErrorException($"Cannot resolve dependency for type '{typeof (T).Name}'.", ex);
                foreach (var exception in ex.LoaderExceptions)
                {
                    Log.ErrorException(null, exception);
                }
                throw;
            }
        }

        public void Release<T>(Lazy<T> export) where T : class, IPlugin
        {
            // A null export is ignored.
            if (export != null)
            {
                Container.Value.ReleaseExport(export);
            }
        }

    }
}
