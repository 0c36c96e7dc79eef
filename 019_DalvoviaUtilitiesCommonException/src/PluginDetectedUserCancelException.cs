/*
 * A parameterless error, under the PluginDetectedUserCancel resource id, recording that a publish
 * post process plugin saw the job cancelled by the user. The second constructor keeps the fixed
 * text and adds an inner exception.
 */
namespace Dalvovia.Utilities.Common.Exceptions {
    public class PluginDetectedUserCancelException : DalvoviaException {
        public PluginDetectedUserCancelException()
          : base(ExceptionConstants.ResourceIds.PluginDetectedUserCancel) {
            this.BaseDescription = "One of the publish post process plugins detected that the publish job was cancelled by the user";
        }

        public PluginDetectedUserCancelException(System.Exception innerException)
          : base(ExceptionConstants.ResourceIds.PluginDetectedUserCancel, innerException) {
            this.BaseDescription = "One of the publish post process plugins detected that the publish job was cancelled by the user";
        }
    }
}
