using System.Text;
using System.Threading.Tasks;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Renders the ID of the currently executing Task, when there is one.
    /// </summary>
    [LayoutRenderer("taskID")]
    public class TaskIDLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            int? taskId = Task.CurrentId;
            if (taskId.HasValue)
            {
                builder.Append(taskId.Value);
            }
        }
    }
}
