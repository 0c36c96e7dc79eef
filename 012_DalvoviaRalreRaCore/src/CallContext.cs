using System.Security.Claims;
using Dalvovia.RalreRa.Core.Identity.Extensions;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>
    ///     This class holds the repository context of the current call and offers a public accessor to it.<br/>
    ///     The state flows along with the asynchronous call context.
    /// </summary>
    public class CallContext
    {
        /// <summary>
        /// One logger is shared by all call contexts because it is static.
        /// </summary>
        private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();

        /// <summary>
        /// Public getter to the CallContext.RepositoryContext.<br/>
        /// Accessing behavior when CallContext is not initialized or the context is disposed is returning NULL.
        /// </summary>
        public static IRepositoryContext RepositoryContext
        {
            get
            {
                // The value is read from the async-local store, so each asynchronous flow sees
                // only the context it set itself or got from its caller.
                IRepositoryContext repositoryContext = CallContext<IRepositoryContext>.GetData("RepositoryContext");
                if (repositoryContext == null)
                    return null;
                // The cast assumes every stored IRepositoryContext is the concrete
                // RepositoryContext; any other implementation would throw InvalidCastException
                // here.
                if (((Dalvovia.RalreRa.Core.RepositoryContext)repositoryContext).IsDisposed)
                {
                    // A disposed context is logged and reported as absent instead of being handed
                    // out, so callers treat it the same as an uninitialized call.
                    LogService.Warn("The RepositoryContext '{RepositoryContextId}' in CallContext is disposed. Instead, 'null' is returned.", repositoryContext.Id);
                    return null;
                }
                return repositoryContext;
            }
        }

        /// <summary>
        /// Private constructor used by the static Create methods.
        /// </summary>
        /// <param name="repositoryContext"></param>
        private CallContext(IRepositoryContext repositoryContext)
        {
            // Intentionally private and controlled from the Static methods
            CallContext<IRepositoryContext>.SetData("RepositoryContext", repositoryContext);
        }

        /// <summary>
        ///     Clears the repository context of the current call.
        /// </summary>
        public static void Clear()
        {
            // RemoveData also disposes the stored context when it implements IDisposable, so no
            // reference to it should be used after Clear.
            CallContext<IRepositoryContext>.RemoveData("RepositoryContext");
        }

        /// <summary>
        ///     Create a CallContext for the given claims principal.
        /// </summary>
        /// <param name="claimsPrincipal">The current user claim principal</param>
        /// <param name="repositoryFormatSettings">Settings how XML Documents are interpreted by the system and how the RalreRa data is exposed.</param>
        /// <returns></returns>
        public static CallContext Create(
            ClaimsPrincipal claimsPrincipal,
            IRepositoryFormatSettings repositoryFormatSettings = null
        )
        {
            // claimsPrincipal must not be null, because it is dereferenced for the user name after
            // the context is built.
            return Create(Dalvovia.RalreRa.Core.RepositoryContext.Create(claimsPrincipal, repositoryFormatSettings), claimsPrincipal.GetRalreraUserName());
        }

        /// <summary>
        ///     Create a CallContext based on the supplied user context.
        /// </summary>
        /// <param name="readOnlyUserContext">The <see cref="ReadOnlyUserContext"/> of the calling process.</param>
        /// <param name="repositoryFormatSettings"></param>
        /// <returns></returns>
        public static CallContext Create(
            ReadOnlyUserContext readOnlyUserContext,
            IRepositoryFormatSettings repositoryFormatSettings = null
        )
        {
            // readOnlyUserContext must not be null, because its UserName is read after the context
            // is built.
            return Create(Dalvovia.RalreRa.Core.RepositoryContext.Create(readOnlyUserContext, repositoryFormatSettings), readOnlyUserContext.UserName);
        }

        /// <summary>
        ///     Used for logging and debugging purposes.<br/>
        ///     Returns the repository context id and the user name of the current call.
        /// </summary>
        /// <returns></returns>
        public static string GetCallContextLogInfo()
        {
            // The property getter runs once for each use here, which means one store lookup for
            // each use.
            return RepositoryContext != null
                ? $"[rc:{RepositoryContext.Id} user:{(RepositoryContext.UserContext?.UserName ?? "NotInitialized")}]"
                : "[rc:NotInitialized]";
        }

        /// <summary>
        ///     Returns true when the repository context is initialized
        /// </summary>
        /// <returns>true when CallContext is initialized</returns>
        public static bool IsInitialized()
        {
            // This assumes UserContext is never null once a context exists, because it is
            // dereferenced without a null check.
            return RepositoryContext != null && RepositoryContext.UserContext.IsUserInitialized;
        }

        #region Private Methods

        /// <summary>
        /// Every public Create funnels through here, so the construction side effect of storing the
        /// context and the debug logging happen in one place.
        /// </summary>
        private static CallContext Create(IRepositoryContext repositoryContext, string userName)
        {
            LogService.Debug("Creating CallContext from {startMethodName} {processInfo}", DiagnosticsHelper.GetStartMethodName(), DiagnosticsHelper.GetProcessLogInfo());
            // The instance itself holds no state; constructing it stores repositoryContext in the
            // current async flow.
            CallContext callContext = new CallContext(repositoryContext);
            LogService.Debug("Created CallContext for \"{userName}\" [rc:{repositoryContextId}]", userName, repositoryContext.Id);

            return callContext;
        }

        #endregion
    }
}
