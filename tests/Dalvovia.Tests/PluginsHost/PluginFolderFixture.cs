using System;
using System.IO;
using System.Reflection;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.Tests.PluginsHost
{
    /// <summary>
    /// Stands in for the server's project configuration: answers PluginDir with a fresh folder
    /// that holds the built CustomDeletePlugin assembly, every other member with its default.
    /// </summary>
    public class ProjectConfigurationStandIn : DispatchProxy
    {
        public string PluginDir { get; set; }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name == "get_" + nameof(IProjectConfiguration.PluginDir))
            {
                return PluginDir;
            }
            return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void)
                ? Activator.CreateInstance(targetMethod.ReturnType)
                : null;
        }
    }

    /// <summary>
    /// Sets up the plug-in folder once for the test run. The plug-in factory builds its MEF
    /// catalog from ProjectConfiguration.Current.PluginDir on first use and keeps it for the
    /// process, and ProjectConfiguration.Current can be set only once, so all plug-in host
    /// tests share this fixture.
    /// </summary>
    public sealed class PluginFolderFixture
    {
        /// <summary>
        /// The test project copies the built plug-in here (see its csproj); it is not referenced,
        /// so it is loaded only from the plug-in folder.
        /// </summary>
        public static readonly string BuiltPluginPath = Path.Combine(AppContext.BaseDirectory, "Plugins", "CustomDeletePlugin.dll");

        private static readonly object Lock = new object();
        private static string _pluginDir;

        public PluginFolderFixture()
        {
            lock (Lock)
            {
                if (_pluginDir == null)
                {
                    _pluginDir = SetUpPluginDir();
                }
            }
            PluginDir = _pluginDir;
        }

        public string PluginDir { get; }

        private static string SetUpPluginDir()
        {
            string pluginDir = Path.Combine(Path.GetTempPath(), "ralrera-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pluginDir);

            IProjectConfiguration configuration = DispatchProxy.Create<IProjectConfiguration, ProjectConfigurationStandIn>();
            ((ProjectConfigurationStandIn)(object)configuration).PluginDir = pluginDir;
            try
            {
                ProjectConfiguration.SetProjectConfiguration(configuration);
            }
            catch (InvalidOperationException)
            {
                // Another test set the project configuration first: use the folder it names.
                pluginDir = ProjectConfiguration.Current.PluginDir;
                Directory.CreateDirectory(pluginDir);
            }

            File.Copy(BuiltPluginPath, Path.Combine(pluginDir, Path.GetFileName(BuiltPluginPath)), true);
            return pluginDir;
        }
    }

    [Xunit.CollectionDefinition(Name)]
    public sealed class PluginHostCollection : Xunit.ICollectionFixture<PluginFolderFixture>
    {
        public const string Name = "Plugin host";
    }
}
