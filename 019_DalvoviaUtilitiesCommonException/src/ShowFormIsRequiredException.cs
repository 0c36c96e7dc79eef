/*
 * Signals that a property window must be shown, and takes no parameters. Both constructors use the
 * ShowFormIsRequired resource id and a fixed description, and the second chains an inner
 * exception.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions
{
    /// <summary>
    /// ShowFormIsRequiredException Exception
    /// </summary>
    public class ShowFormIsRequiredException : DalvoviaException
    {
        #region Constructors
        /// <summary>
        /// ShowFormIsRequired Exception 
        /// </summary>
        public ShowFormIsRequiredException()
           : base(ExceptionConstants.ResourceIds.ShowFormIsRequired)
        {
            // No placeholder appears, so no SetParameter call follows. Adding a placeholder to
            // this text would need a matching key set in both constructors.
            this.BaseDescription = "Showing a property window is required.";
        }

        /// <summary>
        /// ShowFormIsRequired Exception
        /// </summary>
        public ShowFormIsRequiredException(Exception innerException)
            : base(ExceptionConstants.ResourceIds.ShowFormIsRequired, innerException)
        {
            this.BaseDescription = "Showing a property window is required.";
        }
        #endregion
    }
}
