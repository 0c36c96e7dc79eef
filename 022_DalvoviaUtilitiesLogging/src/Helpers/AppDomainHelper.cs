using System;
using System.Diagnostics;

namespace Dalvovia.Utilities.Logging.Helpers
{
    /// <summary>
    /// Will provide context, false when in doubt
    /// </summary>
    public static class AppDomainHelper
    {
        /// <summary>
        /// Decided once per process, so these flags never change after the first access to any
        /// member of this class.
        /// </summary>
        static AppDomainHelper()
        {
            ProcessModule module = Process.GetCurrentProcess().MainModule;
            string appDomainName = AppDomain.CurrentDomain.FriendlyName.ToLower();
            string executableName = module.ModuleName.ToLower();

            // Each check only ORs into IsWeb, so a single matching host name is enough to mark the
            // process as web.
            IsWeb = IsWeb || executableName == "w3wp.exe";
            IsWeb = IsWeb || executableName == "iisexpress.exe";
            IsWeb = IsWeb || (executableName.StartsWith("webdev.webserver") && executableName.EndsWith(".exe"));

            if (IsWeb)
            {
                // A web host is never reported as a unit test, even if the test conditions below
                // would match.
                IsUnitTest = false;
                return;
            }

            // Both the app domain name and the host executable must match; any other process
            // counts as neither web nor unit test.
            IsUnitTest = appDomainName.StartsWith("testappdomain", StringComparison.InvariantCultureIgnoreCase) && executableName == "qtagent32.exe";
        }

        /// <summary>
        /// Indicates whether we are running in a web context, e.g. using w3wp.exe or iisexpress.exe or from Visual Studio built-in web server.
        /// </summary>
        public static bool IsWeb { get; }


        /// <summary>
        /// Indicates whether we are running a unit test, the test host process is "qtagent32.exe" within a "TestAppDomain" application domain.
        /// If not it is assumed we are running from the console.
        /// </summary>
        public static bool IsUnitTest { get; }


        /// <summary>
        /// Indicates whether we are running as an executable, i.e. not in a web context.
        /// </summary>
        public static bool IsExecutable => !IsWeb;


        /// <summary>
        /// When null, the context value helpers fall back to per-thread storage.
        /// </summary>
        public static IContextValueHelperContext ContextValueHelperContext { get; set; }
    }
}
