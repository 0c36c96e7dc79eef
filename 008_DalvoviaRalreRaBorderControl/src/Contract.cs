using System;
using System.Security.Claims;
using Dalvovia.RalreRa.Core;
using Authorization = Dalvovia.RalreRa.Core.Identity.Authorization;

namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Proactive Wrapping of all calls to enforce Contract-First principle for SOA compatibility
    /// </summary>
    public static class Contract
    {
        /// <summary>
        /// Converts a serialized string with authentication context into an authenticated and authorized CurrentUser.
        /// </summary>
        public static ClaimsPrincipal InitializeFromAuthenticationContext(ref string authenticationContext)
        {
            // The ref parameter lets the converter replace the caller's authentication context
            // string, so the caller must keep using the variable it passed in after this call.
            return Authorization.Converter.InitializeFromAuthenticationContext(ref authenticationContext);
        }
        /// <summary>
        /// Updates the formatting settings of the current user with the given values, where they differ from the current ones.
        /// Nothing is changed when no user is initialized.
        /// </summary>
        public static void InitializeConfiguration(string multiValueSeparator, string displayDateTimeFormat, string inputDateTimeFormat, string inputShortDateFormat, string numberDecimalSeparator, string numberGroupSeparator)
        {
            // Without an initialized user the settings stay untouched, and no exception is thrown.
            if (!Authorization.Current.IsUserInitialized)
            { return; }
            // Each setting is assigned only when it differs, so repeating the same values leaves
            // every property untouched; a null argument also counts as different and replaces a
            // non-null setting.
            if (Authorization.Current.MultiValueSeparator != multiValueSeparator)
            { Authorization.Current.MultiValueSeparator = multiValueSeparator; }
            if (Authorization.Current.DisplayDateTimeFormat != displayDateTimeFormat)
            { Authorization.Current.DisplayDateTimeFormat = displayDateTimeFormat; }
            if (Authorization.Current.InputDateTimeFormat != inputDateTimeFormat)
            { Authorization.Current.InputDateTimeFormat = inputDateTimeFormat; }
            if (Authorization.Current.InputShortDateFormat != inputShortDateFormat)
            { Authorization.Current.InputShortDateFormat = inputShortDateFormat; }
            if (Authorization.Current.NumberDecimalSeparator != numberDecimalSeparator)
            { Authorization.Current.NumberDecimalSeparator = numberDecimalSeparator; }
            if (Authorization.Current.NumberGroupSeparator != numberGroupSeparator)
            { Authorization.Current.NumberGroupSeparator = numberGroupSeparator; }
        }
    }
}
