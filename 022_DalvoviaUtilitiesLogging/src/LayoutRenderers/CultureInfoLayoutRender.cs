/*
 * Renders the display name of one of three cultures, chosen by Property. Property is the default
 * parameter, so it can follow the renderer name without a "Property=" prefix.
 */
using System.Globalization;
using System.Text;
using NLog;
using NLog.Config;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    /// <summary>
    /// Get the display name of the installed UI culture, the current culture or the current UI culture:
    /// <![CDATA[${cultureInfo:InstalledUICulture}]]>
    /// <![CDATA[${cultureInfo:CurrentCulture}]]>
    /// <![CDATA[${cultureInfo:CurrentUICulture}]]>
    /// </summary>
    [LayoutRenderer("cultureInfo")]
    public class CultureInfoLayoutRender : LayoutRenderer
    {
        [RequiredParameter]
        [DefaultParameter]
        public string Property { get; set; }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            CultureInfo value = null;
            switch (Property)
            {
                case "InstalledUICulture":
                    // InstalledUICulture is the culture installed with the operating system; the
                    // other two are read from the current thread, so they can differ between
                    // threads.
                    value = CultureInfo.InstalledUICulture;
                    break;
                case "CurrentCulture":
                    value = CultureInfo.CurrentCulture;
                    break;
                case "CurrentUICulture":
                    value = CultureInfo.CurrentUICulture;
                    break;
            }
            // Any Property other than the three exact, case-sensitive names leaves value null, so
            // nothing is appended and no warning is logged.
            if (value == null)
            {
                return;
            }
            builder.Append(value.DisplayName);
        }
    }
}
