using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.API
{
    /// <summary>
    /// Argument checks that run before any database call, and the RalreRaException each one gives.
    /// </summary>
    public class ApiArgumentCheckTests
    {
        [Fact]
        public void API25_ApplicationLogin_EmptyUserName_GivesAccessDenied()
        {
            var application = new RalreRa.API25.Application();

            var exception = Assert.Throws<RalreRa.API25.RalreRaException>(() => application.Login(string.Empty, "password"));

            // The empty user name fails its check, and Login replaces every failure that is not a
            // known login-denied one by a plain access-denied error.
            Assert.Equal(ExceptionConstants.ResourceIds.AccessDenied, ((IInternalException)exception).InternalResourceId);
            Assert.Equal(nameof(ExceptionConstants.ResourceIds.AccessDenied), exception.ResourceId);
            Assert.Equal((int)ExceptionConstants.ResourceIds.AccessDenied, exception.ErrorNumber);
        }

        [Fact]
        public void API25_DocumentObjCreate_MalformedMetadata_FailsBeforeTheBusinessCall()
        {
            using (var documentObj = new RalreRa.API25.DocumentObj())
            {
                string logicalId = string.Empty;
                string version = "new";

                Assert.Throws<RalreRa.API25.RalreRaException>(() =>
                    documentObj.Create(1, ISHType.ISHModule, ref logicalId, ref version, "en", string.Empty, "<ishfields><ishfield name=\"FTITLE\"", string.Empty, new byte[0]));

                // The metadata is checked first, so the ids are not conformed and the caller's
                // version is not written back.
                Assert.Equal(string.Empty, logicalId);
                Assert.Equal("new", version);
            }
        }

        [Fact]
        public void API20_ApplicationGetResource_EmptyBaseName_GivesRequiredParameterNotFound()
        {
            var application = new RalreRa.API20.Application();

            var exception = Assert.Throws<RalreRa.API20.RalreRaException>(() => application.GetResource(string.Empty, "en"));

            Assert.Equal(nameof(ExceptionConstants.ResourceIds.RequiredParameterNotFound), exception.ResourceId);
            Assert.Equal((int)ExceptionConstants.ResourceIds.RequiredParameterNotFound, exception.ErrorNumber);
        }
    }
}
