namespace Dalvovia.Utilities.Common.Exceptions {
    /// <summary>
    /// Raised when an object has no definition for the given card type.
    /// </summary>
    public class MissingCardTypeDefinitionException : DalvoviaException {
        public MissingCardTypeDefinitionException(string objectParameter, string valueParameter)
          : base(ExceptionConstants.ResourceIds.MissingCardTypeDefinition) {
            // object names the holder and value names the missing card type.
            this.BaseDescription = "The \"{object}\" contains no card type definition for card type \"{value}\".";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"value", valueParameter);
        }

        public MissingCardTypeDefinitionException(System.Exception innerException, string objectParameter, string valueParameter)
          : base(ExceptionConstants.ResourceIds.MissingCardTypeDefinition, innerException) {
            this.BaseDescription = "The \"{object}\" contains no card type definition for card type \"{value}\".";
            this.SetParameter(@"object", objectParameter);
            this.SetParameter(@"value", valueParameter);
        }
    }
}
