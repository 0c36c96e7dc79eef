/*
 * Makes a Lazy plugin export of type T for a handler, and releases such exports.
 */
using System;
using Dalvovia.RalreRa.Plugins.SDK;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public interface IPluginFactory
    {
        Lazy<T> TryCreatePlugin<T>(string handler) where T : class, IPlugin;
        void Release<T>(Lazy<T> export) where T : class, IPlugin;
    }
}
