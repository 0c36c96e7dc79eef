using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when a user tries to move a folder while one of its subfolders has no read access.
    /// </summary>
    internal class MissingReadAccessOnSourceFolderException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingReadAccessOnSourceFolderException(string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingReadAccessOnSourceFolder) {
            // Both the folder and the offending subfolder card ids are reported, since the failing
            // check may be on a descendant rather than the moved folder.
            this.BaseDescription = "You are missing read access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            base.SetParameter("foldercardid", foldercardidParameter);
            base.SetParameter("subfoldercardid", subfoldercardidParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public MissingReadAccessOnSourceFolderException(System.Exception innerException, string foldercardidParameter, string subfoldercardidParameter) : base(ExceptionConstants.ResourceIds.MissingReadAccessOnSourceFolder, innerException) {
            // Same template and keys as the constructor above.
            this.BaseDescription = "You are missing read access to move the folder or one of its subfolders. [folderc:{foldercardid} subfolderc:{subfoldercardid}]";
            base.SetParameter("foldercardid", foldercardidParameter);
            base.SetParameter("subfoldercardid", subfoldercardidParameter);
        }
    }
}
