using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.Tests.Configuration;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// Reading the current user's card and saving a changed card, up to the database. The database
    /// configuration points at a closed port, so a job that is joined up to the connection ends in
    /// the code's own connection failure.
    /// </summary>
    public class CardReadWriteTests
    {
        private static readonly FakeFieldDefinition EmailField = new FakeFieldDefinition(31, "FISHEMAIL", FieldType.Text, valueTable: "string_values");

        private static IProjectConfiguration Configuration()
        {
            var databaseConfiguration = new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", ConfigurationTestSupport.SqlServerClosedPort));
            return FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_DatabaseConfiguration"] = args => databaseConfiguration,
                ["GetCardType"] = args => new CardType(1, "USER"),
                ["GetMemoryCacheAbsoluteExpiration"] = args => TimeSpan.FromMinutes(1),
            });
        }

        [Fact]
        public void CurrentUserCard_ReadBeforeAnyoneIsSignedIn_ReachesTheDatabase()
        {
            using (new CurrentConfigurationScope(Configuration()))
            {
                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => CurrentUserCard.Get(7));

                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }

        [Fact]
        public void Flush_CardWithAChangedTextField_ReachesTheDatabase()
        {
            using (new CurrentConfigurationScope(Configuration()))
            using (new CallContextScope())
            {
                var card = new UserCard(7, CardTypeElement.USER, null);
                card.Validate("USER7");
                var informationSet = new InformationSet();
                informationSet.Add(card);
                card.SetFieldValue(new StringFieldValue(EmailField, "admin@example.com", false));

                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => new DepositorService().Flush(informationSet));

                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }
    }
}
