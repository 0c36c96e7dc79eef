/*
 * Defines the baseline actions that say, for one baseline card id and logical id, what a delete,
 * insert or update needs. The id pair goes to the BaselineAction base class. The subclasses only
 * add read-only values, set once in their constructors.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Baseline.Base;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using System.Timers;


namespace Dalvovia.RalreRa.Core.Baseline
{
    /// <summary>
    /// Baseline action that removes a logical id from a baseline
    /// </summary>
    public class BaselineDeleteAction : BaselineAction
    {
        /// <summary>
        /// A delete carries nothing beyond the baseline card id and logical id.
        /// </summary>
        public BaselineDeleteAction(long baselineCardId, string logicalId)    : base(baselineCardId, logicalId)
        {
 
        }
    }

    /// <summary>
    /// An insert carries a version number, an author, a source, and both a creation date and a
    /// modification date.
    /// </summary>
    public class BaselineInsertAction : BaselineAction
    {
        public string VersionNumber { get; }
        public CardValue Author { get; }
        public DateTime CreationDate { get; }
        public DateTime ModificationDate { get; }
        public LOVValue Source { get; }

        public BaselineInsertAction(long baselineCardId, string logicalId, string versionNumber, CardValue author, DateTime creationDate, DateTime modificationDate, LOVValue source)
            : base(baselineCardId, logicalId)
        {
            VersionNumber = versionNumber;
            Author = author;
            CreationDate = creationDate;
            ModificationDate = modificationDate;
            Source = source;
        }
    }

    /// <summary>
    /// An update carries the same values as an insert except the creation date.
    /// </summary>
    public class BaselineUpdateAction : BaselineAction
    {
        public string VersionNumber { get; }
        public CardValue Author { get; }
        public DateTime ModificationDate { get; }
        public LOVValue Source { get; }

        public BaselineUpdateAction(long baselineCardId, string logicalId, string versionNumber, CardValue author, DateTime modificationDate, LOVValue source)
            : base(baselineCardId, logicalId)
        {
            VersionNumber = versionNumber;
            Author = author;
            ModificationDate = modificationDate;
            Source = source;
        }
    }
}
