/*
 * Appends the event's "QueryComment" property as text. Events lacking that key contribute nothing
 * to the output.
 */
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("queryComment")]
    public class QueryCommentLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("QueryComment"))
            {
                return;
            }

            builder.Append(logEvent.Properties["QueryComment"]);
        }
    }
}
