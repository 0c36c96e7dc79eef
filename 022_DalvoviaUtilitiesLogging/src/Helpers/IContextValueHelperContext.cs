using System.Diagnostics.CodeAnalysis;

namespace Dalvovia.Utilities.Logging.Helpers
{
    /// <summary>
    /// An interface for accessing and modifying values stored in the logger/thread context.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Document in general")]
    public interface IContextValueHelperContext
    {
        /// <summary>
        /// Gets a value form the execution context using the <paramref name="key"/> key.
        /// </summary>
        /// <param name="key">The key from which the value must be retrieved.</param>
        /// <returns>Value matching the <paramref name="key"/>.</returns>
        object GetValue(string key);

        /// <summary>
        /// Adds or updates a value in the execution context using the <paramref name="key"/> key.
        /// </summary>
        /// <param name="key">The key used to add or update the value.</param>
        /// <param name="value">The value to add or update in the execution context.</param>
        void SetValue(string key, object value);

        /// <summary>
        /// Removes an item from the execution context using the <paramref name="key"/> key.
        /// </summary>
        /// <param name="key">The key from which the item needs to be removed.</param>
        void DeleteValue(string key);

        /// <summary>
        /// Determines whether the execution context contains the specified <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key to locate in the execution context.</param>
        /// <returns>true if the execution context contains an item from the <paramref name="key"/> key; otherwise, false.</returns>
        bool Exists(string key);
    }
}
