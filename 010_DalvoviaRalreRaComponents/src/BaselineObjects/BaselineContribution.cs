namespace Dalvovia.RalreRa.Components.BaselineObjects {
  using System;
  using System.Collections.Generic;

  using Dalvovia.RalreRa.Configuration;
  using Dalvovia.RalreRa.Core;
  using Dalvovia.RalreRa.Core.Baseline.Selector;
  using Dalvovia.RalreRa.Core.Identity;
  using Dalvovia.Utilities.Common;
  using Dalvovia.Utilities.Logging;

  /// <summary>
  /// A base class for Baseline contribution object for contributing to a baselineExtend.
  /// </summary>
  public abstract class BaselineContribution {
    private BaselineEntrySource _baselineEntrySource;

    private static ILogService _logService = Dalvovia.Utilities.Logging.LogService.Create();

    /// <summary>
    /// Look up all the versionCardIds for the given logicalIds.
    /// </summary>
    /// <param name="logicalIds">The UniqueStringList of logicalIds we want to look up.</param>
    /// <param name="validBaselineEntries">The pass by ref of all already existing valid baselineEntries.</param>
    /// <param name="invalidBaselineEntries">The pass by ref of all already existing invalid baselineEntries.</param>
    /// <param name="missingLogicalIds">The rest of logicalIds which wasn't found during look up.</param>
    public abstract void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds);

    /// <summary>
    /// Get the _baselineEntrySource.
    /// </summary>
    public BaselineEntrySource BaselineEntrySource { get { return _baselineEntrySource; } }

    /// <summary>
    /// Get the static _logService.
    /// </summary>
    protected static ILogService LogService { get { return _logService; } }

    /// <summary>
    /// Create the baseline contribution object.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    public BaselineContribution(BaselineEntrySource baselineEntrySource) {
      this._baselineEntrySource = baselineEntrySource;
    }
  }

  /// <summary>
  /// A class to handle baseline contribution by a baseline object only.
  /// </summary>
  public class BaselineContributionByBaseline : BaselineContribution {
    private Baseline _baseline;

    /// <summary>
    /// Create the baseline contribution object by baseline.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    /// <param name="baseline">The base baseline object.</param>
    public BaselineContributionByBaseline(BaselineEntrySource baselineEntrySource, Baseline baseline)
      : base(baselineEntrySource) {
      this._baseline = baseline;
    }

    /// <inheritdoc/>
    public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds) {
      // A copy of the input is made first, so the caller's logicalIds list is not changed. The ids
      // that remain in the copy are the missing ones.
      missingLogicalIds = new UniqueStringList(logicalIds);
      LookUp(ref missingLogicalIds, ref validBaselineEntries, ref invalidBaselineEntries);
    }

    internal void LookUp(ref UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries) {
      try {
        BaselineResultSet baselineResultSet;
        // Look up all the versionNumbers from the base baseline
        BaselineSelector selector = new BaselineSelector();
        // Only the requested logical ids are looked up in the given baseline.
        selector.RetrieveVersionObjects(out baselineResultSet, _baseline.CardId, logicalIds);

        if (baselineResultSet.Count > 0) {
          // For all the found one, add it to the valid list and remove it to the other list
          foreach (BaselineResultSetEntry baselineResultSetEntry in baselineResultSet) {
            // A VersionCardId of zero or less means the baseline names a version that could not be
            // resolved, so that entry is recorded as invalid.
            if (baselineResultSetEntry.VersionCardId > 0) {
              validBaselineEntries.Add(new ValidBaselineEntry(baselineResultSetEntry));
            } else {
              invalidBaselineEntries.Add(new InvalidBaselineEntry(baselineResultSetEntry));
            }
            // Both valid and invalid hits are removed from the list, so only ids the baseline does
            // not know about stay missing.
            logicalIds.Remove(baselineResultSetEntry.LogicalId);
          }
        }
      } catch(Exception exception) {
        BaselineContribution.LogService.Error(exception.ToString());
        throw;
      }
    }
  }

  /// <summary>
  /// A class to handle baseline contribution by a baseline and contribution of candidates.
  /// </summary>
  public class BaselineContributionByCandidateAndBaseline : BaselineContributionByCandidate {
    private BaselineContributionByBaseline _baselineContributionByBaseline;

    /// <summary>
    /// Create the baseline contribution object by candidate and baseline.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    /// <param name="extendBaseline">The extended baseline which supplies matching validCandidates.</param>
    /// <param name="baseline">The base baseline object.</param>
    public BaselineContributionByCandidateAndBaseline(BaselineEntrySource baselineEntrySource, Baseline extendBaseline, Baseline baseline)
      : base(baselineEntrySource, extendBaseline) {
      this._baselineContributionByBaseline = new BaselineContributionByBaseline(this.BaselineEntrySource, baseline);
    }

    /// <inheritdoc/>
    public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds) {
      // Candidates are tried first. Only the ids still missing afterwards fall back to the base
      // baseline.
      base.LookUp(logicalIds, ref validBaselineEntries, ref invalidBaselineEntries, out missingLogicalIds);

      if (missingLogicalIds.Count > 0) {
        // This internal overload removes ids from missingLogicalIds in place, so what is left is
        // the final set of missing ids.
        this._baselineContributionByBaseline.LookUp(ref missingLogicalIds,ref validBaselineEntries, ref invalidBaselineEntries);
      }
    }
  }

  /// <summary>
  /// A class to handle baseline contribution by a baseline and contribution of reports.
  /// </summary>
  public class BaselineContributionByCandidateAndReport : BaselineContributionByCandidate {
    private BaselineContributionByReport _baselineContributionByReport;

    /// <summary>
    /// Create the baseline contribution object by report and baseline.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    /// <param name="extendBaseline">The extended baseline which supplies matching validCandidates.</param>
    /// <param name="baselineContentEntries">The base baselineContentEntries dictionary object.</param>
    public BaselineContributionByCandidateAndReport(BaselineEntrySource baselineEntrySource, Baseline extendBaseline, BaselineContentEntries baselineContentEntries)
      : base(baselineEntrySource, extendBaseline) {
      this._baselineContributionByReport = new BaselineContributionByReport(this.BaselineEntrySource, baselineContentEntries);
    }

    /// <inheritdoc/>
    public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds) {
      UniqueStringList missingFromCandidateLogicalIds;
      // Candidates are tried first, and only the ids they leave are resolved from the imported
      // report.
      base.LookUp(logicalIds, ref validBaselineEntries, ref invalidBaselineEntries, out missingFromCandidateLogicalIds);

      if (missingFromCandidateLogicalIds.Count > 0) {
        this._baselineContributionByReport.LookUp(missingFromCandidateLogicalIds, ref validBaselineEntries, ref invalidBaselineEntries, out missingLogicalIds);
      } else {
        // When candidates resolve every id, nothing is reported as missing.
        missingLogicalIds = new UniqueStringList();
      }
    }
  }

  /// <summary>
  /// A class to handle baseline contribution by candidate and candidates.
  /// </summary>
  public class BaselineContributionByCandidate : BaselineContribution {
    private Baseline _baseline;

    /// <summary>
    /// Create the baseline contribution object by baseline.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    /// <param name="extendBaseline">The extended baseline.</param>
    public BaselineContributionByCandidate(BaselineEntrySource baselineEntrySource, Baseline extendBaseline)
      : base(baselineEntrySource) {
      this._baseline = extendBaseline;
    }

    /// <inheritdoc/>
    public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds) {
      // The caller's list is copied, and the copy is narrowed in place to hold the ids that are
      // still missing.
      missingLogicalIds = new UniqueStringList(logicalIds);
      LookUp(ref missingLogicalIds, ref validBaselineEntries, ref invalidBaselineEntries);
    }

    internal void LookUp(ref UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries) {
      try {
        BaselineResultSet baselineResultSet;
        // Look up all the versionNumbers and minimummaxlevelcardstatus from the extend baseline
        // and add it directly to the valid list and remove it to the other list
        // this could overlaps a candidateEntry with existing newer baselines.
        BaselineSelector selector = new BaselineSelector();
        // Candidate versions are selected by the extend baseline's LovValue rather than by its
        // card id.
        selector.RetrieveCandidateVersionObjects(out baselineResultSet, _baseline.LovValue, logicalIds);

        if (baselineResultSet.Count > 0) {
          CardValue author = User.GetCardValue(Authorization.Current.UserCardId);
          BaselineEntrySource baselineEntrySource = BaselineEntrySource;
          // For all the found one, add it to the valid list and remove it to the other list
          foreach (BaselineResultSetEntry baselineResultSetEntry in baselineResultSet) {
            var logicalId = baselineResultSetEntry.LogicalId;
            var versionNumber = baselineResultSetEntry.VersionNumber;
            ValidBaselineEntry existingValidBaselineEntry;
            // When an entry for this id already exists, the candidate replaces it only if its
            // version number is strictly higher. For example, a candidate "3" replaces an existing
            // "2", but an equal version keeps the existing entry. In that case the id was not in
            // logicalIds, so nothing is removed from the list.
            if (validBaselineEntries.TryGetValue(logicalId, out existingValidBaselineEntry)) {
              if ((VersionNumber)existingValidBaselineEntry.IshVersionNumber < (VersionNumber)baselineResultSetEntry.IshVersionNumber) {
                // A newer candidate version replaces the existing valid entry
                validBaselineEntries.Remove(existingValidBaselineEntry);
                var versionCardId = baselineResultSetEntry.VersionCardId;
                var logicalCardId = baselineResultSetEntry.LogicalCardId;
                var ishType = baselineResultSetEntry.IshType;
                // A replacement entry takes the current user as author and this contribution's
                // source.
                validBaselineEntries.Add(new ValidBaselineEntry(logicalId, versionNumber, author, baselineEntrySource, ishType, versionCardId));
              }
            } else {
              var versionCardId = baselineResultSetEntry.VersionCardId;
              var logicalCardId = baselineResultSetEntry.LogicalCardId;
              var ishType = baselineResultSetEntry.IshType;
              validBaselineEntries.Add(new ValidBaselineEntry(logicalId, versionNumber, author, baselineEntrySource, ishType, versionCardId));
              // An id that is newly added is removed from the missing list.
              logicalIds.Remove(baselineResultSetEntry.LogicalId);
            }
          }
        }
      } catch(Exception exception) {
        BaselineContribution.LogService.Error(exception.ToString());
        throw;
      }
    }
  }

  /// <summary>
  /// A class to handle baseline contribution by a report and extend baseline object.
  /// </summary>
  public class BaselineContributionByReportAndBaseline : BaselineContributionByReport {
    private BaselineContributionByBaseline _baselineContributionByBaseline;

    /// <summary>
    /// Create the baseline contribution object by baseline.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    /// <param name="baselineContentEntries">The base baselineContentEntries dictionary object.</param>
    /// <param name="extendBaseline">The extended baseline object, which is preferred and verified against the minimummaxlevelcardstatus.</param>
    public BaselineContributionByReportAndBaseline(BaselineEntrySource baselineEntrySource, BaselineContentEntries baselineContentEntries, Baseline extendBaseline)
      : base(baselineEntrySource, baselineContentEntries) {
      this._baselineContributionByBaseline = new BaselineContributionByBaseline(baselineEntrySource, extendBaseline);
    }

    /// <inheritdoc/>
    public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds) {
      UniqueStringList logicalIdsMissingFromReport;
      // The output here holds the report's missing ids, not ids that were found. Those ids are
      // then looked up in the extend baseline.
      base.LookUp(logicalIds, ref validBaselineEntries, ref invalidBaselineEntries, out logicalIdsMissingFromReport);

      if (logicalIdsMissingFromReport.Count > 0) {
        ValidBaselineEntries extendValidBaselineEntries = new ValidBaselineEntries();
        InvalidBaselineEntries extendInvalidBaselineEntries = new InvalidBaselineEntries();
        // When there are leftovers, the ids that the extend baseline also lacks become this
        // method's missing output.
        _baselineContributionByBaseline.LookUp(logicalIdsMissingFromReport, ref extendValidBaselineEntries, ref extendInvalidBaselineEntries, out missingLogicalIds);

        CardValue author = User.GetCardValue(Authorization.Current.UserCardId);
        BaselineEntrySource baselineEntrySource = BaselineEntrySource;
        if (extendValidBaselineEntries.Count > 0) {
          foreach (ValidBaselineEntry validBaselineEntry in extendValidBaselineEntries) {
            // Entries copied from the extend baseline are re-authored to the current user and take
            // this contribution's source.
            validBaselineEntries.Add(new ValidBaselineEntry(validBaselineEntry.LogicalId, validBaselineEntry.VersionNumber, author, baselineEntrySource, validBaselineEntry.IshType, validBaselineEntry.VersionCardId));
          }
        }

        if (extendInvalidBaselineEntries.Count > 0) {
          foreach (InvalidBaselineEntry invalidBaselineEntry in extendInvalidBaselineEntries) {
            invalidBaselineEntries.Add(new InvalidBaselineEntry(invalidBaselineEntry.LogicalId, invalidBaselineEntry.VersionNumber, author, baselineEntrySource));
          }
        }
      } else {
        // When the report resolves or rejects every id, nothing is missing.
        missingLogicalIds = new UniqueStringList();
      }
    }
  }

  /// <summary>
  /// A class to handle baseline contribution by a report and extend candidates.
  /// </summary>
  public class BaselineContributionByReportAndCandidate : BaselineContributionByReport {
    private BaselineContributionByCandidate _baselineContributionByCandidate;

    /// <summary>
    /// Create the baseline contribution object by baseline.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    /// <param name="baselineContentEntries">The base baselineContentEntries dictionary object.</param>
    /// <param name="extendBaseline">The extended baseline object, which is preferred and verified against the minimummaxlevelcardstatus.</param>
    public BaselineContributionByReportAndCandidate(BaselineEntrySource baselineEntrySource, BaselineContentEntries baselineContentEntries, Baseline extendBaseline)
      : base(baselineEntrySource, baselineContentEntries) {
      this._baselineContributionByCandidate = new BaselineContributionByCandidate(baselineEntrySource, extendBaseline);
    }

    /// <inheritdoc/>
    public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds) {
      // The report is tried first, and then candidates fill in whatever ids it did not cover.
      base.LookUp(logicalIds, ref validBaselineEntries, ref invalidBaselineEntries, out missingLogicalIds);

      if (missingLogicalIds.Count > 0) {
        this._baselineContributionByCandidate.LookUp(ref missingLogicalIds, ref validBaselineEntries, ref invalidBaselineEntries);
      }
    }
  }

  /// <summary>
  /// A class to handle baseline contribution by a baseline report object.
  /// </summary>
  public class BaselineContributionByReport : BaselineContribution {
    private BaselineContentEntries _baselineContributionEntries;

    /// <summary>
    /// Create the baseline contribution object by report and extend report.
    /// </summary>
    /// <param name="baselineEntrySource">The BaselineEntrySource to use.</param>
    /// <param name="baselineContentEntries">The base baselineContentEntries dictionary object.</param>
    public BaselineContributionByReport(BaselineEntrySource baselineEntrySource, BaselineContentEntries baselineContentEntries)
      : base(baselineEntrySource) {
      this._baselineContributionEntries = baselineContentEntries;
    }

    /// <inheritdoc/>
    public override void LookUp(UniqueStringList logicalIds, ref ValidBaselineEntries validBaselineEntries, ref InvalidBaselineEntries invalidBaselineEntries, out UniqueStringList missingLogicalIds) {
      try {
        // An empty report contributes nothing, so every requested id is returned as missing.
        if (_baselineContributionEntries.Count > 0) {
          missingLogicalIds = new UniqueStringList();

          Dictionary<string, BaselineContentEntry> candidateBaselineContentEntries = new Dictionary<string, BaselineContentEntry>();
          UniqueStringList baselineReportEntryFilter = new UniqueStringList();
          foreach (string logicalId in logicalIds) {
            BaselineContentEntry baselineContentEntry;
            if (this._baselineContributionEntries.TryGetValue(logicalId, out baselineContentEntry)) {
              // A report entry with an empty version is treated the same as an id that is absent
              // from the report, so it is reported as missing.
              if (baselineContentEntry.VersionNumber == string.Empty) {
                missingLogicalIds.Add(logicalId);
              } else {
                candidateBaselineContentEntries.Add(logicalId, baselineContentEntry);
                // Each filter item has the form "logicalId=version". For example, id "X1" at
                // version "2" becomes "X1=2".
                baselineReportEntryFilter.Add(logicalId + "=" + baselineContentEntry.VersionNumber);
              }
            } else {
              missingLogicalIds.Add(logicalId);
            }
          }

          if (baselineReportEntryFilter.Count > 0) {
            BaselineResultSet baselineResultSet;
            // Look up all the versionCardId from the desired baseline
            BaselineSelector selector = new BaselineSelector();
            selector.RetrieveVersionObjects(out baselineResultSet, baselineReportEntryFilter);

            if (baselineResultSet.Count > 0) {
              // For all the found one, add it to the valid list and remove it to the other list
              foreach (BaselineResultSetEntry baselineResultSetEntry in baselineResultSet) {
                var logicalId = baselineResultSetEntry.LogicalId;
                var versionNumber = baselineResultSetEntry.VersionNumber;
                var versionCardId = baselineResultSetEntry.VersionCardId;
                var logicalCardId = baselineResultSetEntry.LogicalCardId;
                var ishType = baselineResultSetEntry.IshType;
                // The author, dates and source are taken from the report entry, not from the
                // current user. The lookup assumes that every returned id was among the requested
                // ones.
                BaselineContentEntry baselineContentEntry = candidateBaselineContentEntries[logicalId];
                CardValue author = baselineContentEntry.Author;
                DateTime creationDate = baselineContentEntry.CreationDate;
                DateTime modificationDate = baselineContentEntry.ModificationDate;
                BaselineEntrySource baselineEntrySource = baselineContentEntry.Source;
                validBaselineEntries.Add(new ValidBaselineEntry(logicalId, versionNumber, author, creationDate, modificationDate, baselineEntrySource, ishType, versionCardId));
                candidateBaselineContentEntries.Remove(logicalId);
              }
            }

            // Report entries whose logical id and version match no stored object are recorded as
            // invalid.
            if(candidateBaselineContentEntries.Count > 0) {
              // Continue with logicalId without found release
              foreach(BaselineContentEntry baselineContentEntry in candidateBaselineContentEntries.Values) {
                invalidBaselineEntries.Add(new InvalidBaselineEntry(baselineContentEntry));
              }
            }
          }
        } else {
          missingLogicalIds = new UniqueStringList(logicalIds);
        }
      }
      catch (Exception exception) {
        BaselineContribution.LogService.Error(exception.ToString());
        throw;
      }
    }
  }
}
