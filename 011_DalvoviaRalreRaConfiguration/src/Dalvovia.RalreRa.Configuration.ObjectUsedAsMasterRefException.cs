using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Object used as master ref exception defined as ExceptionConstants.ResourceIds.ObjectUsedAsMasterRef
    /// </summary>
    internal class ObjectUsedAsMasterRefException : ConfigurationException
    {
        /// <summary>
        /// Object used as master ref exception with regared to objectParameter, titleParameter and versionParameter.
        /// </summary>
        /// <param name="objectParameter">Deleted object</param>
        /// <param name="titleParameter">The title of the publication</param>
        /// <param name="versionParameter">The version of the publication</param>
        public ObjectUsedAsMasterRefException(string objectParameter, string titleParameter, string versionParameter) : base(ExceptionConstants.ResourceIds.ObjectUsedAsMasterRef)
        {
            // The title and version are shown as "{title} v.{version}", so a version of "3"
            // displays as "v.3".
            base.BaseDescription = "The object \"{object}\" cannot be deleted, because it is added as map on the publication \"{title} v.{version}\".";
            // Three keys fill the three placeholders; keep the names in step with the template.
            base.SetParameter("object", objectParameter);
            base.SetParameter("title", titleParameter);
            base.SetParameter("version", versionParameter);
        }

        /// <summary>
        /// Object used as master ref exception with regared to objectParameter, titleParameter and versionParameter, with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        /// <param name="objectParameter">Deleted object</param>
        /// <param name="titleParameter">The title of the publication</param>
        /// <param name="versionParameter">The version of the publication</param>
        public ObjectUsedAsMasterRefException(System.Exception innerException, string objectParameter, string titleParameter, string versionParameter) : base(ExceptionConstants.ResourceIds.ObjectUsedAsMasterRef, innerException)
        {
            // Same template and keys as the constructor above.
            base.BaseDescription = "The object \"{object}\" cannot be deleted, because it is added as map on the publication \"{title} v.{version}\".";
            base.SetParameter("object", objectParameter);
            base.SetParameter("title", titleParameter);
            base.SetParameter("version", versionParameter);
        }

    }
}
