using System.Collections.Generic;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common.Exceptions;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// Version numbers: branch, version within the branch, starting version, next version and the
    /// branches a version grew from.
    /// </summary>
    public class VersionNumberTests
    {
        [Theory]
        [InlineData("4", "0", 4, "0", "5")]
        [InlineData("3.1.4", "3.1", 4, "3", "3.1.5")]
        [InlineData("3.1.4.2.1", "3.1.4.2", 1, "3.1.4", "3.1.4.2.2")]
        public void Parts_AreReadFromTheText(string text, string branch, int withinBranch, string startingVersion, string next)
        {
            var versionNumber = new VersionNumber(text);

            Assert.Equal(branch, versionNumber.BranchNumber);
            Assert.Equal(withinBranch, versionNumber.VersionNumberWithinBranch);
            Assert.Equal(startingVersion, versionNumber.StartingVersion);
            Assert.Equal(next, versionNumber.GetNextVersionNumber());
            Assert.Equal(text, versionNumber.ToString());
        }

        [Fact]
        public void AncestorBranchNumbers_RunDownToTheMainLine()
        {
            Assert.Equal(new List<string> { "3.1.4.2", "3.1", "0" }, new VersionNumber("3.1.4.2.1").AncestorBranchNumbers);
            Assert.Equal(new List<string> { "0" }, new VersionNumber("7").AncestorBranchNumbers);
        }

        [Fact]
        public void Empty_IsTheMainLineWithoutVersion()
        {
            var versionNumber = new VersionNumber("");

            Assert.Equal("0", versionNumber.BranchNumber);
            Assert.Equal("1", versionNumber.GetNextVersionNumber());
        }

        [Theory]
        [InlineData("1.2")]
        [InlineData("1.x.3")]
        [InlineData("latest")]
        public void Invalid_Text_IsAnInvalidParameter(string text)
        {
            Assert.Throws<InvalidParameterException>(() => new VersionNumber(text));
        }

        [Fact]
        public void IshVersionNumber_KeywordPrintsAsKeywordAndBranch()
        {
            var latestOnBranch = new IshVersionNumber(VersionKeyword.Latest, "2.1");

            Assert.False(latestOnBranch.IsExactVersionNumber);
            Assert.Equal("2.1", latestOnBranch.BranchNumber);
            Assert.StartsWith("latest", latestOnBranch.ToString());
        }

        [Fact]
        public void IshVersionNumber_ExactVersionSortsPaddedPerPart()
        {
            var exact = new IshVersionNumber("1.12.13");

            Assert.True(exact.IsExactVersionNumber);
            Assert.Equal("000001.000012.000013", exact.SortVersion);
        }
    }
}
