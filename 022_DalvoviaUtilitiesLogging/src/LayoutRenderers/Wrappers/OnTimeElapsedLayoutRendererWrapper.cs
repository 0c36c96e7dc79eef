using NLog;
using NLog.LayoutRenderers;
using NLog.LayoutRenderers.Wrappers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers.Wrappers
{
    /// <summary>
    /// OnTimeElapsed(Wrapped,Else)
    /// </summary>
    [LayoutRenderer("onTimeElapsed")]
    public sealed class OnTimeElapsedLayoutRendererWrapper : WrapperLayoutRendererBase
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
        /// Renders the wrapped layout only when the event carries a "Ticks" property; other events
        /// get no output from it.
        /// </summary>
        protected override string RenderInner(LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("Ticks"))
            {
                return null;
            }

            return base.RenderInner(logEvent);
        }
    }
}
