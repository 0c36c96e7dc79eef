/*
 * Reports that an object is checked out by another user, recording the object and the user name as
 * parameters.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class LngIsCheckedOutException : DalvoviaException
    {
        public LngIsCheckedOutException(string objectParameter, string usernameParameter)
            : base(ExceptionConstants.ResourceIds.LngIsCheckedOut)
        {
            // The user name sits in single quotes and the object in double quotes, e.g. object
            // Doc1 and user user1 give: The object "Doc1" is checked out by 'user1'.
            BaseDescription = "The object \"{object}\" is checked out by '{username}'.";
            SetParameter("object", objectParameter);
            SetParameter("username", usernameParameter);
        }
        public LngIsCheckedOutException(System.Exception innerException, string objectParameter, string usernameParameter)
            : base(ExceptionConstants.ResourceIds.LngIsCheckedOut, innerException)
        {
            BaseDescription = "The object \"{object}\" is checked out by '{username}'.";
            SetParameter("object", objectParameter);
            SetParameter("username", usernameParameter);
        }
    }
}
