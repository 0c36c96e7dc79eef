/*
 * Holds one MEF composition container shared by all subclasses, built on first use from the
 * assemblies in the configured plugin folder.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

namespace Dalvovia.RalreRa.Configuration.Helpers
{
    public abstract class PluginContainerFactory
    {
        /// <summary>
        /// Lazy defers reading PluginDir until Container.Value is first read, and builds the
        /// container only once even when several threads get there at the same time.
        /// </summary>
        protected static Lazy<CompositionContainer> Container = new Lazy<CompositionContainer>(() => InitializeContainer());

        private static CompositionContainer InitializeContainer()
        {
            string folder = ProjectConfiguration.Current.PluginDir;
            AggregateCatalog catalog = new AggregateCatalog();
            DirectoryCatalog directoryCatalog = new DirectoryCatalog(folder);
            catalog.Catalogs.Add(directoryCatalog);
            return new CompositionContainer(catalog, CompositionOptions.IsThreadSafe);
        }
    }
}
