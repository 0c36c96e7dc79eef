/*
 * Checks the keyed collections that hold processed baseline entries and baseline report items.
 * Entries are keyed by logical id and a duplicate key throws ArgumentException.
 * ValidBaselineEntries is used both as itself and as its BaselineProcessedEntries base, so
 * removals and failed adds must leave both views in step. Report items are found either by
 * language alone or by language and resolution together.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Common;
using Xunit;

namespace Dalvovia.Tests.Components
{
    /// <summary>
    /// The bookkeeping rules of processed baseline entries and their report items.
    /// </summary>
    public class BaselineEntryTests
    {
        /// <summary>
        /// A fixed UTC time keeps the helper entries identical apart from their id and version.
        /// </summary>
        private static readonly DateTime Created = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc);

        private static ValidBaselineEntry Valid(string logicalId, string version = "1")
        {
            // Only the logical id and version vary between helper entries.
            return new ValidBaselineEntry(logicalId, version, null, Created, Created, BaselineEntrySource.Manual, ISHType.ISHModule, 100);
        }

        private static LOVValue Language(string value)
        {
            // The element name is built from the value, so "en" gives VLANGUAGEEN; lookups below
            // build fresh LOVValue objects, so a match cannot depend on object identity.
            return new LOVValue(1, "VLANGUAGE" + value.ToUpperInvariant(), value, string.Empty);
        }

        private static LOVValue Resolution(string value)
        {
            return new LOVValue(2, "VRESOLUTION" + value.ToUpperInvariant(), value, string.Empty);
        }

        [Fact]
        public void Entries_AreKeyedByLogicalIdCaseSensitively()
        {
            BaselineProcessedEntries entries = new BaselineProcessedEntries();
            entries.Add(Valid("GUID-A"));
            entries.Add(Valid("guid-a"));
            // "GUID-A" and "guid-a" differ only in case, yet both are stored.
            Assert.Equal(2, entries.Count);
            Assert.Throws<ArgumentException>(() => entries.Add(Valid("GUID-A")));
        }

        [Fact]
        public void LookUp_SplitsIdsIntoFoundAndMissing()
        {
            BaselineProcessedEntries entries = new BaselineProcessedEntries();
            entries.Add(Valid("GUID-A"));
            entries.Add(new UnresolvedBaselineEntry("GUID-B", BaselineEntrySource.Manual));

            UniqueStringList ids = new UniqueStringList(new List<string> { "GUID-A", "GUID-X", "GUID-B" });
            entries.LookUp(ids, out UniqueStringList found, out UniqueStringList missing);

            // Found ids keep the order of the input list, and an unresolved entry still counts as
            // found.
            Assert.Equal(new[] { "GUID-A", "GUID-B" }, found);
            Assert.Equal(new[] { "GUID-X" }, missing);
        }

        [Fact]
        public void ValidEntries_RemoveFromBothTheTypedAndTheBaseList()
        {
            ValidBaselineEntries entries = new ValidBaselineEntries();
            entries.Add(Valid("GUID-A"));
            entries.Add(Valid("GUID-B"));

            entries.Remove("GUID-A");

            Assert.Equal(1, entries.Count);
            Assert.False(entries.TryGetValue("GUID-A", out ValidBaselineEntry _));
            // The cast checks the base list as well, since a removal that only touched the typed
            // list would leave the id visible there.
            Assert.False(((BaselineProcessedEntries)entries).TryGetValue("GUID-A", out BaselineProcessedEntry _));
            Assert.True(entries.TryGetValue("GUID-B", out ValidBaselineEntry remaining));
            Assert.Equal("GUID-B", remaining.LogicalId);
        }

        [Fact]
        public void ValidEntries_DuplicateIdThrowsBeforeTheTypedListChanges()
        {
            ValidBaselineEntries entries = new ValidBaselineEntries();
            ValidBaselineEntry first = Valid("GUID-A", "1");
            entries.Add(first);
            Assert.Throws<ArgumentException>(() => entries.Add(Valid("GUID-A", "2")));
            Assert.True(entries.TryGetValue("GUID-A", out ValidBaselineEntry kept));
            // Assert.Same shows the earlier entry object is still the one stored after the refused
            // add.
            Assert.Same(first, kept);
        }

        [Fact]
        public void ReportItems_AreKeyedByLanguageAndResolution()
        {
            BaselineReportItems items = new BaselineReportItems();
            BaselineReportMissingItem english = new BaselineReportMissingItem(Language("en"));
            BaselineReportMissingItem englishLow = new BaselineReportMissingItem(Language("en"), Resolution("Low"));
            items.Add(english);
            items.Add(englishLow);

            Assert.True(items.TryGetValue(Language("en"), out BaselineReportItem byLanguage));
            Assert.Same(english, byLanguage);
            // A language-only item and a language-plus-resolution item are separate keys, so both
            // "en" items coexist.
            Assert.True(items.TryGetValue(Language("en"), Resolution("Low"), out BaselineReportItem byResolution));
            Assert.Same(englishLow, byResolution);
            Assert.False(items.TryGetValue(Language("de"), out BaselineReportItem _));
            // A known language with an unknown resolution does not fall back to the language-only
            // item.
            Assert.False(items.TryGetValue(Language("en"), Resolution("High"), out BaselineReportItem _));
        }
    }
}
