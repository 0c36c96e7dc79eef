/*
 * Reports a failed thumbnail creation, with the object's mime type as the single named value. Both
 * constructors set the same template. The second also forwards a causing exception to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// Thumbnail creation failed for object with mime type "{mimeType}"
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class ThumbnailCreationFailedException : DalvoviaException
    {
        public ThumbnailCreationFailedException(string mimeTypeParameter) : base(ExceptionConstants.ResourceIds.ThumbnailCreationFailed)
        {
            BaseDescription = @"Thumbnail creation failed for object with mime type ""{mimeType}""";
            // The key mimeType is camel-cased to match the quoted {mimeType} token.
            SetParameter("mimeType", mimeTypeParameter);
        }
        public ThumbnailCreationFailedException(Exception innerException, string mimeTypeParameter) : base(ExceptionConstants.ResourceIds.ThumbnailCreationFailed, innerException)
        {
            BaseDescription = @"Thumbnail creation failed for object with mime type ""{mimeType}""";
            SetParameter("mimeType", mimeTypeParameter);
        }
    }
}
