using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects.Containers;
using Dalvovia.RalreRa.Components.Factories;

namespace Dalvovia.RalreRa.Components.ComponentObjects
{
    /// <summary>
    /// The component cards one operation works on, as logical, version, language and revision
    /// objects. Objects are added as they come from the selectors; <see cref="Validate"/> drops
    /// every object whose card was not found (or not readable) in the database.
    /// </summary>
    public class ComponentInformationSet : InformationSet
    {
        /// <summary>
        /// Logical cards by card id.
        /// </summary>
        public ComponentLogicals ComponentLogicals { get; } = new ComponentLogicals();

        /// <summary>
        /// Version cards by card id.
        /// </summary>
        public ComponentVersions ComponentVersions { get; } = new ComponentVersions();

        /// <summary>
        /// Language cards by card id.
        /// </summary>
        public ComponentLanguages ComponentLanguages { get; } = new ComponentLanguages();

        /// <summary>
        /// Logical and version together, by version card id.
        /// </summary>
        public ComponentVersionObjects ComponentVersionObjects { get; } = new ComponentVersionObjects();

        /// <summary>
        /// Logical, version and language together, by language card id.
        /// </summary>
        public ComponentObjectList ComponentObjects { get; } = new ComponentObjectList();

        /// <summary>
        /// Component objects with a revision, by revision element.
        /// </summary>
        public ComponentRevisionObjects ComponentRevisionObjects { get; } = new ComponentRevisionObjects();

        /// <summary>
        /// The revision cards, by element.
        /// </summary>
        public Revisions Revisions { get; } = new Revisions();

        public ComponentInformationSet() : base()
        {
        }

        #region Add
        /// <summary>
        /// Adds the logical card; a card already in the set is returned instead.
        /// </summary>
        public ComponentLogical Add(ComponentLogical componentLogical)
        {
            ComponentLogical currentComponentLogical;
            if (componentLogical.LevelCardStatus != LevelCardStatus.Create && ComponentLogicals.TryGetValue(componentLogical, out currentComponentLogical))
            {
                return currentComponentLogical;
            }
            base.Add(componentLogical);
            ComponentLogicals[componentLogical.CardId] = componentLogical;
            return componentLogical;
        }

        /// <summary>
        /// Adds the version object and its logical card; a version already in the set is returned instead.
        /// </summary>
        public ComponentVersionObject Add(ComponentVersionObject componentVersionObject)
        {
            ComponentVersionObject currentComponentVersionObject;
            if (componentVersionObject.Version.LevelCardStatus != LevelCardStatus.Create && ComponentVersionObjects.TryGetValue(componentVersionObject, out currentComponentVersionObject))
            {
                return currentComponentVersionObject;
            }
            Add(componentVersionObject.Logical);
            base.Add(componentVersionObject.Version);
            ComponentVersions[componentVersionObject.Version.CardId] = componentVersionObject.Version;
            ComponentVersionObjects[componentVersionObject.Version.CardId] = componentVersionObject;
            return componentVersionObject;
        }

        /// <summary>
        /// Adds the component object with its version and logical card; a language already in the set is returned instead.
        /// </summary>
        public ComponentObject Add(ComponentObject componentObject)
        {
            ComponentObject currentComponentObject;
            if (componentObject.Language.LevelCardStatus != LevelCardStatus.Create && ComponentObjects.TryGetValue(componentObject, out currentComponentObject))
            {
                return currentComponentObject;
            }
            Add(componentObject.VersionObject);
            base.Add(componentObject.Language);
            ComponentLanguages[componentObject.Language.CardId] = componentObject.Language;
            ComponentObjects[componentObject.Language.CardId] = componentObject;
            return componentObject;
        }

        /// <summary>
        /// Adds the revision object with its component object and revision card.
        /// </summary>
        public ComponentRevisionObject Add(ComponentRevisionObject componentRevisionObject)
        {
            ComponentRevisionObject currentComponentRevisionObject;
            if (componentRevisionObject.Revision.Element != null && ComponentRevisionObjects.TryGetValue(componentRevisionObject, out currentComponentRevisionObject))
            {
                return currentComponentRevisionObject;
            }
            Add(componentRevisionObject.ComponentObject);
            base.Add(componentRevisionObject.Revision);
            if (componentRevisionObject.Revision.Element != null)
            {
                Revisions[componentRevisionObject.Revision.Element] = componentRevisionObject.Revision;
                ComponentRevisionObjects[componentRevisionObject.Revision.Element] = componentRevisionObject;
            }
            return componentRevisionObject;
        }

