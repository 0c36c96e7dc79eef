using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Cannot show properties for this object. Please make sure that it has a version. The {object} does not have version {value}.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class VersionObjectNotFoundException : DalvoviaException
    {
        /// <summary>
        /// The value is the version label shown after "does not have version".
        /// </summary>
        public VersionObjectNotFoundException(string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.VersionObjectNotFound)
        {
            // Neither placeholder is quoted in this template.
            BaseDescription = @"Cannot show properties for this object. Please make sure that it has a version. The {object} does not have version {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
        public VersionObjectNotFoundException(Exception innerException, string objectParameter, string valueParameter) : base(ExceptionConstants.ResourceIds.VersionObjectNotFound, innerException)
        {
            BaseDescription = @"Cannot show properties for this object. Please make sure that it has a version. The {object} does not have version {value}.";
            SetParameter("object", objectParameter);
            SetParameter("value", valueParameter);
        }
    }
}
