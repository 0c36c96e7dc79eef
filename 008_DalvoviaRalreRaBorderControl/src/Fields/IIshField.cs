namespace Dalvovia.RalreRa.BorderControl.Fields {
    /// <summary>
    /// Encapsulates a read only field including its metadata, value and inheritance hierarchy.
    /// </summary>
    /// <typeparam name="TLevel">ISHLevel</typeparam>
    public interface IIshField<out TLevel> {
        /// <summary>
        /// The level the value was returned on originally from ISHLevel enum
        /// </summary>
        TLevel IshLevel { get; }
        /// <summary>
        /// The field element name of this metadata field
        /// </summary>
        string Element { get; }
    }
}
