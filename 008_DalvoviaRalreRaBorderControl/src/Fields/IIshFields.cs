using System.Collections.Generic;

namespace Dalvovia.RalreRa.BorderControl.Fields {
    /// <summary>
    /// Encapsulates a read only list of IIshField's including its metadata, value and inheritance hierarchy.
    /// </summary>
    /// <typeparam name="T">IIshField</typeparam>
    /// <typeparam name="TLevel">ISHLevel</typeparam>
    public interface IIshFields<T, in TLevel> : IEnumerable<T> {
        /// <summary>
        /// The number of Ish fields
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Check if there is at least one field on the specified level.
        /// </summary>
        /// <param name="ishLevel">ISHLevel</param>
        /// <returns>True if at least a field is attached to the level</returns>
        bool HasLevel(TLevel ishLevel);

        /// <summary>
        /// Add IIshField to collection
        /// </summary>
        /// <param name="ishField">Metadata item</param>
        void Add(T ishField);
    }
}
