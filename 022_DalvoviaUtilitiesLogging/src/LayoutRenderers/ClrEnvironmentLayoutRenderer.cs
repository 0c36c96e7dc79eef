using System;
using System.Net;
using System.Text;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Return CLR Environment properties. Use the following syntax:
    /// 
    /// ${clrEnvironment:CommandLine} will retrieve the command line of the current process.
    /// For more information: http://msdn.microsoft.com/en-us/library/hfz09cwf.aspx
    /// 
    /// ${clrEnvironment:CurrentDirectory} will retrieve the fully qualified path to the current process. 
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.currentdirectory.aspx
    /// 
    /// ${clrEnvironment:CurrentManagedThreadId} will retrieve a unique integer that identifies the current managed thread. 
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.currentmanagedthreadid.aspx
    /// 
    /// ${clrEnvironment:ExitCode} will retrieve the Exit code of the process.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.exitcode.aspx
    /// 
    /// ${clrEnvironment:HasShutdownStarted} will retrieve true if the common language runtime is in the process of shutting down.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.hasshutdownstarted.aspx
    /// 
    /// ${clrEnvironment:Is64BitOperatingSystem} will retrieve true if the operating system is 64-bit; otherwise, false.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.is64bitoperatingsystem.aspx
    /// 
    /// ${clrEnvironment:Is64BitProcess} will retrieve true if the current process is running in a 64-bit address space; 
    /// or false if the process is running in a 32-bit address space on a 32-bit operating system or 64-bit operating system.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.is64bitprocess.aspx
    /// 
    /// ${clrEnvironment:MachineName} will retrieve the host name of this local computer, cut off at 50 characters.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.net.dns.gethostname.aspx
    /// 
    /// ${clrEnvironment:OSVersion} will retrieve an OperatingSystem object that contains the current platform identifier and version number.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.osversion.aspx
    /// 
    /// ${clrEnvironment:ProcessorCount} will retrieve the number of processors on the current machine.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.processorcount.aspx
    /// 
    /// ${clrEnvironment:SystemDirectory} will retrieve the fully qualified path of the system directory.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.systemdirectory.aspx
    /// 
    /// ${clrEnvironment:SystemPageSize} will retrieve the number of bytes in the operating system's memory page.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.systempagesize.aspx
    /// 
    /// ${clrEnvironment:UserDomainName} will retrieve the network domain name associated with the current user.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.userdomainname.aspx
    /// 
    /// ${clrEnvironment:UserInteractive} will retrieve true if the current process is running in user interactive mode; otherwise, false.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.userinteractive.aspx
    /// 
    /// ${clrEnvironment:UserName} will retrieve the user name of the person who is currently logged on to the operating system.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.username.aspx
    /// 
    /// ${clrEnvironment:Version} will retrieve a Version object that contains the major, minor, build, and revision numbers of the common language runtime.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.version.aspx
    /// 
    /// ${clrEnvironment:WorkingSet} will retrieve the amount of physical memory mapped to the process context.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.workingset.aspx
    /// </summary>
    [LayoutRenderer("clrEnvironment")]
    public class ClrEnvironmentLayoutRenderer : LayoutRenderer
    {
        /// <summary>
        /// The variable name is matched case-sensitively against the cases below; an unknown name
        /// renders nothing.
        /// </summary>
        [DefaultParameter]
        [RequiredParameter]
        public string Variable { get; set; }

        /// <summary>
        ///     Renders the specified environment variable and appends it to the specified
        ///     <see cref="T:System.Text.StringBuilder" />.
        /// </summary>
        /// <param name="builder">The <see cref="StringBuilder" /> to append the rendered data to.</param>
        /// <param name="logEvent">Logging event.</param>
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            // Stays null for unmatched names, so nothing is appended for them.
            object clrProperty = null;
            switch (Variable)
            {
                case "CommandLine":
                    clrProperty = Environment.CommandLine;
                    break;
                case "CurrentDirectory":
                    clrProperty = Environment.CurrentDirectory;
                    break;
                case "CurrentManagedThreadId":
                    clrProperty = Environment.CurrentManagedThreadId;
                    break;
                case "ExitCode":
                    clrProperty = Environment.ExitCode;
                    break;
                case "HasShutdownStarted":
                    clrProperty = Environment.HasShutdownStarted;
                    break;
                case "Is64BitOperatingSystem":
                    clrProperty = Environment.Is64BitOperatingSystem;
                    break;
                case "Is64BitProcess":
                    clrProperty = Environment.Is64BitProcess;
                    break;
                case "MachineName":
                    // Host names of 50 characters or more are cut to their first 50 characters;
                    // for example a 60-character name keeps characters 0 to 49. The host name is
                    // looked up once for the length check and again to produce the value.
                    clrProperty = Dns.GetHostName().Length < Common.Constants.MaximumHostNameLength ? Dns.GetHostName() : Dns.GetHostName().Substring(0, Common.Constants.MaximumHostNameLength);
                    break;
                case "OSVersion":
                    clrProperty = Environment.OSVersion;
                    break;
                case "ProcessorCount":
                    clrProperty = Environment.ProcessorCount;
                    break;
                case "SystemDirectory":
                    clrProperty = Environment.SystemDirectory;
                    break;
                case "SystemPageSize":
                    clrProperty = Environment.SystemPageSize;
                    break;
                case "UserDomainName":
                    clrProperty = Environment.UserDomainName;
                    break;
                case "UserInteractive":
                    clrProperty = Environment.UserInteractive;
                    break;
                case "UserName":
                    clrProperty = Environment.UserName;
                    break;
                case "Version":
                    clrProperty = Environment.Version;
                    break;
                case "WorkingSet":
                    clrProperty = Environment.WorkingSet;
                    break;
            }
            // Value-type results are boxed and never null here, so only reference properties or an
            // unmatched name skip the append.
            if (clrProperty != null)
            {
                builder.Append(clrProperty);
            }
        }
    }
}
