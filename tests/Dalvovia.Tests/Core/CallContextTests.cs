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
        public async Task UserContext_IsReadBackAfterAnAwait()
        {
            using (new CallContextScope("jdoe"))
            {
                string id = CallContext.RepositoryContext.Id;

                await Task.Delay(10);
                await Task.Yield();

                Assert.NotNull(CallContext.RepositoryContext);
                Assert.Equal(id, CallContext.RepositoryContext.Id);
                Assert.Equal("jdoe", CallContext.RepositoryContext.UserContext.UserName);
                Assert.Equal("jdoe", CallContext.RepositoryContext.UserContext.UserId);
            }
        }

        [Fact]
        public async Task UserContext_FlowsIntoTasksStartedByTheCall()
        {
            using (new CallContextScope("jdoe"))
            {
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
            async Task<string> Call(string userName)
            {
                using (new CallContextScope(userName))
                {
                    await Task.Delay(20);
                    return CallContext.RepositoryContext.UserContext.UserName;
                }
            }

            string[] users = await Task.WhenAll(Call("alice"), Call("bob"));

            Assert.Equal(new[] { "alice", "bob" }, users);
        }

        [Fact]
        public void ReadOnlyUser_IsNotAuthenticatedAndHasNoRights()
        {
            using (new CallContextScope("reader"))
            {
                IUserContext user = CallContext.RepositoryContext.UserContext;

                Assert.False(user.IsAuthenticated);
                Assert.False(user.IsUserInitialized);
                Assert.False(user.CheckSecurity);
                Assert.False(user.HasPrivilege("ANY"));
                Assert.False(CallContext.IsInitialized());
                Assert.Equal("en", user.UserLanguage);
            }
        }

        [Fact]
        public void FormatSettings_AreReadThroughTheAuthorizationService()
        {
            var settings = new RepositoryFormatSettings { MultiValueSeparator = "|", NumberDecimalSeparator = "." };
            using (new CallContextScope("jdoe", settings))
            {
                Assert.Equal("|", Authorization.Current.MultiValueSeparator);
                Assert.Equal(".", Authorization.Current.NumberDecimalSeparator);
            }
        }

        [Fact]
        public void Clear_RemovesAndDisposesTheContext()
        {
            IRepositoryContext context;
            using (new CallContextScope("jdoe"))
            {
                context = CallContext.RepositoryContext;
            }

            Assert.Null(CallContext.RepositoryContext);
            Assert.True(((RepositoryContext)context).IsDisposed);
            Assert.Equal("[rc:NotInitialized]", CallContext.GetCallContextLogInfo());
        }
    }
}
