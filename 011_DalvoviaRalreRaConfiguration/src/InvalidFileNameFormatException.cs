/*
 * Reports a file name whose format is invalid, storing that name under the key filename. The
 * constructors differ only in whether an inner exception reaches the base.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class InvalidFileNameFormatException : ConfigurationException
    {
        public InvalidFileNameFormatException(string filenameParameter) :
            base(ExceptionConstants.ResourceIds.InvalidFileNameFormat)
        {
            // The {filename} placeholder here and the SetParameter key below must stay spelled
            // alike.
            base.BaseDescription = @"File name ""{filename}"" has an invalid format";
            base.SetParameter("filename", filenameParameter);
        }
        public InvalidFileNameFormatException(System.Exception innerException, string filenameParameter) :
            base(ExceptionConstants.ResourceIds.InvalidFileNameFormat, innerException)
        {
            base.BaseDescription = @"File name ""{filename}"" has an invalid format";
            base.SetParameter("filename", filenameParameter);
        }
    }
}
