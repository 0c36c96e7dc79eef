/*
 * Writes a compact form of the current thread principal's identity: an authentication flag, a
 * shortened authentication type and the name. Each of the three parts can be switched off, and the
 * parts are joined by Separator. Nothing is written without a principal or identity.
 */
using System.ComponentModel;
using System.Security.Principal;
using System.Text;
using System.Threading;
using NLog;
using NLog.LayoutRenderers;

namespace Dalvovia.Utilities.Logging.LayoutRenderers
{
    [LayoutRenderer("shortIdentity")]
    public class ShortIdentityLayoutRenderer : LayoutRenderer
    {
        [DefaultValue(":")]
        public string Separator { get; set; }

        [DefaultValue(true)]
        public bool Name { get; set; }

        [DefaultValue(true)]
        public bool AuthType { get; set; }

        [DefaultValue(true)]
        public bool IsAuthenticated { get; set; }

        /// <summary>
        /// Sets the same defaults the DefaultValue attributes declare, because those attributes do
        /// not assign values themselves.
        /// </summary>
        public ShortIdentityLayoutRenderer()
        {
            Name = true;
            AuthType = true;
            IsAuthenticated = true;
            Separator = ":";
        }

        protected override void Append(StringBuilder builder, LogEventInfo logEvent)
        {
            IPrincipal principal = Thread.CurrentPrincipal;
            if (principal == null)
            {
                return;
            }

            IIdentity identity = principal.Identity;
            if (identity == null)
            {
                return;
            }

            // currentSeparator starts empty and becomes Separator after the first emitted part, so
            // separators appear only between parts. With the defaults and a federated,
            // authenticated user, the output looks like "a:F:" followed by the name.
            string currentSeparator = string.Empty;
            if (IsAuthenticated)
            {
                builder.Append(currentSeparator);
                currentSeparator = Separator;
                builder.Append(ShortenIsAuthenticated(identity.IsAuthenticated));
            }
            if (AuthType)
            {
                builder.Append(currentSeparator);
                currentSeparator = Separator;
                builder.Append(ShortenAuthenticationType(identity.AuthenticationType));
            }
            if (Name)
            {
                builder.Append(currentSeparator);
                builder.Append(identity.Name);
            }
        } 

        private static string ShortenIsAuthenticated(bool isAuthenticated)
        {
            if (!isAuthenticated)
            {
                return "na";
            }

            return "a";
        }

        private static string ShortenAuthenticationType(string authenticationType)
        {
            // Two known authentication types are abbreviated. Any other value, including null,
            // passes through unchanged, and a null appends nothing.
            switch (authenticationType)
            {
                case "Federation":
                    return "F";

                case "UserContext":
                    return "UC";

                default:
                    return authenticationType;
            }
        }
    }
}
