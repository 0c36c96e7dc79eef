/*
 * Appends the application name from ClaimsPrincipalHelper to the log output, and writes nothing
 * for an event when the helper returns null.
 */
using System.Text;
using NLog;
using NLog.LayoutRenderers;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("applicationName")]
    public class ApplicationNameLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            string value = ClaimsPrincipalHelper.GetApplicationName();
            if (value == null)
            {
                return;
            }

            builder.Append(value);
        }
    }
}
