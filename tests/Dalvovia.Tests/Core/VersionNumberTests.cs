using Dalvovia.RalreRa.Core;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// The version numbers the API is given: a keyword on a branch, or an exact version.
    /// </summary>
    public class VersionNumberTests
    {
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
