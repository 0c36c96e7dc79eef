/*
 * Resolves metadata binding handlers by export name from the plugin container inherited from
 * PluginContainerFactory, and hands them back afterwards. TryCreateHandler returns a lazy export,
 * returns null when nothing is exported under the name, and throws when the name is ambiguous.
 * Callers such as MetadataBindingHelper check for null and then read Value to initialize the
 * handler. Each created export is meant to go back through Release on the same factory instance.
 */
using System;
using System.Linq;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers
{
    /// <summary>
    /// Factory class that provides instances of handlers from the configured assemblies.
    /// </summary>
    public class MetadataBindingHandlerFactory : PluginContainerFactory
    {
        private static readonly ILogService Log = LogService.Create();

        /// <summary>
        /// Tries create a new instance of a given type exposed by the handlers.
        /// </summary>
        public Lazy<T> TryCreateHandler<T>(string name) where T : class, IHandler
        {
            try
            {
                var handlerExports = Container.Value.GetExports<T>(name);
                // More than one export under one name is treated as an error. It is logged and
                // thrown instead of one being picked arbitrarily.
                if (handlerExports.Count() > 1)
                {
                    var ex = new RalreRaInvalidOperationException("Too many exports for handler " + name);
                    Log.ErrorException(String.Empty, ex);
                    throw ex;
                }

                // With zero exports FirstOrDefault yields null, which MetadataBindingHelper turns
                // into an initialization failure.
                return handlerExports.FirstOrDefault();
            }
            catch (System.Reflection.ReflectionTypeLoadException mefReflectionTypeLoadException)
            {
                Log.ErrorException("Cannot resolve dependency for type '" + typeof(T).Name + "'.", mefReflectionTypeLoadException);
                // A type-load failure carries per-assembly loader exceptions. Each is logged on
                // its own before the original is rethrown with its stack intact.
                foreach (var ex in mefReflectionTypeLoadException.LoaderExceptions)
                {
                    Log.ErrorException(null, ex);
                }
                throw;
            }
        }

        /// <summary>
        /// Releases an exported type.
        /// </summary>
        public void Release<T>(Lazy<T> export) where T : class, IHandler
        {
            // Null is accepted, so callers can release unconditionally, even when TryCreateHandler
            // found nothing.
            if (export != null)
            {
                Container.Value.ReleaseExport(export);
            }
        }
    }
}
