/*
 * Represents the assignee sub-card of a project, typed CTPROJECTASSIGNEE. An existing assignee is
 * loaded by card id. A new one is built from a user value, gets a generated element name and has
 * its assignee, sign-off status and name fields filled in. The object name includes the owning
 * project's element once Ancestor has been set.
 */
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.ProjectObjects
{
    public class Assignee : LevelCard
    {
        private CardFieldValue _user;

        public Assignee(long cardId) : base(cardId, CardTypeElement.CTPROJECTASSIGNEE)
        {
        }

        public Assignee(long cardId, IProjectConfiguration projectConfiguration) : base(cardId, CardTypeElement.CTPROJECTASSIGNEE, projectConfiguration)
        {
        }

        public Assignee(CardValue user) : base(new ElementName("Assignee").ToString(), CardTypeElement.CTPROJECTASSIGNEE)
        {
            SetSystemFields(user);
        }

        public CardFieldValue User
        {
            // The FISHASSIGNEE value is read on first access and cached. Later changes to that
            // field are not seen through User.
            get { return _user ?? (_user = GetUserCardValue()); }
        }

        public string Name
        {
            // Null when no user value is available, because of the null-conditional call.
            get { return User?.ToString(); }
        }

        /// <summary>
        /// Set by ProjectAssigneeObject. It only changes how the object name is built.
        /// </summary>
        public Project Ancestor { get; set; }

        public static CardTypes GetCardTypes()
        {
            return CardTypes.Get(ProjectConfiguration.Current.GetCardType(CardTypeElement.CTPROJECTASSIGNEE));
        }

        /// <summary>
        /// Assignees always report writable, whatever the caller's rights.
        /// </summary>
        public override bool ReadOnly()
        {
            return false;
        }

        protected override string GetObjectName()
        {
            if (Ancestor == null)
            {
                return Element;
            }
            // With a project whose element is "P1" and a Name of "U1", the object name is "P1=U1".
            return Ancestor.Element + "=" + Name;
        }

        private void SetSystemFields(CardValue user)
        {
            SetFieldValue(new FieldValueFactory((IProjectConfiguration)null).CreateFieldValue("FISHASSIGNEE", user, (LevelCard)null));
            SetFieldValue(new FieldValueFactory((IProjectConfiguration)null).CreateFieldValue("FISHSIGNOFFSTATUS", "VSIGNOFFSTATUSPENDING", true, (LevelCard)null));
            // NAME takes the element name generated by the constructor, so the name and element
            // start out equal.
            SetFieldValue(new FieldValueFactory((IProjectConfiguration)null).CreateFieldValue("NAME", Element, (LevelCard)null));
        }

        private CardFieldValue GetUserCardValue()
        {
            return (CardFieldValue)FieldValues["FISHASSIGNEE"];
        }
    }
}
