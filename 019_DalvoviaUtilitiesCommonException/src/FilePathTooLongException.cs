/*
 * Applies the pattern of the file name error to a whole path. It uses the FilePathTooLong resource
 * id, stores values under filePath and maxLength, and takes the limit as text such as "260". The
 * inner-exception constructor is otherwise identical.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class FilePathTooLongException : DalvoviaException {
        public FilePathTooLongException(string filePathParameter, string maxLengthParameter)
          : base(ExceptionConstants.ResourceIds.FilePathTooLong) {
            // The keys must be spelled exactly as the placeholders, including case: filePath and
            // maxLength.
            this.BaseDescription = "The file path \"{filePath}\" would become too long (maxlength: {maxLength})";
            this.SetParameter(@"filePath", filePathParameter);
            this.SetParameter(@"maxLength", maxLengthParameter);
        }

        public FilePathTooLongException(System.Exception innerException, string filePathParameter, string maxLengthParameter)
          : base(ExceptionConstants.ResourceIds.FilePathTooLong, innerException) {
            this.BaseDescription = "The file path \"{filePath}\" would become too long (maxlength: {maxLength})";
            this.SetParameter(@"filePath", filePathParameter);
            this.SetParameter(@"maxLength", maxLengthParameter);
        }
    }
}
