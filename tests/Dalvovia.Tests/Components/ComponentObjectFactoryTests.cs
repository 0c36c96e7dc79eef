/*
 * Tests ComponentObjectFactory, which turns card objects or card ids into the typed logical,
 * version and language cards and the version and component objects that group them. Each ISHType
 * that has a component class gets its own trio of card classes, a version object follows the type
 * of its logical card, and a publication type raises the project's NotImplementedException. Cards
 * constructed directly take a configuration from ComponentsTestFakes, while the by-id methods read
 * the process-wide project configuration that the collection fixture sets.
 */
using System;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Illustration;
using Dalvovia.RalreRa.Components.ComponentObjects.Library;
using Dalvovia.RalreRa.Components.ComponentObjects.Master;
using Dalvovia.RalreRa.Components.ComponentObjects.Module;
using Dalvovia.RalreRa.Components.ComponentObjects.ReusableObject;
using Dalvovia.RalreRa.Components.ComponentObjects.Template;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Xunit;
using NotImplementedException = Dalvovia.Utilities.Common.Exceptions.NotImplementedException;

namespace Dalvovia.Tests.Components
{
    /// <summary>
    /// The component factory creates the component class that belongs to the object type of the card.
    /// Cards built here get their card type from a stand-in configuration, so no database is needed.
    /// </summary>
    public class ComponentObjectFactoryTests
    {
        /// <summary>
        /// Shared by every card this class constructs directly.
        /// </summary>
        private readonly IProjectConfiguration _configuration = ComponentsTestFakes.ProjectConfiguration();

        [Fact]
        public void ModuleCards_GiveModuleObjects()
        {
            ModuleLogical logical = new ModuleLogical(10, _configuration);
            ModuleVersion version = new ModuleVersion(11, _configuration);
            ModuleLanguage language = new ModuleLanguage(12, _configuration);

            // The version object keeps references to the very cards passed in, which the Same
            // checks confirm.
            ComponentVersionObject versionObject = ComponentObjectFactory.GenerateComponentVersionObject(logical, version);
            Assert.IsType<ModuleVersionObject>(versionObject);
            Assert.Same(logical, versionObject.Logical);
            Assert.Same(version, versionObject.Version);

            // The component object holds the language card and exposes the same logical and
            // version cards as the version object it was built from.
            ComponentObject componentObject = ComponentObjectFactory.GenerateComponentObject(versionObject, language);
            Assert.IsType<ModuleObject>(componentObject);
            Assert.Same(language, componentObject.Language);
            Assert.Same(logical, componentObject.Logical);
            Assert.Same(version, componentObject.Version);
        }

        [Fact]
        public void VersionObject_TakesItsTypeFromTheLogicalCard()
        {
            ModuleLogical logical = new ModuleLogical(10, _configuration);
            // Checked first so the second assertion shows the type was carried over from the
            // logical card.
            Assert.Equal(ISHType.ISHModule, logical.IshType);
            ComponentVersionObject versionObject = ComponentObjectFactory.GenerateComponentVersionObject(logical, new ModuleVersion(11, _configuration));
            Assert.Equal(ISHType.ISHModule, versionObject.IshType);
        }

        [Fact]
        public void MismatchingCards_AreRefused()
        {
            // The version object type follows the logical card, so a version of another type does not fit.
            Assert.Throws<InvalidCastException>(() =>
                ComponentObjectFactory.GenerateComponentVersionObject(new ModuleLogical(10, _configuration), new IllustrationVersion(21, _configuration)));
        }

        [Theory]
        [InlineData(ISHType.ISHPublication)]
        public void NonComponentTypes_HaveNoComponentClass(ISHType ishType)
        {
            // Each of the three by-type builders refuses a publication, as it is not a component
            // type.
            Assert.Throws<NotImplementedException>(() => ComponentObjectFactory.GenerateComponentLogical(1, ishType));
            Assert.Throws<NotImplementedException>(() => ComponentObjectFactory.GenerateComponentVersion(1, ishType));
            Assert.Throws<NotImplementedException>(() => ComponentObjectFactory.GenerateComponentLanguage(1, ishType));
        }

