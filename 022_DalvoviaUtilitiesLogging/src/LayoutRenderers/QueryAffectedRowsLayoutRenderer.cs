/*
 * Appends the event's "AffectedRows" property as text. Events without that key render as an empty
 * string.
 */
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("queryAffectedRows")]
    public class QueryAffectedRowsLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            // A null value under the key also renders empty.
            if (!logEvent.Properties.ContainsKey("AffectedRows"))
            {
                return;
            }

            builder.Append(logEvent.Properties["AffectedRows"]);
        }
    }
}
