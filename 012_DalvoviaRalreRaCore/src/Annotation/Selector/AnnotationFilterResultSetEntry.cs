/*
 * Turns one result row into an entry: the annotation card id is always read, a null REPLY_CARD_ID
 * makes the entry Annotation level with reply id 0, and a value makes it Reply level; for example
 * (1001, null) gives Annotation, and (1001, 57) gives Reply with reply id 57.
 */
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core.Interfaces.Annotation;

namespace Dalvovia.RalreRa.Core.Annotation.Selector
{
    public class AnnotationFilterResultSetEntry : FilterResultSetEntry, IAnnotationFilterResultSetEntry
    {
        public long AnnotationCardId { get; }
        public long AnnotationReplyCardId { get; }
        public ISHLevel IshLevel { get; }

        public AnnotationFilterResultSetEntry(DataRow resultSetEntry)
            : base(resultSetEntry)
        {
            this.IshType = ISHType.ISHAnnotation;
            this.AnnotationCardId = IshConverter.ToLong("ANNOTATION_CARD_ID", this.ResultSetEntry["ANNOTATION_CARD_ID"]);
            if (ResultSetEntry.IsNull("REPLY_CARD_ID"))
                IshLevel = ISHLevel.Annotation;
            else
            {
                AnnotationReplyCardId = IshConverter.ToLong("REPLY_CARD_ID", ResultSetEntry["REPLY_CARD_ID"]);
                IshLevel = ISHLevel.Reply;
            }
        }
    }
}
