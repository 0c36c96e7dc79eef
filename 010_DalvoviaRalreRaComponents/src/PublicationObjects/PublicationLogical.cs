using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.PublicationObjects
{
    /// <summary>
    /// The logical card of a publication; its versions hang under the "DOC-VERSION-MULTI-LNG" field.
    /// </summary>
    public class PublicationLogical : LogicalCard
    {
        /// <summary>
        /// Versions created through CreateNewVersion that still need their FANCESTOR relation set;
        /// emptied by UpdateRelationFields.
        /// </summary>
        private readonly List<PublicationVersion> _newVersionCards = new List<PublicationVersion>();

        /// <summary>
        /// An existing publication, read by card id.
        /// </summary>
        public PublicationLogical(long cardId) : base(cardId, ISHType.ISHPublication)
        {
        }

        /// <summary>
        /// A new publication with the given logical id as element; it is created on the next save.
        /// </summary>
        public PublicationLogical(string logicalId) : base(logicalId, ISHType.ISHPublication)
        {
        }

        /// <summary>
        /// FTITLE of the publication.
        /// </summary>
        public StringFieldValue Title
        {
            get { return (StringFieldValue)FieldValues["FTITLE"]; }
        }

        /// <summary>
        /// FUSERGROUP: the groups that have write access.
        /// </summary>
        public MultiCardFieldValue UserGroup
        {
            get { return (MultiCardFieldValue)FieldValues["FUSERGROUP"]; }
        }

        /// <summary>
        /// Creates the version, attaches it under "DOC-VERSION-MULTI-LNG" and queues it so its
        /// FANCESTOR gets pointed at this logical card on the next UpdateRelationFields.
        /// </summary>
        public PublicationVersion CreateNewVersion(IshVersionNumber versionNumber)
        {
            PublicationVersion publicationVersion = new PublicationVersion(versionNumber);
            AppendSubCard("DOC-VERSION-MULTI-LNG", publicationVersion);
            publicationVersion.Ancestor = this;
            _newVersionCards.Add(publicationVersion);
            return publicationVersion;
        }

        /// <summary>
        /// Ensures that FANCESTOR is translated into proper cardIds before save
        /// </summary>
        public override void UpdateRelationFields()
        {
            if (_newVersionCards.Count > 0)
            {
                foreach (PublicationVersion publicationVersion in _newVersionCards)
                {
                    publicationVersion.SetFieldValue(new FieldValueFactory().CreateFieldValue("FANCESTOR", CardValue));
                }
                _newVersionCards.Clear();
            }
            base.UpdateRelationFields();
        }

        #region Static Methods
        /// <summary>
        /// The card types of the publication logical level.
        /// </summary>
        public static CardTypes GetCardTypes()
        {
            return ProjectConfiguration.Current.GetCardTypes(CardTypeElement.CTPUBLICATION);
        }

        /// <summary>
        /// Returns the publication logical with this logical id; throws when there is none.
        /// </summary>
        public static PublicationLogical Get(string logicalId, out PublicationInformationSet informationSet)
        {
            PublicationLogical publicationLogical;
            if (!TryGetPublicationLogical(logicalId, out informationSet, out publicationLogical))
            {
                throw new ObjectNotFoundException("publication", logicalId, "ce", logicalId);
            }
            return publicationLogical;
        }

        /// <summary>
        /// Looks the publication up on the logical level; false when the logical id is not found.
        /// </summary>
        public static bool TryGetPublicationLogical(string logicalId, out PublicationInformationSet informationSet, out PublicationLogical publicationLogical)
        {
            ObjectFilterResultSet result;
            new PublicationOutputSelectorService(ISHLevel.Logical).Filter(out result, new UniqueStringList(logicalId));
            informationSet = InformationSetFactory.GeneratePublicationInformationSet(result);
            return informationSet.PublicationLogicals.TryGetValue(logicalId, out publicationLogical);
        }
        #endregion
    }
}
