using System.Collections.Generic;
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Baseline
{
    /// <summary>
    /// One object of a baseline report; its report items are read from and written to the
    /// object/reportitems node. The list is created at construction and is never null.
    /// </summary>
    public class BaselineReportObject : ISerializableModel
    {
        [MappingXPath("/object/reportitems", "", true)]
        public IList<ReportItem> ReportItems => _reportItems;

        private List<ReportItem> _reportItems = new List<ReportItem>();
    }
}
