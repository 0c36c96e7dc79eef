using System;
using System.Security.Claims;
using System.Security.Principal;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Extensions;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity.Exceptions;
using Dalvovia.RalreRa.Core.Identity.Extensions;
using Dalvovia.RalreRa.Core.Identity.Factories;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.RalreRa.Core.Identity.Services;
using Dalvovia.RalreRa.Core.Resources;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Identity
{
    /// <summary>
    /// Container that allows operations to authenticate. The current implementation of IAuthenticationService subclasses internally to RalreRa; AuthenticationService much like ThreadPrinciple can be avoided with known injection patterns due to .Net Framework limitations.
    /// </summary>
    public static class Authentication
    {
        /// <summary>
        /// Current authentication service.
        /// </summary>
        public static IAuthenticationService Current
        {
            // Each read returns a new service instance from the factory; nothing is cached.
            get { return InternalCurrent; }
        }

        /// <summary>
        /// Exposes the concrete type so internal callers can reach ValidatePrincipal, which is not
        /// on the interface.
        /// </summary>
        internal static UserContextAuthenticationService InternalCurrent => AuthenticationServiceFactory.Create();
    }

    /// <summary>
    /// Container that allows operations to authorize against a UserContext. Current implementation is UserContext specific because of deep dependencies and legacy code.
    /// </summary>
    public static class Authorization
    {
        /// <summary>
        /// Current authorization service.
        /// </summary>
        public static IAuthorizationService Current => AuthorizationServiceFactory.Create();

        /// <summary>
        /// Like Current, each access builds a new converter instance.
        /// </summary>
        public static IAuthenticationContextConverterService Converter => AuthenticationContextConverterServiceFactory.Create();

        /// <summary>
        /// Each access builds a new claims converter, which in turn builds its own authentication
        /// service.
        /// </summary>
        public static IClaimsConverterService ClaimsConverter => ClaimsConverterServiceFactory.Create();
    }
}
