using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a user tries to move a folder while one of its subfolders has no write access.
    /// </summary>
    internal class MissingWriteAccessOnSourceFolderException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingWriteAccessOnSourceFolderException(string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingWriteAccessOnSourceFolder) {
            // Same shape as the read-access variant; only the access kind and resource id differ.
            this.BaseDescription = "You are missing write access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            base.SetParameter("foldercardid", foldercardidParameter);
            base.SetParameter("subfoldercardid", subfoldercardidParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingWriteAccessOnSourceFolderException(System.Exception innerException, string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingWriteAccessOnSourceFolder, innerException) {
            // Keep in step with the first constructor.
            this.BaseDescription = "You are missing write access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            base.SetParameter("foldercardid", foldercardidParameter);
            base.SetParameter("subfoldercardid", subfoldercardidParameter);
        }
    }
}
