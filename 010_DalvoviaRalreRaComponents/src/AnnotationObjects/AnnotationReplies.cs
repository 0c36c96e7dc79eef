/*
 * A LevelCardsDictionary typed for AnnotationReply items, with no members of its own.
 */
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.RalreRa.Components.Base;

namespace Dalvovia.RalreRa.Components.AnnotationObjects
{
    public class AnnotationReplies : LevelCardsDictionary<AnnotationReply>
    {
    }
}
