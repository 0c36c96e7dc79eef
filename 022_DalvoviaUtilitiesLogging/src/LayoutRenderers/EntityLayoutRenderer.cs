/*
 * Appends the log event's "Entity" property as text, and writes nothing when the event has no such
 * key.
 */
using NLog;
using NLog.LayoutRenderers;
using System.Linq;
using System.Text;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Entity layout renderer. 
    /// </summary>
    [LayoutRenderer("entity")]
    public class EntityLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("Entity"))
            {
                return;
            }

            // A null value stored under the key passes the check, and StringBuilder appends
            // nothing for a null object.
            builder.Append(logEvent.Properties["Entity"]);
        }
    }
}
