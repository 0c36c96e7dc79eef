/*
 * Exposes folder operations (create, update, move, rename, delete, lookup, listing and shortcut
 * handling) as a thin layer over one business-layer folder object that the constructor builds and
 * every public method reuses. Most public operations run the same sequence: log entry, call
 * InitializeMethod, conform or parse the raw inputs, delegate to the business folder, and, where
 * the result is XML, validate the produced string against a schema before returning it. The
 * obsolete overloads with out parameters only forward to their value-returning twins, so logging
 * and validation run once, in the twin. Three private helpers support this: one maps the
 * folder-type enum to a list value, one builds a fixed field request for sub-folder listings, and
 * one validates and parses query XML for query folders.
 */
using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using BaseFolder = Dalvovia.RalreRa.API.Enumerations.API25.BaseFolder;
using IshFolderType = Dalvovia.RalreRa.API.Enumerations.API25.IshFolderType;
using ISHLevel = Dalvovia.RalreRa.Configuration.ISHLevel;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// Web-service facade over the business folder: each public method logs its entry, conforms and
    /// validates its input, calls the business layer, checks XML output against schemas, and wraps
    /// every failure in RalreRaException.
    /// </summary>
    public class Folder : APIClass, IFolder25
    {
        // ---------------------- CONSTRUCTOR SECTION ---------------------- \\
        #region Constructor

        private Dalvovia.RalreRa.Business.Folder _folder;

        /// <summary>
        /// Chains to the bool constructor with true, so the parameterless form always asks the base
        /// class to initialize the call context.
        /// </summary>
        public Folder() : this(true) { }

        /// <summary>
        /// The flag goes straight to APIClass; the business folder built below is the only instance
        /// state this class keeps, and every public method below delegates to it.
        /// </summary>
        public Folder(bool initializeCallContext) : base(initializeCallContext)
        {
            try
            {
                // Building the business folder can fail; the failure is logged and rethrown
                // wrapped in RalreRaException.
                _folder = new Dalvovia.RalreRa.Business.Folder();
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                throw new RalreRaException(exception);
            }
        }
        #endregion Constructor
        
        // ---------------------- METHOD SECTION ---------------------- \\
        #region Create/Update/MoveHierarchy/Rename/Delete
        public long Create(long parentFolderRef, string folderName, string ownedBy, List<string> readAccess, IshFolderType ishFolderType)
        {
            // Start method logic

            DisposableLogService.MethodEnter(new string[] { "parentFolderRef", "folderName", "ownedBy", "readAccess", "ishFolderType" }, new object[] { parentFolderRef, folderName, ownedBy, readAccess, ishFolderType });
            // InitializeMethod sits before the try block, so a failure there escapes without the
            // error-variable logging or the RalreRaException wrapping below.
            InitializeMethod();

            long folderRef;
            try
            {
                // Each parameter is overwritten with its conformed value. If a later step fails,
                // the catch block logs the conformed value; if conforming itself fails, it logs
                // the caller's original value.
                parentFolderRef = NumericStandard.ConformCardId("parentFolderRef", parentFolderRef);
                // The name check receives false here and in Rename, while both Update overloads
                // pass true for the new name.
                folderName = ValidateName("folderName", folderName, false);
                // The owner is parsed as a write-access list value and readAccess as a set of
                // read-access values. Both parses finish before the business call, so a bad owner
                // or reader aborts the creation before anything is written.
                IshLovValue ishLovValueOwnedBy = LOVValueParser.ParseWriteAccess("ownedBy", ownedBy);
                IshLovValues ishLovValuesReadAccess = LOVValueParser.ParseReadAccess("readAccess", readAccess);

                // ToLovValueFolderContentType turns the enum into a folder-content-type list
                // value. An enum value it does not map throws there and is wrapped like any other
                // failure.
                folderRef = _folder.Create(parentFolderRef, folderName, ishLovValueOwnedBy, ishLovValuesReadAccess, ToLovValueFolderContentType(ishFolderType));
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("parentFolderRef", parentFolderRef);
                DisposableLogService.ErrorVariables("folderName", folderName);
                DisposableLogService.ErrorVariables("ownedBy", ownedBy);
                DisposableLogService.ErrorVariables("readAccess", readAccess);
                // The enum is logged by its ToString form, so the log shows the member name rather
                // than a bare number.
                DisposableLogService.ErrorVariables("ishFolderType", ishFolderType.ToString());
                throw new RalreRaException(exception);
            }
            // folderRef is assigned only inside the try, and every catch path rethrows, so
            // reaching this return means the business call produced the reference.
            return folderRef;
        }

        /// <summary>
        /// Query-folder variant of Create. The steps match the folder-type overload, except that
        /// the xmlQuery text is turned into an IshFolderQuery and passed in place of a content
        /// type.
        /// </summary>
        public long Create(long parentFolderRef, string folderName, string ownedBy, List<string> readAccess, string xmlQuery)
        {
            // Start method logic

            DisposableLogService.MethodEnter(new string[] { "parentFolderRef", "folderName", "ownedBy", "readAccess" }, new object[] { parentFolderRef, folderName, ownedBy, readAccess });
            // The query XML is traced on its own at trace level rather than included in the
            // MethodEnter argument list.
            DisposableLogService.TraceVariables("xmlQuery", xmlQuery);
            InitializeMethod();

            long folderRef;
            try
            {
                parentFolderRef = NumericStandard.ConformCardId("parentFolderRef", parentFolderRef);
                folderName = ValidateName("folderName", folderName, false);
                IshLovValue ishLovValueOwnedBy = LOVValueParser.ParseWriteAccess("ownedBy", ownedBy);
                IshLovValues ishLovValuesReadAccess = LOVValueParser.ParseReadAccess("readAccess", readAccess);
                // The query is parsed last, after name and access checks. GenerateIshFolderQuery
                // turns a DalvoviaException into QueryFolderWithoutQueryException, and the catch
                // below then wraps that once more in RalreRaException.
                IshFolderQuery ishFolderQuery = GenerateIshFolderQuery(xmlQuery);

                folderRef = _folder.Create(parentFolderRef, folderName, ishLovValueOwnedBy, ishLovValuesReadAccess, ishFolderQuery);
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("parentFolderRef", parentFolderRef);
                DisposableLogService.ErrorVariables("folderName", folderName);
                DisposableLogService.ErrorVariables("ownedBy", ownedBy);
                DisposableLogService.ErrorVariables("readAccess", readAccess);
                DisposableLogService.ErrorVariables("xmlQuery", xmlQuery);
                throw new RalreRaException(exception);
            }
            return folderRef;
        }

        /// <summary>
        /// Changes the name and read access of an existing folder. Unlike Create, it keeps the
        /// TimerToken from MethodEnter so the finally block can hand it back to MethodExit.
        /// </summary>
        public void Update(long folderRef, string newFolderName, List<string> readAccess)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef", "newFolderName", "readAccess" }, new object[] { folderRef, newFolderName, readAccess });
            InitializeMethod();

            try
            {
                folderRef = NumericStandard.ConformCardId("folderRef", folderRef);
                // Passes true where Create and Rename pass false for the name flag; the conformed
                // name replaces the parameter and is what the catch logs.
                newFolderName = ValidateName("newFolderName", newFolderName, true);
                IshLovValues ishLovValuesReadAccess = LOVValueParser.ParseReadAccess("readAccess", readAccess);
                
                // The parsed read-access values, not the caller's string list, are sent to the
                // business layer.
                _folder.Update(folderRef, newFolderName, ishLovValuesReadAccess);
                // Exit method logic
                return;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                DisposableLogService.ErrorVariables("newFolderName", newFolderName);
                DisposableLogService.ErrorVariables("readAccess", readAccess);
                throw new RalreRaException(exception);
            }
            finally
            {
                // The finally block runs after the return inside the try and after the rethrow
                // alike, so exit is logged once for each call that got past InitializeMethod.
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        /// <summary>
        /// Same as the three-argument Update, but also replaces the folder query. The query is
        /// validated after the name and access list, so an invalid query is reported only when
        /// those earlier inputs were accepted.
        /// </summary>
        public void Update(long folderRef, string newFolderName, List<string> readAccess, string xmlQuery)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef", "newFolderName", "readAccess" }, new object[] { folderRef, newFolderName, readAccess });
            DisposableLogService.TraceVariables("xmlQuery", xmlQuery);
            InitializeMethod();

            try
            {
                folderRef = NumericStandard.ConformCardId("folderRef", folderRef);
                newFolderName = ValidateName("newFolderName", newFolderName, true);
                IshLovValues ishLovValuesReadAccess = LOVValueParser.ParseReadAccess("readAccess", readAccess);
                IshFolderQuery ishFolderQuery = GenerateIshFolderQuery(xmlQuery);
                
                // The business call receives both the access list and the parsed query, and they
                // are applied in one call.
                _folder.Update(folderRef, newFolderName, ishLovValuesReadAccess, ishFolderQuery);
                // Exit method logic
                return;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                DisposableLogService.ErrorVariables("newFolderName", newFolderName);
                DisposableLogService.ErrorVariables("readAccess", readAccess);
                DisposableLogService.ErrorVariables("xmlQuery", xmlQuery);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        /// <summary>
        /// Both references are conformed on their own, and either can fail first. The business call
        /// receives the folder to move first and the target parent second.
        /// </summary>
        public void Move(long folderRef, long toFolderRef)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef", "toFolderRef" }, new object[] { folderRef, toFolderRef });
            InitializeMethod();

            try
            {
                folderRef = NumericStandard.ConformCardId("folderRef", folderRef);
                toFolderRef = NumericStandard.ConformCardId("toFolderRef", toFolderRef);
                
                // Only conformed values reach the business layer; a rejected reference ends the
                // call before any move is attempted.
                _folder.Move(folderRef, toFolderRef);
                // Exit method logic
                return;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                DisposableLogService.ErrorVariables("toFolderRef", toFolderRef);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        /// <summary>
        /// Changes only the name and leaves read access as it is; the name check uses the same
        /// false flag as Create.
        /// </summary>
        public void Rename(long folderRef, string newFolderName)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef", "newFolderName" }, new object[] { folderRef, newFolderName });
            InitializeMethod();

            try
            {
                folderRef = NumericStandard.ConformCardId("folderRef", folderRef);
                newFolderName = ValidateName("newFolderName", newFolderName, false);
                
                _folder.Rename(folderRef, newFolderName);
                // Exit method logic
                return;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                DisposableLogService.ErrorVariables("newFolderName", newFolderName);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        /// <summary>
        /// Only the reference is conformed here; what is deleted and what happens to the folder's
        /// contents is decided by the business folder.
        /// </summary>
        public void Delete(long folderRef)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef" }, new object[] { folderRef });
            InitializeMethod();

            try
            {
                folderRef = NumericStandard.ConformCardId("folderRef", folderRef);
                
                _folder.Delete(folderRef);
                // Exit method logic
                return;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }
        
        #endregion Create/Update/MoveHierarchy/Rename/Delete

        #region GetMetadata

        /// <summary>
        /// Neither the base folder nor the path is conformed here. ToCore translates the enum to
        /// its core counterpart, the path is passed as given, and the out folderRef is filled by
        /// the business call. When that call throws, the caller gets a RalreRaException instead of
        /// a result.
        /// </summary>
        public bool Exists(BaseFolder baseFolder, List<string> folderPath, out long folderRef)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "baseFolder", "folderPath" }, new object[] { baseFolder, folderPath });
            InitializeMethod();

            try
            {
                return _folder.Exists(baseFolder.ToCore(), folderPath, out folderRef);
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("baseFolder", baseFolder.ToString());
                DisposableLogService.ErrorVariables("folderPath", folderPath);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        /// <summary>
        /// The false argument makes the attribute a compiler warning, not an error. The wrapper
        /// forwards to the value-returning overload, which does all the logging and validation.
        /// </summary>
        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(Dalvovia.RalreRa.API.Enumerations.API25.BaseFolder baseFolder, string xmlRequestedMetadata, out string xmlFolderList)
        {
            xmlFolderList = GetMetadata(baseFolder, xmlRequestedMetadata);
        }

        /// <summary>
        /// Returns metadata for a base folder. The request XML is validated and parsed, system
        /// fields are checked, the business result is serialised with the same field set, and the
        /// output is validated as ISHFolders XML.
        /// </summary>
        public string GetMetadata(Dalvovia.RalreRa.API.Enumerations.API25.BaseFolder baseFolder, string xmlRequestedMetadata)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "baseFolder" }, new object[] { baseFolder });
            DisposableLogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();

            try
            {
                // The request XML is checked against ISHGeneralRequestedFields before parsing.
                // Because the string is passed by ref, CreateIshRequestedFields reads, and the
                // catch logs, whatever text Validate leaves in the variable.
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                // CheckSystemFields runs on the parsed request before any folder data is fetched,
                // so a rejected field ends the call before the fetch.
                _folder.CheckSystemFields(ishRequestedFields);

                // The same requested-field set drives both the fetch and the serialisation, so the
                // XML lists the fields the caller asked for.
                string xmlFolderList = _folder.GetMetadata(baseFolder.ToCore(), ishRequestedFields).ToString(ishRequestedFields, false);

                // The output is validated against ISHFolders before it is returned. A mismatch
                // throws and is wrapped exactly like an input failure.
                Schema.Validate(SchemaId.ISHFolders, "xmlFolderList", ref xmlFolderList, false);

                return xmlFolderList;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("baseFolder", baseFolder.ToString());
                DisposableLogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(long folderRef, string xmlRequestedMetadata, out string xmlFolderList)
        {
            xmlFolderList = GetMetadata(folderRef, xmlRequestedMetadata);
        }

        /// <summary>
        /// Same pipeline as the base-folder overload, but the folder is addressed by its card
        /// reference.
        /// </summary>
        public string GetMetadata(long folderRef, string xmlRequestedMetadata)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef" }, new object[] { folderRef });
            DisposableLogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();

            try
            {
                // Here the conformed value is not stored, so the business call and the catch block
                // use folderRef as it was received.
                NumericStandard.ConformCardId("folderRef", folderRef);

                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);

                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _folder.CheckSystemFields(ishRequestedFields);

                string xmlFolderList = _folder.GetMetadata(folderRef, ishRequestedFields).ToString(ishRequestedFields, false);

                Schema.Validate(SchemaId.ISHFolders, "xmlFolderList", ref xmlFolderList, false);

                return xmlFolderList;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                DisposableLogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetMetadata(Dalvovia.RalreRa.API.Enumerations.API25.BaseFolder baseFolder, List<string> folderPath,
            string xmlRequestedMetadata, out string xmlFolderList)
        {
            xmlFolderList = GetMetadata(baseFolder, folderPath, xmlRequestedMetadata);
        }
        
        /// <summary>
        /// Adds an optional path below the base folder to the base-folder overload.
        /// </summary>
        public string GetMetadata(Dalvovia.RalreRa.API.Enumerations.API25.BaseFolder baseFolder, List<string> folderPath,
            string xmlRequestedMetadata)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "baseFolder", "folderPath" }, new object[] { baseFolder, folderPath });
            DisposableLogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();

            try
            {
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _folder.CheckSystemFields(ishRequestedFields);

                string xmlFolderList;
                // Example: folderPath null or [] falls through to the base-folder call and gives
                // the same XML as GetMetadata(baseFolder, xml). A path of ["A","B"] goes to the
                // overload that also takes the path.
                if (null == folderPath || 0 == folderPath.Count)
                {
                    xmlFolderList = _folder.GetMetadata(baseFolder.ToCore(), ishRequestedFields).ToString(ishRequestedFields, false);
                }
                else
                {
                    xmlFolderList = _folder.GetMetadata(baseFolder.ToCore(), folderPath, ishRequestedFields).ToString(ishRequestedFields, false);
                }

                // Both branches end in the same ISHFolders validation, so the output contract does
                // not depend on whether a path was given.
                Schema.Validate(SchemaId.ISHFolders, "xmlFolderList", ref xmlFolderList, false);

                return xmlFolderList;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("baseFolder", baseFolder.ToString());
                DisposableLogService.ErrorVariables("folderPath", folderPath);
                DisposableLogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        /// <summary>
        /// Obsolete out-parameter form; it forwards to the value-returning RetrieveMetadata.
        /// </summary>
        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RetrieveMetadata(List<long> folderRefs, string xmlRequestedMetadata, out string xmlFolderList)
        {
            xmlFolderList = RetrieveMetadata(folderRefs, xmlRequestedMetadata);
        }

        /// <summary>
        /// Fetches metadata for an explicit list of folder references instead of a base folder or
        /// path.
        /// </summary>
        public string RetrieveMetadata(List<long> folderRefs, string xmlRequestedMetadata)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRefs" }, new object[] { folderRefs });
            DisposableLogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();

            try
            {
                // The caller's list is parsed into a UniqueLongList, with false as the flag. The
                // parsed list, not the raw one, goes to the business layer, and the raw list is
                // what the catch logs.
                UniqueLongList folderRefList = StringParser.ParseLongList("folderRefs", folderRefs, false);
         
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                IshRequestedFields ishRequestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
                _folder.CheckSystemFields(ishRequestedFields);

                // Both flags to the business call are false. The result is serialised with only
                // the requested fields, unlike the two-argument ToString used by GetMetadata.
                string xmlFolderList = _folder.RetrieveMetadata(folderRefList, ishRequestedFields, false, false).ToString(ishRequestedFields);

                Schema.Validate(SchemaId.ISHFolders, "xmlFolderList", ref xmlFolderList, false);

                return xmlFolderList;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRefs", folderRefs);
                DisposableLogService.ErrorVariables("xmlRequestedMetadata", xmlRequestedMetadata);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }
        #endregion GetMetadata

        #region Folder Contents
        /// <summary>
        /// Obsolete out-parameter form of GetSubFolders for a base folder.
        /// </summary>
        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetSubFolders(BaseFolder baseFolder, out string xmlFolderList)
        {
            xmlFolderList = GetSubFolders(baseFolder);
        }

        /// <summary>
        /// Takes no field request from the caller. The field set always comes from
        /// GenerateFolderIshFields, and serialisation passes true where the metadata methods pass
        /// false.
        /// </summary>
        public string GetSubFolders(BaseFolder baseFolder)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "baseFolder" }, new object[] { baseFolder });
            InitializeMethod();

            try
            {
                // A new field set is built for each call, so nothing requested here carries over
                // between calls.
                IshRequestedFields ishRequestedFields = GenerateFolderIshFields();

                string xmlFolderList = _folder.GetSubFolders(baseFolder.ToCore(), ishRequestedFields).ToString(ishRequestedFields, true);

                Schema.Validate(SchemaId.ISHFolders, "xmlFolderList", ref xmlFolderList, false);

                return xmlFolderList;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("baseFolder", baseFolder.ToString());
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }

        }

        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetSubFolders(long folderRef, out string xmlFolderList)
        {
            xmlFolderList = GetSubFolders(folderRef);
        }

        /// <summary>
        /// Same as the base-folder listing, but the parent is given as a folder reference, which is
        /// conformed and stored first.
        /// </summary>
        public string GetSubFolders(long folderRef)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef" }, new object[] { folderRef });
            InitializeMethod();

            try
            {
                folderRef = NumericStandard.ConformCardId("folderRef", folderRef);

                IshRequestedFields ishRequestedFields = GenerateFolderIshFields();

                // The fixed field set is used for both the fetch and the ToString call, matching
                // the base-folder overload.
                string xmlFolderList = _folder.GetSubFolders(folderRef, ishRequestedFields).ToString(ishRequestedFields, true);

                Schema.Validate(SchemaId.ISHFolders, "xmlFolderList", ref xmlFolderList, false);

                return xmlFolderList;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void GetContents(long folderRef, out string xmlObjectList)
        {
            xmlObjectList = GetContents(folderRef);
        }
        /// <summary>
        /// Lists the objects in a folder, not its sub-folders. The result is serialised with
        /// ToString(null), meaning no requested-field set, and checked against the ISHObjects
        /// schema instead of ISHFolders.
        /// </summary>
        public string GetContents(long folderRef)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef" }, new object[] { folderRef });
            InitializeMethod();

            try
            {
                // As in GetMetadata by reference, the conformed value is discarded and the
                // business call uses folderRef as received.
                NumericStandard.ConformCardId("folderRef", folderRef);

                string xmlObjectList = _folder.GetContents(folderRef).ToString(null);

                Schema.Validate(SchemaId.ISHObjects, "xmlObjectList", ref xmlObjectList, false);

                return xmlObjectList;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }

        #endregion Folder Contents

        #region FolderLocation and FolderExists
        /// <summary>
        /// Returns a folder's location through three out parameters. On success, all three are
        /// assigned before the return inside the try; on failure, the method throws instead.
        /// </summary>
        public void FolderLocation(long folderRef, out BaseFolder baseFolder, out List<string> folderPath, out List<long> folderRefs)
        {
            // Start method logic
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef" }, new object[] { folderRef });
            InitializeMethod();

            try
            {
                NumericStandard.ConformCardId("folderRef", folderRef);

                Core.BaseFolder cBaseFolder;
                // The business layer fills the path and reference lists directly into the caller's
                // out parameters and returns the base folder as a core enum in a local.
                _folder.FolderLocation(folderRef, out cBaseFolder, out folderPath, out folderRefs);
                // ToAPI25 converts the core base folder back to the API25 enum. This is the
                // reverse of the ToCore conversion used by Exists and GetMetadata.
                baseFolder = cBaseFolder.ToAPI25();
                // Exit method logic
                return;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit(timerTokenMethod);
            }
        }
        #endregion FolderLocation and FolderExists
        
        #region ShortCuts
        /// <summary>
        /// Obsolete out-parameter form; it forwards to the value-returning AddShortCuts.
        /// </summary>
        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void AddShortCuts(long folderRef, List<string> logicalIds, out string xmlErrorReport)
        {
            xmlErrorReport = AddShortCuts(folderRef, logicalIds);
        }

        /// <summary>
        /// Adds shortcuts to a folder. The folder reference and logical ids go unchanged to the
        /// business layer, which returns a report object; its XML is validated against ISHLogObject
        /// and returned.
        /// </summary>
        public string AddShortCuts(long folderRef, List<string> logicalIds)
        {
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef", "logicalIds" }, new object[] { folderRef, logicalIds });
            InitializeMethod();

            // Starts as an empty string so the finally block can pass it to MethodExit even when
            // the business call throws before any assignment; C# definite assignment requires a
            // value there.
            string xmlErrorReport = string.Empty;
            try
            {
                xmlErrorReport = _folder.AddShortCuts(folderRef, logicalIds).GetXml();

                // If validation fails, the variable already holds the unvalidated report, and that
                // text is what MethodExit logs.
                Schema.Validate(SchemaId.ISHLogObject, "xmlErrorReport", ref xmlErrorReport, false);

                return xmlErrorReport;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                DisposableLogService.ErrorVariables("logicalIds", logicalIds);
                throw new RalreRaException(exception);
            }
            finally
            {
                // Unlike the other methods, this exit call also logs the report. After a failure,
                // that is the empty string or the report produced before validation failed.
                DisposableLogService.MethodExit("xmlErrorReport", xmlErrorReport, timerTokenMethod);
            }
        }

        /// <summary>
        /// Obsolete out-parameter form; it forwards to the value-returning RemoveShortCuts.
        /// </summary>
        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void RemoveShortCuts(long folderRef, List<string> logicalIds, out string xmlErrorReport)
        {
            xmlErrorReport = RemoveShortCuts(folderRef, logicalIds);
        }

        /// <summary>
        /// Mirror of AddShortCuts: the same unconformed inputs, the same ISHLogObject validation
        /// and the same exit logging of the report.
        /// </summary>
        public string RemoveShortCuts(long folderRef, List<string> logicalIds)
        {
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef", "logicalIds" }, new object[] { folderRef, logicalIds });
            InitializeMethod();

            string xmlErrorReport = string.Empty;
            try
            {
                // GetXml serialises the business report object, so partial outcomes come back as
                // report content rather than as an exception.
                xmlErrorReport = _folder.RemoveShortCuts(folderRef, logicalIds).GetXml();

                Schema.Validate(SchemaId.ISHLogObject, "xmlErrorReport", ref xmlErrorReport, false);

                return xmlErrorReport;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", folderRef);
                DisposableLogService.ErrorVariables("logicalIds", logicalIds);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit("xmlErrorReport", xmlErrorReport, timerTokenMethod);
            }
        }

        /// <summary>
        /// Obsolete out-parameter form; it keeps the target-first argument order when forwarding.
        /// </summary>
        [ObsoleteAttribute("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.", false)]
        public void MoveObjects(long toFolderRef, List<string> logicalIds, long fromFolderRef, out string xmlErrorReport)
        {
            xmlErrorReport = MoveObjects(toFolderRef, logicalIds, fromFolderRef);
        }

        /// <summary>
        /// The target folder comes first and the source folder last, and they are forwarded to the
        /// business layer in that same order. None of the references is conformed here.
        /// </summary>
        public string MoveObjects(long toFolderRef, List<string> logicalIds, long fromFolderRef)
        {
            TimerToken timerTokenMethod = DisposableLogService.MethodEnter(new string[] { "folderRef", "logicalIds", "fromFolderRef" }, new object[] { toFolderRef, logicalIds, fromFolderRef });
            InitializeMethod();

            string xmlErrorReport = string.Empty;
            try
            {
                // As with the shortcut methods, the outcome comes back as a report object turned
                // into XML and validated against ISHLogObject.
                xmlErrorReport = _folder.MoveObjects(toFolderRef, logicalIds, fromFolderRef).GetXml();

                Schema.Validate(SchemaId.ISHLogObject, "xmlErrorReport", ref xmlErrorReport, false);

                return xmlErrorReport;
            }
            catch (Exception exception)
            {
                DisposableLogService.ErrorException(exception);
                DisposableLogService.ErrorVariables("folderRef", toFolderRef);
                DisposableLogService.ErrorVariables("logicalIds", logicalIds);
                DisposableLogService.ErrorVariables("fromFolderRef", fromFolderRef);
                throw new RalreRaException(exception);
            }
            finally
            {
                DisposableLogService.MethodExit("xmlErrorReport", xmlErrorReport, timerTokenMethod);
            }
        }
        #endregion ShortCuts

        // ---------------------- SUB SECTION ---------------------- \\
        #region Sub
        private IshLovValue ToLovValueFolderContentType(IshFolderType ishFolderType)
        {
            // Maps each of the eight listed enum members to a fixed list-value key, then parses
            // that key as a folder-content-type value. Example: ISHLibrary gives "VDOCTYPELIB",
            // which is then passed to ParseFolderContentType.
            string value;
            switch (ishFolderType)
            {
                case IshFolderType.ISHNone:
                    value = "VDOCTYPENONE";
                    break;
                case IshFolderType.ISHModule:
                    value = "VDOCTYPEMAP";
                    break;
                case IshFolderType.ISHMasterDoc:
                    value = "VDOCTYPEMASTER";
                    break;
                case IshFolderType.ISHLibrary:
                    value = "VDOCTYPELIB";
                    break;
                case IshFolderType.ISHTemplate:
                    value = "VDOCTYPETEMPLATE";
                    break;
                case IshFolderType.ISHIllustration:
                    value = "VDOCTYPEILLUSTRATION";
                    break;
                case IshFolderType.ISHPublication:
                    value = "VDOCTYPEPUBLICATION";
                    break;
                case IshFolderType.ISHReference:
                    value = "VDOCTYPEREFERENCE";
                    break;
                default:
                    // Any other value, such as a number cast to the enum, throws the
                    // NotImplementedException from Dalvovia.Utilities.Common.Exceptions, not the
                    // System one.
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown IshFolderType");
            }
            // The key is parsed under the name "IshFolderType", so a rejection is reported against
            // that name rather than against the caller's parameter name.
            return LOVValueParser.ParseFolderContentType("IshFolderType", value);
        }
        /// <summary>
        /// Builds a new collection of seven fields, all at ISHLevel.None, for each call. A field
        /// added or removed here changes the XML of both GetSubFolders overloads.
        /// </summary>
        private IshRequestedFields GenerateFolderIshFields()
        {
            IshRequestedFields ishRequestedFields = new IshRequestedFields();
            ishRequestedFields.Add(new IshRequestedField("FNAME", ISHLevel.None)); // Requested for attribute naming
            ishRequestedFields.Add(new IshRequestedField("FDOCUMENTTYPE", ISHLevel.None)); // Requested for attribute isrootfolder
            ishRequestedFields.Add(new IshRequestedField("CREATED-ON", ISHLevel.None)); // Requested for attribute created-on
            ishRequestedFields.Add(new IshRequestedField("MODIFIED-ON", ISHLevel.None)); // Requested for attribute modified-on
            ishRequestedFields.Add(new IshRequestedField("FISHQUERY", ISHLevel.None)); // Requested for attribute isqueryfolder
            ishRequestedFields.Add(new IshRequestedField("FUSERGROUP", ISHLevel.None)); // Requested for attribute access-rights
            ishRequestedFields.Add(new IshRequestedField("READ-ACCESS", ISHLevel.None)); // Requested for attribute read-access
            return ishRequestedFields;
        }
        /// <summary>
        /// Turns query XML into an IshFolderQuery. Used by the Create and Update overloads that
        /// take xmlQuery.
        /// </summary>
        private Dalvovia.RalreRa.BorderControl.IshFolderQuery GenerateIshFolderQuery(string xmlQuery)
        {
            try
            {
                // The query is validated against ISHFolderQuery before construction. Since it is
                // passed by ref, the constructor receives the text as Validate leaves it.
                Schema.Validate(SchemaId.ISHFolderQuery, "xmlQuery", ref xmlQuery, false);

                return new Dalvovia.RalreRa.BorderControl.IshFolderQuery(xmlQuery);
            }
            catch (DalvoviaException exception)
            {
                // Only DalvoviaException is converted here; any other exception goes unchanged to
                // the calling method's catch block. The description stays empty unless the lookup
                // below succeeds.
                string description = string.Empty;
                try
                {
                    // The description comes from the current authorization object. Any failure in
                    // that lookup is swallowed so that the original error is still reported, only
                    // with an empty description.
                    description = Dalvovia.RalreRa.Core.Identity.Authorization.Current.GetErrorDescription(exception);
                }
                catch
                {
                }

                // Both the original exception and the description are passed on, so the caller's
                // RalreRaException wraps a query-specific exception instead of the raw validation
                // or parse error.
                throw new QueryFolderWithoutQueryException(exception, description);
            }
        }
        protected override StringConformMode GetNameStringConformMode()
        {
            // Names are only trimmed; the base class applies this mode to names passed through
            // ValidateName.
            return StringConformMode.None;
        }
        #endregion Sub
    }
}
