/*
 * Entry for a logical id with a resolved version. It keeps the version number, author, dates,
 * version card id and the ISH type supplied by its creator, and its kind is always Valid. The
 * parsed version number is built on first use unless the constructor already received one.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.Helpers;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class ValidBaselineEntry : BaselineProcessedEntry
    {
        #region Private Attributes

        private IshVersionNumber _ishVersionNumber;

        #endregion Private Attributes

        #region Public Properties
        
        public string VersionNumber { get; private set; }

        public IshVersionNumber IshVersionNumber
        {
            get
            {
                // The version is parsed from VersionNumber on the first read and cached, so later
                // reads return the same instance.
                if (_ishVersionNumber == null)
                {
                    _ishVersionNumber = new IshVersionNumber(VersionNumber);
                }

                return _ishVersionNumber;
            }
        } 

        public CardValue Author { get; private set; }

        public DateTime CreationDate { get; private set; }

        public DateTime ModificationDate { get; private set; }

        /// <summary>
        /// BaselineContributionByRetrievedBaseline creates valid entries only for rows whose
        /// version card id is above zero. The other constructors store whatever value they get.
        /// </summary>
        public long VersionCardId { get; private set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Without dates, both dates are set to one UTC timestamp from BlockTimeStampHelper, so
        /// they start equal.
        /// </summary>
        public ValidBaselineEntry(String logicalId, String versionNumber, CardValue author, BaselineEntrySource source, ISHType ishType, long versionCardId) 
            : base(logicalId, source, ishType, BaselineProcessedEntryType.Valid)
        {
            VersionNumber = versionNumber;
            Author = author;
            CreationDate = BlockTimeStampHelper.GetUTC();
            ModificationDate = CreationDate;
            VersionCardId = versionCardId;
        }

        public ValidBaselineEntry(String logicalId, String versionNumber, CardValue author, DateTime creationDate, DateTime modificationDate, BaselineEntrySource source, ISHType ishType, long versionCardId)
            : base(logicalId, source, ishType, BaselineProcessedEntryType.Valid)
        {
            VersionNumber = versionNumber;
            Author = author;
            CreationDate = creationDate;
            ModificationDate = modificationDate;
            VersionCardId = versionCardId;
        }

        /// <summary>
        /// Built from a retrieved row. The source is converted through
        /// Enumerations.ToBaselineEntrySource, and the row's already parsed version number is
        /// reused. If that value is null, the getter parses VersionNumber instead.
        /// </summary>
        public ValidBaselineEntry(BaselineResultSetEntry baselineResultSetEntry)
            : base(baselineResultSetEntry.LogicalId, Enumerations.ToBaselineEntrySource(baselineResultSetEntry.Source.Value), baselineResultSetEntry.IshType, BaselineProcessedEntryType.Valid)
        {
            VersionNumber = baselineResultSetEntry.VersionNumber;
            Author = baselineResultSetEntry.Author;
            CreationDate = baselineResultSetEntry.CreationDate;
            ModificationDate = baselineResultSetEntry.ModificationDate;
            VersionCardId = baselineResultSetEntry.VersionCardId;
            _ishVersionNumber = baselineResultSetEntry.IshVersionNumber;
        }   

        #endregion Constructors
    }

    #endregion Class
}
