/*
 * Describes a failure while processing an XML file, with the file path and a reason. Both
 * constructors set the same template and keys. The overload with an inner exception forwards that
 * cause to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Processing the XML file "{filepath}" failed. {reason}
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class ProcessingXmlFailureException : DalvoviaException
    {
        public ProcessingXmlFailureException(string filepathParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ProcessingXmlFailure)
        {
            BaseDescription = @"Processing the XML file ""{filepath}"" failed. {reason}";
            // The file path is quoted in the template, while the reason follows the sentence
            // unquoted.
            SetParameter("filepath", filepathParameter);
            SetParameter("reason", reasonParameter);
        }
        public ProcessingXmlFailureException(Exception innerException, string filepathParameter, string reasonParameter) : base(ExceptionConstants.ResourceIds.ProcessingXmlFailure, innerException)
        {
            BaseDescription = @"Processing the XML file ""{filepath}"" failed. {reason}";
            SetParameter("filepath", filepathParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
