/*
 * Builds a UserInfo from the current user card. Any of the four needed fields missing from the
 * card's FieldValues are first requested through PopulatorService.
 */
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Services.Populator;

namespace Dalvovia.RalreRa.Core.Extensions
{
    /// <summary>
    /// Contains all extensions related to retrieving the current user card
    /// </summary>
    internal static class CurrentUserCardExtensions
    {
        /// <summary>
        /// Replaces dependencies on Dalvovia.RalreRa.Security assembly
        /// </summary>
        /// <param name="currentUserCard">The card of the current user</param>
        /// <returns>The user information of the current user</returns>
        internal static UserInfo GetUserInfo(this CurrentUserCard currentUserCard)
        {
            // Must run before the initializer below, which reads Name, DisplayName, Email and
            // UserRoles from the card.
            currentUserCard.PopulateFieldsForUserInfo();
            return new UserInfo
            {
                UserCardId = currentUserCard.CardId,
                Name = currentUserCard.Name,
                DisplayName = currentUserCard.DisplayName,
                Email = currentUserCard.Email,
                Roles = currentUserCard.UserRoles.ToStringList()
            };
        }

        private static void PopulateFieldsForUserInfo(this CurrentUserCard currentUserCard)
        {
            var missingFields = false;
            var fieldSet = new FieldSet();
            // Each name not found among the FieldValues keys is added to the FieldSet for the USER
            // card type.
            string[] propertiesWeWant = { "USERNAME", "FISHUSERDISPLAYNAME", "FISHEMAIL", "FISHUSERROLES" };
            foreach (string property in propertiesWeWant)
            {
                if (!currentUserCard.FieldValues.ContainsKey(property))
                {
                    fieldSet.Add(Configuration.CardTypeElement.USER, property, true);
                    missingFields = true;
                }
            }

            // If all four are present, no populator call is made. A card lacking only FISHEMAIL
            // requests just that one field.
            if (missingFields)
            {
                // Fill takes a set, so the single card goes into a one-item InformationSet.
                var currentUserCards = new InformationSet();
                currentUserCards.Add(currentUserCard);
                var populatorService = new PopulatorService();
                populatorService.Fill(currentUserCards, fieldSet);
            }
        }
    }
}
