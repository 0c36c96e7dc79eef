/*
 * Read-side context of a plugin run: it identifies the object being processed by type, ids and
 * level, names the current action and user, and exposes an event queue. WritePluginEngine checks
 * CurrentAction before a run, passes GetProductDefinition to condition evaluation of the
 * configuration, and forwards SubmitAddedTasks to it.
 */
using Dalvovia.RalreRa.Plugins.SDK;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Plugins.Host
{
    public interface IPluginEngineReadMetadataContext : IMetadataProvider
    {
        IshType IshType { get; }

        string LogicalId { get; }

        long? IshLogicalRef { get; }

        long? IshVersionRef { get; }

        long? IshLngRef { get; }

        IshLevel IshLevel { get; }

        CurrentAction CurrentAction { get; }

        IEventQueue EventQueue { get; }

        string CurrentUserName { get; }

        string CurrentUserId { get; }

        long? HashId { get; }

        string GetLanguage(IshValueType valueType);

        ProductDefinition GetProductDefinition();

        void SubmitAddedTasks();
    }
}
