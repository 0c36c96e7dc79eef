/*
 * Builds the error raised when a copy of a publication output cannot be created, carrying the
 * output's name as the "object" parameter. Both constructors pass the same resource id to
 * DalvoviaException and set the same text, differing only in whether an inner exception is
 * chained.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// CopyPublicationOutputFailedException Exception
    /// </summary>
    public class CopyPublicationOutputFailedException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// CopyPublicationOutputFailed Exception 
        /// </summary>
        public CopyPublicationOutputFailedException(string objectParameter)
           : base(ExceptionConstants.ResourceIds.CopyPublicationOutputFailed)
        {
            // The {object} placeholder and the "object" key below must stay spelled alike. This
            // text is repeated in the second constructor, so edit both copies or the message will
            // depend on which constructor was used.
            this.BaseDescription = "The publication output \"{object}\" copy cannot be created.";
                SetParameter("object", objectParameter);
        }

        /// <summary>
        /// CopyPublicationOutputFailed Exception
        /// </summary>
        public CopyPublicationOutputFailedException(Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.CopyPublicationOutputFailed, innerException)
        {
            this.BaseDescription = "The publication output \"{object}\" copy cannot be created.";
                SetParameter("object", objectParameter);
        }
        #endregion
    }
}
