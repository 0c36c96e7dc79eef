/*
 * Reports that an object is released, recording the object and a reason that is appended after the
 * sentence.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class LngIsReleasedException : DalvoviaException
    {
        public LngIsReleasedException(string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.LngIsReleased)
        {
            // An empty reason is replaced by nothing, leaving the resolved text ending in a
            // trailing space after "released.".
            BaseDescription = "The object \"{object}\" is released. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
        public LngIsReleasedException(System.Exception innerException, string objectParameter, string reasonParameter)
            : base(ExceptionConstants.ResourceIds.LngIsReleased, innerException)
        {
            BaseDescription = "The object \"{object}\" is released. {reason}";
            SetParameter("object", objectParameter);
            SetParameter("reason", reasonParameter);
        }
    }
}
