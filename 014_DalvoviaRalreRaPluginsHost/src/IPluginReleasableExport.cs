/*
 * Wraps a plugin instance; WritePluginReleasableExport's Dispose releases it through the factory.
 */
using System;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public interface IPluginReleasableExport : IDisposable
    {
        IPlugin Plugin { get; }
    }
}
