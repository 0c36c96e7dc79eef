/*
 * Gives callers read access to baselines. Each public method starts a timer on the shared log
 * service and hands the SQL work to the database-specific data object created in the constructor.
 * It then wraps the returned DataSet in a result object. The overloads that take a list copy the
 * caller's UniqueStringList into a List and keep calling the data layer until that copy is empty,
 * adding every batch to one BaselineResultSet. The timer is closed in a finally block, so it is
 * logged even when a query throws, and the BaselineResultSet methods log the record count with it.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Helpers;
using Dalvovia.RalreRa.Core.Base;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Core.Baseline.Selector
{
    public class BaselineSelector
    {
        /// <summary>
        /// Only select the cardids of the Baselines to whom this LogicalId,VersionNumber belongs to, which the user is allowed to view
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="versionNumber"></param>
        /// <returns></returns>
        public UniqueLongList Containing(string logicalId, string versionNumber)
        {
            TimerToken timerToken = _logService.TimerBegin();
            UniqueLongList cardUniqueLongList = new UniqueLongList();

            try
            {
                // If ValidateDataSet rejects the DataSet, the caller gets the list still empty
                // rather than null.
                if (!DatabaseCommand.ValidateDataSet(_baselineSelectorData.Containing(logicalId, versionNumber), out DataColumnCollection columns, out DataRowCollection rows))
                {
                    return cardUniqueLongList;
                }

                foreach (DataRow row in rows)
                {
                    // Each row's CARD_ID is converted to a long; these are the card ids of the
                    // baselines, not ids of the object that was passed in.
                    cardUniqueLongList.Add(IshConverter.ToLong("CARD_ID", row["CARD_ID"]));
                }
                return cardUniqueLongList;
            }
            finally
            {
                _logService.TimerEnd(timerToken);
            }
        }

        public ObjectFilterResultSet RetrievePublications(string logicalId, string versionNumber)
        {
            TimerToken timerToken = _logService.TimerBegin();
            // The result set is created at ISHLevel.Language before the query runs. The
            // publication rows carry logical and version card ids and ISHTYPE, with the
            // language-level id selected as null.
            ObjectFilterResultSet objectFilterResultSet = new ObjectFilterResultSet(ISHLevel.Language);

            try
            {
                objectFilterResultSet.Add(_baselineSelectorData.RetrievePublications(logicalId, versionNumber));
            }
            finally
            {
                _logService.TimerEnd(timerToken);
            }

            return objectFilterResultSet;
        }

        public void RetrieveBaselineEntries(out BaselineResultSet baselineResultSet, long baselineCardId)
        {
            // Assigned before the try block so the finally block can always report its count.
            baselineResultSet = new BaselineResultSet();
            TimerToken timerToken = _logService.TimerBegin();

            try
            {
                // These rows carry only baseline columns; the version-object card ids and ISHTYPE
                // are selected as null literals.
                DataSet dataSet = _baselineSelectorData.RetrieveBaselineEntries(baselineCardId);
                baselineResultSet.Add(dataSet);
            }
            finally
            {
                if (null == baselineResultSet)
                {
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, "BaselineResultSet contains " + baselineResultSet.Count + " records");
                }
            }
        }

        public void RetrieveVersionObjects(out BaselineResultSet baselineResultSet, long baselineCardId)
        {
            baselineResultSet = new BaselineResultSet();
            TimerToken timerToken = _logService.TimerBegin();

            try
            {
                // The data query left-joins each baseline entry to its non-deleted version object,
                // so the rows carry both baseline and version-object columns.
                DataSet dataSet = _baselineSelectorData.RetrieveVersionObjects(baselineCardId);
                baselineResultSet.Add(dataSet);
            }
            finally
            {
                if (null == baselineResultSet)
                {
                    _logService.TimerEnd(timerToken);
                }

                else
                {
                    _logService.TimerEnd(timerToken, "BaselineResultSet contains " + baselineResultSet.Count + " records");
                }
            }
        }

        public void RetrieveVersionObjects(out BaselineResultSet baselineResultSet, long baselineCardId, UniqueStringList logicalIds)
        {
            baselineResultSet = new BaselineResultSet();
            TimerToken timerToken = _logService.TimerBegin();

            try
            {
                // The caller's set is copied because the loop consumes the copy: the loop ends
                // only when logicalIdList is empty, and the data-layer call is the only code here
                // that receives the list.
                List<string> logicalIdList = new List<string>(logicalIds);
                while (logicalIdList.Count > 0)
                {
                    baselineResultSet.Add(_baselineSelectorData.RetrieveVersionObjects(baselineCardId, logicalIdList));
                }
            }
            finally
            {
                if (null == baselineResultSet)
                {
                    _logService.TimerEnd(timerToken);
                }

                else
                {
                    _logService.TimerEnd(timerToken, "BaselineResultSet contains " + baselineResultSet.Count + " records");
                }
            }
        }

        [SuppressMessage("Ralrerastd", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public void RetrieveVersionObjects(out BaselineResultSet baselineResultSet, UniqueStringList combinationKeys)
        {
            baselineResultSet = new BaselineResultSet();
            TimerToken timerToken = _logService.TimerBegin();

            try
            {
                // Same batching pattern as the logical-id overload, keyed on combination keys; an
                // empty key list skips the loop and yields an empty set.
                List<string> combinationKeyList = new List<string>(combinationKeys);
                while (combinationKeyList.Count > 0)
                {
                    baselineResultSet.Add(_baselineSelectorData.RetrieveVersionObjects(combinationKeyList));
                }
            }
            finally
            {
                if (null == baselineResultSet)
                {
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, "BaselineResultSet contains " + baselineResultSet.Count + " records");
                }
            }
        }

        public void RetrieveCandidateVersionObjects(out BaselineResultSet baselineResultSet, LOVValue candidateBaselineLovValue, UniqueStringList logicalIds)
        {
            baselineResultSet = new BaselineResultSet();
            TimerToken timerToken = _logService.TimerBegin();

            try
            {
                List<string> logicalIdList = new List<string>(logicalIds);
                // The candidate value id is read once, before the loop; a null
                // candidateBaselineLovValue throws here, before any query runs.
                long candidateValueId = candidateBaselineLovValue.Id;
                while (logicalIdList.Count > 0)
                {
                    baselineResultSet.Add(_baselineSelectorData.RetrieveCandidateVersionObjects(candidateValueId, logicalIdList));
                }
            }
            finally
            {
                if (null == baselineResultSet)
                {
                    _logService.TimerEnd(timerToken);
                }

                else
                {
                    _logService.TimerEnd(timerToken, "BaselineResultSet contains " + baselineResultSet.Count + " records");
                }
            }
        }

        [SuppressMessage("Ralrerastd", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        public void FilterLatestVersion(out BaselineResultSet baselineResultSet, UniqueStringList combinationKeys)
        {
            baselineResultSet = new BaselineResultSet();
            TimerToken timerToken = _logService.TimerBegin();

            try
            {
                // Each batch of combination keys is filtered down to the newest version of each
                // logical id, and the rows of all batches are appended to one set.
                List<string> combinationKeyList = new List<string>(combinationKeys);
                while (combinationKeyList.Count > 0)
                {
                    baselineResultSet.Add(_baselineSelectorData.FilterLatestVersion(combinationKeyList));
                }
            }
            finally
            {
                if (null == baselineResultSet)
                {
                    _logService.TimerEnd(timerToken);
                }
                else
                {
                    _logService.TimerEnd(timerToken, "BaselineResultSet contains " + baselineResultSet.Count + " records");
                }
            }
        }

        #region Member(s)
        /// <summary>
        /// Chosen once per selector by BaselineSelectorData.Create, so every call on this instance
        /// uses the same database dialect.
        /// </summary>
        BaselineSelectorData _baselineSelectorData;
        /// <summary>
        /// Static, so all selector instances share one log service for their timers.
        /// </summary>
        private static readonly ILogService _logService = LogService.Create();
        #endregion

        #region Constructor(s)
        public BaselineSelector()
        {
            this._baselineSelectorData = BaselineSelectorData.Create();
        }
        #endregion

    }
}
