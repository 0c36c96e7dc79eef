using System;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshTranslationJob;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;


namespace Dalvovia.RalreRa.API25 {
    /// <summary>
    /// Offers API functions regarding Translation job templates metadata
    /// </summary>
    public class TranslationTemplate : APIClass, ITranslationTemplate25 {
        
        #region private fields & constructor
        private Dalvovia.RalreRa.Business.TranslationTemplate _translationTemplate;

        /// <summary>
        /// Constructor, initializes
        /// </summary>
        public TranslationTemplate() : this(initializeCallContext: true) {
        }
        /// <summary>
        /// Constructor, initializes
        /// </summary>
        public TranslationTemplate(bool initializeCallContext) : base(initializeCallContext) {
            // A failure building the business object is logged and wrapped here, so even
            // construction surfaces as an RalreRaException and the object is never left without
            // _translationTemplate.
            try {
                _translationTemplate = new Dalvovia.RalreRa.Business.TranslationTemplate();
            } catch (Exception exception) {
                LogService.ErrorException(null, exception);
                throw new RalreRaException(exception);
            }
        }
        #endregion
        #region public members


        #region Retrieve
        /// <summary>
        /// Will retrieve a list of metadata from the DataBase containing all existing translation job template metadata.
        /// </summary>
        /// <param name="xmlTranslationTemplateList">[out] <para>Type: System.String </para><para>Localizable: False</para><para>Explanation: Xml containing metadata about all existing translation job templates</para><para>Schema: <see href="InformationshareWebSite/API/SchemaFiles/TranslationTemplateList.xsd"></see> </para></param>
        /// <exception cref="RalreRaException">Wrapps internal exceptions</exception>
        [Obsolete("Use a method with the same name which returns a value instead of out parameter.")]
        public void Retrieve(out String xmlTranslationTemplateList) {
            // This obsolete form only forwards to the returning overload, so logging, validation
            // and error wrapping stay in one place.
            xmlTranslationTemplateList = Retrieve();
        }
        /// <summary>
        /// Will retrieve a list of metadata from the DataBase containing all existing translation job template metadata.
        /// </summary>
        /// <exception cref="RalreRaException">Wrapps internal exceptions</exception>
        /// <returns>Xml containing metadata about all existing translation job templates. Schema: <see href="InformationshareWebSite/API/SchemaFiles/TranslationTemplateList.xsd"></see>.</returns>
        public string Retrieve() {
            TimerToken methodToken = LogService.MethodEnter();
            // InitializeMethod runs before the try, so any exception it throws reaches the caller
            // unwrapped and unlogged, although the method-exit log is never written either.
            InitializeMethod();
            try {
                var result = _translationTemplate.Retrieve().ToString();
                // The result is validated against the result schema, not the input schema used by
                // Create, so a business layer that produces invalid XML fails this call instead of
                // handing bad output to clients.
                Schema.Validate(SchemaId.ISHTranslationTemplates_Out, "xmlTranslationTemplateList", result);
                return result;
            } catch (Exception exception) {
                LogService.ErrorException(null, exception);
                throw new RalreRaException(exception);
            } finally {
                // MethodExit sits in finally so the timer token is closed on success and on
                // failure alike.
                LogService.MethodExit(methodToken);
            }
        }
        #endregion

