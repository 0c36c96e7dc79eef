/*
 * Turns selector and baseline results into information sets and pairs folders with the logical
 * objects they hold. Publications and components are kept apart: one branch fills a
 * PublicationInformationSet, the other a ComponentInformationSet, with component logicals built by
 * ComponentObjectFactory. Most builders add every entry and then call Validate, skipping it when
 * the result set is empty. The folder builders expect the logical set to already hold each logical
 * card named in the relations. They return the logical set, a new FolderInformationSet and the
 * folder–logical pairs together.
 */
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.Base;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.PublicationObjects;
using Dalvovia.RalreRa.Components.FolderObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.Factories
{
    public static class InformationSetFactory
    {
        public static void GenerateInformationSets(MultiCardFieldValue logicalCardList, ref ComponentInformationSet componentInformationSet, ref PublicationInformationSet publicationInformationSet)
        {
            // Local cache of card types for this call only, so the configuration is asked once per
            // distinct card type id even when many cards share a type.
            CardTypes componentCardTypes = new CardTypes();
            foreach (CardValue cardValue in logicalCardList.Value)
            {
                long cardTypeId = cardValue.CardTypeId;
                if (!componentCardTypes.TryGetValue(cardTypeId, out CardType cardType))
                {
                    // On a cache miss the card type is fetched from the current project
                    // configuration and kept, so the next card with the same type id is answered
                    // by TryGetValue.
                    cardType = ProjectConfiguration.Current.GetCardType(cardTypeId);
                    componentCardTypes.Add(cardType);
                }
                // Publications are chosen here by card type element, while the overload below uses
                // the entry's IshType.
                if (cardType.CardTypeElement == CardTypeElement.CTPUBLICATION)
                {
                    publicationInformationSet.Add(new PublicationLogical(cardValue.Id));
                }
                else
                {
                    // Any non-publication type without a case in GenerateComponentLogical throws
                    // and stops the loop, leaving both sets with the cards added so far.
                    componentInformationSet.Add(ComponentObjectFactory.GenerateComponentLogical(cardValue.Id, cardType.IshType));
                }
            }
        }
        /// <summary>
        /// Splits already-resolved selector entries by IshType; neither set is validated here, so
        /// calling Validate is left to the caller.
        /// </summary>
        public static void GenerateInformationSets(ObjectFilterResultSet filterResultSet, ref ComponentInformationSet componentInformationSet, ref PublicationInformationSet publicationInformationSet)
        {
            foreach (ObjectFilterResultSetEntry objectCardResult in filterResultSet)
            {
                if (objectCardResult.IshType == ISHType.ISHPublication)
                {
                    publicationInformationSet.Add(objectCardResult);
                }
                else
                {
                    componentInformationSet.Add(objectCardResult);
                }
            }
        }
        /// <summary>
        /// Adds entries into the caller's set and returns that same instance. Validate runs only
        /// when at least one entry was added, so an empty result set returns the set untouched.
        /// </summary>
        public static ComponentInformationSet GenerateComponentInformationSet(ObjectFilterResultSet objectFilterResultSet, ref ComponentInformationSet informationSet)
        {
            if (objectFilterResultSet.Count > 0)
            {
                foreach (ObjectFilterResultSetEntry objectCardResult in objectFilterResultSet)
                {
                    informationSet.Add(objectCardResult);
                }
                informationSet.Validate();
            }
            return informationSet;
        }
        public static ComponentInformationSet GenerateComponentInformationSet(ObjectFilterResultSet objectFilterResultSet)
        {
            ComponentInformationSet informationSet = new ComponentInformationSet();
            GenerateComponentInformationSet(objectFilterResultSet, ref informationSet);
            return informationSet;
        }
        /// <summary>
        /// Same add-then-validate pattern for revision entries, always into a new set, so an empty
        /// input yields an empty, unvalidated set.
        /// </summary>
        public static ComponentInformationSet GenerateComponentInformationSet(RevisionObjectFilterResultSet revisionObjectFilterResultSet)
        {
            ComponentInformationSet informationSet = new ComponentInformationSet();
            if (revisionObjectFilterResultSet.Count > 0)
            {
                foreach (RevisionObjectFilterResultSetEntry  revisionObjectFilterResultSetEntry in revisionObjectFilterResultSet)
                {
                    informationSet.Add(revisionObjectFilterResultSetEntry);
                }
                informationSet.Validate();
            }
            return informationSet;
        }

        /// <summary>
        /// Baseline entries follow the same pattern; Validate is skipped when the baseline result
        /// set is empty.
        /// </summary>
        public static ComponentInformationSet GenerateComponentInformationSet(BaselineResultSet baselineResultSet)
        {
            ComponentInformationSet informationSet = new ComponentInformationSet();
            if (baselineResultSet.Count > 0)
            {
                foreach (BaselineResultSetEntry baselineResultSetEntry in baselineResultSet)
                {
                    informationSet.Add(baselineResultSetEntry);
                }
                informationSet.Validate();
            }
            return informationSet;
        }
        /// <summary>
        /// Unlike the component builders, the whole result set is added in one call and Validate
        /// runs even when it is empty.
        /// </summary>
        public static PublicationInformationSet GeneratePublicationInformationSet(ObjectFilterResultSet filterResultSet)
        {
            PublicationInformationSet publicationInformationSet = new PublicationInformationSet();
            publicationInformationSet.Add(filterResultSet);
            publicationInformationSet.Validate();
            return publicationInformationSet;
        }
        /// <summary>
        /// Each relation links a folder card (CardId) to a logical card (FilteredValue); the
        /// component set must already contain that logical card.
        /// </summary>
        public static FolderLogicalObjects GenerateFolderLogicalObjects(CardRelationFilterResultSet cardRelationFilterResultSet, ComponentInformationSet componentInformationSet)
        {
            UniqueList<FolderLogicalObject> folderLogicalObjectList = new UniqueList<FolderLogicalObject>();
            FolderInformationSet folderInformationSet = new FolderInformationSet();
            foreach (CardRelationFilterResultSetEntry folderLink in cardRelationFilterResultSet)
            {
                // Direct lookup in ComponentLogicals keyed by the filtered logical card id.
                ComponentLogical logicalObject = componentInformationSet.ComponentLogicals[folderLink.FilteredValue];    // Dangerous to bypass the interface, but most performing
                // FolderInformationSet.Add returns the existing Folder for a repeated folder card
                // id, so two components in folder 7 share one Folder instance.
                Folder folder =  folderInformationSet.Add(folderLink.CardId);  // returns existing one if there
                folderLogicalObjectList.Add(new FolderLogicalObject(folder, logicalObject));
            }
            // New folders sit in the pending collection of folderInformationSet until Validate is
            // called on it; enumerating the set before that yields no folders.
            return new FolderLogicalObjects(componentInformationSet, folderInformationSet, folderLogicalObjectList);
        }
        /// <summary>
        /// Publication counterpart of the method above; it looks up PublicationLogicals instead and
        /// otherwise builds folders and pairs the same way.
        /// </summary>
        public static FolderLogicalObjects GenerateFolderLogicalObjects(CardRelationFilterResultSet cardRelationFilterResultSet, PublicationInformationSet publicationInformationSet)
        {
            UniqueList<FolderLogicalObject> folderLogicalObjectList = new UniqueList<FolderLogicalObject>();
            FolderInformationSet folderInformationSet = new FolderInformationSet();
            foreach (CardRelationFilterResultSetEntry folderLink in cardRelationFilterResultSet)
            {
                PublicationLogical logicalObject = publicationInformationSet.PublicationLogicals[folderLink.FilteredValue];    // Dangerous to bypass the interface, but most performing
                Folder folder = folderInformationSet.Add(folderLink.CardId);  // returns existing one if there
                folderLogicalObjectList.Add(new FolderLogicalObject(folder, logicalObject));
            }
            return new FolderLogicalObjects(publicationInformationSet, folderInformationSet, folderLogicalObjectList);
        }
    }
}
