/*
 * Performs the same name-based lookup and release as MetadataBindingHandlerFactory, restricted to
 * handlers implementing IMetadataBindingAndTaggingHandler.
 * MetadataBindingHelper.CreateAndInitializeBindingWithTaggingHandler creates one factory per call,
 * resolves the handler named by a Source, and reads Value to call Initialize. The factory must
 * then be kept so the export can be released through it.
 */
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System;
using System.Linq;

namespace Dalvovia.RalreRa.Business.MetadataBindingObjects.Helpers
{
    /// <summary>
    /// Factory class that provides instances of handlers from the configured assemblies.
    /// </summary>
    public class MetadataBindingWithTaggingHandlerFactory : PluginContainerFactory
    {
        private static readonly ILogService Log = LogService.Create();

        /// <summary>
        /// Tries create a new instance of a given type exposed by the handlers.
        /// </summary>
        public Lazy<T> TryCreateHandler<T>(string name) where T : class, IMetadataBindingAndTaggingHandler
        {
            try
            {
                var handlerExports = Container.Value.GetExports<T>(name);
                // Count() enumerates every match. Two or more exports under the name are reported
                // and thrown as RalreRaInvalidOperationException rather than resolved to one.
                if (handlerExports.Count() > 1)
                {
                    var ex = new RalreRaInvalidOperationException("Too many exports for handler " + name);
                    Log.ErrorException(String.Empty, ex);
                    throw ex;
                }

                // The handler is only built when Value is read. A missing name yields null here,
                // which the caller turns into
                // MetadataBindingHandlerInitializationFailureException.
                return handlerExports.FirstOrDefault();
            }
            catch (System.Reflection.ReflectionTypeLoadException mefReflectionTypeLoadException)
            {
                Log.ErrorException("Cannot resolve dependency for type '" + typeof(T).Name + "'.", mefReflectionTypeLoadException);
                // The loader exceptions name the individual types that failed to load, so each one
                // is logged before the rethrow preserves the original stack.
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
        public void Release<T>(Lazy<T> export) where T : class, IMetadataBindingAndTaggingHandler
        {
            // A null export is ignored, so release code need not check whether a handler was ever
            // created.
            if (export != null)
            {
                Container.Value.ReleaseExport(export);
            }
        }
    }
}
