/*
 * Reads version resource data from the running process's main module or from a loaded assembly's
 * file, and appends one chosen field. Append picks the source from Source: "Process" selects the
 * process path, and any other value is treated as an assembly simple name. It then switches on
 * Property. Both lookup helpers catch their own exceptions and return null, which Append turns
 * into an NLog internal warning and an empty render. The lookup runs on every render, and nothing
 * is cached between events.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using NLog;
using NLog.Common;
using NLog.Config;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Provides access to the Product name, Product version, and other information of the executing process. 
    /// </summary>
    /// <example>
    ///     <![CDATA[${fileVersionInfo: Source = Process: Property = ProductVersion  }]]>
    /// </example>
    [LayoutRenderer("fileVersionInfo")]
    public class FileVersionInfoLayoutRender : LayoutRenderer
    {
        /// <summary>
        /// Gets or sets the source of the FileVersionInfo : 'Process' or an assembly name.
        /// </summary>
        /// <value>The source.</value>
        [RequiredParameter]
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the property to retrieve : ProductVersion, Filename, FileVersion, FileDescription, LegalCopyright,...
        /// </summary>
        /// <value>The property name.</value>
        [RequiredParameter]
        public string Property { get; set; }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            // Only this Source comparison ignores case, so "process" and "PROCESS" both select the
            // process path. The assembly-name match in GetFileVersionInfoFromAssembly is exact.
            FileVersionInfo fileVersionInfo = (string.Compare(Source, "Process", StringComparison.OrdinalIgnoreCase) == 0)
                ? GetFileVersionInfoFromProcess()
                : GetFileVersionInfoFromAssembly(Source);
            if (fileVersionInfo == null)
            {
                global::NLog.Common.InternalLogger.Warn("Could not load FileVersionInfo from {0}", Source);
                return;
            }

            string value = null;
            // Property names match case-sensitively. A misspelled or unsupported name falls to the
            // default branch, logs an internal warning and leaves value null.
            switch (Property)
            {
                case "ProductName":
                    value = fileVersionInfo.ProductName;
                    break;
                case "ProductVersion":
                    value = fileVersionInfo.ProductVersion;
                    break;
                case "FileName":
                    value = fileVersionInfo.FileName;
                    break;
                case "FileVersion":
                    value = fileVersionInfo.FileVersion;
                    break;
                case "FileDescription":
                    value = fileVersionInfo.FileDescription;
                    break;
                case "LegalCopyright":
                    value = fileVersionInfo.LegalCopyright;
                    break;

                default:
                    global::NLog.Common.InternalLogger.Warn("Property {0} is invalid", Property);
                    break;
            }

            // A null value, from the default branch or from an empty resource field, appends
            // nothing.
            builder.Append(value);
        }

        /// <summary>
        /// Returns the main module's FileVersionInfo. It returns null after logging when the module
        /// is unavailable or the query throws.
        /// </summary>
        private static FileVersionInfo GetFileVersionInfoFromProcess()
        {
            try
            {
                Process currentProc = Process.GetCurrentProcess();

                if (currentProc.MainModule != null)
                {
                    return currentProc.MainModule.FileVersionInfo;
                }
                global::NLog.Common.InternalLogger.Warn("Error getting FileVersionInfo from process with Id={0} and ProcessName={1}", currentProc.Id, currentProc.ProcessName);
            }
            catch (Exception exception)
            {
                // Reading MainModule can throw when module information is not accessible. The
                // error goes to NLog's internal log, and rendering continues with an empty result.
                global::NLog.Common.InternalLogger.Error("Error getting FileVersionInfo from Process. {0}", exception.Message);
            }
            return null;
        }

        private static FileVersionInfo GetFileVersionInfoFromAssembly(string assemblyName)
        {
            try
            {
                // SingleOrDefault throws if two loaded assemblies share the simple name. The catch
                // below handles that exception, and the method again returns null.
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(p => p.GetName().Name == assemblyName);

                // An assembly that is not loaded returns null without logging here; the caller's
                // null check issues the warning.
                if (assembly == null)
                {
                    return null;
                }
                return FileVersionInfo.GetVersionInfo(assembly.Location);
            }
            catch (Exception exception)
            {
                global::NLog.Common.InternalLogger.Error("Error getting FileVersionInfo from Assembly {0}. {1}", assemblyName, exception.Message);
            }
            return null;
        }
    }
}
