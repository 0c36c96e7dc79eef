using System;
using System.Collections.Generic;
using System.IO;
using Dalvovia.RalreRa.Configuration.Interfaces;

namespace Dalvovia.Tests.PluginsHost
{
    /// <summary>
    /// Sets up the plug-in folder once for the plug-in host tests: a fresh folder that holds the
    /// built CustomDeletePlugin assembly, named as PluginDir by the current project configuration.
    /// The plug-in factory builds its MEF catalog from that folder on first use and keeps it for the
    /// process, so all plug-in host tests share this fixture.
    /// </summary>
    public sealed class PluginFolderFixture : IDisposable
    {
        /// <summary>
        /// The test project copies the built plug-in here (see its csproj); it is not referenced,
        /// so it is loaded only from the plug-in folder.
        /// </summary>
        public static readonly string BuiltPluginPath = Path.Combine(AppContext.BaseDirectory, "Plugins", "CustomDeletePlugin.dll");

        private readonly CurrentConfigurationScope _scope;

        public PluginFolderFixture()
        {
            PluginDir = Path.Combine(Path.GetTempPath(), "ralrera-plugins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PluginDir);
            File.Copy(BuiltPluginPath, Path.Combine(PluginDir, Path.GetFileName(BuiltPluginPath)), true);
            _scope = new CurrentConfigurationScope(FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_PluginDir"] = args => PluginDir,
            }));
        }

        public string PluginDir { get; }

        public void Dispose()
        {
            _scope.Dispose();
        }
    }

    [Xunit.CollectionDefinition(Name)]
    public sealed class PluginHostCollection : Xunit.ICollectionFixture<PluginFolderFixture>
    {
        public const string Name = "Plugin host";
    }
}
