using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Xunit;

namespace Dalvovia.Tests.Common
{
    public class UniqueListTests
    {
        [Fact]
        public void AddingAValueTwiceKeepsTheFirstPosition()
        {
            UniqueStringList list = new UniqueStringList { "b", "a", "b", "c", "a" };
            Assert.Equal(new[] { "b", "a", "c" }, list);
            Assert.Equal(3, list.Count);
        }

        [Fact]
        public void ConstructorsAndAddRangeSkipDuplicates()
        {
            UniqueLongList list = new UniqueLongList(new List<long> { 3, 1, 3 });
            list.AddRange(new long[] { 1, 2, 2 });
            Assert.Equal(new long[] { 3, 1, 2 }, list);
            Assert.Equal(new long[] { 5 }, new UniqueLongList(5));
            Assert.Equal(new long[] { 3, 1, 2 }, new UniqueLongList(list));
        }

        [Fact]
        public void ARemovedValueCanBeAddedAgainAtTheEnd()
        {
            UniqueStringList list = new UniqueStringList(new[] { "a", "b" });
            Assert.True(list.Remove("a"));
            list.Add("a");
            Assert.Equal(new[] { "b", "a" }, list);
            list.Clear();
            list.Add("b");
            Assert.Equal(new[] { "b" }, list);
        }

        [Fact]
        public void SettingAnIndexToAValueHeldElsewhereIsIgnored()
        {
            UniqueStringList list = new UniqueStringList(new[] { "a", "b" });
            list[0] = "b";
            Assert.Equal(new[] { "a", "b" }, list);
            list[0] = "c";
            Assert.Equal(new[] { "c", "b" }, list);
            Assert.DoesNotContain("a", list);
            list.Add("a");
            Assert.Equal(new[] { "c", "b", "a" }, list);
        }

        [Fact]
        public void ValuesJoinWithASeparatorAndConvertToStrings()
        {
            UniqueLongList list = new UniqueLongList(new long[] { 10, 20 });
            Assert.Equal("10, 20", list.ToString(", "));
            Assert.Equal(new List<string> { "10", "20" }, list.ToStringList());
        }
    }
}
