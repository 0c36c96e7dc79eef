using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration {
    /// <summary>
    /// Exception to be thrown when an attempt is done to move a base folder, while it is not allowed to move base folders.
    /// </summary>
    internal class CannotMoveBaseFolderException : ConfigurationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotMoveBaseFolderException(string objectParameter, string cardidParameter, string cardelementParameter) : base(ExceptionConstants.ResourceIds.CannotMoveBaseFolder) {
            // Tag c carries the card id and ce the card element, after the folder name.
            this.BaseDescription = "Folder \"{object}\" cannot be moved, because it is a basefolder. [c:{cardid} ce:{cardelement}]";
            base.SetParameter("object", objectParameter);
            base.SetParameter("cardid", cardidParameter);
            base.SetParameter("cardelement", cardelementParameter);
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        public CannotMoveBaseFolderException(System.Exception innerException, string objectParameter, string cardidParameter, string cardelementParameter) : base(ExceptionConstants.ResourceIds.CannotMoveBaseFolder, innerException) {
            // Keep in step with the first constructor's template and keys.
            this.BaseDescription = "Folder \"{object}\" cannot be moved, because it is a basefolder. [c:{cardid} ce:{cardelement}]";
            base.SetParameter("object", objectParameter);
            base.SetParameter("cardid", cardidParameter);
            base.SetParameter("cardelement", cardelementParameter);
        }
    }
}
