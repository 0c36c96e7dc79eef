using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.BorderControl.Fields {
    /// <summary>
    /// Encapsulates a read only list of fields on the ISHLevel levels.
    /// </summary>
    /// <typeparam name="T">IIshField</typeparam>
    public interface IIshFields<T> : IIshFields<T, ISHLevel> {
    }
}
