namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Provides provider object information during WriteMetadata processing.
    /// </summary>
    public interface IMetadataContext : IMetadataProvider
    {
        /// <summary>
        /// Gets the name of the event that triggered the plugin, like ObjectCreated.
        /// </summary>
        string CurrentAction { get; }

        /// <summary>
        /// Gets the object's type.
        /// </summary>
        IshType IshType { get; }

        /// <summary>
        /// Gets the object's logical ID.
        /// </summary>
        string LogicalId { get; }

        /// <summary>
        /// Gets the object's logical reference (Id).
        /// </summary>
        long? IshLogicalRef { get; }

        /// <summary>
        /// Gets the object's version reference (Id).
        /// </summary>
        long? IshVersionRef { get; }

        /// <summary>
        /// Gets the object's language reference (Id).
        /// </summary>
        long? IshLngRef { get; }

        /// <summary>
        /// Lets a metadata plugin queue background tasks instead of doing the work inline.
        /// </summary>
        IEventQueue EventQueue { get; }

        /// <summary>
        /// Current user name. May differ from object's owner in e.g. deferred execution scenarios.
        /// </summary>
        string CurrentUserName { get; }

        /// <summary>
        /// Current user ID. May differ from object's owner in e.g. deferred execution scenarios.
        /// </summary>
        string CurrentUserId { get; }

        /// <summary>
        /// Logfile transaction number, or event number. Used in plugins to identify queries/commands
        /// that belong to the same (modification) context.
        /// </summary>
        long? HashId { get; }
    }
}
