using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Object is invalid. Version was not found in object. Please delete the object and create a new one.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class VersionObjectNotFoundInObjectException : DalvoviaException
    {
        /// <summary>
        /// Fixed message with no parameters.
        /// </summary>
        public VersionObjectNotFoundInObjectException() : base(ExceptionConstants.ResourceIds.VersionObjectNotFoundInObject)
        {
            BaseDescription = @"Object is invalid. Version was not found in object. Please delete the object and create a new one.";
        }
        /// <summary>
        /// Same text, with the cause attached.
        /// </summary>
        public VersionObjectNotFoundInObjectException(Exception innerException) : base(ExceptionConstants.ResourceIds.VersionObjectNotFoundInObject, innerException)
        {
            BaseDescription = @"Object is invalid. Version was not found in object. Please delete the object and create a new one.";
        }
    }
}
