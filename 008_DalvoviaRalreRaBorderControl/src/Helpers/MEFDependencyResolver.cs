using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.BorderControl.Helpers
{
    /// <summary>
    /// Resolves exports from the business assembly through one shared, thread-safe composition
    /// container.
    /// </summary>
    public static class MEFDependencyResolver
    {
        private static readonly CompositionContainer Container;

        private static readonly ILogService Log;

        static MEFDependencyResolver()
        {
            Log = LogService.Create();
            var assemblyName = Assembly.GetExecutingAssembly().GetName();
            // The business assembly is loaded with the same version as this assembly, so both must
            // be deployed at matching versions.
            var businessAssembly = Assembly.Load(string.Format("Dalvovia.RalreRa.Business, Version={0}, Culture=neutral, PublicKeyToken=555d9fcb450e0935", assemblyName.Version));
            AggregateCatalog catalog = new AggregateCatalog();
            catalog.Catalogs.Add(new AssemblyCatalog(businessAssembly));
            // IsThreadSafe lets concurrent requests resolve exports from the single static
            // container.
            Container = new CompositionContainer(catalog, CompositionOptions.IsThreadSafe);
        }

        /// <summary>
        /// Resolve dependecy instance from the businss assembly. 
        /// Interfaces or Abstract classes in the business assembly must have a parameterless constructor or 
        /// be decorated with <see cref="System.ComponentModel.Composition.PartCreationPolicyAttribute"/>
        /// with <see cref="System.ComponentModel.Composition.CreationPolicy"/> set to non shared. <para/>
        /// Implementation of these have to be labelled with <see cref="System.ComponentModel.Composition.ExportAttribute"/> 
        /// specifying the interface or abstract class. <para/>
        /// If partCreationPolicy is set to non-shared make sure the instance implements <see cref="IDisposable"/>
        /// puts it in a using statement or call <see cref="Release{T}(System.Lazy{T})"/>
        /// <para/>
        /// Only one implementing type is allowed in the business assembly.
        /// When the instance is set to non-shared the instance is lazy loaded.
        /// </summary>
        /// <typeparam name="T">Interface or Abstract class to resolve</typeparam>
        /// <returns>Interface or Abstract class that has been resolved</returns>
        /// <exception cref="RalreRaInvalidOperationException">Cannot find or too many matching objects in assembly</exception>
        public static Lazy<T> Resolve<T>() where T : class
        {
            try
            {
                var returnValue = Container.GetExports<T>();
                // GetExports is evaluated once for each Count and First call; exactly one export
                // must exist.
                if (returnValue.Count() == 0)
                {
                    throw new RalreRaInvalidOperationException(string.Format("Could not find any exports for type '{0}'.", typeof(T).Name));
                }
                if (returnValue.Count() > 1)
                {
                    throw new RalreRaInvalidOperationException(string.Format("Too many exports for type {0}", typeof(T).Name));
                }
                return returnValue.First();
            }
            catch (ReflectionTypeLoadException e)
            {
                Log.ErrorException(string.Format("Cannot resolve dependency for type '{0}'.", typeof(T).Name), e);
                // The loader exceptions are logged one by one because the outer exception does not
                // show which types failed to load.
                foreach (Exception exception in e.LoaderExceptions)
                {
                    Log.ErrorException(null, exception);
                }
                throw;
            }
        }

        public static void Release<T>(Lazy<T> export) where T : class
        {
            // A null export is ignored, so Release can be called on a resolution that never
            // happened.
            if(export != null)
                Container.ReleaseExport(export);
        }
    }
}
