/*
 * Gathers annotation cards, reply cards and annotation–reply pairs, each stored in an internal
 * collection keyed by card id and also passed once to the base set through base.Add. Cards arrive
 * in four ways: directly, through the LevelCard dispatcher, as pairs, or from a filter result set
 * that builds Annotation and Reply objects from bare ids. The public Annotations, Replies and
 * AnnotationReplies views start empty and are only filled by Validate. Validate rebuilds them from
 * the internal collections, keeping entries whose ids appear in LevelCards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Interfaces;
using Dalvovia.RalreRa.Core.Interfaces.Annotation;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;

namespace Dalvovia.RalreRa.Components.AnnotationObjects
{
    public class AnnotationInformationSet : InformationSet
    {
        /// <summary>
        /// The internal collections keep every accepted item for the life of the set. Validate only
        /// replaces the public fields, so a reference taken from a property before Validate keeps
        /// pointing at the old collection.
        /// </summary>
        private readonly Dictionary<long, Annotation> _internalAnnotations = new Dictionary<long, Annotation>();
        private Dictionary<long, Annotation> _annotations = new Dictionary<long, Annotation>();
        private readonly Dictionary<long, Reply> _internalReplies = new Dictionary<long, Reply>();
        private Dictionary<long, Reply> _replies = new Dictionary<long, Reply>();
        private readonly List<AnnotationReply> _internalAnnotationReplies = new List<AnnotationReply>();
        private List<AnnotationReply> _annotationReplies = new List<AnnotationReply>();

        public IDictionary<long, Annotation> Annotations
        {
            get { return _annotations; }
        }

        public IDictionary<long, Reply> Replies
        {
            get { return _replies; }
        }

        public IList<AnnotationReply> AnnotationReplies
        {
            get { return _annotationReplies; }
        }

        public override void Validate()
        {
            // Runs before the filtering, so the filters test LevelCards as it stands after the
            // base call.
            base.Validate();

            // Example: with annotations 5 and 9 added and only 5 in LevelCards, Annotations ends
            // up holding key 5 alone.
            _annotations = _internalAnnotations.Where(annotation => LevelCards.ContainsKey(annotation.Key)).ToDictionary(annotation => annotation.Key, annotation => annotation.Value);
            _replies = _internalReplies.Where(reply => LevelCards.ContainsKey(reply.Key)).ToDictionary(reply => reply.Key, reply => reply.Value);
            // A pair survives only if both its annotation id and its reply id are in LevelCards.
            _annotationReplies = _internalAnnotationReplies.Where(annotationReply => LevelCards.ContainsKey(annotationReply.AnnotationCardId) && LevelCards.ContainsKey(annotationReply.ReplyCardId)).ToList();
        }

        /// <summary>
        /// Dispatches on the runtime type, so an Annotation or Reply passed as a LevelCard goes to
        /// its typed overload. Any other subtype throws.
        /// </summary>
        public override void Add(LevelCard levelCard)
        {
            if (levelCard is Annotation annotation)
            {
                Add(annotation);
                return;
            }

            if (levelCard is Reply reply)
            {
                Add(reply);
                return;
            }

            throw new RalreRaInvalidOperationException("'levelCard' parameter has unsupported type '" + levelCard.GetType().Name + "'");
        }

        public void Add(Annotation annotation)
        {
            // A repeated CardId is ignored, so the first instance is kept and base.Add runs once
            // per id.
            if (!_internalAnnotations.ContainsKey(annotation.CardId))
            {
                base.Add(annotation);
                _internalAnnotations[annotation.CardId] = annotation;
            }
        }

        public void Add(Reply reply)
        {
            if (!_internalReplies.ContainsKey(reply.CardId))
            {
                base.Add(reply);
                _internalReplies[reply.CardId] = reply;
            }
        }

        public void Add(AnnotationReply annotationReply)
        {
            // A pair is matched on both ids by a linear scan of the list. For a new pair, each
            // card goes through its own overload, so an annotation already stored under that id
            // stays in the dictionary even if the pair holds a different instance.
            if (!_internalAnnotationReplies.Any(item => item.ReplyCardId == annotationReply.ReplyCardId && item.AnnotationCardId == annotationReply.AnnotationCardId))
            {
                Add(annotationReply.Annotation);
                Add(annotationReply.Reply);
                _internalAnnotationReplies.Add(annotationReply);
            }
        }

        public void Add(IAnnotationFilterResultSet annotationFilterResultSet)
        {
            foreach (IAnnotationFilterResultSetEntry annotationFilterResultSetEntry in annotationFilterResultSet)
            {
                // Reusing the stored annotation lets replies from the result set share one
                // instance with earlier entries.
                if (!_internalAnnotations.TryGetValue(annotationFilterResultSetEntry.AnnotationCardId, out Annotation annotation))
                {
                    annotation = new Annotation(annotationFilterResultSetEntry.AnnotationCardId);
                }

                // Example: an entry at Reply level with AnnotationCardId 10 and
                // AnnotationReplyCardId 11 adds annotation 10 if it is new, adds reply 11, and
                // records the pair (10, 11).
                switch (annotationFilterResultSetEntry.IshLevel)
                {
                    case ISHLevel.Annotation:
                        Add(annotation);
                        break;
                    case ISHLevel.Reply:
                        Reply reply = new Reply(annotationFilterResultSetEntry.AnnotationReplyCardId);
                        AnnotationReply annotationReply = new AnnotationReply(annotation, reply);
                        Add(annotationReply);
                        break;
                    default:
                        throw new NotImplementedException(string.Format("Unsupported ISHLevel '{0}'", annotationFilterResultSetEntry.IshLevel));
                }
            }
        }
    }
}
