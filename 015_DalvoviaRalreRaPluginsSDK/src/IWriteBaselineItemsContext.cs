namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary>
    /// Grouped per transaction, one trigger covers every baseline written in that transaction.
    /// </summary>
    public interface IWriteBaselineItemsContext : IWriteMetadataContext
    {
        /// <summary>
        /// When false, ToBeInserted, ToBeUpdated and ToBeDeleted are empty.
        /// </summary>
        bool HasBaselineItems { get; }

        /// <summary>
        /// Returns a IBaselineItems dataset with only objects that are about to be inserted.
        /// </summary>
        IBaselineItems ToBeInserted { get; }

        /// <summary>
        /// Returns a IBaselineItems dataset with only objects that are about to be updated.
        /// </summary>
        IBaselineItems ToBeUpdated { get; }

        /// <summary>
        /// Returns a IBaselineItems dataset with only objects that are about to be deleted.
        /// </summary>
        IBaselineItems ToBeDeleted { get; }
    }
}
