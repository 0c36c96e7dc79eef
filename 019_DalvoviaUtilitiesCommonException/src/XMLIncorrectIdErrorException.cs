/*
 * Reports an incorrect identifier found in an XML file, under the XMLIncorrectIdError resource id
 * with a fixed description and no parameters; the second constructor also chains the causing
 * exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    public class XMLIncorrectIdErrorException : DalvoviaException
    {
        public XMLIncorrectIdErrorException()
            : base(ExceptionConstants.ResourceIds.XMLIncorrectIdError)
        {
            BaseDescription = "Incorrect identifier found in the XML file. Please verify the identifier and try again.";
        }

        public XMLIncorrectIdErrorException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.XMLIncorrectIdError, innerException)
        {
            BaseDescription = "Incorrect identifier found in the XML file. Please verify the identifier and try again.";
        }
    }
}
