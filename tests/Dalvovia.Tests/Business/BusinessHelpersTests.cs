using System;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers;
using Dalvovia.RalreRa.Core;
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
            Assert.Null(StatusFilter.NoStatusFilter.ToIshFilterField());
        }

        [Fact]
        public void StatusFilter_AnUnknownValueThrows()
        {
            Assert.Throws<Dalvovia.Utilities.Common.Exceptions.NotImplementedException>(() => ((StatusFilter)99).ToIshFilterField());
        }

        [Fact]
        public void EventId_NullTypeThrows()
        {
            Assert.Throws<ArgumentNullException>(() => EventIdGenerator.Generate(null));
        }
    }
}
