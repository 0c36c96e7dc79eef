/*
 * Appends the event's "MethodArguments" property as text, and writes nothing when that key is
 * absent.
 */
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("methodArgs")]
    public class MethodParametersLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("MethodArguments"))
            {
                return;
            }

            // The value is appended in its ToString form.
            builder.Append(logEvent.Properties["MethodArguments"]);
        }
    }
}
