using NLog;
using NLog.LayoutRenderers;
using NLog.LayoutRenderers.Wrappers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers.Wrappers
{
    /// <summary>
    /// OnQuery(Wrapped,Else)
    /// </summary>
    [LayoutRenderer("onQuery")]
    public sealed class OnQueryLayoutRendererWrapper : WrapperLayoutRendererBase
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
        /// Renders the wrapped layout only for events that carry a "Query" property, so a layout
        /// can add query text without printing empty markers on other entries.
        /// </summary>
        protected override string RenderInner(LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("Query"))
            {
                // Returning null renders nothing for this wrapper on events without a query.
                return null;
            }

            return base.RenderInner(logEvent);
        }
    }
}
