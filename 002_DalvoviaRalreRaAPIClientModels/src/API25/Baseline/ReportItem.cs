/*
 * Describes one report entry for deserialization: the class is mapped to each reportitem element
 * inside a baseline report object, and each property reads one child element, with lngref parsed
 * into a long.
 */
using Dalvovia.RalreRa.API.ClientModels.Serialization;

namespace Dalvovia.RalreRa.API.ClientModels.API25.Baseline
{
    [MappingXPath("/object/reportitems/reportitem", "", SchemaType = typeof(BaselineReportObject))]
    public class ReportItem : ISerializableModel
    {
        [MappingXPath("/reportitem", "lngref")]
        public long LanguageRef { get; set; }

        [MappingXPath("/reportitem", "reportlanguage")]
        public string ReportLanguage { get; set; }

        [MappingXPath("/reportitem", "language")]
        public string Language { get; set; }

        [MappingXPath("/reportitem", "reportstatus")]
        public string ReportStatus { get; set; }

        [MappingXPath("/reportitem", "reportresult")]
        public string ReportResult { get; set; }

        [MappingXPath("/reportitem", "reportresolution")]
        public string ReportResolution { get; set; }
    }
}
