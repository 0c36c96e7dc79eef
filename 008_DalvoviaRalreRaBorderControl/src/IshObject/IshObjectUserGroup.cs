/*
 * Presents a user group card as an IshObjectNone. Its title is the group name, and its card id is
 * written under the user group reference attribute.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// IshObjectUserGroup represents a user group object.
    /// </summary>
    public class IshObjectUserGroup : IshObjectNone
    {
        #region Properties
        /// <summary>
        /// UserGroupName is a value turned into text with ToString, unlike a user's Name, which is
        /// already a string. The cast relies on NoneCard being the UserGroup passed in.
        /// </summary>
        public override string ObjectTitle => ((Components.UserGroup)NoneCard).UserGroupName.ToString();
        #endregion Properties

        #region C'tor/D'tor

        public IshObjectUserGroup(Components.UserGroup userGroup) : base(userGroup) { }

        #endregion C'tor/D'tor

        #region Methods

        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            // The id is converted through IshConverter and written under the group-specific
            // reference attribute name.
            xmlWriter.WriteAttributeString(Constants.IshUserGroupReferenceAttribute, IshConverter.ToString(NoneCard.CardId));
        }

        #endregion Methods
    }
}
