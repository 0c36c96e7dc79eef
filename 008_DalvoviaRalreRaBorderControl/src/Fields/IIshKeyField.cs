namespace Dalvovia.RalreRa.BorderControl.Fields {
    /// <summary>
    /// Encapsulates a read only field including its metadata, value and inheritance hierarchy compatible with the InformationModel database scheme.
    /// </summary>
    public interface IIshKeyField : IIshField {
        /// <summary>
        /// The field value which is used in the referential database construction
        /// </summary>
        string Key { get; }
    }
}