        /// <summary>
        /// Adds the objects of one selector row: the logical card, and the version and language
        /// when the row holds them.
        /// </summary>
        public void Add(ObjectFilterResultSetEntry objectFilterResultSetEntry)
        {
            ComponentLogical componentLogical = GetOrAddLogical(objectFilterResultSetEntry.LogicalCardId, objectFilterResultSetEntry.IshType);
            if (objectFilterResultSetEntry.IshLevel == ISHLevel.Logical)
            {
                return;
            }
            ComponentVersionObject componentVersionObject = GetOrAddVersionObject(componentLogical, objectFilterResultSetEntry.VersionCardId);
            if (objectFilterResultSetEntry.IshLevel == ISHLevel.Version)
            {
                return;
            }
            GetOrAddComponentObject(componentVersionObject, objectFilterResultSetEntry.LanguageCardId);
        }

        /// <summary>
        /// Adds the objects of one revision selector row, down to the revision.
        /// </summary>
        public void Add(RevisionObjectFilterResultSetEntry revisionObjectFilterResultSetEntry)
        {
            ComponentLogical componentLogical = GetOrAddLogical(revisionObjectFilterResultSetEntry.LogicalCardId, revisionObjectFilterResultSetEntry.IshType);
            ComponentVersionObject componentVersionObject = GetOrAddVersionObject(componentLogical, revisionObjectFilterResultSetEntry.VersionCardId);
            ComponentObject componentObject = GetOrAddComponentObject(componentVersionObject, revisionObjectFilterResultSetEntry.LanguageCardId);
            if (ComponentRevisionObjects.ContainsKey(revisionObjectFilterResultSetEntry.RevisionId))
            {
                return;
            }
            Revision revision = new Revision(componentObject.Language, revisionObjectFilterResultSetEntry.RevisionCardId, revisionObjectFilterResultSetEntry.RevisionId);
            Add(ComponentObjectFactory.GenerateComponentRevisionObject(componentObject, revision));
        }

        /// <summary>
        /// Adds the logical and version of one baseline entry.
        /// </summary>
        public void Add(BaselineResultSetEntry baselineResultSetEntry)
        {
            ComponentLogical componentLogical = GetOrAddLogical(baselineResultSetEntry.LogicalCardId, baselineResultSetEntry.IshType);
            GetOrAddVersionObject(componentLogical, baselineResultSetEntry.VersionCardId);
        }

        private ComponentLogical GetOrAddLogical(long cardId, ISHType ishType)
        {
            ComponentLogical componentLogical;
            if (!ComponentLogicals.TryGetValue(cardId, out componentLogical))
            {
                componentLogical = Add(ComponentObjectFactory.GenerateComponentLogical(cardId, ishType));
            }
            return componentLogical;
        }

        private ComponentVersionObject GetOrAddVersionObject(ComponentLogical componentLogical, long cardId)
        {
            ComponentVersionObject componentVersionObject;
            if (!ComponentVersionObjects.TryGetValue(cardId, out componentVersionObject))
            {
                componentVersionObject = Add(ComponentObjectFactory.GenerateComponentVersionObject(componentLogical, cardId));
            }
            return componentVersionObject;
        }

        private ComponentObject GetOrAddComponentObject(ComponentVersionObject componentVersionObject, long cardId)
        {
            ComponentObject componentObject;
            if (!ComponentObjects.TryGetValue(cardId, out componentObject))
            {
                componentObject = Add(ComponentObjectFactory.GenerateComponentObject(componentVersionObject, cardId));
            }
            return componentObject;
        }
        #endregion

        #region Remove
        /// <summary>
        /// Removes the logical card with all its versions, languages and revisions.
        /// </summary>
        public void Remove(ComponentLogical componentLogical)
        {
            foreach (ComponentVersionObject componentVersionObject in ComponentVersionObjects.Values.Where(versionObject => versionObject.Logical.CardId == componentLogical.CardId).ToList())
            {
                Remove(componentVersionObject.Version);
            }
            RemoveCard(componentLogical);
            ComponentLogicals.Remove(componentLogical.CardId);
        }

        /// <summary>
        /// Removes the version card with all its languages and revisions.
        /// </summary>
        public void Remove(ComponentVersion componentVersion)
        {
            foreach (ComponentObject componentObject in ComponentObjects.Values.Where(component => component.Version.CardId == componentVersion.CardId).ToList())
            {
                Remove(componentObject);
            }
            RemoveCard(componentVersion);
            ComponentVersionObjects.Remove(componentVersion.CardId);
            ComponentVersions.Remove(componentVersion.CardId);
        }

