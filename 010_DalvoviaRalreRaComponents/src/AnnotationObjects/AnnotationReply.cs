/*
 * Pairs an annotation with one of its replies and exposes the pair as a level card. The card id,
 * card type, element, object name and read-only check all come from the Reply, so as an ILevelCard
 * a pair has its reply's identity. The annotation is reached only through Annotation and
 * AnnotationCardId.
 */
using Dalvovia.RalreRa.Components.AnnotationObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.AnnotationObjects
{
    public class AnnotationReply : ILevelCard
    {
        /// <summary>
        /// This is an explicit interface member, so it is visible only through ILevelCard. Outside
        /// that interface, ReplyCardId gives the same value.
        /// </summary>
        long ILevelCard.CardId
        {
            get { return Reply.CardId; }
        }
        public Annotation Annotation { get; }

        public long AnnotationCardId
        {
            get { return Annotation.CardId; }
        }

        public Reply Reply { get; }

        public long ReplyCardId
        {
            get { return Reply.CardId; }
        }

        public CardType CardType
        {
            get { return Reply.CardType; }
        }

        public string Element
        {
            get { return Reply.Element; }
        }

        public string ObjectName
        {
            get { return Reply.ObjectName; }
        }

        /// <summary>
        /// There are no null checks, so a null argument only fails later, when a forwarding member
        /// reads it.
        /// </summary>
        public AnnotationReply(Annotation annotation, Reply reply)
        {
            Annotation = annotation;
            Reply = reply;
        }

        public bool ReadOnly() => Reply.ReadOnly();
    }
}
