/*
 * Report item marking that nothing was found for a report language, and optionally a resolution.
 * It carries only those values and the MissingItem type.
 */
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.BaselineObjects
{
    #region Class

    public class BaselineReportMissingItem : BaselineReportItem
    {
        #region Constructors

        public BaselineReportMissingItem(LOVValue reportLanguage) : base(reportLanguage ,BaselineReportItemType.MissingItem)
        { }

        public BaselineReportMissingItem(LOVValue reportLanguage, LOVValue reportResolution) : base(reportLanguage, reportResolution, BaselineReportItemType.MissingItem)
        { }

        #endregion Constructors
    }

    #endregion Class
}
