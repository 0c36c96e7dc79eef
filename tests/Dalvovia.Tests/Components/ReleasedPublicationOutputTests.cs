/*
 * Builds a module component object on a fake project configuration and checks that asking whether
 * it is in a released publication output gets as far as the database. The language holds a status
 * and a document language, and the version holds a release label pointing at a baseline. With
 * those values in place, the only failure the test expects is the no-connection error from the
 * database the fake configuration points at.
 */
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Module;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.Tests.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Components
{
    /// <summary>
    /// The released-output check of a component object: a released language with release labels
    /// asks the publication outputs of those baselines in its document language.
    /// </summary>
    public class ReleasedPublicationOutputTests
    {
        [Fact]
        public void InReleasedPublicationOutput_ReleasedLanguageWithReleaseLabels_BuildsItsFiltersAndReachesTheDatabase()
        {
            var statusType = new FieldDefinition(1, "FISHSTATUSTYPE", "FISHSTATUSTYPE", "FISHSTATUSTYPE", FieldType.Number, 0, 1, false, true, true);
            var releaseLabel = new FieldDefinition(2, "FISHRELEASELABEL", "FISHRELEASELABEL", "FISHRELEASELABEL", FieldType.Card, 0, 0, false, true, true);
            var baseline = new FieldDefinition(3, "FISHBASELINE", "FISHBASELINE", "FISHBASELINE", FieldType.Card, 0, 1, false, true, true);
            var documentLanguage = new FieldDefinition(4, "DOC-LANGUAGE", "DOC-LANGUAGE", "DOC-LANGUAGE", FieldType.LOV, 0, 0, false, true, true);
            releaseLabel.AddPossibleMember(new CardType(1, "CTBASELINE"));
            // The fake configuration finds fields by their element, so the four definitions given
            // here are the only fields the code under test can look up.
            IProjectConfiguration configuration = ComponentsTestFakes.ProjectConfiguration(statusType, releaseLabel, baseline, documentLanguage);
            // Both scopes are disposed in reverse order when the block ends, including when the
            // expected exception is thrown inside it.
            using (new CurrentConfigurationScope(configuration))
            using (new CallContextScope())
            {
                var language = new ModuleLanguage(12, configuration);
                var version = new ModuleVersion(11, configuration);
                ComponentObject componentObject = ComponentObjectFactory.GenerateComponentObject(
                    ComponentObjectFactory.GenerateComponentVersionObject(new ModuleLogical(10, configuration), version), language);
                var factory = new FieldValueFactory(configuration);
                language.FieldValues.Add(statusType, factory.CreateFieldValue(statusType, (decimal?)20m));
                language.FieldValues.Add(documentLanguage, factory.CreateFieldValue(documentLanguage, new LOVValues(new LOVValue(0, "VLANGUAGEEN", "en", "English"))));
                version.FieldValues.Add(releaseLabel, factory.CreateFieldValue(releaseLabel, new CardValues(new CardValue(7, "GUID-BASELINE", "Release 1", "Release 1", 1))));

                // ThrowsAny also accepts exceptions derived from DalvoviaException, so the exact
                // type doesn't matter; only the resource id is checked.
                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => componentObject.InReleasedPublicationOutput());

                // A no-connection resource id shows that the filters were built without error and
                // that the failure came from reaching the database.
                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }
    }
}
