using System;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Settings {
    /// <exclude/>
    internal abstract class SettingsSelectorData : BaseCoreData {
        #region public static SettingsSelectorData Create()
      /// <summary>
      /// Creates the corresponding instance of the proper data.
      /// </summary>
      /// <returns>Returns back the corresponding data implementor.</returns>
      public static SettingsSelectorData Create() {
         // This factory's task is to return the right implementation for the given database type.
         if (IsOracleDatabase())
            return new SettingsSelectorDataOracle();
         else
            return new SettingsSelectorDataSqlServer();
      }
      #endregion
        #region public abstract
        /// <summary>
        /// Returns the database server's current time with DateTimeKind set to Utc.
        /// </summary>
        public abstract DateTime GetUTCDateTime();
        #endregion
    }
}
