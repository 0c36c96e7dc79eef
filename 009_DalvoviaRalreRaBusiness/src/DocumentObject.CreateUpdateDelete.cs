/*
 * Provides the public entry points that create, translate, update, set metadata on, delete and
 * undo check-out of document objects, and that compute version numbers and fetch stored content.
 * Most methods share one frame: start a log entry with LogService.MethodEnter, mark a block with
 * BlockTimeStampHelper.Set, hand the work to a helper or another overload, then reset the block
 * and exit the log entry in finally. Creation builds a DocumentObjectCreationHelper and must call
 * Validate before Execute, then copies the helper's logical id and version back through ref
 * parameters. Deletion and undo check-out first resolve a component object. The batch SetMetadata
 * overload sets shared aggregation state around a loop of per-object updates and clears it when
 * done.
 */
using System;
using System.IO;
using System.Transactions;
using System.Xml;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.BackgroundTasks.Helpers;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Helpers.Base;
using Dalvovia.RalreRa.Business.Helpers.DocumentObject;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Plugins.Host;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using CardTypeSetup = Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Business
{
    public partial class DocumentObject : BusinessClass, IDocumentObject
    {
        /// <summary>
        /// Builds a DocumentObjectVersionHelper from the logical id and starting version and
        /// returns its next branch number. MethodEnter(false) yields no timer token, so MethodExit
        /// is called without one. Any exception is logged and rethrown with a bare throw, so the
        /// caller receives the original exception and its stack trace.
        /// </summary>
        public IshVersion CalculateNextBranchNumber(string logicalId, IshVersion fromVersion)
        {
            try
            {
                LogService.MethodEnter(false);
                DocumentObjectVersionHelper versionHelper = new DocumentObjectVersionHelper(logicalId, fromVersion);
                return versionHelper.GetNextBranchNumber();
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Works like CalculateNextBranchNumber but asks the helper for the next version number.
        /// fromVersion defaults to null, so callers can omit it, and it is passed to the helper
        /// unchanged.
        /// </summary>
        public IshVersion CalculateNextVersionNumber(string logicalId, IshVersion fromVersion = null)
        {
            try
            {
                LogService.MethodEnter(false);
                DocumentObjectVersionHelper versionHelper = new DocumentObjectVersionHelper(logicalId, fromVersion);
                return versionHelper.GetNextVersionNumber();
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        #region create-read-update-delete
        /// <summary>
        /// Append the DataObject of the revision from resolved sourceLngRef to the passed in <paramref name="stream"/> behind the position of the stream.
        /// </summary>
        /// <param name="lngRef"></param>
        public void AppendDataObjectBySourceLngRef(long lngRef, System.IO.Stream stream, out string edtId)
        {
            try
            {
                LogService.MethodEnter(false);
                // The revision is resolved from lngRef through ComponentRevisionObject. The out
                // edtId reports that revision's EDT element so the caller knows how to read the
                // bytes it gets back.
                Dalvovia.RalreRa.Components.ComponentObjects.Revision revision = Dalvovia.RalreRa.Components.ComponentObjects.Base.ComponentRevisionObject.Get(lngRef).Revision;
                edtId = revision.EDT.Element;
                // Only revisions whose EDT type is EdtDts go through the XML path that strips
                // processing instructions; every other type is copied as stored.
                if (revision.EDT.Type == EDTType.EdtDts)
                {
                    // The content is buffered in a MemoryStream first because
                    // RemoveProcessingInstruction reads from a stream, and that stream must be
                    // rewound after the revision writes into it.
                    using (MemoryStream memStream = new MemoryStream())
                    {
                        // Parse the DTD's ignoring comments so that dtd is propagated for format upgrade.
                        XmlReaderSettings xs = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Parse, ValidationType = ValidationType.None, XmlResolver = null };
                        // Read the bytes out of the revision object
                        revision.AppendContentToStream(memStream);
                        // Writing into the MemoryStream leaves its position at the end. Without
                        // this rewind, the reader would start at the end and find no content.
                        memStream.Position = 0;
                        // Taking the content make it processing instructionless
                        using (System.IO.Stream ms = Dalvovia.Utilities.Common.IshProcessingInstruction.RemoveProcessingInstruction(memStream, xs))
                        {
                            // Copy the bytes to the requested destination stream
                            ms.CopyTo(stream);
                            // After the copy, the destination is rewound to 0, so a reader starts
                            // at the very beginning of the stream, including any bytes that were
                            // already there before the call. Setting Position requires a seekable
                            // stream; a non-seekable one throws NotSupportedException.
                            stream.Position = 0;
                        }
                    }
                }
                else
                {
                    // For types other than EdtDts, the raw revision bytes are appended straight to
                    // the caller's stream, and then the stream is rewound the same way.
                    revision.AppendContentToStream(stream);
                    stream.Position = 0;
                }
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        /// <summary>
        /// Create a DocumentObject
        /// </summary>
        /// <param name="folderRef">-1 if there is no folder context</param>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishFields"></param>
        /// <param name="edtId"></param>
        /// <param name="data"></param>
        public void Create(long folderRef, IshType ishType, ref string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, string edtId, byte[] data)
        {
            // MethodEnter(true) returns a timer token that is handed back to MethodExit.
            // BlockTimeStampHelper.Set returns a block name that the finally block resets, whether
            // the create succeeds or throws.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                // A null or empty edtId gives a null EDT, and that null is passed into the helper
                // as it is; otherwise the EDT is looked up by its id.
                Components.EDT edt = (string.IsNullOrEmpty(edtId)) ? null : Components.EDT.Get(edtId);
                // The helper also receives the current user's role labels and
                // CurrentAction.Create. Validate runs before Execute, so a validation failure
                // throws before anything is written.
                DocumentObjectCreationHelper helper = new DocumentObjectCreationHelper(folderRef, ishType, logicalId, ishVersion, language, resolution, ishFields, edt, data, GetUserRoleLabels(), DocumentObjectCreationHelper.CurrentAction.Create);
                helper.Validate();
                helper.Execute();
                // The ref arguments are overwritten with the values the helper holds after
                // Execute. The caller therefore sees the identifier and version that were actually
                // used, which may differ from what it passed in.
                logicalId = helper.LogicalId;
                ishVersion = helper.IshVersion;
                // no need to invalidate the cache in case of create
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }
        
        /// <summary>
        /// Create a DocumentObject
        /// </summary>
        /// <param name="folderRef">-1 if there is no folder context</param>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishFields"></param>
        /// <param name="edtId"></param>
        /// <param name="filePath"></param>
        public void Create(long folderRef, IshType ishType, ref string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, string edtId, string filePath)
        {
            // Same flow as the byte-array overload; only the content source differs, here a file
            // path handed to the helper.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                Components.EDT edt = (string.IsNullOrEmpty(edtId)) ? null : Components.EDT.Get(edtId);
                DocumentObjectCreationHelper helper = new DocumentObjectCreationHelper(folderRef, ishType, logicalId, ishVersion, language, resolution, ishFields, edt, filePath, GetUserRoleLabels(), DocumentObjectCreationHelper.CurrentAction.Create);
                helper.Validate();
                helper.Execute();
                logicalId = helper.LogicalId;
                ishVersion = helper.IshVersion;
                // no need to invalidate the cache in case of create
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Create a DocumentObject
        /// </summary>
        /// <param name="folderRef">-1 if there is no folder context</param>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishFields"></param>
        /// <param name="edtId"></param>
        /// <param name="data"></param>
        public void Create(long folderRef, IshType ishType, ref string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, string edtId, System.IO.Stream data)
        {
            // Same flow as the other Create overloads, with the content supplied as a stream.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                Components.EDT edt = (string.IsNullOrEmpty(edtId)) ? null : Components.EDT.Get(edtId);
                DocumentObjectCreationHelper helper = new DocumentObjectCreationHelper(folderRef, ishType, logicalId, ishVersion, language, resolution, ishFields, edt, data, GetUserRoleLabels(), DocumentObjectCreationHelper.CurrentAction.Create);
                helper.Validate();
                helper.Execute();
                logicalId = helper.LogicalId;
                ishVersion = helper.IshVersion;
                // no need to invalidate the cache in case of create
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Create a DocumentObject from existing one
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishFields"></param>
        /// <param name="edtId"></param>
        /// <param name="data"></param>
        public void CreateTranslation(IshType ishType, string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, string edtId, System.IO.Stream data)
        {
            // Unlike Create, the edtId is always looked up with EDT.Get, even when it is empty,
            // and there is no folder argument. The block timestamp is not set here because the
            // internal overload it calls sets and resets its own.
            try
            {
                LogService.MethodEnter(false);

                Components.EDT edt = Components.EDT.Get(edtId);

                CreateTranslation(ishType, logicalId, ref ishVersion, language, resolution, ishFields, edt, data);
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                LogService.MethodExit();
            }
        }

        internal void CreateTranslation(IshType ishType, string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, Components.EDT edt, System.IO.Stream data)
        {
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                // The folder reference is fixed at -1, which the Create docs describe as no folder
                // context, and the action is CurrentAction.CreateTranslation. logicalId is not a
                // ref parameter, so only ishVersion is written back to the caller.
                DocumentObjectCreationHelper helper = new DocumentObjectCreationHelper(-1, ishType, logicalId, ishVersion, language, resolution, ishFields, edt, data, GetUserRoleLabels(), DocumentObjectCreationHelper.CurrentAction.CreateTranslation);
                helper.Validate();
                helper.Execute();
                ishVersion = helper.IshVersion;
                // no need to invalidate the cache in case of create
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Delete a DocumentObject
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="version"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public void Delete(string logicalId, IshVersion version, IshLovValue language, IshLovValue resolution, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // Deletes at the level worked out from the identifiers given: the whole logical
            // object, one version, or one language object.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                // The card types are fetched once and reused by whichever lookup the chosen level
                // needs.
                CardTypeSetup.CardTypes cardtypes = GetCardTypes(true);
                // The level is calculated from an empty field set together with the required
                // current fields and identifiers, and the switch below uses the result to choose
                // what granularity gets deleted.
                ISHLevel ishLevel = RequestedLevelFactory.Calculate(new IshFields(), ishRequiredCurrentFields, logicalId, version, language, resolution);
                ComponentInformationSet componentInformationSet;
                switch (ishLevel)
                {
                    // Logical level: the logical component is loaded and checked against the
                    // deny-read-only validation rule before its delete overload runs.
                    case ISHLevel.Logical:
                        ComponentLogical componentLogical = ComponentLogical.Get(logicalId, cardtypes, out componentInformationSet);
                        ValidateDenyReadOnlyValidationRule(componentLogical);
                        Delete(componentInformationSet, componentLogical, ishRequiredCurrentFields, ishLevel);
                        break;
                    // Version level: version is passed by ref, so the lookup can replace it with
                    // the version it resolved before the version-level delete is called.
                    case ISHLevel.Version:
                        ComponentVersionObject componentVersion = GetComponentVersionObject(logicalId, cardtypes, ref version, true, out componentInformationSet);
                        Delete(componentInformationSet, componentVersion, ishRequiredCurrentFields, true, ishLevel);
                        break;
                    // Language level: the object is resolved from logical id, version, language
                    // and resolution and deleted with the language-level overload.
                    case ISHLevel.Language:
                        ComponentObject componentObject = GetComponentObject(logicalId, cardtypes, ref version, language, resolution, true, out componentInformationSet);
                        Delete(componentInformationSet, componentObject, ishRequiredCurrentFields, ishLevel, false);
                        break;
                    // Any level other than the three handled above raises SystemFailureException,
                    // with the level in the message.
                    default:
                        throw new SystemFailureException("Unexpected requested level: " + ishLevel);
                }
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Delete a DocumentObject
        /// </summary>
        /// <param name="lngRef"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public void Delete(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // Deleting by lngRef always works on a single language-level object. It is loaded with
            // the same card type setting as the identifier-based overload and checked against the
            // read-only rule before deletion.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                ComponentObject componentObject = ComponentObject.Get(lngRef, GetCardTypes(true), out ComponentInformationSet informationSet);
                ValidateDenyReadOnlyValidationRule(componentObject);
                Delete(informationSet, componentObject, ishRequiredCurrentFields, ISHLevel.Language, false);
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update a DocumentObject
        /// </summary>
        /// <param name="lngRef"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        /// <param name="edtId"></param>
        /// <param name="data"></param>
        public void Update(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, byte[] data)
        {
            // This wrapper has no catch block, so exceptions from the inner Update pass straight
            // to the caller after finally resets the block and closes the log entry. The inner
            // call is tagged CurrentAction.Update.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                Update(lngRef, ishFields, ishRequiredCurrentFields, edtId, data, CurrentAction.Update);
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update a DocumentObject
        /// </summary>
        /// <param name="lngRef"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        /// <param name="edtId"></param>
        /// <param name="filePath"></param>
        public void Update(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, string filePath)
        {
            // File-path variant of the same wrapper; the path is forwarded unchanged with
            // CurrentAction.Update.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                Update(lngRef, ishFields, ishRequiredCurrentFields, edtId, filePath, CurrentAction.Update);
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update a DocumentObject
        /// </summary>
        /// <param name="lngRef"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        /// <param name="edtId"></param>
        /// <param name="data"></param>
        public string Update(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, System.IO.Stream data)
        {
            // Stream variant; unlike the byte-array and file-path wrappers, it returns the string
            // produced by the inner Update.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                return Update(lngRef, ishFields, ishRequiredCurrentFields, edtId, data, CurrentAction.Update);
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update a DocumentObject
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        /// <param name="edtId"></param>
        /// <param name="data"></param>
        public void Update(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields, string edtId, byte[] data)
        {
            // Identifier-based variant. ishVersion is passed on by ref, so any version the inner
            // Update resolves flows back to the caller.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                Update(logicalId, ref ishVersion, language, resolution, ishFields, ishRequiredCurrentFields, edtId, data, CurrentAction.Update);
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #region read-update
        /// <summary>
        /// Update the metadata of a DocumentObject
        /// </summary>
        /// <param name="lngRef"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public void SetMetadata(long lngRef, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // Metadata-only update: the explicit casts on the two nulls pick the string and
            // byte-array Update overload, because a bare null would be ambiguous between the
            // byte-array, file-path and stream overloads. CurrentAction.SetMetadata tells the
            // inner update that no content is supplied.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                Update(lngRef, ishFields, ishRequiredCurrentFields, (string)null, (byte[])null, CurrentAction.SetMetadata);
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update the metadata of a DocumentObject
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public void SetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // Identifier-based metadata update. It uses the same null casts to pick the byte-array
            // overload and passes ishVersion by ref so the resolved version comes back.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                Update(logicalId, ref ishVersion, language, resolution, ishFields, ishRequiredCurrentFields, (string)null, (byte[])null, CurrentAction.SetMetadata);
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// Update the metadata of list of DocumentObjects
        /// </summary>
        /// <param name="lngRefs"></param>
        /// <param name="ishFields"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public LogObject SetMetadata(UniqueLongList lngRefs, IshFields ishFields, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // The log is created before the try so it can be returned after the loop. Per-object
            // failures are recorded in it instead of stopping the batch.
            LogObject log = new LogObject(null);
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                // Refuses to start if an aggregation id is already set, so the batch never runs
                // inside another aggregation.
                if (AggregationIdHelper.IsSet())
                    throw new SystemFailureException("The 'AggregationId' is already set.");
                // The aggregation id and state are set once for the whole loop, stay in force for
                // every per-object update, and are cleared in finally.
                AggregationIdHelper.Set();
                AggregationStateHelper.Set();

                // Card types are loaded once with false, unlike the single-object methods, which
                // pass true, and are reused for every reference in the list.
                CardTypeSetup.CardTypes cardtypes = GetCardTypes(false);
                foreach (long lngRef in lngRefs)
                {
                    ComponentObject componentObject = null;
                    // Each reference has its own try block. Only DalvoviaException is caught,
                    // logged and skipped, so the loop goes on to the next object; any other
                    // exception leaves the loop and reaches the outer catch, which logs it and
                    // rethrows.
                    try
                    {
                        ComponentInformationSet informationSet;
                        componentObject = ComponentObject.Get(lngRef, cardtypes, out informationSet);
                        ValidateDenyReadOnlyValidationRule(componentObject);
                        // TransactionScopeOption.RequiresNew gives each object its own
                        // transaction, so a failure on one object does not roll back updates
                        // already committed for earlier ones.
                        UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, null, null, CurrentAction.SetMetadata, TransactionScopeOption.RequiresNew);
                    }
                    catch (DalvoviaException e)
                    {
                        // componentObject is still null when the lookup itself failed; in that
                        // case the error is logged without related info. Otherwise the object's
                        // related info is attached so the entry identifies the object.
                        if (componentObject != null) e.RelatedInfo.Add(componentObject.GetRelatedInfo());
                        log.Add(new LogEntry(LogType.error, e));
                    }
                }
                // submit the tasks
                AggregationHelper.SubmitAllTasks();
                // The returned log has one error entry per failed object. For example, with three
                // references where only the second throws a DalvoviaException, the log holds one
                // entry and the other two are updated. When every update succeeds, the log is
                // empty.
                return log;
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                // The aggregation id and state are reset even when the batch throws, so later
                // calls on this thread do not find a leftover aggregation.
                BlockTimeStampHelper.Reset(blockName);
                AggregationIdHelper.Reset();
                AggregationStateHelper.Reset();
                LogService.MethodExit(timerToken);
            }
        }
        #endregion

        #region undo check-out
        /// <summary>
        /// UndoCheckOut for a DocumentObject
        /// </summary>
        /// <param name="lngRef"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public string UndoCheckOut(long lngRef, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // Undo check-out by lngRef: the object is loaded, checked against the read-only rule,
            // and then updated through the shared component update path with
            // CurrentAction.UndoCheckOut.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                CardTypeSetup.CardTypes cardtypes = GetCardTypes(true);
                ComponentObject componentObject = ComponentObject.Get(lngRef, cardtypes, out ComponentInformationSet informationSet);
                ValidateDenyReadOnlyValidationRule(componentObject);

                // The field set holds two language-level fields, CHECKED-OUT and FISHCHECKEDOUTBY,
                // built from their names alone by FieldValueFactory. These are the only fields
                // passed to the update for this action.
                IshFields ishFields = new IshFields();
                ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("CHECKED-OUT"), ISHLevel.Language, null));
                ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHCHECKEDOUTBY"), ISHLevel.Language, null));
                // TransactionScopeOption.Required joins an ambient transaction if one exists and
                // otherwise starts one. The string from UpdateComponentObject is returned to the
                // caller.
                return UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, null, null, CurrentAction.UndoCheckOut, TransactionScopeOption.Required);
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }

        /// <summary>
        /// UndoCheckOut for a DocumentObject
        /// </summary>
        /// <param name="logicalId"></param>
        /// <param name="ishVersion"></param>
        /// <param name="language"></param>
        /// <param name="resolution"></param>
        /// <param name="ishRequiredCurrentFields"></param>
        public void UndoCheckOut(string logicalId, IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshRequiredCurrentFields ishRequiredCurrentFields)
        {
            // Identifier-based undo check-out. The object is resolved from logical id, version,
            // language and resolution, the same two check-out fields are sent, and no result is
            // returned.
            TimerToken timerToken = LogService.MethodEnter(true);
            string blockName = BlockTimeStampHelper.Set();
            try
            {
                CardTypeSetup.CardTypes cardtypes = GetCardTypes(true);
                ComponentObject componentObject = GetComponentObject(logicalId, cardtypes, ref ishVersion, language, resolution, true, out ComponentInformationSet informationSet);

                IshFields ishFields = new IshFields();
                ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("CHECKED-OUT"), ISHLevel.Language, null));
                ishFields.Add(new IshField(FieldValueFactory.CreateFieldValue("FISHCHECKEDOUTBY"), ISHLevel.Language, null));
                UpdateComponentObject(informationSet, componentObject, ishFields, ishRequiredCurrentFields, null, null, CurrentAction.UndoCheckOut, TransactionScopeOption.Required);
            }
            catch (System.Exception e)
            {
                LogService.ErrorException(null, e);
                throw;
            }
            finally
            {
                BlockTimeStampHelper.Reset(blockName);
                LogService.MethodExit(timerToken);
            }
        }
        #endregion
    }
}
