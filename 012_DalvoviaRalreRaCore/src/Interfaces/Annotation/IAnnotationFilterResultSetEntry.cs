/*
 * One annotation result: the annotation card, its reply card and the level, in addition to the
 * IshType that every entry has.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Interfaces.Services.Selector;

namespace Dalvovia.RalreRa.Core.Interfaces.Annotation
{
    public interface IAnnotationFilterResultSetEntry : IFilterResultSetEntry
    {
        long AnnotationCardId { get; }
        long AnnotationReplyCardId { get; }
        ISHLevel IshLevel { get; }
    }
}
