/*
 * Appends the full display name of the process entry assembly, which includes its name, version,
 * culture and public key token.
 */
using System.Reflection;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Returns entry assembly name
    /// <example>
    ///     <![CDATA[${entryAssembly}]]>
    /// </example>
    /// </summary>
    [LayoutRenderer("entryAssembly")]
    public class EntryAssemblyLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null, for example when the entry point is unmanaged
            // code, and then nothing is written.
            if (assembly != null)
            {
                builder.Append(assembly.FullName);
            }
        }
    }
}
