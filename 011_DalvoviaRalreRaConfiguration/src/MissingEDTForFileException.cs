/*
 * Reports that no electronic document type was found for a file, storing that file's name under
 * filename. It shares the filename key with the invalid-file-name exception, and its two
 * constructors differ only by the inner exception.
 */
using Dalvovia.Utilities.Common.Exceptions;
namespace Dalvovia.RalreRa.Configuration
{
    internal class MissingEDTForFileException : ConfigurationException
    {
        public MissingEDTForFileException(string filenameParameter) :
            base(ExceptionConstants.ResourceIds.MissingEDTForFile)
        {
            base.BaseDescription = @"No electronic document type found for file ""{filename}""";
            base.SetParameter("filename", filenameParameter);
        }
        public MissingEDTForFileException(System.Exception innerException, string filenameParameter) :
            base(ExceptionConstants.ResourceIds.MissingEDTForFile, innerException)
        {
            base.BaseDescription = @"No electronic document type found for file ""{filename}""";
            base.SetParameter("filename", filenameParameter);
        }
    }
}
