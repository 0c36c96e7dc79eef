/*
 * Presents a user card as an IshObjectNone. Its title is the user's Name, and its card id is
 * written under the user reference attribute.
 */
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.BorderControl.IshObject
{
    /// <summary>
    /// IshObjectUser represents a user object.
    /// </summary>
    public class IshObjectUser : IshObjectNone
    {
        #region Properties
        /// <summary>
        /// The cast relies on NoneCard being the User passed to the constructor. Name is used as
        /// is, with no conversion.
        /// </summary>
        public override string ObjectTitle => ((Components.User)NoneCard).Name;
        #endregion Properties

        #region C'tor/D'tor

        public IshObjectUser(Components.User user) : base(user) { }

        #endregion C'tor/D'tor

        #region Methods

        protected override void AddCardIdAttribute(ref IshXmlWriter xmlWriter)
        {
            // This override replaces the base card id attribute with the user-specific reference
            // attribute name.
            xmlWriter.WriteAttributeString(Constants.IshUserReferenceAttribute, IshConverter.ToString(NoneCard.CardId));
        }

        #endregion Methods
    }
}
