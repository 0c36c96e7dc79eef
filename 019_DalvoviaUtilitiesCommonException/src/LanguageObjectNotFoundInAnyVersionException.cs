using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Object is invalid. Language object was not found in any version. Please delete the object and create a new one.
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class LanguageObjectNotFoundInAnyVersionException : DalvoviaException
    {
        /// <summary>
        /// Fixed message with no parameters. The text itself tells the user to recreate the object.
        /// </summary>
        public LanguageObjectNotFoundInAnyVersionException() : base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInAnyVersion)
        {
            BaseDescription = @"Object is invalid. Language object was not found in any version. Please delete the object and create a new one.";
        }
        /// <summary>
        /// Same text, with the cause attached.
        /// </summary>
        public LanguageObjectNotFoundInAnyVersionException(Exception innerException) : base(ExceptionConstants.ResourceIds.LanguageObjectNotFoundInAnyVersion, innerException)
        {
            BaseDescription = @"Object is invalid. Language object was not found in any version. Please delete the object and create a new one.";
        }
    }
}
