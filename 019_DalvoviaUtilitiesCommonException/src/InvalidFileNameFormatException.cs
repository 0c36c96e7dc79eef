/*
 * Signals a file name whose format is rejected, passing the name as the "filename" parameter. Both
 * constructors use the InvalidFileNameFormat resource id and the same description, and the second
 * keeps the underlying exception as the inner one.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// FileNameFormatException Exception
    /// </summary>
    public class InvalidFileNameFormatException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// FileNameFormatException Exception 
        /// </summary>
        public InvalidFileNameFormatException(string filenameParameter)
           : base(ExceptionConstants.ResourceIds.InvalidFileNameFormat)
        {
            // Unlike most descriptions here, this one has no closing period. The {filename}
            // placeholder pairs with the "filename" key below, and the same text is repeated in
            // the other constructor.
            this.BaseDescription = "File name \"{filename}\" has an invalid format";
            SetParameter("filename", filenameParameter);
        }

        /// <summary>
        /// FileNameFormatException Exception
        /// </summary>
        public InvalidFileNameFormatException(Exception innerException, string filenameParameter)
           : base(ExceptionConstants.ResourceIds.InvalidFileNameFormat, innerException)
        {
            this.BaseDescription = "File name \"{filename}\" has an invalid format";
            SetParameter("filename", filenameParameter);
        }
        #endregion
    }
}
