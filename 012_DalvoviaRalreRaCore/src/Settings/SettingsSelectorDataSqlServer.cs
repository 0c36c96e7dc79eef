/*
 * Reads the SQL Server's current UTC time for SettingsSelector; the SettingsSelectorData.Create
 * factory returns this class whenever the database is not Oracle.
 */
using System;
using System.Data;
using System.Linq;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Core.Settings {
   /// <exclude/>
   internal class SettingsSelectorDataSqlServer : SettingsSelectorData {
      #region public SettingsSelectorDataSqlServer()
      /// <exclude/>
      public SettingsSelectorDataSqlServer() {
      }
      #endregion

      #region public DateTime GetUTCDateTime()
      public override DateTime GetUTCDateTime() {
         DataSet dataSet = new DataSet();
         DatabaseQuery databaseQuery = new DatabaseQuery();
         // GETUTCDATE() needs no FROM clause, so the query is a single select expression; the
         // quoted alias gives the column the name read back below.
         databaseQuery.Select.Append("GETUTCDATE() \"UTCDATETIME\"");
         base.DatabaseCommand.ExecuteQuery(databaseQuery, dataSet, DatabaseCommentHelper.Generate());

         DateTime result = new DateTime();
         if (dataSet != null) {
            try {
               // SqlClient returns the datetime with an Unspecified kind, so SpecifyKind marks it
               // as UTC without shifting the value; a failed cast is wrapped into
               // InvalidValueException.
               result = DateTime.SpecifyKind(Convert.ToDateTime(dataSet.Tables[0].Rows[0]["UTCDATETIME"]), DateTimeKind.Utc);
            }
            catch (InvalidCastException exception) {
               throw new InvalidValueException(exception, dataSet.Tables[0].Columns["UTCDATETIME"].ToString(), "Could not parse to DateTime object.");
            }
         }
         return result;
      }
      #endregion
   }
}
