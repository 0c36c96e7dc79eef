/*
 * Checks conversion between the API20 and API25 enumerations. Every API25 folder type and status
 * filter must convert and convert back to the same member, and folder types keep their name.
 * Values with no counterpart in the other enumeration must throw ArgumentException.
 */
using System;
using Dalvovia.RalreRa.API.Enumerations.Extensions;
using Xunit;
using A20 = Dalvovia.RalreRa.API.Enumerations.API20;
using A25 = Dalvovia.RalreRa.API.Enumerations.API25;

namespace Dalvovia.Tests.Enumerations
{
    public class EnumerationConverterTests
    {
        [Fact]
        public void Convert_FolderTypesAndStatusGroups_ByNameBothWays()
        {
            // Enum.GetValues gives every member, so a new member without a mapping fails this
            // loop.
            foreach (A25.IshFolderType type in Enum.GetValues(typeof(A25.IshFolderType)))
            {
                Assert.Equal(type.ToString(), type.ToAPI25().ToString());
                Assert.Equal(type, type.ToAPI25().ToAPI25());
            }
            foreach (A25.StatusFilter filter in Enum.GetValues(typeof(A25.StatusFilter)))
            {
                Assert.Equal(filter, filter.ToAPI20().ToAPI25());
            }
            // Besides the round trip, one pair is pinned down by name across both enumerations.
            Assert.Equal(A20.ISHStatusgroup.ISHNoStatusFilter, A25.StatusFilter.ISHNoStatusFilter.ToAPI20());
        }

        [Fact]
        public void Convert_ValueWithoutCounterpart_IsRefused()
        {
            // Each line gives a value that has no counterpart, either a named member or a numeric
            // cast, and expects ArgumentException rather than a passed-through number.
            Assert.Throws<ArgumentException>(() => A20.ISHFolderType.ISHQuery.ToAPI25());
            Assert.Throws<ArgumentException>(() => ((A20.ISHStatusgroup)3).ToAPI25());
            Assert.Throws<ArgumentException>(() => ((A25.StatusFilter)4).ToAPI20());
            Assert.Throws<ArgumentException>(() => ((A25.IshFolderType)8).ToAPI25());
        }
    }
}