        #region Create
        /// <summary>
        /// Will create a list of translation job templates in the database.
        /// </summary>
        /// <param name="xmlTranslationTemplateList">[in] <para>Type: System.String </para><para>Localizable: False</para><para>Explanation: Xml containing metadata for all translation job templates.</para><para>Schema: <see href="InformationshareWebSite/API/SchemaFiles/TranslationTemplateList.xsd"></see> </para></param>
        /// <exception cref="AdministratorRightRequiredException">If the production validation rules are active then this API endpoint also checks for administrator privileges in the current production stream context.</exception>
        /// <exception cref="RalreRaException">Wrapps internal exceptions</exception>
        public void Create(String xmlTranslationTemplateList) {
            TimerToken methodToken = LogService.MethodEnter();
            InitializeMethod();
            try {
                // The input is checked against the list schema before parsing, so malformed XML
                // fails here and never reaches IshTranslationJobTemplates or the database.
                Schema.Validate(SchemaId.ISHTranslationTemplates_In, "xmlTranslationTemplateList", xmlTranslationTemplateList);
                var templateList = new IshTranslationJobTemplates(xmlTranslationTemplateList);
                // Only a NotEnoughPrivilegesException from the business call is mapped to
                // AdministratorRightRequiredException; the catch below still wraps that result in
                // an RalreRaException, so callers see the privilege failure as the inner
                // exception.
                ThrowOnException(
                    () => _translationTemplate.Create(templateList),
                    (NotEnoughPrivilegesException innerException) => new AdministratorRightRequiredException(innerException));
            } catch (Exception exception) {
                LogService.ErrorException(null, exception);
                // The raw input XML is logged only on failure, so the logs hold what caused the
                // error without recording every successful create.
                LogService.ErrorVariables("xmlTranslationTemplateList", xmlTranslationTemplateList);
                throw new RalreRaException(exception);
            } finally {
                LogService.MethodExit(methodToken);
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Delete will remove all translation job templates
        /// </summary>
        /// <exception cref="AdministratorRightRequiredException">If the production validation rules are active then this API endpoint also checks for administrator privileges in the current production stream context.</exception>
        /// <exception cref="RalreRaException">Wrapps internal exceptions</exception>
        public void Delete() {
            TimerToken methodToken = LogService.MethodEnter();
            InitializeMethod();
            try {
                // This removes every template at once; the privilege exception is mapped here just
                // as it is for the single-template delete.
                ThrowOnException(
                    () => _translationTemplate.Delete(),
                    (NotEnoughPrivilegesException innerException) => new AdministratorRightRequiredException(innerException));
            } catch (Exception exception) {
                LogService.ErrorException(null, exception);
                throw new RalreRaException(exception);
            } finally {
                LogService.MethodExit(methodToken);
            }
        }
        /// <summary>
        /// Delete will remove a translation job template
        /// </summary>
        /// <param name="translationJobType">[in] <para>Type: LovTranslationJobType </para><para>Localizable: False</para><para>Explanation: Translation job type</para><para>Schema: <see href="InformationshareWebSite/API/SchemaFiles/common.xsd"></see>, <see href="xsdxml/API/SchemaFiles/common.xsd#LovTranslationJobType"></see> </para></param>
        /// <param name="alias">[in] <para>Type: System.String </para><para>Localizable: False</para><para>Explanation: Translation job template alias</para>
        /// <para>Minimum length: 1 </para><para>Maximum length: 50 </para></param>
        /// <exception cref="AdministratorRightRequiredException">If the production validation rules are active then this API endpoint also checks for administrator privileges in the current production stream context.</exception>
        /// <exception cref="RalreRaException">Wrapps internal exceptions</exception>
        public void Delete(String translationJobType, String alias) {
            // Unlike the other methods, the arguments are passed to the method-enter log here, so
            // they are recorded even when the call succeeds.
            TimerToken methodToken = LogService.MethodEnter(new string[] { "translationJobType", "alias" }, new object[] { translationJobType, alias });
            InitializeMethod();
            try {
                // The job type string is parsed before the delete runs, so an unknown value fails
                // without touching the database; the parameter name is passed so the error can
                // name it.
                var jobTypeLovValue = LOVValueParser.ParseTranslationJobType("translationJobType", translationJobType, false);
                ThrowOnException(
                    () => _translationTemplate.Delete(jobTypeLovValue, alias),
                    (NotEnoughPrivilegesException innerException) => new AdministratorRightRequiredException(innerException));
            } catch (Exception exception) {
                LogService.ErrorException(null, exception);
                // Both arguments are logged on failure, whether the parse or the delete failed, so
                // the rejected values can be traced.
                LogService.ErrorVariables("translationJobType", translationJobType);LogService.ErrorVariables("alias", alias);
                throw new RalreRaException(exception);
            } finally {
                LogService.MethodExit(methodToken);
            }
        }
        #endregion

        #endregion // public members

        #region private methods
        /// <summary>
        /// This 25 method does not use double-byte characters
        /// </summary>
        /// <returns></returns>
        override protected StringConformMode GetNameStringConformMode() {
            return StringConformMode.None;
        }
        #endregion private methods

    }
}
