/*
 * Presents a user role card as an IshObjectNone. Its title is the role name, and its card id is
 * written under the user role reference attribute.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// IshObjectUserRole represents a user role object.
    /// </summary>
    public class IshObjectUserRole : IshObjectNone
    {
        #region Properties
        /// <summary>
        /// UserRoleName is turned into text with ToString. The cast relies on NoneCard being the
        /// UserRole handed to the constructor.
        /// </summary>
        public override string ObjectTitle => ((Components.UserRole)NoneCard).UserRoleName.ToString();
        #endregion Properties

        #region C'tor/D'tor

        public IshObjectUserRole(Components.UserRole userRole) : base(userRole) { }

        #endregion C'tor/D'tor

        #region Methods

        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            // The id is converted through IshConverter and written under the role-specific
            // reference attribute.
            xmlWriter.WriteAttributeString(Constants.IshUserRoleReferenceAttribute, IshConverter.ToString(NoneCard.CardId));
        }

        #endregion Methods
    }
}
