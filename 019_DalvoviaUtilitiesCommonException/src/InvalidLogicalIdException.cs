/*
 * Defines a parameterless exception that pairs the InvalidLogicalId resource id with a fixed
 * English description that has no placeholders.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The logical identifier is invalid.
    /// </summary>
    public class InvalidLogicalIdException : DalvoviaException
    {
        public InvalidLogicalIdException()
            : base(ExceptionConstants.ResourceIds.InvalidLogicalId)
        {
            BaseDescription = "The logical identifier is invalid.";
        }
    }
}
