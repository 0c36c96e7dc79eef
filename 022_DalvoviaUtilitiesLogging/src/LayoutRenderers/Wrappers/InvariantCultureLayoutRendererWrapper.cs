/*
 * Renders its inner layout with the thread's UI culture temporarily set to the invariant culture,
 * and leaves the resulting text unchanged.
 */
using System.Globalization;
using System.Threading;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;
using NLog.LayoutRenderers.Wrappers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers.Wrappers {
    /// <summary>
    /// Renders the inner layout contents with <see cref="CultureInfo.InvariantCulture"/> as UI culture
    /// </summary>	
    [LayoutRenderer("InvariantCulture")]
    [ThreadAgnostic]
    public sealed class InvariantCultureLayoutRendererWrapper : WrapperLayoutRendererBase
    {
        /// <summary>
        /// This is an identity transform; the wrapper's only effect comes from RenderInner.
        /// </summary>
        protected override string Transform(string text)
        {
            return text;
        }

        protected override string RenderInner(LogEventInfo logEvent)
        {
            //Must use UI culture for resource loading. See https://msdn.microsoft.com/en-us/library/system.resources.resourcemanager.getstring(v=vs.110).aspx#Anchor_17
            CultureInfo originalThreadCulture = Thread.CurrentThread.CurrentUICulture;
            // Only CurrentUICulture is switched, while CurrentCulture, used for number and date
            // formatting, stays as it was. The finally block restores the caller's UI culture even
            // if an inner renderer throws.
            try
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                return base.RenderInner(logEvent);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = originalThreadCulture;
            }
        }
    }
}
