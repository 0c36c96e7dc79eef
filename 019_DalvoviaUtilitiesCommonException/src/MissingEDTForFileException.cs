/*
 * Reports a file for which no electronic document type was found, passing the file name as the
 * "filename" parameter. Both constructors share the MissingEDTForFile resource id and description,
 * and the second adds an inner exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// MissingEDTForFileException Exception
    /// </summary>
    public class MissingEDTForFileException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// MissingEDTForFile Exception 
        /// </summary>
        public MissingEDTForFileException(string filenameParameter)
           : base(ExceptionConstants.ResourceIds.MissingEDTForFile)
        {
            // This text has no trailing period. Its {filename} placeholder and key match those in
            // InvalidFileNameFormatException, and the text is repeated in the constructor below.
            this.BaseDescription = "No electronic document type found for file \"{filename}\"";
                SetParameter("filename", filenameParameter);
        }

        /// <summary>
        /// MissingEDTForFile Exception
        /// </summary>
        public MissingEDTForFileException(Exception innerException, string filenameParameter)
            : base(ExceptionConstants.ResourceIds.MissingEDTForFile, innerException)
        {
            this.BaseDescription = "No electronic document type found for file \"{filename}\"";
                SetParameter("filename", filenameParameter);
        }
        #endregion
    }
}
