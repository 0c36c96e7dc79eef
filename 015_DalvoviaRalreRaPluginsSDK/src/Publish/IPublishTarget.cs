using System.Collections.Generic;

namespace Dalvovia.RalreRa.Plugins.SDK.Publish
{
    /// <summary>
    /// Generic placeholder to capture all possible desired output options for an over-vision during processing,
    /// can not consider it all pre-pupulated for speed and flexibility purposes.
    /// </summary>
    public interface IPublishTarget
    {
        /// <summary>
        /// Property names are compared ignoring case, so "Href" and "href" read the same value.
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
