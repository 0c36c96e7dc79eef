/*
 * Names five object kinds: content objects, publications, translation jobs, annotations and
 * projects.
 */
namespace Dalvovia.RalreRa.Core
{
    public enum TargetStatus
    {
        ContentObject,
        Publication,
        TranslationJob,
        Annotation,
        Project
    }
}
