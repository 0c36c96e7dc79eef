/*
 * A LevelCardsDictionary typed for Reply items, with no members of its own.
 */
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.RalreRa.Components.Base;

namespace Dalvovia.RalreRa.Components.AnnotationObjects
{
    public class Replies : LevelCardsDictionary<Reply>
    {
    }
}
