using System;
using System.Security.Claims;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core.Identity.Exceptions;
using static Dalvovia.RalreRa.Core.Identity.Authorization;

namespace Dalvovia.RalreRa.Core
{
    /// <summary>Represents an active repository during a scoped action.</summary>
    public class RepositoryContext : IRepositoryContext, IDisposable
    {
        IRepositoryFormatSettings _formatSettings;

        /// <summary>Id referencing the live (in memory) repository.</summary>
        public string Id { get; }
        /// <summary>
        /// Gets claimsPrincipal, of the currently 'impersonated' context.
        /// This is the claimsPrincipal (user + groups + claims + geo) against which permission checks will be made.
        /// </summary>
        public ClaimsPrincipal User { get; private set; }
        /// <summary>Readonly cache object initialized in the constructor.</summary>
        public RepositoryCache Cache { get; }
        /// <summary>Holds the BlockTimeStamp of this context.</summary>
        public BlockTimeStamp BlockTimeStamp { get; set; }

        /// <summary>
        /// Contains calculation settings used to build a repository
        /// </summary>
        public IRepositoryFormatSettings FormatSettings {
            get {
                // Created lazily so the getter never returns null; assigning null brings back the
                // defaults on the next read.
                if (_formatSettings==null)
                    _formatSettings = new RepositoryFormatSettings();
                return _formatSettings;
            }
            set {
                _formatSettings = value;
            }
        }

        /// <summary>Object holding the current action's user context.</summary>
        public IUserContext UserContext { get; private set; }

        /// <summary>Keeps track whether the repository is disposed</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Private so contexts are only made through Create; each one gets its own 32-digit hex Id,
        /// a new timestamp and an empty cache.
        /// </summary>
        private RepositoryContext()
        {
            this.Id = Guid.NewGuid().ToString("N");
            this.BlockTimeStamp = new BlockTimeStamp();
            this.Cache = new RepositoryCache();
        }

        /// <summary>Gives back a RepositoryContext object</summary>
        /// <param name="claimsPrincipal">The claimsPrincipal that needs to passed with the service.</param>
        /// <param name="formatSettings">The formatSettings creation method supports an optionl IRepositoryFormatSettings. Refer to <see cref="IRepositoryFormatSettings"></see> for more details</param>
        /// <exception cref="IdentityException">thrown when the claimsPrincipal is missing or not valid.</exception>
        public static RepositoryContext Create(ClaimsPrincipal claimsPrincipal, IRepositoryFormatSettings formatSettings = null)
        {
            // The null check runs first so ValidatePrincipal is never handed null; either failure
            // throws IdentityException.
            if (claimsPrincipal == null || !ClaimsConverter.ValidatePrincipal(claimsPrincipal))
                throw new IdentityException();
            RepositoryContext repositoryContext = new RepositoryContext()
            {
                User = claimsPrincipal,
                UserContext = new UserContext(claimsPrincipal)
            };
            // Without settings, the lazy defaults of FormatSettings apply.
            if (formatSettings != null)
                repositoryContext.FormatSettings = formatSettings;
            return repositoryContext;
        }

        /// <summary>Gives back a RepositoryContext object that carries a readonly usercontext with only caller and entityName that run under no permission assumption</summary>
        /// <param name="readOnlyUserContext">User Context that carries user caller information. But can run under no permission assumption</param>
        public static RepositoryContext Create(ReadOnlyUserContext readOnlyUserContext, IRepositoryFormatSettings formatSettings = null)
        {
            // No identity validation here; User is an empty principal rather than null, so it is
            // never null while the context is live.
            RepositoryContext repositoryContext = new RepositoryContext()
            {
                User = new ClaimsPrincipal(),
                UserContext = readOnlyUserContext,
            };
            if (formatSettings != null)
                repositoryContext.FormatSettings = formatSettings;
            return repositoryContext;
        }

        #region IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose cleans up; the finalizer path does nothing, and repeated
            // calls return at once.
            if (!disposing || this.IsDisposed) return;
            this.Cache.Refresh();
            this.User = null;
            this.UserContext = null;
            this.IsDisposed = true;
        }

        /// <summary>Destructor must call dispose too.</summary>
        ~RepositoryContext()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
