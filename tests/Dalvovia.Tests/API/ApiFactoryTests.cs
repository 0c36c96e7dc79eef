/*
 * Checks that Factory25 and Factory20, once given the registry from the matching ImplementorsList,
 * throw a FactoryException naming the interface and operation for any key they do not hold. It
 * also checks that CreateWithAC builds the exact converter class registered for each version. Each
 * test installs its registry itself before calling Create, so no test relies on another having run
 * first.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Factories.API20;
using Dalvovia.RalreRa.API.Factories.API25;
using Dalvovia.RalreRa.API.Factories.Exceptions;
using Dalvovia.RalreRa.API.Interfaces.API20;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Xunit;

namespace Dalvovia.Tests.API
{
    /// <summary>
    /// The factories keep their registry in static state, so these tests run one at a time.
    /// </summary>
    [Collection("API factories")]
    public class ApiFactoryTests
    {
        [Fact]
        public void Factory25_UnregisteredOperation_GivesFactoryException()
        {
            Factory25.SetServiceImplementors(RalreRa.API25.Export.ImplementorsList.Get());

            var exception = Assert.Throws<FactoryException>(() => Factory25.Create<IApplication25>("NoSuchOperation"));

            Assert.Equal(typeof(IApplication25), exception.InterfaceType);
            Assert.Equal("NoSuchOperation", exception.MethodName);
            // The failed registry lookup travels as the inner exception, so callers can tell a
            // missing key apart from a failure inside the implementor.
            Assert.IsType<KeyNotFoundException>(exception.InnerException);
        }

        [Fact]
        public void Factory25_OperationRegisteredUnderAnotherInterface_GivesFactoryException()
        {
            Factory25.SetServiceImplementors(RalreRa.API25.Export.ImplementorsList.Get());

            // "GetInboxNames" is registered for IInbox25 only; the key is interface plus operation.
            var exception = Assert.Throws<FactoryException>(() => Factory25.Create<IApplication25>("GetInboxNames"));

            // The operation name does exist in this registry, so this fails if lookup ever matched
            // on the operation alone and ignored the interface.
            Assert.Equal(typeof(IApplication25), exception.InterfaceType);
        }

        [Fact]
        public void Factory20_UnregisteredOperation_GivesFactoryException()
        {
            Factory20.SetServiceImplementors(RalreRa.API20.Export.ImplementorsList.Get());

            var exception = Assert.Throws<FactoryException>(() => Factory20.Create<IDocumentObj20>("NoSuchOperation"));

            Assert.Equal(typeof(IDocumentObj20), exception.InterfaceType);
            Assert.Equal("NoSuchOperation", exception.MethodName);
            Assert.IsType<KeyNotFoundException>(exception.InnerException);
        }

        [Fact]
        public void Factory25_CreateWithAC_CreatesTheRegisteredConverter()
        {
            Factory25.SetServiceImplementors(RalreRa.API25.Export.ImplementorsList.Get());

            var converter = Factory25.CreateWithAC<IAuthenticationContextConverter25WithAC>("InitializeFromAuthenticationContext");

            // IsType demands the exact class, so a registry entry pointing at some other
            // implementor of the interface fails here, where IsAssignableFrom would not.
            Assert.IsType<RalreRa.API25.AuthenticationContextConverter>(converter);
        }

        [Fact]
        public void Factory20_CreateWithAC_CreatesTheRegisteredConverter()
        {
            Factory20.SetServiceImplementors(RalreRa.API20.Export.ImplementorsList.Get());

            var converter = Factory20.CreateWithAC<IAuthenticationContextConverter20WithAC>("InitializeFromAuthenticationContext");

            Assert.IsType<RalreRa.API20.AuthenticationContextConverter>(converter);
        }
    }
}
