/*
 * Turns lists of baseline insert, update and delete actions into single-table DataSets and hands
 * them in batches to a database-specific subclass. Create chooses between the Oracle and SQL
 * Server subclasses. Each public method starts a fresh DataSet per batch from its matching
 * Initialize method and adds one row per action. It calls the abstract BatchInsert, BatchUpdate or
 * BatchDelete each time the row count reaches DatabaseConfiguration.UpdateBatchSize, then once
 * more for any remainder. The column names set in the loops must match those declared by the
 * Initialize methods, or the row indexers throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core.Base;

namespace Dalvovia.RalreRa.Core.Baseline.Depositor
{
  internal abstract class BaselineDepositorData : BaseCoreData
  {
    /// <summary>Creates the BaselineDepositorData subclass matching the configured database.</summary>
    public static BaselineDepositorData Create()
    {
      if (IsOracleDatabase(null))
      {
        return new BaselineDepositorDataOracle();
      }
      else
      {
        // Any configuration that IsOracleDatabase does not report as Oracle falls back to the SQL
        // Server subclass.
        return new BaselineDepositorDataSqlServer();
      }
    }

    /// <summary>Adds baseline entries in batches.</summary>
    public void Insert(List<BaselineInsertAction> baselineInsertActions)
    {
      // An empty list builds no DataSet and never calls BatchInsert; a null list throws a
      // NullReferenceException on Count.
      if (baselineInsertActions.Count > 0)
      {
        int batchCounter = 0;
        DataSet baselineEntryInsertDataSet = null;
        foreach (BaselineInsertAction insertAction in baselineInsertActions)
        {
          // A new DataSet is started after every flush, so rows already sent are not sent again;
          // the null check covers the first action.
          if (batchCounter == 0 || baselineEntryInsertDataSet == null)
          {
            baselineEntryInsertDataSet = InitializeBaselineEntryInsertDataSet();
          }
          DataRow dataRow = baselineEntryInsertDataSet.Tables[0].NewRow();
          dataRow["CARD_ID"] = insertAction.BaselineCardId;
          dataRow["LOGICALID"] = insertAction.LogicalId;
          dataRow["VERSIONNUMBER"] = insertAction.VersionNumber;
          dataRow["AUTHOR"] = insertAction.Author.Id;
          // Both dates are converted to UTC and the row records "UTC" in DATETIMEKIND, so readers
          // know how to interpret the stored values.
          dataRow["CREATED"] = insertAction.CreationDate.ToUniversalTime();
          dataRow["MODIFIED"] = insertAction.ModificationDate.ToUniversalTime();
          dataRow["SOURCE"] = insertAction.Source.Id;
          dataRow["DATETIMEKIND"] = "UTC";
          baselineEntryInsertDataSet.Tables[0].Rows.Add(dataRow);

          batchCounter++;
          // With UpdateBatchSize 100 and 250 actions, the loop flushes at 100 and 200 rows and the
          // final check below sends the last 50.
          if (batchCounter >= DatabaseConfiguration.UpdateBatchSize)
          {
            BatchInsert(baselineEntryInsertDataSet);
            batchCounter = 0;
          }
        }
        // After an exact multiple of the batch size the counter is 0, so no empty DataSet is sent.
        if (batchCounter > 0)// always flush what is left
        {
          BatchInsert(baselineEntryInsertDataSet);
        }
      }
    }

    /// <summary>Update the short audit information of a baseline, useful for automatic updates.</summary>
    /// <param name="baselineUpdateActions"></param>
    public void Update(List<BaselineUpdateAction> baselineUpdateActions)
    {
      // Same batching as Insert, but the rows carry no CREATED or DATETIMEKIND value and only the
      // modification date is converted to UTC.
      if (baselineUpdateActions.Count > 0)
      {
        int batchCounter = 0;
        DataSet baselineEntryUpdateDataSet = null;
        foreach (BaselineUpdateAction updateAction in baselineUpdateActions)
        {
          if (batchCounter == 0 || baselineEntryUpdateDataSet == null)
          {
            baselineEntryUpdateDataSet = InitializeBaselineEntryUpdateDataSet();
          }
          DataRow dataRow = baselineEntryUpdateDataSet.Tables[0].NewRow();
          dataRow["CARD_ID"] = updateAction.BaselineCardId;
          dataRow["LOGICALID"] = updateAction.LogicalId;
          dataRow["VERSIONNUMBER"] = updateAction.VersionNumber;
          dataRow["AUTHOR"] = updateAction.Author.Id;
          dataRow["MODIFIED"] = updateAction.ModificationDate.ToUniversalTime();
          dataRow["SOURCE"] = updateAction.Source.Id;
          baselineEntryUpdateDataSet.Tables[0].Rows.Add(dataRow);

          batchCounter++;
          if (batchCounter >= DatabaseConfiguration.UpdateBatchSize)
          {
            BatchUpdate(baselineEntryUpdateDataSet);
            batchCounter = 0;
          }
        }
        if (batchCounter > 0)// always flush what is left
        {
          BatchUpdate(baselineEntryUpdateDataSet);
        }
      }
    }

    /// <summary>Delete the short audit information of a baseline, useful for automatic updates.</summary>
    /// <param name="baselineDeleteActions"></param>
    public void Delete(List<BaselineDeleteAction> baselineDeleteActions)
    {
      // Delete rows carry only CARD_ID and LOGICALID, the pair that identifies a baseline entry.
      if (baselineDeleteActions.Count > 0)
      {
        int batchCounter = 0;
        DataSet baselineEntryDeleteDataSet = null;
        foreach (BaselineDeleteAction deleteAction in baselineDeleteActions)
        {
          if (batchCounter == 0 || baselineEntryDeleteDataSet == null)
          {
            baselineEntryDeleteDataSet = InitializeBaselineEntryDeleteDataSet();
          }
          DataRow dataRow = baselineEntryDeleteDataSet.Tables[0].NewRow();
          dataRow["CARD_ID"] = deleteAction.BaselineCardId;
          dataRow["LOGICALID"] = deleteAction.LogicalId;
          baselineEntryDeleteDataSet.Tables[0].Rows.Add(dataRow);

          batchCounter++;
          if (batchCounter >= DatabaseConfiguration.UpdateBatchSize)
          {
            BatchDelete(baselineEntryDeleteDataSet);
            batchCounter = 0;
          }
        }
        if (batchCounter > 0)// always flush what is left
        {
          BatchDelete(baselineEntryDeleteDataSet);
        }
      }
    }

    /// <summary>
    /// Builds one table named "Table" with eight typed columns, matching the keys set in Insert;
    /// DatabaseCommand.CreateColumn takes the .NET type name as a string.
    /// </summary>
    private DataSet InitializeBaselineEntryInsertDataSet()
    {
      //Create datatable structure
      DataTable t = new DataTable("Table");
      t.Columns.Add(DatabaseCommand.CreateColumn("CARD_ID", "System.Int64"));
      t.Columns.Add(DatabaseCommand.CreateColumn("LOGICALID", "System.String"));
      t.Columns.Add(DatabaseCommand.CreateColumn("VERSIONNUMBER", "System.String"));
      t.Columns.Add(DatabaseCommand.CreateColumn("AUTHOR", "System.Int64"));
      t.Columns.Add(DatabaseCommand.CreateColumn("CREATED", "System.DateTime"));
      t.Columns.Add(DatabaseCommand.CreateColumn("MODIFIED", "System.DateTime"));
      t.Columns.Add(DatabaseCommand.CreateColumn("SOURCE", "System.Int64"));
      t.Columns.Add(DatabaseCommand.CreateColumn("DATETIMEKIND", "System.String"));
      DataSet ds = new DataSet();
      ds.Tables.Add(t);
      return ds;
    }

    /// <summary>
    /// The changed values are declared first and the identifying CARD_ID and LOGICALID last, unlike
    /// the insert layout.
    /// </summary>
    private DataSet InitializeBaselineEntryUpdateDataSet()
    {
      //Create datatable structure
      DataTable t = new DataTable("Table");
      t.Columns.Add(DatabaseCommand.CreateColumn("VERSIONNUMBER", "System.String"));
      t.Columns.Add(DatabaseCommand.CreateColumn("AUTHOR", "System.Int64"));
      t.Columns.Add(DatabaseCommand.CreateColumn("MODIFIED", "System.DateTime"));
      t.Columns.Add(DatabaseCommand.CreateColumn("SOURCE", "System.Int64"));
      t.Columns.Add(DatabaseCommand.CreateColumn("CARD_ID", "System.Int64"));
      t.Columns.Add(DatabaseCommand.CreateColumn("LOGICALID", "System.String"));
      DataSet ds = new DataSet();
      ds.Tables.Add(t);
      return ds;
    }

    private DataSet InitializeBaselineEntryDeleteDataSet()
    {
      //Create datatable structure
      DataTable t = new DataTable("Table");
      t.Columns.Add(DatabaseCommand.CreateColumn("CARD_ID", "System.Int64"));
      t.Columns.Add(DatabaseCommand.CreateColumn("LOGICALID", "System.String"));
      DataSet ds = new DataSet();
      ds.Tables.Add(t);
      return ds;
    }

    /// <summary>
    /// Each call receives a DataSet whose Tables[0] holds at least one row of the layout built by
    /// the matching Initialize method.
    /// </summary>
    protected abstract void BatchInsert(DataSet baselineEntryInsertDataSet);
    protected abstract void BatchUpdate(DataSet baselineEntryUpdateDataSet);
    protected abstract void BatchDelete(DataSet baselineEntryDeleteDataSet);
  }
}
