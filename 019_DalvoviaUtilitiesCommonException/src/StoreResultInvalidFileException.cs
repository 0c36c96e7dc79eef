/*
 * Has the same shape as the invalid context error but uses the StoreResultInvalidFile resource id
 * and names an invalid file location. No parameters are set, and the second constructor adds an
 * inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class StoreResultInvalidFileException : DalvoviaException {
        public StoreResultInvalidFileException()
          : base(ExceptionConstants.ResourceIds.StoreResultInvalidFile) {
            this.BaseDescription = @"Unable to store the result: Invalid file location.";
        }

        public StoreResultInvalidFileException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.StoreResultInvalidFile, innerException) {
            this.BaseDescription = @"Unable to store the result: Invalid file location.";
        }
    }
}
