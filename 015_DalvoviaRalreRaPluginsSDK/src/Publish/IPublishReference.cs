using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Generic placeholder to capture all possible desired reference properties,
    /// can not pre-pupulate for memory performance.
    /// </summary>
    public interface IPublishReference
    {
        /// <summary>
        /// Settable, so the status can change from Unchecked to Found or NotFound once the target
        /// has been checked.
        /// </summary>
        PublishReferenceTargetStatus TargetStatus { get; set; }

        /// <summary>
        /// Tells primary references apart from those kept only for comparison.
        /// </summary>
        PublishItemMode PublishItemMode { get; }

        /// <summary>
        /// Reference properties are always unique based on the propertyname, ignore case.
        /// </summary>
        string Get(string propertyName);

        /// <summary>
        /// Creation new property or overwrite existing property, ignore casing
        /// </summary>
        void Set(string propertyName, string value);

        /// <summary>
        /// Gives back the property value, if it exists, false when it doesn't.
        /// </summary>
        bool TryGet(string propertyName, out string value);

        /// <summary>
        /// ignore casing
        /// </summary>
        bool Contains(string propertyName);

        /// <summary>
        /// Removes the value on the propertyname, ignore casing
        /// </summary>
        void Remove(string propertyName);

        /// <summary>
        /// not case-sensitive
        /// </summary>
        List<string> GetPropertyNames();
    }
}