        /// <summary>
        /// Removes the language card of the component object with its revisions.
        /// </summary>
        public void Remove(ComponentObject componentObject)
        {
            foreach (ComponentRevisionObject componentRevisionObject in ComponentRevisionObjects.Values.Where(revisionObject => revisionObject.Language.CardId == componentObject.Language.CardId).ToList())
            {
                ComponentRevisionObjects.Remove(componentRevisionObject.Revision.Element);
                Revisions.Remove(componentRevisionObject.Revision);
            }
            RemoveCard(componentObject.Language);
            ComponentObjects.Remove(componentObject.Language.CardId);
            ComponentLanguages.Remove(componentObject.Language.CardId);
        }

        /// <summary>
        /// Removes the language card (the component object it belongs to) with its revisions.
        /// </summary>
        public void Remove(ComponentLanguage componentLanguage)
        {
            ComponentObject componentObject;
            if (ComponentObjects.TryGetValue(componentLanguage.CardId, out componentObject))
            {
                Remove(componentObject);
                return;
            }
            RemoveCard(componentLanguage);
            ComponentLanguages.Remove(componentLanguage.CardId);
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
                ComponentLogical componentLogical;
                ComponentVersion componentVersion;
                ComponentObject componentObject;
                if (ComponentLogicals.TryGetValue(invalidLevelCard.CardId, out componentLogical) && ReferenceEquals(componentLogical, invalidLevelCard))
                {
                    Remove(componentLogical);
                }
                else if (ComponentVersions.TryGetValue(invalidLevelCard.CardId, out componentVersion) && ReferenceEquals(componentVersion, invalidLevelCard))
                {
                    Remove(componentVersion);
                }
                else if (ComponentObjects.TryGetValue(invalidLevelCard.CardId, out componentObject) && ReferenceEquals(componentObject.Language, invalidLevelCard))
                {
                    Remove(componentObject);
                }
            }
        }

        /// <summary>
        /// Takes over the cards and objects of the other set.
        /// </summary>
        public void Merge(ComponentInformationSet informationSet)
        {
            base.Merge(informationSet);
            foreach (ComponentLogical componentLogical in informationSet.ComponentLogicals.Values)
            {
                if (!ComponentLogicals.ContainsKey(componentLogical.CardId))
                {
                    ComponentLogicals[componentLogical.CardId] = componentLogical;
                }
            }
            foreach (ComponentVersionObject componentVersionObject in informationSet.ComponentVersionObjects.Values)
            {
                if (!ComponentVersionObjects.ContainsKey(componentVersionObject.Version.CardId))
                {
                    ComponentVersions[componentVersionObject.Version.CardId] = componentVersionObject.Version;
                    ComponentVersionObjects[componentVersionObject.Version.CardId] = componentVersionObject;
                }
            }
            foreach (ComponentObject componentObject in informationSet.ComponentObjects.Values)
            {
                if (!ComponentObjects.ContainsKey(componentObject.Language.CardId))
                {
                    ComponentLanguages[componentObject.Language.CardId] = componentObject.Language;
                    ComponentObjects[componentObject.Language.CardId] = componentObject;
                }
            }
            foreach (ComponentRevisionObject componentRevisionObject in informationSet.ComponentRevisionObjects.Values)
            {
                if (!ComponentRevisionObjects.ContainsKey(componentRevisionObject.Revision.Element))
                {
                    Revisions[componentRevisionObject.Revision.Element] = componentRevisionObject.Revision;
                    ComponentRevisionObjects[componentRevisionObject.Revision.Element] = componentRevisionObject;
                }
            }
        }

        /// <summary>
        /// Loads the EDT of every revision in the set that does not have it yet.
        /// </summary>
        public void FillEDTInformation()
        {
            Dictionary<long, EDT> edts = new Dictionary<long, EDT>();
            foreach (Revision revision in Revisions.Values)
            {
                if (revision.IsEDTInitialized() || !revision.EDTId.HasValue)
                {
                    continue;
                }
                EDT edt;
                if (!edts.TryGetValue(revision.EDTId.Value, out edt))
                {
                    edt = EDT.Get(revision.EDTId.Value);
                    edts.Add(edt.CardId, edt);
                }
                revision.SetEdtDefinition(edt);
            }
        }
    }
}
