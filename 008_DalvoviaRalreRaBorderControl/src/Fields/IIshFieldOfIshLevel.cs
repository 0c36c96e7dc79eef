using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.Fields {
    /// <summary>
    /// Encapsulates a read only field including its metadata, value and inheritance hierarchy on the ISHLevel levels.
    /// </summary>
    public interface IIshField : IIshField<ISHLevel> {
    }
}
