/*
 * Base for the API classes. Each constructed instance creates the call context from the current
 * thread's principal and a fixed set of format settings. Subclass methods call RefreshCache before
 * doing their work.
 */
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.API20.Base
{
    public abstract class APIClass : BaseDisposableService
    {
        #region Public constructor

        public APIClass():base() 
        {
            var repositoryFormatSettings = new RepositoryFormatSettings
            {
                DisplayDateTimeExtendedDateFormat = Constants.DisplayExtendedDateTimeFormat,
                DisplayDateTimeFormat = Constants.DisplayDateTimeFormat,
                InputDateTimeFormat = Constants.InputDateTimeFormat,
                InputShortDateFormat = Constants.InputShortDateFormat,
                MultiValueSeparator = Constants.Separator,
                NumberDecimalSeparator = Constants.NumberDecimalSeparator,
                NumberGroupSeparator = Constants.NumberGroupSeparator
            };
            // The as-cast gives null when the thread's principal is not a ClaimsPrincipal. This
            // runs once for every instance constructed.
            CallContext.Create(System.Threading.Thread.CurrentPrincipal as System.Security.Claims.ClaimsPrincipal, repositoryFormatSettings);
        }
        protected void RefreshCache()
        {
            CallContext.RepositoryContext.Cache.Refresh();
        }
        #endregion

    }
}
