/*
 * Appends the Windows account name from WindowsIdentity.GetCurrent, optionally split at the
 * backslash into its domain or user part.
 */
using System;
using System.ComponentModel;
using System.Security.Principal;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("windows-identity")]
    public class WindowsIdentityLayoutRenderer : LayoutRenderer
    {
        public WindowsIdentityLayoutRenderer()
        {
            UserName = true;
            Domain = true;
        }

        [DefaultValue(true)]
        public bool Domain { get; set; }

        [DefaultValue(true)]
        public bool UserName { get; set; }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            string renderValue;
            if (UserName)
            {
                if (Domain)
                {
                    renderValue = identity.Name;
                }
                else
                {
                    int idx = identity.Name.LastIndexOf('\\');
                    renderValue = idx >= 0
                        ? identity.Name.Substring(idx + 1)
                        : identity.Name;
                }
            }
            else if (Domain)
            {
                int idx = identity.Name.IndexOf('\\');
                renderValue = idx >= 0
                    ? identity.Name.Substring(0, idx)
                    : identity.Name;
            }
            else
            {
                // With both flags off, nothing is written.
                return;
            }
            builder.Append(renderValue);
        }
    }
}
