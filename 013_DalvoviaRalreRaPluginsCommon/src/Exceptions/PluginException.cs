/*
 * Defines the abstract base exception for plugins, which carries an error code, a resource id and
 * library, and a description that also serves as a format string. Message formats Description with
 * the stored arguments when there are any, and otherwise returns it unchanged. Derived types can
 * change ErrorCode and Description through their protected setters.
 */
using System;

namespace Dalvovia.RalreRa.Plugins.Common.Exceptions
{
    public abstract class PluginException : Exception
    {
        private readonly object[] _formatArgs;

        public int ErrorCode { get; protected set; }

        public string ResourceLib { get; }

        public string ResourceId { get; }

        public string Description { get; protected set; }

        /// <summary>
        /// Message reads Description each time it is called, so a later change to Description shows
        /// up here. Example: Description "Item {0} missing" with arguments ["A"] gives "Item A
        /// missing".
        /// </summary>
        public override string Message => (_formatArgs == null) || (_formatArgs.Length == 0) ? Description : string.Format(Description, _formatArgs);

        protected PluginException(int errorCode, string resourceId, string resourceLib, string description, params object[] formatArgs)
            : this(errorCode, resourceId, resourceLib, description, null, formatArgs)
        {
        }

        protected PluginException(int errorCode, string resourceId, string resourceLib, string description, Exception innerException, params object[] formatArgs)
            : base(description, innerException)
        {
            ErrorCode = errorCode;
            ResourceLib = resourceLib;
            ResourceId = resourceId;
            Description = description;
            _formatArgs = formatArgs;
        }
    }
}
