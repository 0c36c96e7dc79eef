using System;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// A read-only user, enough for a repository context without a database.
    /// </summary>
    internal sealed class FakeReadOnlyUserContext : ReadOnlyUserContext
    {
        public FakeReadOnlyUserContext(string userName) : base(userName) { }
    }

    /// <summary>
    /// Puts a repository context for a read-only user on the current async flow and clears it again.
    /// </summary>
    internal sealed class CallContextScope : IDisposable
    {
        public CallContextScope(string userName = "tester", IRepositoryFormatSettings formatSettings = null)
        {
            CallContext.Create(new FakeReadOnlyUserContext(userName), formatSettings);
        }

        public void Dispose()
        {
            CallContext.Clear();
        }
    }
}
