/*
 * Base type for every processed baseline entry. It carries a logical id, source, ISH type and
 * entry kind, all fixed at construction and exposed read-only, plus a collection of report items.
 */
using System;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public abstract class BaselineProcessedEntry
    {
        #region Private Members
        
        private BaselineReportItems _reportItems;
        private String              _logicalId;
        private ISHType             _ishType;
        private BaselineEntrySource _source;
        private BaselineProcessedEntryType _baselineEntryType;   

        #endregion Private Members

        #region Public Properties

        public BaselineReportItems ReportItems
        {
            get { return _reportItems; }
        }

        public String LogicalId
        {
            get { return _logicalId; }
        }

        public ISHType IshType
        {
            get { return _ishType; }
        }

        public BaselineEntrySource Source
        {
            get { return _source; }
        }

        public BaselineProcessedEntryType BaselineEntryType
        {
            get { return _baselineEntryType; }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Subclasses fix ishType and baselineEntryType in their own constructors; for example, an
        /// unresolved entry always passes ISHNone and Unresolved.
        /// </summary>
        public BaselineProcessedEntry(String logicalId, BaselineEntrySource source, ISHType ishType, BaselineProcessedEntryType baselineEntryType)
        {
            _logicalId = logicalId;
            // Each entry gets its own empty report collection. The getter returns that same
            // instance, so report items are added to it in place.
            _reportItems = new BaselineReportItems();
            _source = source;
            _ishType = ishType;
            _baselineEntryType = baselineEntryType;
        }

        #endregion Constructors
    }

    #endregion Class
}
