using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Module;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.Tests.Configuration;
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
            var fields = new Dictionary<string, IFieldDefinition>
            {
                ["FISHSTATUSTYPE"] = new FieldDefinition(1, "FISHSTATUSTYPE", "FISHSTATUSTYPE", "FISHSTATUSTYPE", FieldType.Number, 0, 1, false, true, true),
                ["FISHRELEASELABEL"] = new FieldDefinition(2, "FISHRELEASELABEL", "FISHRELEASELABEL", "FISHRELEASELABEL", FieldType.Card, 0, 0, false, true, true),
                ["FISHBASELINE"] = new FieldDefinition(3, "FISHBASELINE", "FISHBASELINE", "FISHBASELINE", FieldType.Card, 0, 1, false, true, true),
                ["DOC-LANGUAGE"] = new FieldDefinition(4, "DOC-LANGUAGE", "DOC-LANGUAGE", "DOC-LANGUAGE", FieldType.LOV, 0, 0, false, true, true),
            };
            ((FieldDefinition)fields["FISHRELEASELABEL"]).AddPossibleMember(new CardType(1, "CTBASELINE"));
            var databaseConfiguration = new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", ConfigurationTestSupport.SqlServerClosedPort));
            IProjectConfiguration configuration = FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_DatabaseConfiguration"] = args => databaseConfiguration,
                ["GetCardType"] = args => new CardType(100 + (long)(CardTypeElement)args[0], args[0].ToString()),
                ["GetFieldDefinition"] = args => fields[(string)args[0]],
            });
            using (new CurrentConfigurationScope(configuration))
            using (new CallContextScope())
            {
                var language = new ModuleLanguage(12, configuration);
                var version = new ModuleVersion(11, configuration);
                ComponentObject componentObject = ComponentObjectFactory.GenerateComponentObject(
                    ComponentObjectFactory.GenerateComponentVersionObject(new ModuleLogical(10, configuration), version), language);
                var factory = new FieldValueFactory(configuration);
                language.FieldValues.Add(fields["FISHSTATUSTYPE"], factory.CreateFieldValue(fields["FISHSTATUSTYPE"], (decimal?)20m));
                language.FieldValues.Add(fields["DOC-LANGUAGE"], factory.CreateFieldValue(fields["DOC-LANGUAGE"], new LOVValues(new LOVValue(0, "VLANGUAGEEN", "en", "English"))));
                version.FieldValues.Add(fields["FISHRELEASELABEL"], factory.CreateFieldValue(fields["FISHRELEASELABEL"], new CardValues(new CardValue(7, "GUID-BASELINE", "Release 1", "Release 1", 1))));

                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => componentObject.InReleasedPublicationOutput());

                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }
    }
}
