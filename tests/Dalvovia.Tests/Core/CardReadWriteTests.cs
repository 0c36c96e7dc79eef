/*
 * Drives card reading, selecting and saving against a faked project configuration whose database
 * configuration points at a closed port. Configuration builds five card types and three field
 * definitions, and answers the configuration members the services call. The configuration tests
 * install it with CurrentConfigurationScope, and most also open a CallContextScope for a
 * repository context. Tests that reach the database expect the no-connection error. Creating a
 * logical card and queueing a field stay in memory. The last test checks duplicate removal in
 * CardValues without any configuration.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Depositor;
using Dalvovia.RalreRa.Core.Services.Populator;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.Tests.Configuration;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// Reading, selecting and saving cards, up to the database. The configuration knows the card
    /// types by their stored elements, as the card type setup does, and its database is a closed
    /// port: a job that is joined up to the connection ends in the code's own connection failure.
    /// </summary>
    public class CardReadWriteTests
    {
        /// <summary>
        /// The email field's value table is given explicitly. It is not in the configuration's
        /// field list and is only set directly on the saved card.
        /// </summary>
        private static readonly FakeFieldDefinition EmailField = new FakeFieldDefinition(31, "FISHEMAIL", FieldType.Text, valueTable: "string_values");
        /// <summary>
        /// A card-typed ED field. The fake configuration answers every GetFieldDefinition call with
        /// it.
        /// </summary>
        private static readonly FieldDefinition EdField = new FieldDefinition(32, "ED", "ED", "ED", FieldType.Card, 0, 1, false, true, true);
        /// <summary>
        /// The field type is looked up from its stored name CARDREFERENCE; the title field below
        /// uses ML_STRING the same way.
        /// </summary>
        private static readonly FieldDefinition ReferenceField = new FieldDefinition(33, "FREFERENCE", "FREFERENCE", "FREFERENCE", Dalvovia.RalreRa.Configuration.Enumerations.ToFieldType("CARDREFERENCE"), 0, 1, false, false, true);
        private static readonly FieldDefinition TitleField = new FieldDefinition(34, "FTITLE", "FTITLE", "FTITLE", Dalvovia.RalreRa.Configuration.Enumerations.ToFieldType("ML_STRING"), 0, 1, false, false, true);

        /// <summary>
        /// Runs once, before any test, to register a USER card type as a possible member of the
        /// reference field.
        /// </summary>
        static CardReadWriteTests()
        {
            ReferenceField.AddPossibleMember(new CardType(1, "USER"));
        }

        private static IProjectConfiguration Configuration()
        {
            var databaseConfiguration = new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", ConfigurationTestSupport.SqlServerClosedPort));
            var cardTypes = new CardTypeDefinitions();
            // Ids are assigned from 1 in array order, so USER gets 1, ELECTRONIC DOCUMENT gets 4
            // and CTMASTER gets 5.
            string[] elements = { "USER", "CTMASTERL", "EDT", "ELECTRONIC DOCUMENT", "CTMASTER" };
            for (int id = 1; id <= elements.Length; id++)
            {
                cardTypes.Add(new CardTypeDefinition(id, elements[id - 1]));
            }
            var fields = new FieldDefinitions();
            fields.Add(EdField);
            fields.Add(ReferenceField);
            fields.Add(TitleField);
            // Reflection calls a non-public instance constructor of MinimalFields with a single
            // null argument.
            var noMinimalFields = (MinimalFields)Activator.CreateInstance(typeof(MinimalFields), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
            // Keys with get_ match property getters by their accessor method names; the other keys
            // match methods by name.
            return FakeProxy<IProjectConfiguration>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_DatabaseConfiguration"] = args => databaseConfiguration,
                ["GetCardType"] = args => args[0] is string element ? cardTypes[element].CardType : cardTypes[(CardTypeElement)args[0]].CardType,
                ["GetCardTypes"] = args =>
                {
                    // Returns a new collection holding just the card type of the requested
                    // element.
                    var ofElement = new CardTypes();
                    ofElement.Add(cardTypes[(CardTypeElement)args[0]].CardType);
                    return ofElement;
                },
                ["GetFieldDefinition"] = args => EdField,
                ["GetFieldDefinitions"] = args => fields,
                ["GetMinimalFieldDefinitions"] = args => noMinimalFields,
                ["GetMemoryCacheAbsoluteExpiration"] = args => TimeSpan.FromMinutes(1),
                ["get_MaximumInStringValue"] = args => 1400,
            });
        }

        [Fact]
        public void CurrentUserCard_ReadBeforeAnyoneIsSignedIn_ReachesTheDatabase()
        {
            using (new CurrentConfigurationScope(Configuration()))
            {
                // No user is signed in, so reading the current user card goes to the database and
                // fails there.
                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => CurrentUserCard.Get(7));

                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }

        [Fact]
        public void LogicalCard_NewOfACardTypeWithCardReferenceAndMultilingualFields_GetsTheirValues()
        {
            using (new CurrentConfigurationScope(Configuration()))
            {
                // The reference and multilingual title fields listed by the configuration come out
                // as a card value and a string value.
                var card = new LogicalCard("GUID-1", ISHType.ISHMasterDoc);

                Assert.IsType<CardFieldValue>(card.FieldValues["FREFERENCE"]);
                Assert.IsType<StringFieldValue>(card.FieldValues["FTITLE"]);
            }
        }

        [Fact]
        public void Flush_CardWithChangedTextCardReferenceAndMultilingualFields_ReachesTheDatabase()
        {
            using (new CurrentConfigurationScope(Configuration()))
            using (new CallContextScope())
            {
                var card = new UserCard(7, CardTypeElement.USER, null);
                // The card is validated with its identifier before it joins the information set
                // and its fields change.
                card.Validate("USER7");
                var informationSet = new InformationSet();
                informationSet.Add(card);
                // Three kinds of field are changed, plain text, card reference and multilingual
                // string, so Flush has each kind to write.
                card.SetFieldValue(new StringFieldValue(EmailField, "admin@example.com", false));
                var factory = new FieldValueFactory(null);
                // The referenced card is a USER card, the type registered as a possible member in
                // the static constructor.
                card.SetFieldValue(factory.CreateFieldValue(ReferenceField, new CardValue(5, "USER5", "admin", "admin", 1)));
                card.SetFieldValue(factory.CreateFieldValue(TitleField, "Title"));

                // Flush fails when it tries to connect to the closed port.
                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => new DepositorService().Flush(informationSet));

                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }

        [Fact]
        public void FillCurrentRevision_LanguageCard_ReadsTheEdFieldFromTheDatabase()
        {
            using (new CurrentConfigurationScope(Configuration()))
            using (new CallContextScope())
            {
                var card = new LanguageCard(9, ISHType.ISHMasterDoc);
                card.Validate("GUID-9=1=en");
                var informationSet = new InformationSet();
                informationSet.Add(card);

                // Filling the current revision of a language card needs the database, so it fails
                // with the connection error.
                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => new PopulatorService().FillCurrentRevision(informationSet));

                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }

        [Fact]
        public void WorkingSetQueue_FieldOfADocumentCard_IsQueued()
        {
            IProjectConfiguration configuration = Configuration();
            using (new CurrentConfigurationScope(configuration))
            {
                var documentCards = new DocumentCards();
                documentCards.Add(new DocumentCard(new LanguageCard(9, ISHType.ISHMasterDoc), 21, "GUID-9=1=en=rev"));
                var fieldSet = new FieldSet();
                // The ED field is asked for on the ELECTRONIC DOCUMENT card type, which the fake
                // resolves by its element string.
                fieldSet.Add(configuration.GetCardType("ELECTRONIC DOCUMENT"), "ED");

                // With no level cards and one document card, the queue still yields a field, and
                // no database is involved.
                Assert.NotNull(new WorkingSetQueue(new LevelCards(), documentCards, fieldSet).TryGetNextField());
            }
        }

        [Fact]
        public void EdtSelector_Filter_ReachesTheDatabase()
        {
            using (new CurrentConfigurationScope(Configuration()))
            using (new CallContextScope())
            {
                // Filtering with an empty set of filter values still reaches the database.
                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() => new EDTSelectorService().Filter(out _, new FilterFieldValues()));

                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }

        [Fact]
        public void CardValues_RemovingTheSecondDuplicate_KeepsTheFirst()
        {
            var first = new CardValue(5, "USER5", "admin", "admin", 1);
            var second = new CardValue(5, "USER5", "admin (copy)", "admin", 1);
            // Both values have id 5 and differ only in their third argument; the collection is
            // created with the true flag.
            var values = new CardValues(true);
            values.Add(first);
            values.Add(second);

            // Removing the later duplicate leaves one value, and Assert.Same confirms it is the
            // first instance, not the second.
            values.Remove(second);

            Assert.Same(first, Assert.Single(values));
        }
    }
}
