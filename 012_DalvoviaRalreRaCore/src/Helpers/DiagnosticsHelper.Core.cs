using System;
using System.Diagnostics;
using System.Reflection;

namespace Dalvovia.RalreRa.Core.Helpers
{
    /// <summary>
    /// Diagnostics/Reflection helper methods
    /// </summary>
    public static class DiagnosticsHelper
    {
        /// <summary>
        /// Returns the [namespace.]class.method name that was called by the user code thus "walking the stack"
        /// to the first method of any Dalvovia assembly.
        /// </summary>
        /// <returns></returns>
        public static string GetStartMethodName()
        {
            try
            {
                // get call stack
                StackTrace stackTrace = new StackTrace();

                // Frame 0 is this method; frame 1, its direct caller, is the fallback when no
                // later frame matches.
                MethodBase method = stackTrace.GetFrame(1).GetMethod();

                // get calling method name
                for (int i = 2; i < stackTrace.FrameCount; i++)
                {

                    MethodBase currentMethod = stackTrace.GetFrame(i).GetMethod();

                    string assemblyTypeName = currentMethod.ReflectedType?.FullName;
                    if ((assemblyTypeName != null) &&
                        (assemblyTypeName.StartsWith("Dalvovia", StringComparison.InvariantCultureIgnoreCase) || assemblyTypeName.StartsWith("Thinktecture.IdentityServer.RalreRa", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        // Keeps overwriting, so the result is the outermost matching frame, where
                        // the call entered Dalvovia code.
                        method = currentMethod;
                    }
                }

                // ReflectedType can be null, which gives just ".Name".
                return method.ReflectedType?.FullName + "." + method.Name;
            }
            catch (Exception)
            {
                // Never throws, so it can be used from logging and error paths.
                return "<UNKNOWN>";
            }
        }

        /// <summary>
        /// returns logging info about the current process (id and name).
        /// </summary>
        /// <returns>returns "[pid:7852 p:w3wp]" or returns "[pid:&lt;UNKNOWN&gt;]" if retrieving the info fails for some reason.</returns>
        public static string GetProcessLogInfo()
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                return $"[pid:{currentProcess.Id} p:{currentProcess.ProcessName}]";
            }
            catch (Exception)
            {
                return "[pid:<UNKNOWN>]";
            }
        }
    }
}
