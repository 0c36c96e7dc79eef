/*
 * Appends the event's "Query" property as text. Events lacking that key contribute nothing to the
 * output.
 */
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("query")]
    public class QueryLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("Query"))
            {
                return;
            }

            builder.Append(logEvent.Properties["Query"]);
        }
    }
}
