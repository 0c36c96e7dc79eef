/*
 * Lifts read security on the current UserContext for the span of a using block. The constructor
 * turns the override on, and Dispose turns it off only when EnableOverrideReadSecurity returned
 * true in the constructor.
 */
using System;

namespace Dalvovia.RalreRa.Core.Identity
{
    /// <summary>
    /// Using-statement implementation for overriding the read-security.
    /// </summary>
    public abstract class OverrideReadSecurity : IDisposable
    {
        private bool _overrideHappened;

        public OverrideReadSecurity()
        {
            var userContext = (UserContext)CallContext.RepositoryContext.UserContext;
            _overrideHappened = userContext.EnableOverrideReadSecurity();
        }

        public void Dispose()
        {
            if (_overrideHappened)
                ((UserContext)CallContext.RepositoryContext.UserContext).DisableOverrideReadSecurity();
        }
    }
}
