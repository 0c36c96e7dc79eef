/*
 * Defines a parameterless exception that pairs the VersionIsMandatory resource id with a fixed
 * description that needs no parameters.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The version is mandatory.
    /// </summary>
    public class VersionIsMandatoryException : DalvoviaException
    {
        public VersionIsMandatoryException()
            : base(ExceptionConstants.ResourceIds.VersionIsMandatory)
        {
            BaseDescription = "The version is mandatory.";
        }
    }
}
