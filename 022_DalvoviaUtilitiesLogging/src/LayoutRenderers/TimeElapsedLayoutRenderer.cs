/*
 * Appends the "Ticks" event property as total milliseconds, formatted as a double; for example,
 * 15000 ticks gives 1.5. Events without that key render nothing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{

    [LayoutRenderer("timeElapsed")]
    public class TimeElapsedLayoutRenderer : LayoutRenderer
    {
        [DefaultValue(":")]
        public string Property { get; set; }

        public TimeElapsedLayoutRenderer()
        {
            Property = nameof(TimeSpan.TotalMilliseconds);
        }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("Ticks"))
            {
                return;
            }

            // The property must hold a boxed long, since any other boxed type makes this cast
            // throw.
            var time = new TimeSpan((long)logEvent.Properties["Ticks"]);
            builder.Append(time.TotalMilliseconds);
        }
    }
}
