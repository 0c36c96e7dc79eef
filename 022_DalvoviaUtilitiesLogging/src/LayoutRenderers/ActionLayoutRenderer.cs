using System;
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Renders the "Action" property of the log event, when present.
    /// </summary>
    [LayoutRenderer("action")]
    public class ActionLayoutRenderer : LayoutRenderer
    {
        /// <summary>
        /// Writes the Action event property when it exists and writes nothing otherwise, so events
        /// without it render empty.
        /// </summary>
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("Action"))
            {
                return;
            }

            builder.Append(logEvent.Properties["Action"]);
        }
    }
}
