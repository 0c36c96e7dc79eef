/*
 * Base report item for one report language and an optional resolution. It is tagged with a report
 * item type that the constructor fixes.
 */
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public abstract class BaselineReportItem
    {
        #region Private Attributes

        private BaselineReportItemType _baselineReportItemType;

        #endregion Private Attributes

        #region Public Properties

        public BaselineReportItemType BaselineReportItemType
        { 
            get
            {
                return _baselineReportItemType;
            }
        }

        public LOVValue ReportLanguageLovValue { get; }

        /// <summary>
        /// The language value is read with no null check, so an item built with a null language
        /// throws here.
        /// </summary>
        public string ReportLanguage
        {
            get { return ReportLanguageLovValue.Value; }
        }

        public LOVValue ReportResolutionLovValue { get; }

        /// <summary>
        /// Unlike ReportLanguage, a missing resolution yields an empty string. The two-argument
        /// constructor leaves the resolution null, so such items report an empty resolution.
        /// </summary>
        public string ReportResolution
        {
            get
            {
                return ReportResolutionLovValue == null 
                    ? string.Empty 
                    : ReportResolutionLovValue.Value;
            }
        }

        #endregion Public Properties

        #region Constructors

        public BaselineReportItem(LOVValue reportLanguage, BaselineReportItemType baselineReportItemType)
        {
            ReportLanguageLovValue = reportLanguage;
            _baselineReportItemType = baselineReportItemType;
        }

        /// <summary>
        /// Passing a null reportResolution here gives the same result as the two-argument
        /// constructor.
        /// </summary>
        public BaselineReportItem(LOVValue reportLanguage, LOVValue reportResolution, BaselineReportItemType baselineReportItemType)
        {
            ReportLanguageLovValue = reportLanguage;
            ReportResolutionLovValue = reportResolution;
            _baselineReportItemType = baselineReportItemType;
        }

        #endregion Constructors
    }

    #endregion Class
}
