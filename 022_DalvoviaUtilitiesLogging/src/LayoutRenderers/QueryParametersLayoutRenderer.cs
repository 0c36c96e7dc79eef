/*
 * Appends the event's "QueryParameters" property as text. Events lacking that key contribute
 * nothing to the output.
 */
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("queryParameters")]
    public class QueryParametersLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("QueryParameters"))
            {
                return;
            }

            builder.Append(logEvent.Properties["QueryParameters"]);
        }
    }
}
