using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
    /// <summary>
    /// Inbox conf modified by other user exception defined as ExceptionConstants.ResourceIds.InboxConfModifiedByOtherUser
    /// </summary>
    internal class InboxConfModifiedByOtherUserException : ConfigurationException
    {
        /// <summary>
        /// Inbox conf modified by other user exception.
        /// </summary>
        public InboxConfModifiedByOtherUserException() : base(ExceptionConstants.ResourceIds.InboxConfModifiedByOtherUser)
        {
            // Fixed text; the other user is not named.
            base.BaseDescription = "The Inbox configuration has been modified by another user in the meanwhile.";
        }

        /// <summary>
        /// Inbox conf modified by other user exception with added InnerException.
        /// </summary>
        /// <param name="innerException">Triggered inner exception</param>
        public InboxConfModifiedByOtherUserException(System.Exception innerException) : base(ExceptionConstants.ResourceIds.InboxConfModifiedByOtherUser, innerException)
        {
            // Same text as the parameterless constructor.
            base.BaseDescription = "The Inbox configuration has been modified by another user in the meanwhile.";
        }

    }
}
