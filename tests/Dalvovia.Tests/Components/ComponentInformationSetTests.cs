using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Illustration;
using Dalvovia.RalreRa.Components.ComponentObjects.Module;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Xunit;

namespace Dalvovia.Tests.Components
{
    /// <summary>
    /// The bookkeeping of the component information set: what an added object brings along and what
    /// a removal takes with it. Nothing here is validated against a database.
    /// </summary>
    public class ComponentInformationSetTests
    {
        private readonly IProjectConfiguration _configuration = ComponentsTestFakes.ProjectConfiguration();

        private ComponentObject Module(long logicalId, long versionId, long languageId, ComponentLogical logical = null)
        {
            ComponentVersionObject versionObject = ComponentObjectFactory.GenerateComponentVersionObject(
                logical ?? new ModuleLogical(logicalId, _configuration), new ModuleVersion(versionId, _configuration));
            return ComponentObjectFactory.GenerateComponentObject(versionObject, new ModuleLanguage(languageId, _configuration));
        }

        [Fact]
        public void AddedObject_BringsItsVersionAndLogicalCard()
        {
            ComponentInformationSet set = new ComponentInformationSet();
            ComponentObject module = Module(1, 2, 3);

            Assert.Same(module, set.Add(module));

            Assert.True(set.ComponentLogicals.ContainsKey(1));
            Assert.True(set.ComponentVersions.ContainsKey(2));
            Assert.True(set.ComponentLanguages.ContainsKey(3));
            Assert.True(set.ComponentVersionObjects.ContainsKey(2));
            Assert.True(set.ComponentObjects.ContainsKey(3));
            Assert.False(set.IsEmpty());
        }

        [Fact]
        public void AddingTheSameLanguageAgain_ReturnsTheObjectAlreadyThere()
        {
            ComponentInformationSet set = new ComponentInformationSet();
            ComponentObject first = Module(1, 2, 3);
            set.Add(first);

            Assert.Same(first, set.Add(Module(1, 2, 3)));
            Assert.Single(set.ComponentObjects);
        }

        [Fact]
        public void LanguagesOfOneVersion_ShareTheVersionObject()
        {
            ComponentInformationSet set = new ComponentInformationSet();
            ComponentObject english = Module(1, 2, 3);
            set.Add(english);
            set.Add(ComponentObjectFactory.GenerateComponentObject(english.VersionObject, new ModuleLanguage(4, _configuration)));

            Assert.Equal(2, set.ComponentObjects.Count);
            Assert.Single(set.ComponentVersionObjects);
            Assert.Single(set.ComponentLogicals);
        }

        [Fact]
        public void RemovingALogical_RemovesItsVersionsAndLanguages()
        {
            ComponentInformationSet set = new ComponentInformationSet();
            ComponentObject module = Module(1, 2, 3);
            set.Add(module);
            set.Add(Module(1, 5, 6, module.Logical));
            ComponentObject other = Module(10, 11, 12);
            set.Add(other);

            set.Remove(module.Logical);

            Assert.False(set.ComponentLogicals.ContainsKey(1));
            Assert.False(set.ComponentVersions.ContainsKey(2));
            Assert.False(set.ComponentVersions.ContainsKey(5));
            Assert.False(set.ComponentObjects.ContainsKey(3));
            Assert.False(set.ComponentObjects.ContainsKey(6));
            Assert.True(set.ComponentObjects.ContainsKey(12));
            Assert.True(set.ComponentLogicals.ContainsKey(10));
        }

        [Fact]
        public void RemovingAVersion_KeepsTheLogicalAndOtherVersions()
        {
            ComponentInformationSet set = new ComponentInformationSet();
            ComponentObject first = Module(1, 2, 3);
            set.Add(first);
            set.Add(Module(1, 5, 6, first.Logical));

            set.Remove(first.Version);

            Assert.True(set.ComponentLogicals.ContainsKey(1));
            Assert.False(set.ComponentVersionObjects.ContainsKey(2));
            Assert.False(set.ComponentObjects.ContainsKey(3));
            Assert.True(set.ComponentVersionObjects.ContainsKey(5));
            Assert.True(set.ComponentObjects.ContainsKey(6));
        }

        [Fact]
        public void ObjectsAreFoundByLogicalIdVersionAndLanguageCard()
        {
            ComponentInformationSet set = new ComponentInformationSet();
            set.Add(ComponentObjectFactory.GenerateComponentObject(
                ComponentObjectFactory.GenerateComponentVersionObject(new IllustrationLogical(20, _configuration), new IllustrationVersion(21, _configuration)),
                new IllustrationLanguage(22, _configuration)));

            Assert.True(set.ComponentObjects.TryGetValue(22, out ComponentObject illustration));
            Assert.IsType<IllustrationObject>(illustration);
            Assert.False(set.ComponentObjects.TryGetValue(21, out ComponentObject _));
        }

        [Fact]
        public void Merge_TakesOverTheObjectsOfTheOtherSet()
        {
            ComponentInformationSet first = new ComponentInformationSet();
            first.Add(Module(1, 2, 3));
            ComponentInformationSet second = new ComponentInformationSet();
            second.Add(Module(10, 11, 12));
            second.Add(Module(1, 2, 3));

            first.Merge(second);

            Assert.Equal(2, first.ComponentObjects.Count);
            Assert.Equal(2, first.ComponentLogicals.Count);
            Assert.True(first.ComponentObjects.ContainsKey(12));
        }
    }
}
