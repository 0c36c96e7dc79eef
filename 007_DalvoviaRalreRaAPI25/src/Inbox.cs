using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.Core.Identity.Interfaces;
using Dalvovia.Utilities.Common.Exceptions;

using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Business;

namespace Dalvovia.RalreRa.API25
{
    /// <summary>
    /// This class is the only class which can be used in Interface from outside
    /// Access to the Inbox
    /// </summary>
    public class Inbox : APIClass, IInbox25
    {
#region Private member variables

        /// <summary>
        /// The business class
        /// </summary>
        private IInbox _inbox;
#endregion

#region Constructors

        /// <summary>
        /// Default constructor of Inbox class. Business objects are auto-created
        /// </summary>
        public Inbox()
            : this(true)
        { }
        /// <summary>
        /// Constructor of Inbox class with a business object
        /// </summary>
        /// <param name="inbox">Business object</param>
        /// <param name="authorizationService">The IShauthorization service.</param>
        /// <param name="logService">The log service.</param>
        internal Inbox(IInbox inbox, IAuthorizationService authorizationService, ILogService logService)
            : base(authorizationService, logService, false)
        {
            // A null business object is rejected here, so every API method can use _inbox without
            // checking it.
            if (inbox == null)
            { throw new RequiredParameterNotFoundException("inbox", "An instance of the Inbox business component has null reference"); }
            // The base is built with initializeCallContext set to false, so this constructor sets
            // up no call context of its own.
            Initialize(inbox);
        }
        /// <summary>
        /// Constructor of Inbox class. Business objects are auto-created
        /// </summary>
        /// <param name="initializeCallContext">could be set to false for performance reasons, means don't initialize properties and don't initialize business layer</param>
        public Inbox(bool initializeCallContext)
            : base(initializeCallContext)
        {
            // The parameterless constructor ends up here with true, so callers that do not inject
            // a business object always get a new one.
            Initialize(new Dalvovia.RalreRa.Business.Inbox());
        }
#endregion
#region IInbox25 Members

        /// <summary>
        /// Get inbox names.
        /// </summary>
        /// <returns>List of inboxes</returns>
        public IList<string> GetInboxNames()
        {
            TimerToken tt = BaseDisposableService.LogService.MethodEnter();
            // This runs before the try block, so a failure here is not wrapped in
            // RalreRaException or logged by the catch below.
            InitializeMethod();
            try
            {
                // Any failure from the business layer is logged and rethrown as
                // RalreRaException, so callers only ever see that one exception type.
                return _inbox.GetInboxNames();
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                throw new RalreRaException(exc);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(tt);
            }
        }


        /// <summary>
        /// Get content of an inbox with metadata
        /// </summary>
        /// <param name="inboxName">The inbox's name from IshFolder.ObjectName.</param>
        /// <param name="xmlRequestedMetadata">An XML defintion of the metadata that is requested</param>
        /// <returns>A block of XML containing the requested metadata</returns>
        public string GetInboxContent(string inboxName, string xmlRequestedMetadata)
        {
            // Only inboxName is logged at entry; the metadata XML is traced on its own line
            // because it can be large.
            TimerToken tt = BaseDisposableService.LogService.MethodEnter(new string[] { "inboxName" }, new object[] { inboxName });
            BaseDisposableService.LogService.TraceVariables("xmlRequestedMetadata", xmlRequestedMetadata);
            InitializeMethod();
            try
            {
                // The name is parsed as a required, non-empty string and then conformed with the
                // name mode of this class.
                inboxName = StringStandard.Conform("inboxName", StringParser.ParseString("inboxName", inboxName, false, false), this.GetNameStringConformMode());
                // The ref argument lets the validator hand back a normalized form of the XML, and
                // that form is the one parsed on the next line.
                Schema.Validate(SchemaId.ISHGeneralRequestedFields, "xmlRequestedMetadata", ref xmlRequestedMetadata, true);
                  // requestedFields keeps exactly what the caller asked for; only this set is
                  // written to the output XML.
                  IshRequestedFields requestedFields = CreateIshRequestedFields(xmlRequestedMetadata);
            (new DocumentObject()).CheckSystemFields(requestedFields);
                  // The business query gets a copy, so the language field added below is fetched
                  // but never shows up in the caller's result.
                  IshRequestedFields checkedRequestedFields = new IshRequestedFields(requestedFields.ToArray());
                // Automatically added
                if (! checkedRequestedFields.HasLevel(ISHLevel.Language))
                {
                    // If no language-level field was requested, DOC-LANGUAGE is added so that each
                    // object can be resolved at language level, which LanguageCardId below depends
                    // on.
                    checkedRequestedFields.Add(new IshRequestedField("DOC-LANGUAGE", ISHLevel.Language));
                }

                // checkedRequestedFields may hold more fields than requestedFields, because
                // DOC-LANGUAGE can be added above.
                IshObjects ishobjects = _inbox.GetInboxContentByName(inboxName, checkedRequestedFields);
                using (IshXmlWriter xml = new IshXmlWriter())
                {
                    // The original requestedFields is passed here, not the checked copy, so fields
                    // that were added automatically stay out of the XML.
                    GetInboxXml(ishobjects, xml, requestedFields);
                    return xml.ToString();
                }
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                throw new RalreRaException(exc);
            }
            finally
            {
                BaseDisposableService.LogService.MethodExit(tt);
            }
        }
        
