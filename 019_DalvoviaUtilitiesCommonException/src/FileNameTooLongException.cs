/*
 * Signals that a file name would exceed a length limit, under the FileNameTooLong resource id. The
 * name and the limit are stored under fileName and maxLength. The limit arrives as a string, so
 * callers format the number themselves, for example "64". The second constructor also forwards
 * innerException.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class FileNameTooLongException : DalvoviaException {
        public FileNameTooLongException(string fileNameParameter, string maxLengthParameter)
          : base(ExceptionConstants.ResourceIds.FileNameTooLong) {
            this.BaseDescription = "The file name \"{fileName}\" would become too long (maxlength: {maxLength})";
            this.SetParameter(@"fileName", fileNameParameter);
            this.SetParameter(@"maxLength", maxLengthParameter);
        }

        public FileNameTooLongException(System.Exception innerException, string fileNameParameter, string maxLengthParameter)
          : base(ExceptionConstants.ResourceIds.FileNameTooLong, innerException) {
            this.BaseDescription = "The file name \"{fileName}\" would become too long (maxlength: {maxLength})";
            this.SetParameter(@"fileName", fileNameParameter);
            this.SetParameter(@"maxLength", maxLengthParameter);
        }
    }
}
