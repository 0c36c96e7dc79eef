/*
 * Builds an error under the CannotLocatePublishResultFile resource id whose description has two
 * placeholders, filePattern and folder. Each caller value is stored with SetParameter under the
 * key that matches its placeholder. Both constructors set the same text and keys, and the second
 * also passes innerException to the base.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class CannotLocatePublishResultFileException : DalvoviaException {
        public CannotLocatePublishResultFileException(string filePatternParameter, string folderParameter)
          : base(ExceptionConstants.ResourceIds.CannotLocatePublishResultFile) {
            this.BaseDescription = "File matching the pattern \"{filePattern}\" was not found in the folder \"{folder}\"";
            this.SetParameter(@"filePattern", filePatternParameter);
            this.SetParameter(@"folder", folderParameter);
        }

        /// <summary>
        /// Use this form to wrap an underlying failure: pass it first, then the same pattern and
        /// folder arguments.
        /// </summary>
        public CannotLocatePublishResultFileException(System.Exception innerException, string filePatternParameter, string folderParameter)
          : base(ExceptionConstants.ResourceIds.CannotLocatePublishResultFile, innerException) {
            this.BaseDescription = "File matching the pattern \"{filePattern}\" was not found in the folder \"{folder}\"";
            this.SetParameter(@"filePattern", filePatternParameter);
            this.SetParameter(@"folder", folderParameter);
        }
    }
}
