/*
 * Job states numbered implicitly from Definition = 0, so each member's number depends on its
 * position; for example, Resolved is 7. Inserting or reordering members shifts every later value,
 * which changes the meaning of any stored or exchanged numbers.
 */
namespace Dalvovia.RalreRa.API.ClientModels.API25.TranslationJobObjects
{
    public enum TranslationJobStatus
    {
        Definition,

        ReadyForTranslation,

        Expanding,

        ExpandingFailed,

        Calculating,

        Resolving,

        ResolvingFailed,

        Resolved,

        Sending,

        SendingFailed,

        InTranslation,

        RetrievingTranslation,

        RetrievingTranslationFailed,

        Completed,

        CompletedWithWarnings,

        CancellationRequested,

        Cancelling,

        CancellationFailed,

        Cancelled,

        Deleting,

        DeletingFailed,

        ExportCompleted,

        ExportCompletedWithWarnings,

        ItemsRollbackPending,

        ItemsRollback,

        ItemsRollbackFailed,

        JobRollbackPending,

        JobRollback,

        JobRollbackFailed
    }
}