        [Fact]
        public void NewLogicalObjects_CannotBeReusableObjects()
        {
            // Creating a new logical from a logical id string is refused for reusable objects,
            // even though building one from a card id works in the by-id tests.
            Assert.Throws<NotImplementedException>(() => ComponentObjectFactory.CreateComponentLogical("GUID-NEW", ISHType.ISHReusedObj));
        }
    }

    /// <summary>
    /// The factory methods that build cards by id read the card types from the process-wide project
    /// configuration. This fixture sets a stand-in configuration for the collection and puts the previous one back.
    /// </summary>
    public sealed class ProjectConfigurationFixture : IDisposable
    {
        /// <summary>
        /// Created with the fixture, so the configuration is in place before any test in the
        /// collection runs.
        /// </summary>
        private readonly CurrentConfigurationScope _scope = new CurrentConfigurationScope(ComponentsTestFakes.ProjectConfiguration());

        public void Dispose()
        {
            // Disposing the scope ends the configuration swap once the collection is done.
            _scope.Dispose();
        }
    }

    /// <summary>
    /// This name must match the Collection attribute on the test class for xUnit to share this
    /// fixture with it.
    /// </summary>
    [CollectionDefinition("ProjectConfiguration")]
    public class ProjectConfigurationCollection : ICollectionFixture<ProjectConfigurationFixture>
    {
    }

    /// <summary>
    /// Joining the collection gives these tests the fixture's configuration and runs them one after
    /// another within it.
    /// </summary>
    [Collection("ProjectConfiguration")]
    public class ComponentObjectFactoryByIdTests
    {
        [Theory]
        [InlineData(ISHType.ISHModule, typeof(ModuleLogical), typeof(ModuleVersion), typeof(ModuleLanguage))]
        [InlineData(ISHType.ISHIllustration, typeof(IllustrationLogical), typeof(IllustrationVersion), typeof(IllustrationLanguage))]
        [InlineData(ISHType.ISHMasterDoc, typeof(MasterDocLogical), typeof(MasterDocVersion), typeof(MasterDocLanguage))]
        [InlineData(ISHType.ISHLibrary, typeof(LibraryLogical), typeof(LibraryVersion), typeof(LibraryLanguage))]
        [InlineData(ISHType.ISHTemplate, typeof(TemplateLogical), typeof(TemplateVersion), typeof(TemplateLanguage))]
        [InlineData(ISHType.ISHReusedObj, typeof(ReusableObjectLogical), typeof(ReusableObjectVersion), typeof(ReusableObjectLanguage))]
        public void EachComponentType_GetsItsOwnClasses(ISHType ishType, Type logicalType, Type versionType, Type languageType)
        {
            ComponentLogical logical = ComponentObjectFactory.GenerateComponentLogical(1, ishType);
            ComponentVersion version = ComponentObjectFactory.GenerateComponentVersion(2, ishType);
            ComponentLanguage language = ComponentObjectFactory.GenerateComponentLanguage(3, ishType);

            Assert.IsType(logicalType, logical);
            Assert.IsType(versionType, version);
            Assert.IsType(languageType, language);
            // The ids passed in come back unchanged as CardId.
            Assert.Equal(1, logical.CardId);
            Assert.Equal(2, version.CardId);
            Assert.Equal(3, language.CardId);
        }

        [Fact]
        public void VersionAndLanguage_AreBuiltForTheTypeOfTheLogicalCard()
        {
            ComponentLogical logical = ComponentObjectFactory.GenerateComponentLogical(1, ISHType.ISHMasterDoc);
            // These overloads take only ids and build the version and language cards for the
            // logical card's type, here MasterDoc.
            ComponentVersionObject versionObject = ComponentObjectFactory.GenerateComponentVersionObject(logical, 2);
            ComponentObject componentObject = ComponentObjectFactory.GenerateComponentObject(versionObject, 3);

            Assert.IsType<MasterDocVersionObject>(versionObject);
            Assert.IsType<MasterDocObject>(componentObject);
            Assert.Equal(2, componentObject.Version.CardId);
            Assert.Equal(3, componentObject.Language.CardId);
        }
    }
}
