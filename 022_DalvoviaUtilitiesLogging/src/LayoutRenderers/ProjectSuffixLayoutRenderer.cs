/*
 * Appends the project suffix from ClaimsPrincipalHelper. When the helper returns null,
 * WhenNotInContext is used instead.
 */
using System.Text;
using NLog;
using NLog.LayoutRenderers;
using Dalvovia.Utilities.Logging.Helpers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("projectSuffix")]
    public class ProjectSuffixLayoutRenderer : LayoutRenderer
    {
        public string WhenNotInContext { get; set; }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            string value = ClaimsPrincipalHelper.GetProjectSuffix();
            // If both values are null, appending a null string writes nothing.
            if (value == null && WhenNotInContext != null)
            {
                value = WhenNotInContext;
            }

            builder.Append(value);
        }
    }
}
