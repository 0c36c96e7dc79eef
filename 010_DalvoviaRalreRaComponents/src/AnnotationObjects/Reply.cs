/*
 * A level card of type ISHAnnotation at Reply level. It exposes the creator and text field values
 * and takes its read-only state from the current user's write access on its UserGroup.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.RalreRa.Core.Factories;

namespace Dalvovia.RalreRa.Components.AnnotationObjects
{
    public class Reply : LevelCard
    {
        /// <summary>
        /// The cast throws InvalidCastException if the stored value under this key is of another
        /// type.
        /// </summary>
        public CardFieldValue Creator => (CardFieldValue)FieldValues["FISHANNOTATIONCREATOR"];

        public string CreatorId
        {
            get
            {
                var creatorFieldValueUsingOriginalValue = Creator;

                // When the creator field has an original value, that value's Element is returned
                // in preference to the current one.
                return creatorFieldValueUsingOriginalValue.HasOriginalValue ?
                       creatorFieldValueUsingOriginalValue.OriginalValue.Element :
                       creatorFieldValueUsingOriginalValue.Value.Element;
            }
        }

        public StringFieldValue Text => (StringFieldValue)FieldValues["FISHANNOTATIONTEXT"];

        /// <summary>
        /// Creates a new reply whose NAME field is set to the element built from "Reply".
        /// </summary>
        public Reply() : base(new ElementName("Reply").ToString(), ISHType.ISHAnnotation, ISHLevel.Reply)
        {
            this.Initialize();
        }

        /// <summary>
        /// This constructor does not call Initialize, so the NAME field is not set here.
        /// </summary>
        public Reply(long cardId) : base(cardId, ISHType.ISHAnnotation, ISHLevel.Reply)
        {
        }

        public override bool ReadOnly()
        {
            return !Authorization.Current.HasWriteAccessOn(this.UserGroup);
        }

        /// <summary>
        /// Throws when the reply is read only for the current user (see ReadOnly).
        /// </summary>
        public void CheckReadOnly()
        {
            if (ReadOnly())
            {
                throw new Dalvovia.Utilities.Common.Exceptions.ObjectIsReadOnlyException("reply", Element, string.Empty, CardId.ToString(), Element, CardType.Element);
            }
        }

        private void Initialize()
        {
            FieldValueFactory fieldValueFactory = new FieldValueFactory(null);
            this.SetFieldValue(fieldValueFactory.CreateFieldValue("NAME", this.Element));
        }
    }
}
