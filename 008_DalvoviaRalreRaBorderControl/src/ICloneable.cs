namespace Dalvovia.RalreRa.BorderControl
{
    /// <summary>
    /// Simple interface that defines a clone method on an object.
    /// </summary>
    public interface ICloneable<T>
    {
        /// <summary>
        /// Creates a clone of this object
        /// </summary>
        /// <param name="source">The source object from which the level is copied other fields are copied as well</param>
        /// <param name="level">The level to filter/copy the ishfields.</param>
        T Clone(T source, Configuration.ISHLevel level);
    }
}
