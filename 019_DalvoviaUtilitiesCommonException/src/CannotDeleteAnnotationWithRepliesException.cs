/*
 * Describes a refused annotation deletion, with the annotation id and its reply count as text.
 * Both constructors store one template and two named values. The overload with a cause forwards it
 * to the base.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary xml:lang="en">
    /// The annotation cannot be deleted, because the annotation "{annotationid}" has "{relpyCount}" replies."
    /// </summary>
    /// <assemblyName>Dalvovia.Utilities.Common.Exceptions</assemblyName>
    public class CannotDeleteAnnotationWithRepliesException : DalvoviaException
    {
        public CannotDeleteAnnotationWithRepliesException(string annotationidParameter, string relpyCountParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteAnnotationWithReplies)
        {
            BaseDescription = @"The annotation cannot be deleted, because the annotation ""{annotationid}"" has ""{relpyCount}"" replies.""";
            SetParameter("annotationid", annotationidParameter);
            // The key relpyCount matches the template token character for character. The count is
            // passed as a string, so a count of 2 arrives as "2".
            SetParameter("relpyCount", relpyCountParameter);
        }
        public CannotDeleteAnnotationWithRepliesException(Exception innerException, string annotationidParameter, string relpyCountParameter) : base(ExceptionConstants.ResourceIds.CannotDeleteAnnotationWithReplies, innerException)
        {
            BaseDescription = @"The annotation cannot be deleted, because the annotation ""{annotationid}"" has ""{relpyCount}"" replies.""";
            SetParameter("annotationid", annotationidParameter);
            SetParameter("relpyCount", relpyCountParameter);
        }
    }
}
