namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// The version cannot be deleted because it still contains branches.
    /// </summary>
    public class VersionContainsBranchException : DalvoviaException
    {
        public VersionContainsBranchException()
            : base(ExceptionConstants.ResourceIds.VersionContainsBranch)
        {
            BaseDescription = "The version cannot be deleted because it still contains branches.";
        }
    }
}
