using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Tests.Configuration;

namespace Dalvovia.Tests.Components
{
    internal static class ComponentsTestFakes
    {
        /// <summary>
        /// A project configuration that knows card types, the given fields and a database on a
        /// closed port: each card type element gets a card type of the same name.
        /// </summary>
        public static IProjectConfiguration ProjectConfiguration(params IFieldDefinition[] fields)
        {
            var databaseConfiguration = new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", ConfigurationTestSupport.SqlServerClosedPort));
            return FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_DatabaseConfiguration"] = args => databaseConfiguration,
                ["GetCardType"] = args => args[0] is CardTypeElement element
                    ? new CardType(100 + (long)element, element.ToString())
                    : new CardType(1, args[0].ToString()),
                ["GetFieldDefinition"] = args => Array.Find(fields, field => field.Element == (string)args[0]),
            });
        }

        /// <summary>
        /// An optional, single valued long text field definition, as the settings fields are.
        /// </summary>
        public static IFieldDefinition SettingsFieldDefinition(string element)
        {
            return new FakeFieldDefinition(0, element, FieldType.Text, maximumLongTextSegmentSize: 2000);
        }

        /// <summary>
        /// A settings value as the card holds it: stored (read from the database) or new.
        /// </summary>
        public static LongStringFieldValue SettingsValue(string xml, bool stored)
        {
            return new LongStringFieldValue(SettingsFieldDefinition("FISHWRITEOBJPLUGINCFG"), xml, stored);
        }
    }
}
