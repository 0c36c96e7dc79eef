/*
 * Appends the number of the processor the rendering thread is running on at that moment, as
 * returned by NativeMethods.GetCurrentProcessorNumber.
 */
using System.Text;
using NLog;
using NLog.LayoutRenderers;


namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("processorNumber")]
    public class ProcessorNumberLayoutRenderer : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            int result = NativeMethods.GetCurrentProcessorNumber();
            builder.Append(result);
        }
    }
}
