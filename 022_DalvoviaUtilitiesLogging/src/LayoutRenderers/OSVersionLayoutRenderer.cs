using System;
using System.Text;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Return OSVersion properties. Use the following syntax:
    /// 
    /// ${osVersion:Platform} will retrieve the platform identifier for the operating system.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.osversion.platform.aspx
    /// 
    /// ${osVersion:ServicePack} will retrieve the service pack version represented by the string.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.operatingsystem.servicepack.aspx
    /// 
    /// ${osVersion:Version} will retrieve a Version object that identifies the operating system.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.environment.osversion.version.aspx
    /// 
    /// ${osVersion:VersionString} will retrieve a concatenated string representation of the platform identifier, version, and service pack that are assigned to this OperatingSystem.
    /// For more information: http://msdn.microsoft.com/en-us/library/system.operatingsystem.versionstring.aspx
    /// </summary>
    [LayoutRenderer("osVersion")]
    public class OSVersionLayoutRenderer : LayoutRenderer
    {
        /// <summary>
        /// The name is case-sensitive and must match one of the four cases below; any other value
        /// renders nothing.
        /// </summary>
        [DefaultParameter]
        [RequiredParameter]
        public string Variable { get; set; }

        /// <summary>
        /// Renders the specified operating system and appends it to the specified
        ///             <see cref="T:System.Text.StringBuilder"/>.
        /// </summary>
        /// <param name="builder">The <see cref="StringBuilder"/> to append the rendered data to.</param>
        /// <param name="logEvent">Logging event.</param>
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            // Platform and Version are never null, but ServicePack can be empty, which appends
            // nothing visible.
            object osversionProperty = null;
            switch (Variable)
            {
                case "Platform":
                    osversionProperty = Environment.OSVersion.Platform;
                    break;
                case "ServicePack":
                    osversionProperty = Environment.OSVersion.ServicePack;
                    break;
                case "Version":
                    osversionProperty = Environment.OSVersion.Version;
                    break;
                case "VersionString":
                    osversionProperty = Environment.OSVersion.VersionString;
                    break;
            }
            // Skips the append only for unmatched names, since each matched property yields a
            // value.
            if (osversionProperty != null)
            {
                builder.Append(osversionProperty);
            }
        }
    }
}
