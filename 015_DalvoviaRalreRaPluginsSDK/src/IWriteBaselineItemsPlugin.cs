namespace Dalvovia.RalreRa.Plugins.SDK
{
    /// <summary> 
    /// Interface for WriteBaselineItemsPlugin 
    /// The WriteBaselineItemsPlugin is used to get the metadata of the baselines that are about to be inserted/updated/deleted. This plug-in is triggered only when there is one or more baselines in the baseline items, which means that it is not always triggered when baselines are created/checked in/deleted. Multiple baselines within the same transaction will be grouped to one plugin trigger.  
    /// </summary>
    public interface IWriteBaselineItemsPlugin : IPlugin
    {
        /// <summary>
        /// Runs only when baseline items exist, not on every baseline create, check-in or delete.
        /// </summary>
        void Run(IWriteBaselineItemsContext context);
    }
}
