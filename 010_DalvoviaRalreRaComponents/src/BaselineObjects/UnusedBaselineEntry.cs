/*
 * Entry of kind Unused with ISH type ISHNone. It holds the version number, author and dates given
 * to its single constructor.
 */
using System;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class UnusedBaselineEntry : BaselineProcessedEntry
    {
        #region Private Attributes

        /// <summary>
        /// These fields are assigned only in the constructor and exposed only through getters, so
        /// an entry does not change after creation.
        /// </summary>
        private string _versionNumber;

        private CardValue _author;

        private DateTime _creationDate;

        private DateTime _modificationDate;

        #endregion Private Attributes

        #region Public Properties

        public string VersionNumber { get { return _versionNumber; } }

        public CardValue Author { get { return _author; } }

        public DateTime CreationDate { get { return _creationDate; } }

        public DateTime ModificationDate { get { return _modificationDate; } }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// All dates are taken as given. Unlike the valid and invalid entries, there is no
        /// constructor that stamps the current time.
        /// </summary>
        public UnusedBaselineEntry(String logicalId, string versionNumber, CardValue author, DateTime creationDate, DateTime modificationDate, BaselineEntrySource source)
            : base(logicalId, source, ISHType.ISHNone, BaselineProcessedEntryType.Unused)
        {
            _versionNumber = versionNumber;
            _author = author;
            _creationDate = creationDate;
            _modificationDate = modificationDate;
        }   

        #endregion Constructors
    }

    #endregion Class
}
