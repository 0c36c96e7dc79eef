using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;

namespace Dalvovia.RalreRa.Components.AnnotationObjects
{
    /// <summary>Represents a RalreRa Annotation</summary>
    public class Annotation : LevelCard
    {
        #region Public properties

        #region LevelCard object properties
        /// <summary>Gets the identifier of the content object with the specific revision</summary>
        public CardFieldValue RevisionId
        {
            get { return (CardFieldValue)FieldValues[@"FISHREVISIONID"]; }
        }

        /// <summary>Gets the unique content object id (multiple versions)</summary>
        public StringFieldValue ContentObjectLogicalId
        {
            get { return (StringFieldValue)FieldValues[@"FISHCONTENTOBJLOGICALID"]; }
        }

        /// <summary>Gets the language of the content object</summary>
        public LOVFieldValue ContentObjectLanguage
        {
            get { return (LOVFieldValue)FieldValues[@"FISHCONTENTOBJLANGUAGE"]; }
        }

        /// <summary>Gets the version of the content object</summary>
        public StringFieldValue ContentObjectVersion
        {
            get { return (StringFieldValue)FieldValues[@"FISHCONTENTOBJVERSION"]; }
        }

        /// <summary>The annotation Text</summary>
        public StringFieldValue Text
        { 
            get
            {
                return (StringFieldValue)FieldValues[@"FISHANNOTATIONTEXT"];
            } 
        }

        /// <summary>The creator cardId</summary>
        public string CreatorId
        {
            get
            {
                CardFieldValue cardFieldValue = Creator;
                // Prefers the original creator when the field has been changed, so the identifier
                // reflects the stored creator and not an unsaved edit.
                return (cardFieldValue.HasOriginalValue ? cardFieldValue.OriginalValue.Element : cardFieldValue.Value.Element);
            }
        }

        /// <summary>The creator</summary>
        public CardFieldValue Creator
        {
            get
            {
                return (CardFieldValue)FieldValues[@"FISHANNOTATIONCREATOR"];
            }
        }

        /// <summary>The replies</summary>
        public MultiCardFieldValue Replies
        {
            get { return (MultiCardFieldValue)FieldValues[@"FISHANNOTATIONREPLIES"]; }
        }

        /// <summary>The status</summary>
        public LOVFieldValue Status
        {
            get { return (LOVFieldValue)FieldValues[@"FISHANNOTATIONSTATUS"]; }
        }

        #endregion LevelCard object properties
        #endregion

        #region Contructors
        /// <summary>Creates a new instance of the <see cref="Annotation"/> class.</summary>
        public Annotation(): base(new ElementName(@"Annotation").ToString(), ISHType.ISHAnnotation, ISHLevel.Annotation)
        {
            // Only new cards get a NAME field here; cards loaded by identifier keep their stored
            // name.
            Initialize();
        }

        /// <summary>Creates an annotation for an existing card.</summary>
        public Annotation(long cardId)
            : base(cardId, ISHType.ISHAnnotation, ISHLevel.Annotation)
        {
        }

        /// <summary>Creates an annotation for an existing card using the given project configuration.</summary>
        public Annotation(long cardId, IProjectConfiguration projectConfiguration)
            : base(cardId, ISHType.ISHAnnotation, ISHLevel.Annotation, projectConfiguration)
        {
        }
        #endregion Contructors

        #region IAccessControl members
        /// <summary>
        /// Returns whether or not the card is in a read only mode
        /// </summary>
        public override bool ReadOnly()
        {
            // Read-only follows write access on the card's user group for the current user.
            return (Authorization.Current.HasWriteAccessOn(UserGroup) == false);
        }

        /// <summary>
        /// Throws when the card is read only for the current user (see ReadOnly).
        /// </summary>
        public void CheckReadOnly()
        {
            if (ReadOnly())
            {
                throw new ObjectIsReadOnlyException("annotation", Element, string.Empty, CardId.ToString(), Element, CardType.Element);
            }
        }
        #endregion

        /// <summary>Create a reply</summary>
        public Reply CreateReply()
        {
            // The reply is attached to the replies field of this annotation before it is returned,
            // so the caller only fills it in.
            Reply reply = new Reply();
            AppendSubCard(@"FISHANNOTATIONREPLIES", reply);
            return reply;
        }

        #region Private Methods

        /// <summary>
        /// Initializes the name field on a new card 
        /// </summary>
        private void Initialize()
        {
            FieldValue fieldValue = new FieldValueFactory().CreateFieldValue(@"NAME", Element);
            SetFieldValue(fieldValue);
        }
        #endregion
    }
}
