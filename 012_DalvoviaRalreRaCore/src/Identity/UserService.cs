/*
 * Looks up user details without throwing. By user name it resolves the card id from exactly one
 * user row, then loads the card and converts it to a UserInfo. Any exception is logged at debug
 * level and turned into a false result with userInfo left null.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core.Extensions;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.RalreRa.Core.Identity
{
    /// <summary>
    /// A user service that uses the persisted cards.
    /// </summary>
    public class UserService : IUserService
    {
        private static readonly ILogService LogService = Utilities.Logging.LogService.Create();

        public bool TryGetUserInfo(string userName, out UserInfo userInfo)
        {
            userInfo = null;
            try
            {
                var dataSet = UserContextData.Create().GetUserInformation(userName);
                // A result without exactly one table and exactly one row returns false without
                // raising anything.
                if (dataSet.Tables.Count != 1) return false;
                if (dataSet.Tables[0].Rows.Count != 1) return false;
                DatabaseCommand.ValidateColumnCollection(dataSet.Tables[0].Columns, new List<string>() { "USERID" });
                var userCardId = IshConverter.ToLong("UserCardId", dataSet.Tables[0].Rows[0]["USERID"]);
                return TryGetUserInfo(userCardId, out userInfo);
            }
            catch (Exception exc)
            {
                LogService.DebugException(exc);
            }
            return false;
        }


        public bool TryGetUserInfo(long userCardId, out UserInfo userInfo)
        {
            userInfo = null;
            try
            {
                // Any exception from loading or converting the card lands in the catch below and
                // yields false.
                var user = CurrentUserCard.Get(userCardId, false);
                userInfo = user.GetUserInfo();
                return true;
            }
            catch (Exception exc)
            {
                LogService.DebugException(exc);
            }
            return false;
        }
    }
}