        /// <summary>
        /// Gets XML for the inbox retriever
        /// </summary>
        /// <param name="ishObjects">the list of IshObjects</param>
        /// <param name="xmlWriter">Writes fieldelements and attributes to some steam</param>
        /// <param name="requestedMetadata">List of requested metadata</param>
        private void GetInboxXml(IshObjects ishObjects, IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata)
        {
            // The resolver is only needed when metadata is requested; a null requestedMetadata
            // skips both resolving and releasing it.
            IFieldValueResolver fieldValueResolver = null;
            Lazy<IFieldValueResolver> lazyResolver = null;
            try
            {
                if (requestedMetadata != null)
                {
                    // The lazy wrapper is kept so that the finally block can hand back the same
                    // instance it was given.
                    lazyResolver = MEFDependencyResolver.Resolve<IFieldValueResolver>();
                    fieldValueResolver = lazyResolver.Value;
                    // All field values are loaded in one batch before the loop, so each object
                    // does not have to query them separately.
                    fieldValueResolver.LoadFields(ishObjects, requestedMetadata);
                    // Fill fields of the objects
                }
                xmlWriter.WriteStartElement("ishobjects");
                foreach (IshObjectComponent ishObjectComponent in ishObjects.List)
                {
                    // InitializeXml opens an element that is closed by WriteEndElement at the end
                    // of each loop pass, so the attribute and fields written in between land
                    // inside it.
                    ishObjectComponent.InitializeXml(ref xmlWriter);
                    string inboxRef = ishObjectComponent.LanguageCardId.ToString();
                    // ishinboxref holds the LanguageCardId, which is the language-level reference
                    // of the item in the inbox.
                    xmlWriter.WriteAttributeString("ishinboxref", inboxRef);
                    // An empty field list writes no field block at all, while the resolver is
                    // still loaded and released.
                    if (requestedMetadata != null && requestedMetadata.Count > 0)
                    {
                        ishObjectComponent.AppendIshFieldsXml(ref xmlWriter, requestedMetadata, fieldValueResolver);
                    }
                    xmlWriter.WriteEndElement();
                }
                // This closes the ishobjects element, so an empty inbox gives an empty ishobjects
                // element.
                xmlWriter.WriteEndElement();
            }
            finally
            {
                // The release runs even when writing fails, so a resolved instance is not left
                // held after an exception.
                if (lazyResolver != null)
                {
                    // Release the resolved instance
                    MEFDependencyResolver.Release(lazyResolver);
                }
            }
        }

        /// <summary>
        /// Is mainly used for string comformation. The property is implemented in each API class and it also allow to check some special rules.
        /// E.g. for the folders are checked that no '/' character is used in the string because it is the folder path separator.
        /// </summary>
        protected override StringConformMode GetNameStringConformMode()
        {
            // GetInboxContent uses this mode when it conforms the inbox name.
            return StringConformMode.None;
        }

        /// <summary>
        /// Initializes internal attributes
        /// </summary>
        /// <param name="inbox"></param>
        private void Initialize(IInbox inbox)
        {
            // The assignment is wrapped so that any failure during initialization reaches the
            // caller as RalreRaException.
            try
            {
                _inbox = inbox;
            }
            catch (Exception exc)
            {
                BaseDisposableService.LogService.ErrorException(exc);
                throw new RalreRaException(exc);
            }
        }
#endregion
    }  // The end of the class
} // The end of the namespace Dalvovia.RalreRa.API25
