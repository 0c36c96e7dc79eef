using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;

namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    /// <summary>
    /// The publish report of a publication output: a document card under the output, referenced by
    /// its FISHPUBREPORT field.
    /// </summary>
    public class PublicationReport : Base.Revision
    {
        /// <summary>
        /// The report the output already refers to.
        /// </summary>
        public PublicationReport(PublicationOutput publicationOutput, CardValue report)
            : base(publicationOutput, report)
        { }

        /// <summary>
        /// A new report of the given EDT; it is created on the next flush.
        /// </summary>
        internal PublicationReport(PublicationOutput publicationOutput, EDT edt)
            : base(publicationOutput, edt)
        { }
    }
}
