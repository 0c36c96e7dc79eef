/*
 * Entry recorded as invalid. Every constructor fixes its ISH type to ISHNotFound and its kind to
 * Invalid, and the entry keeps the version number, author and dates it was built from.
 */
using System;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.Helpers;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class InvalidBaselineEntry : BaselineProcessedEntry
    {
        #region Public Properties
        
        public string VersionNumber { get; private set; }

        public CardValue Author { get; private set; }

        public DateTime CreationDate { get; private set; }

        public DateTime ModificationDate { get; private set; }
        
        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// With no dates given, both dates are set to one UTC timestamp from BlockTimeStampHelper,
        /// so CreationDate and ModificationDate start equal.
        /// </summary>
        public InvalidBaselineEntry(String logicalId, String versionNumber, CardValue author, BaselineEntrySource source) 
            : base(logicalId, source, ISHType.ISHNotFound, BaselineProcessedEntryType.Invalid)
        {
            VersionNumber = versionNumber;
            Author = author;
            CreationDate = BlockTimeStampHelper.GetUTC();
            ModificationDate = CreationDate;
        }

        /// <summary>
        /// All values are copied as given, for entries whose dates are already known.
        /// </summary>
        public InvalidBaselineEntry(String logicalId, String versionNumber, CardValue author, DateTime creationDate, DateTime modificationDate, BaselineEntrySource source)
            : base(logicalId, source, ISHType.ISHNotFound, BaselineProcessedEntryType.Invalid)
        {
            VersionNumber = versionNumber;
            Author = author;
            CreationDate = creationDate;
            ModificationDate = modificationDate;
        }

        /// <summary>
        /// Built from a retrieved row. The row's source value is converted through
        /// Enumerations.ToBaselineEntrySource, and the row's own ISH type is not used; ISHNotFound
        /// is stored instead.
        /// </summary>
        public InvalidBaselineEntry(BaselineResultSetEntry baselineResultSetEntry)
            : base(baselineResultSetEntry.LogicalId, Enumerations.ToBaselineEntrySource(baselineResultSetEntry.Source.Value), ISHType.ISHNotFound, BaselineProcessedEntryType.Invalid)
        {
            VersionNumber = baselineResultSetEntry.VersionNumber;
            Author = baselineResultSetEntry.Author;
            CreationDate = baselineResultSetEntry.CreationDate;
            ModificationDate = baselineResultSetEntry.ModificationDate;
        }

        /// <summary>
        /// Built from a requested content entry, whose source is already a BaselineEntrySource and
        /// is taken as is.
        /// </summary>
        public InvalidBaselineEntry(BaselineContentEntry baselineContentEntry)
            : base(baselineContentEntry.LogicalId, baselineContentEntry.Source, ISHType.ISHNotFound, BaselineProcessedEntryType.Invalid)
        {
            VersionNumber = baselineContentEntry.VersionNumber;
            Author = baselineContentEntry.Author;
            CreationDate = baselineContentEntry.CreationDate;
            ModificationDate = baselineContentEntry.ModificationDate;
        }

        #endregion Constructors   
}

    #endregion Class
}
