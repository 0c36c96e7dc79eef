using NLog;
using NLog.LayoutRenderers;
using NLog.LayoutRenderers.Wrappers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers.Wrappers
{
    /// <summary>
    /// OntimerID(Wrapped,Else)
    /// </summary>
    [LayoutRenderer("onTimerID")]
    public sealed class OnTimerIDLayoutRendererWrapper : WrapperLayoutRendererBase
    {
        /// <summary>
        /// Transforms the output of the specified list of wrappers.
        /// </summary>
        /// <returns>Transformed text.</returns>
        protected override string Transform(string text)
        {
            return text;
        }

        /// <summary>
        /// Renders the wrapped layout only when the event carries a "TimerID" property; otherwise
        /// the wrapper contributes nothing.
        /// </summary>
        protected override string RenderInner(LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("TimerID"))
            {
                return null;
            }

            return base.RenderInner(logEvent);
        }
    }
}
