using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;

namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    /// <summary>
    /// The publication cards one operation works on, as logical, version (publication) and output
    /// objects. Objects are added as they come from the selectors; <see cref="Validate"/> drops every
    /// object whose card was not found (or not readable) in the database.
    /// </summary>
    public class PublicationInformationSet : InformationSet
    {
        /// <summary>
        /// Logical cards by card id.
        /// </summary>
        public PublicationLogicals PublicationLogicals { get; } = new PublicationLogicals();

        /// <summary>
        /// Version cards by card id.
        /// </summary>
        public PublicationVersions PublicationVersions { get; } = new PublicationVersions();

        /// <summary>
        /// Output (language) cards by card id.
        /// </summary>
        public PublicationOutputs PublicationOutputs { get; } = new PublicationOutputs();

        /// <summary>
        /// Logical and version together, by version card id.
        /// </summary>
        public PublicationObjectList PublicationObjects { get; } = new PublicationObjectList();

        /// <summary>
        /// Publication and output together, by output card id.
        /// </summary>
        public PublicationOutputObjects PublicationOutputObjects { get; } = new PublicationOutputObjects();

        /// <summary>
        /// Outputs with a revision, by revision element.
        /// </summary>
        public PublicationOutputRevisionObjects PublicationOutputRevisionObjects { get; } = new PublicationOutputRevisionObjects();

        /// <summary>
        /// The revision cards, by element.
        /// </summary>
        public Revisions Revisions { get; } = new Revisions();

        public PublicationInformationSet() : base()
        {
        }

        #region Add
        /// <summary>
        /// Adds the logical card; a card already in the set is returned instead.
        /// </summary>
        public PublicationLogical Add(PublicationLogical publicationLogical)
        {
            PublicationLogical currentPublicationLogical;
            if (publicationLogical.LevelCardStatus != LevelCardStatus.Create && PublicationLogicals.TryGetValue(publicationLogical, out currentPublicationLogical))
            {
                return currentPublicationLogical;
            }
            base.Add(publicationLogical);
            PublicationLogicals[publicationLogical.CardId] = publicationLogical;
            return publicationLogical;
        }

        /// <summary>
        /// Adds the publication with its logical card; a version already in the set is returned instead.
        /// </summary>
        public PublicationObject Add(PublicationObject publicationObject)
        {
            PublicationObject currentPublicationObject;
            if (publicationObject.Version.LevelCardStatus != LevelCardStatus.Create && PublicationObjects.TryGetValue(publicationObject, out currentPublicationObject))
            {
                return currentPublicationObject;
            }
            Add(publicationObject.Logical);
            base.Add(publicationObject.Version);
            PublicationVersions[publicationObject.Version.CardId] = publicationObject.Version;
            PublicationObjects[publicationObject.Version.CardId] = publicationObject;
            return publicationObject;
        }

        /// <summary>
        /// Adds the output with its publication; an output already in the set is returned instead.
        /// </summary>
        public PublicationOutputObject Add(PublicationOutputObject publicationOutputObject)
        {
            PublicationOutputObject currentPublicationOutputObject;
            if (publicationOutputObject.PublicationOutput.LevelCardStatus != LevelCardStatus.Create && PublicationOutputObjects.TryGetValue(publicationOutputObject, out currentPublicationOutputObject))
            {
                return currentPublicationOutputObject;
            }
            Add(publicationOutputObject.PublicationObject);
            base.Add(publicationOutputObject.PublicationOutput);
            PublicationOutputs[publicationOutputObject.PublicationOutput.CardId] = publicationOutputObject.PublicationOutput;
            PublicationOutputObjects[publicationOutputObject.PublicationOutput.CardId] = publicationOutputObject;
            return publicationOutputObject;
        }

        /// <summary>
        /// Adds the output revision with its output and revision card; a revision already in the set
        /// is returned instead.
        /// </summary>
        public PublicationOutputRevisionObject Add(PublicationOutputRevisionObject publicationOutputRevisionObject)
        {
            PublicationOutputRevisionObject currentPublicationOutputRevisionObject;
            if (publicationOutputRevisionObject.Revision.Element != null && PublicationOutputRevisionObjects.TryGetValue(publicationOutputRevisionObject, out currentPublicationOutputRevisionObject))
            {
                return currentPublicationOutputRevisionObject;
            }
            Add(publicationOutputRevisionObject.PublicationOutputObject);
            base.Add(publicationOutputRevisionObject.Revision);
            if (publicationOutputRevisionObject.Revision.Element != null)
            {
                Revisions[publicationOutputRevisionObject.Revision.Element] = publicationOutputRevisionObject.Revision;
                PublicationOutputRevisionObjects[publicationOutputRevisionObject.Revision.Element] = publicationOutputRevisionObject;
            }
            return publicationOutputRevisionObject;
        }

        /// <summary>
        /// Adds the objects of one selector row: the logical card, and the version and output when
        /// the row holds them.
        /// </summary>
        public void Add(ObjectFilterResultSetEntry objectFilterResultSetEntry)
        {
            PublicationLogical publicationLogical;
            if (!PublicationLogicals.TryGetValue(objectFilterResultSetEntry.LogicalCardId, out publicationLogical))
            {
                publicationLogical = Add(new PublicationLogical(objectFilterResultSetEntry.LogicalCardId));
            }
            if (objectFilterResultSetEntry.IshLevel == ISHLevel.Logical)
            {
                return;
            }
            PublicationObject publicationObject;
            if (!PublicationObjects.TryGetValue(objectFilterResultSetEntry.VersionCardId, out publicationObject))
            {
                publicationObject = Add(PublicationObject.Create(publicationLogical, objectFilterResultSetEntry.VersionCardId));
            }
            if (objectFilterResultSetEntry.IshLevel == ISHLevel.Version)
            {
                return;
            }
            if (!PublicationOutputObjects.ContainsKey(objectFilterResultSetEntry.LanguageCardId))
            {
                Add(PublicationOutputObject.Create(publicationObject, objectFilterResultSetEntry.LanguageCardId));
            }
        }

        /// <summary>
        /// Adds the objects of every selector row.
        /// </summary>
        public void Add(ObjectFilterResultSet objectFilterResultSet)
        {
            foreach (ObjectFilterResultSetEntry objectFilterResultSetEntry in objectFilterResultSet)
            {
                Add(objectFilterResultSetEntry);
            }
        }
        #endregion

        #region Remove
        /// <summary>
        /// Removes the logical card with all its versions and outputs.
        /// </summary>
        public void Remove(PublicationLogical publicationLogical)
        {
            foreach (PublicationObject publicationObject in PublicationObjects.Values.Where(item => item.Logical.CardId == publicationLogical.CardId).ToList())
            {
                Remove(publicationObject.Version);
            }
            RemoveCard(publicationLogical);
            PublicationLogicals.Remove(publicationLogical.CardId);
        }

        /// <summary>
        /// Removes the version card with all its outputs.
        /// </summary>
        public void Remove(PublicationVersion publicationVersion)
        {
            foreach (PublicationOutputObject publicationOutputObject in PublicationOutputObjects.Values.Where(item => item.Version.CardId == publicationVersion.CardId).ToList())
            {
                Remove(publicationOutputObject.PublicationOutput);
            }
            RemoveCard(publicationVersion);
            PublicationObjects.Remove(publicationVersion.CardId);
            PublicationVersions.Remove(publicationVersion.CardId);
        }

        /// <summary>
        /// Removes the output card with its revisions.
        /// </summary>
        public void Remove(PublicationOutput publicationOutput)
        {
            foreach (PublicationOutputRevisionObject publicationOutputRevisionObject in PublicationOutputRevisionObjects.Values.Where(item => item.PublicationOutput.CardId == publicationOutput.CardId).ToList())
            {
                PublicationOutputRevisionObjects.Remove(publicationOutputRevisionObject.Revision.Element);
                Revisions.Remove(publicationOutputRevisionObject.Revision);
            }
            RemoveCard(publicationOutput);
            PublicationOutputObjects.Remove(publicationOutput.CardId);
            PublicationOutputs.Remove(publicationOutput.CardId);
        }

        private void RemoveCard(LevelCard levelCard)
        {
            if (LevelCards.ContainsKey(levelCard.CardId))
            {
                LevelCards.Remove(levelCard);
            }
            if (LevelCardsToValidate.ContainsKey(levelCard.CardId))
            {
                LevelCardsToValidate.Remove(levelCard);
            }
        }
        #endregion

        /// <summary>
        /// Validates the cards; objects whose card turned out invalid leave the set.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            List<LevelCard> invalidLevelCards = new List<LevelCard>();
            foreach (LevelCard invalidLevelCard in InvalidLevelCards)
            {
                invalidLevelCards.Add(invalidLevelCard);
            }
            foreach (LevelCard invalidLevelCard in invalidLevelCards)
            {
                PublicationLogical publicationLogical;
                PublicationVersion publicationVersion;
                PublicationOutput publicationOutput;
                if (PublicationLogicals.TryGetValue(invalidLevelCard.CardId, out publicationLogical) && ReferenceEquals(publicationLogical, invalidLevelCard))
                {
                    Remove(publicationLogical);
                }
                else if (PublicationVersions.TryGetValue(invalidLevelCard.CardId, out publicationVersion) && ReferenceEquals(publicationVersion, invalidLevelCard))
                {
                    Remove(publicationVersion);
                }
                else if (PublicationOutputs.TryGetValue(invalidLevelCard.CardId, out publicationOutput) && ReferenceEquals(publicationOutput, invalidLevelCard))
                {
                    Remove(publicationOutput);
                }
            }
        }

        /// <summary>
        /// Takes over the cards and objects of the other set.
        /// </summary>
        public void Merge(PublicationInformationSet informationSet)
        {
            base.Merge(informationSet);
            foreach (PublicationLogical publicationLogical in informationSet.PublicationLogicals.Values)
            {
                if (!PublicationLogicals.ContainsKey(publicationLogical.CardId))
                {
                    PublicationLogicals[publicationLogical.CardId] = publicationLogical;
                }
            }
            foreach (PublicationObject publicationObject in informationSet.PublicationObjects.Values)
            {
                if (!PublicationObjects.ContainsKey(publicationObject.Version.CardId))
                {
                    PublicationVersions[publicationObject.Version.CardId] = publicationObject.Version;
                    PublicationObjects[publicationObject.Version.CardId] = publicationObject;
                }
            }
            foreach (PublicationOutputObject publicationOutputObject in informationSet.PublicationOutputObjects.Values)
            {
                if (!PublicationOutputObjects.ContainsKey(publicationOutputObject.PublicationOutput.CardId))
                {
                    PublicationOutputs[publicationOutputObject.PublicationOutput.CardId] = publicationOutputObject.PublicationOutput;
                    PublicationOutputObjects[publicationOutputObject.PublicationOutput.CardId] = publicationOutputObject;
                }
            }
            foreach (PublicationOutputRevisionObject publicationOutputRevisionObject in informationSet.PublicationOutputRevisionObjects.Values)
            {
                if (!PublicationOutputRevisionObjects.ContainsKey(publicationOutputRevisionObject.Revision.Element))
                {
                    Revisions[publicationOutputRevisionObject.Revision.Element] = publicationOutputRevisionObject.Revision;
                    PublicationOutputRevisionObjects[publicationOutputRevisionObject.Revision.Element] = publicationOutputRevisionObject;
                }
            }
        }
    }
}
