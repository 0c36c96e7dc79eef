/*
 * Renders one of two inner layouts for each event, choosing between them by evaluating an NLog
 * condition expression against that event.
 */
using NLog;
using NLog.Config;
using NLog.Conditions;
using NLog.Layouts;
using NLog.LayoutRenderers;
using System.Text;
using System.Linq;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("ifThenElse")]
    public sealed class IfThenElseLayoutRenderer : LayoutRenderer
    {
        [RequiredParameter]
        public ConditionExpression If { get; set; }

        [RequiredParameter]
        public Layout Then { get; set; }

        [RequiredParameter]
        public Layout Else { get; set; }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            // Only a result equal to boolean true selects Then. False, null or any non-boolean
            // result renders Else.
            string result = (true.Equals(If.Evaluate(logEvent))) ? Then.Render(logEvent) : Else.Render(logEvent);
            builder.Append(result);
        }
    }
}
