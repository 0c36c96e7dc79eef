using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Freeze failure master ref missing exception defined as ExceptionConstants.ResourceIds.FreezeFailureMasterRefMissing
    /// </summary>
    internal class FreezeFailureMasterRefMissingException : ConfigurationException
    {
        /// <summary>
        /// Freeze failure master ref missing exception with regared to titleParameter, versionParameter, cardidParameter and cardelementParameter.
        /// </summary>
        /// <param name="titleParameter">The title of the publication</param>
        /// <param name="versionParameter">The version of the publication</param>
        /// <param name="cardidParameter">The cardid of the publication</param>
        /// <param name="cardelementParameter">The cardelement of the publication</param>
        public FreezeFailureMasterRefMissingException(string titleParameter, string versionParameter, string cardidParameter, string cardelementParameter) : base(ExceptionConstants.ResourceIds.FreezeFailureMasterRefMissing)
        {
            // Four placeholders are filled below; "v.{version}" and "[c:{cardid}
            // ce:{cardelement}]" give a result such as "Manual v.2" followed by "[c:15 ce:40]" for
            // those inputs.
            base.BaseDescription = "Unable to freeze Baseline. No map is added to publication \"{title} v.{version}\". [c:{cardid} ce:{cardelement}]";
            // Each key must match one of the four placeholders; a missing call leaves its brace
            // text unfilled.
            base.SetParameter("title", titleParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("cardid", cardidParameter);
            base.SetParameter("cardelement", cardelementParameter);
        }

        /// <summary>
        /// Freeze failure master ref missing exception with regared to titleParameter, versionParameter, cardidParameter and cardelementParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="titleParameter">The title of the publication</param>
        /// <param name="versionParameter">The version of the publication</param>
        /// <param name="cardidParameter">The cardid of the publication</param>
        /// <param name="cardelementParameter">The cardelement of the publication</param>
        public FreezeFailureMasterRefMissingException(System.Exception innerException, string titleParameter, string versionParameter, string cardidParameter, string cardelementParameter) : base(ExceptionConstants.ResourceIds.FreezeFailureMasterRefMissing, innerException)
        {
            // Same template and the same four keys as the first constructor.
            base.BaseDescription = "Unable to freeze Baseline. No map is added to publication \"{title} v.{version}\". [c:{cardid} ce:{cardelement}]";
            base.SetParameter("title", titleParameter);
            base.SetParameter("version", versionParameter);
            base.SetParameter("cardid", cardidParameter);
            base.SetParameter("cardelement", cardelementParameter);
        }

    }
}
