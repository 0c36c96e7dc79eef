/*
 * Turns one row of a baseline query result into an entry whose properties are all get-only. Each
 * column is read only when the row holds a non-null value; otherwise the property keeps its
 * default, which is an empty string, DateTime.MinValue, zero, null or ISHType.ISHNone. Author and
 * source ids are resolved to card and list-of-values objects in the constructor. The version
 * number is parsed into an IshVersionNumber only when that property is first read.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;

using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace Dalvovia.RalreRa.Core.Baseline.Selector
{
    public class BaselineResultSetEntry
    {
        public string LogicalId { get; } = String.Empty;
        public string VersionNumber { get; } = String.Empty;
        /// <summary>
        /// Backing field for the parsed version number; it stays null until IshVersionNumber is
        /// first read.
        /// </summary>
        private IshVersionNumber _ishVersionNumber;
        public IshVersionNumber IshVersionNumber
        {
            get
            {
                // VersionNumber cannot change after construction, so the value parsed on first
                // read stays valid for the whole life of the entry.
                if (_ishVersionNumber == null)
                {//Caching IshVersionNumber instance instead of generating them every time
                    _ishVersionNumber = new IshVersionNumber(this.VersionNumber);
                }
                return _ishVersionNumber;
            }
        }
        public DateTime CreationDate { get; } = DateTime.MinValue;
        public DateTime ModificationDate { get; } = DateTime.MinValue;
        /// <summary>
        /// Raw DATETIMEKIND text as stored, or null when the column is null; its only effect here
        /// is on how CREATED and MODIFIED are converted.
        /// </summary>
        public string DateTimeKind { get; }
        public CardValue Author { get; }
        public LOVValue Source { get; }
        public long LogicalCardId { get; }
        public long VersionCardId { get; }
        public ISHType IshType { get; } = ISHType.ISHNone;

        #region Constructor(s)
        /// <summary>
        /// Initialize this object
        /// </summary>
        /// <param name="baselineResultSetEntry">a DataRow that is baseline resultset entry</param>
        public BaselineResultSetEntry(DataRow baselineResultSetEntry)
        {
            // DataRow.IsNull throws when the column is absent, so every row passed in needs all
            // ten column names; the data layer's shared select clause always supplies them, using
            // null literals where a query has no value.
            if (!baselineResultSetEntry.IsNull("LOGICALID"))
            {
                this.LogicalId = baselineResultSetEntry["LOGICALID"].ToString();
            }
            if (!baselineResultSetEntry.IsNull("VERSIONNUMBER"))
            {
                this.VersionNumber = baselineResultSetEntry["VERSIONNUMBER"].ToString();
            }
            // Dates default to local time. Only the text UTC, in any letter case, switches both
            // CREATED and MODIFIED to UTC: 'utc' gives Utc, while 'GMT' or an empty string stays
            // Local.
            System.DateTimeKind dateTimeKind = System.DateTimeKind.Local;
            if (!baselineResultSetEntry.IsNull("DATETIMEKIND"))
            {
                this.DateTimeKind = baselineResultSetEntry["DATETIMEKIND"].ToString();
                if (String.Equals(this.DateTimeKind, "UTC", StringComparison.OrdinalIgnoreCase))
                {
                    dateTimeKind = System.DateTimeKind.Utc;
                }
            }
            if (!baselineResultSetEntry.IsNull("CREATED"))
            {
                this.CreationDate = IshConverter.ToDateTime(baselineResultSetEntry["CREATED"], dateTimeKind);
            }
            if (!baselineResultSetEntry.IsNull("MODIFIED"))
            {
                this.ModificationDate = IshConverter.ToDateTime(baselineResultSetEntry["MODIFIED"], dateTimeKind);
            }
            // The card-value manager is created even when AUTHOR is null; that column holds a
            // numeric card id, which is resolved to a CardValue.
            CardValueManagement cardValueManagement = CardValueManagement.Create(CardValueType.Other);
            if (!baselineResultSetEntry.IsNull("AUTHOR"))
            {
                long authorCardId = IshConverter.ToLong("AUTHOR", baselineResultSetEntry["AUTHOR"]);
                this.Author = cardValueManagement.GetCardValue(authorCardId);
            }
            LOVValueManagement lovValueManagement = new LOVValueManagement();
            if (!baselineResultSetEntry.IsNull("SOURCE"))
            {
                long sourceLovValueId = IshConverter.ToLong("SOURCE", baselineResultSetEntry["SOURCE"]);
                // The SOURCE column holds a value id that only has meaning within the
                // DBASELINEENTRYSOURCE list of values, so the id of that list is looked up in the
                // current project configuration first.
                this.Source = lovValueManagement.GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("DBASELINEENTRYSOURCE").Id, sourceLovValueId);
            }
            if (!baselineResultSetEntry.IsNull("LOGICAL_CARD_ID"))
            {
                this.LogicalCardId = IshConverter.ToLong("LOGICAL_CARD_ID", baselineResultSetEntry["LOGICAL_CARD_ID"]);
            }
            if (!baselineResultSetEntry.IsNull("VERSION_CARD_ID"))
            {
                this.VersionCardId = IshConverter.ToLong("VERSION_CARD_ID", baselineResultSetEntry["VERSION_CARD_ID"]);
            }
            // Without an ISHTYPE column value the entry keeps ISHType.ISHNone; queries that select
            // "null" for it rely on that default.
            if (!baselineResultSetEntry.IsNull("ISHTYPE"))
            {
                this.IshType = Dalvovia.RalreRa.Configuration.Enumerations.ToISHType(baselineResultSetEntry["ISHTYPE"].ToString());
            }
        }
        #endregion
    }
}
