/*
 * Renders its inner layout only for events that carry an "Entity" property; for other events the
 * wrapper contributes nothing.
 */
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.LayoutRenderers.Wrappers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers.Wrappers
{
    [LayoutRenderer("onEntity")]
    public sealed class OnEntityLayoutRendererWrapper : WrapperLayoutRendererBase
    {
        protected override string Transform(string text)
        {
            return text;
        }

        protected override string RenderInner(LogEventInfo logEvent)
        {
            if (!logEvent.Properties.ContainsKey("Entity"))
            {
                // Returning null skips rendering the inner layout entirely.
                return null;
            }

            return base.RenderInner(logEvent);
        }
    }
}
