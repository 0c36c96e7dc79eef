/*
 * Reports missing write access to a selected object, naming it through the "object" parameter;
 * both constructors build the same description, the second also keeping the causing exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class ObjectNotPartOfUserGroupException : DalvoviaException
    {
        public ObjectNotPartOfUserGroupException(string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectNotPartOfUserGroup)
        {
            BaseDescription = "You do not have write access to the selected object \"{object}\".";
            SetParameter("object", objectParameter);
        }
        public ObjectNotPartOfUserGroupException(System.Exception innerException, string objectParameter)
            : base(ExceptionConstants.ResourceIds.ObjectNotPartOfUserGroup, innerException)
        {
            BaseDescription = "You do not have write access to the selected object \"{object}\".";
            SetParameter("object", objectParameter);
        }
    }
}
