/*
 * Checks that the repository context set up by CallContextScope belongs to the async flow. It is
 * visible inside work the call starts, separate for calls running at the same time, and removed
 * and disposed when the scope ends.
 */
using System.Threading.Tasks;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Identity;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// The repository context of a call: set up for a user, read back through CallContext and the
    /// authorization service, across awaits and per async flow.
    /// </summary>
    public class CallContextTests
    {
        [Fact]
        public async Task UserContext_FlowsIntoTasksStartedByTheCall()
        {
            using (new CallContextScope("jdoe"))
            {
                // Task.Run and the awaited delay can move the work to another thread. The user
                // name is still found there, so the context flows with the call.
                string seen = await Task.Run(async () =>
                {
                    await Task.Delay(1);
                    return CallContext.RepositoryContext?.UserContext.UserName;
                });

                Assert.Equal("jdoe", seen);
            }
        }

        [Fact]
        public async Task ParallelCalls_EachSeeTheirOwnUser()
        {
            // Each local call opens its own scope and awaits before reading, so the two calls
            // overlap. A context shared between them would make one of them report the other's
            // user.
            async Task<string> Call(string userName)
            {
                using (new CallContextScope(userName))
                {
                    await Task.Delay(20);
                    return CallContext.RepositoryContext.UserContext.UserName;
                }
            }

            string[] users = await Task.WhenAll(Call("alice"), Call("bob"));

            // WhenAll returns results in argument order, so each name lines up with the call that
            // set it.
            Assert.Equal(new[] { "alice", "bob" }, users);
        }

        [Fact]
        public void Clear_RemovesAndDisposesTheContext()
        {
            IRepositoryContext context;
            using (new CallContextScope("jdoe"))
            {
                context = CallContext.RepositoryContext;
            }

            // After the scope ends, the flow holds no context, the captured context is disposed,
            // and the log info reports the not-initialized marker.
            Assert.Null(CallContext.RepositoryContext);
            Assert.True(((RepositoryContext)context).IsDisposed);
            Assert.Equal("[rc:NotInitialized]", CallContext.GetCallContextLogInfo());
        }
    }
}
