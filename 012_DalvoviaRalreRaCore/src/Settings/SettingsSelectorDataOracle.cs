/*
 * Reads the Oracle server's current time as UTC for SettingsSelector, which calls GetUTCDateTime
 * twice to stamp the database start and end of its timing; the SettingsSelectorData.Create factory
 * returns this class when the database is Oracle.
 */
using System;
using System.Data;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Settings {
   /// <exclude/>
   internal class SettingsSelectorDataOracle : SettingsSelectorData {
      #region public SettingsSelectorDataOracle()
      /// <exclude/>
      public SettingsSelectorDataOracle() {
      }
      #endregion

      #region public DateTime GetUTCDateTime()
      public override DateTime GetUTCDateTime() {
         DataSet dataSet = new DataSet();
         DatabaseQuery databaseQuery = new DatabaseQuery();
         // SYS_EXTRACT_UTC converts current_timestamp to UTC. It removes the TIME_ZONE part
         databaseQuery.Select.Append("SYS_EXTRACT_UTC(CURRENT_TIMESTAMP) AS UTCDATETIME");
         databaseQuery.From.Append("dual");
         // The query has no parameters and selects one value from dual, so the dataset is expected
         // to hold one table with one row, filled through the base class's DatabaseCommand.
         base.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

         DateTime result = new DateTime();
         if (dataSet != null) {
            try  {
               // Data coming from oracle is of type: Unspecified when a time_zone part would be used
               result = DateTime.SpecifyKind(Convert.ToDateTime(dataSet.Tables[0].Rows[0]["UTCDATETIME"]), DateTimeKind.Utc);
            }
            catch (InvalidCastException exception) {
               // A value that Convert.ToDateTime cannot cast is wrapped into InvalidValueException
               // naming the UTCDATETIME column; other exceptions, such as a missing table or row,
               // pass through unchanged.
               throw new InvalidValueException(exception, dataSet.Tables[0].Columns["UTCDATETIME"].ToString(), "Could not parse to DateTime object.");
            }
         }
         return result;
      }
      #endregion
   }
}
