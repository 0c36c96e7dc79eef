using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers;
using Dalvovia.RalreRa.Core.Services.Depositor.Helpers.Containers;
using Xunit;

namespace Dalvovia.Tests.Core
{
    /// <summary>
    /// Update item containers of the depositor and the LOV cache of a repository context.
    /// </summary>
    public class DepositorContainersTests
    {
        [Fact]
        public void NumberUpdateItems_KeepAnItemPerCardAndFieldWithItsRecords()
        {
            var field = new FakeFieldDefinition(7, "FNUMBERS", FieldType.Number, multiValue: true);
            using (new CallContextScope())
            {
                FieldValue value = new FieldValueFactory(null).CreateFieldValue(field, new List<decimal> { 8m, 3m });
                var items = new NumberUpdateItems();

                items.Add(100, value, new List<FieldValueRecord<decimal>>
                {
                    new FieldValueRecord<decimal>(100, field, 1, 8m),
                    new FieldValueRecord<decimal>(100, field, 2, 3m),
                });
                items.Add(101, value, new List<FieldValueRecord<decimal>>());

                Assert.Equal(2, items.Count);
                Assert.False(string.IsNullOrEmpty(items.ValueTable));
                NumberUpdateItem first = items.First();
                Assert.Equal(100, first.CardId);
                Assert.Same(field, first.FieldDefinition);
                Assert.Equal(new[] { 8m, 3m }, first.Select(record => record.Value));
                Assert.Equal(new long[] { 1, 2 }, first.Select(record => record.ValueSeq));
                Assert.Empty(items.Last());
            }
        }

        [Fact]
        public void LovCache_FindsValuesByIdValueOrElementWithinTheirList()
        {
            var cache = new LOVCache();
            var red = new LOVValue(5, 51, "VRED", "Red", "red", true, "");
            cache.Add(red);

            Assert.True(cache.TryGetLovValue(5, 51, out LOVValue byId));
            Assert.Same(red, byId);
            Assert.True(cache.TryGetLovValue(5, "Red", out LOVValue byValue));
            Assert.True(cache.TryGetLovValue(5, "VRED", out LOVValue byElement));
            Assert.Same(red, byElement);
            Assert.False(cache.TryGetLovValue(6, 51, out _));

            cache[5].Remove(51);
            Assert.False(cache.TryGetLovValue(5, 51, out _));

            cache.Add(red);
            cache.Clear();
            Assert.False(cache.TryGetLovValue(5, "Red", out _));
        }
    }
}
