/*
 * These tests cover business-layer helpers that need no database connection: converting a status
 * filter to a filter field, the guard on event id generation, and a document find that is expected
 * to stop at the database. The find test sets up a fake configuration and a call context in nested
 * scopes. The expected no-connection error then shows that the find got as far as the database.
 */
using System;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.Tests.Components;
using Dalvovia.Tests.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Business
{
    /// <summary>
    /// Parts of the business layer that run without a database: the status filter guard clauses
    /// and the event id argument checks.
    /// </summary>
    public class BusinessHelpersTests
    {
        [Fact]
        public void StatusFilter_NoStatusFilterGivesNoFilterField()
        {
            // NoStatusFilter means no filtering at all, so no filter field is produced.
            Assert.Null(StatusFilter.NoStatusFilter.ToIshFilterField());
        }

        [Fact]
        public void StatusFilter_AnUnknownValueThrows()
        {
            // The exception type is fully qualified because the System namespace also declares a
            // NotImplementedException. The cast 99 is an integer that names no status filter.
            Assert.Throws<Dalvovia.Utilities.Common.Exceptions.NotImplementedException>(() => ((StatusFilter)99).ToIshFilterField());
        }

        [Fact]
        public void Find_WithTheInboxStatusFilter_ReachesTheDatabase()
        {
            // The configuration must define FISHSTATUSTYPE, as a number field, so the status
            // filter has a field definition to build its filter on.
            var statusType = new FieldDefinition(1, "FISHSTATUSTYPE", "FISHSTATUSTYPE", "FISHSTATUSTYPE", FieldType.Number, 0, 1, false, true, true);
            IProjectConfiguration configuration = ComponentsTestFakes.ProjectConfiguration(statusType);
            // The configuration scope wraps the call context scope, so both are in place during
            // the find and are disposed in reverse order.
            using (new CurrentConfigurationScope(configuration))
            using (new CallContextScope())
            {
                var ishTypes = new UniqueList<IshType> { new IshType("ishType", ISHType.ISHModule, false) };

                // No database is configured, so getting past the filter setup ends in a
                // DalvoviaException. ThrowsAny also accepts subclasses.
                DalvoviaException exception = Assert.ThrowsAny<DalvoviaException>(() =>
                    new DocumentObject().Find(ishTypes, StatusFilter.DraftOrLatestReleasedVersions, new IshFilterFields(), new IshRequestedFields()));

                // The resource id must be DBNoConnection, so a failure earlier in the find would
                // not satisfy this test.
                Assert.Equal(ExceptionConstants.ResourceIds.DBNoConnection, exception.ResourceId);
            }
        }

        [Fact]
        public void EventId_NullTypeThrows()
        {
            // A null type is rejected before any id is generated.
            Assert.Throws<ArgumentNullException>(() => EventIdGenerator.Generate(null));
        }
    }
}
