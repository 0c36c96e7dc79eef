using System;
using Dalvovia.RalreRa.API.Enumerations.API25;
using Dalvovia.RalreRa.API.Interfaces.API25;
using Dalvovia.RalreRa.API25.Base;
using Dalvovia.RalreRa.API25.Extensions;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Business;
using Dalvovia.RalreRa.Business.MetadataBindingObjects;
using Dalvovia.RalreRa.Plugins.SDK.Extensions.MetadataBinding;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.MetadataBinding;

namespace Dalvovia.RalreRa.API25
{
  /// <summary>
  ///   <para class="InternalOnly" />
  ///   Business methods for the metadata defined in Analysermetadata Module and project specific content module. It also
  /// provides search mechanisms on applicability modules. The metadata views in RalreRa contain a number of predefined metadata fields that can be enriched with new fields. Metadata fields are grouped in field groups and field types. Fields can have levels. There are three levels: RalreRaField, InformationTypeField, AttributeField. Field group with system name ‘System’ are immutable. System fields are not allowed to be changed or deleted. RalreRa field group ‘Standard’ is editable. Other field groups are editable depending the tasks of designers in metadata views. Some kind of metadata can store only one value (String), others can store more that one values (MultipleString).
  /// <para></para>
  /// </summary>
  public class MetadataBinding : APIClass, IMetadataBinding25
  {
    #region Members

    /// <summary>
    /// Every public method delegates to this core instance after checking its inputs; it is set
    /// once in the constructor and never reassigned.
    /// </summary>
    private readonly Dalvovia.RalreRa.Business.MetadataBinding _metadataBinding;

    #endregion

    #region Constructors

    /// <summary>
    ///  <para class="InternalOnly"> </para>
    ///  Constructor. This method is used internally by the API server.
    /// </summary>
    public MetadataBinding() : this(true)
    {
    }

    /// <summary>
    ///   <para class="InternalOnly" />
    ///   Internal constructor which has the possebility to prevent initialization of security manager.
    ///   This is necessary for hashcode login.
    /// </summary>
    /// <param name="initializeCallContext">Indicates if security context needs to be initialized.</param>
    public MetadataBinding(bool initializeCallContext) : base(initializeCallContext)
    {
      // Construction of the core object is wrapped so that a failure is logged and surfaces as
      // RalreRaException instead of a raw exception from the business layer.
      try
      {
        // All methods of API object are mapped to the core method. API methods can differ from core methods.
        _metadataBinding = new Dalvovia.RalreRa.Business.MetadataBinding();
      }
      catch (Exception exception)
      {
        LogService.ErrorException(exception: exception);
        throw new RalreRaException(exception);
      }
    }

    #endregion

    #region Methods

    /// <summary>
    ///   <para></para>
    ///   Method detects is there any metadata defined by Metadata Binding in the input data object. If no metadata is found
    /// the systems will add the metadata lines and field from Metadata Binding. Then the new data object is returned.
    /// <para />
    ///   <para>Type of returned data object is set depending on edt (Element Designation Type).</para>
    /// </summary>
    /// <param name="xmlFieldTags">
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </param>
    /// <param name="language">Text Language elements in metadata tags will be displayed in. This value is not case sensitive.</param>
    /// <param name="edt">The edt of the data to be processed.</param>
    /// <param name="data">The data to be processed.</param>
    /// <param name="dataLanguage">The language of the data to be processed.</param>
    /// <returns>
    ///  <para class="InternalOnly"/>
    ///  [OK.[35b22978-a9b8-46c5-a110-e8cb9ec9badc].xsd](http://xsd-html/OK.[35b22978-a9b8-46c5-a110-e8cb9ec9badc].xsd.html).
    /// </returns>
    public string SmartTag(string xmlFieldTags, string language, string edt, byte[] data, string dataLanguage)
    {
      // Only language and edt are logged on entry; xmlFieldTags goes to trace and the byte data is
      // logged only on error.
      TimerToken token = LogService.MethodEnter(new[] { "language", "edt" }, new[] { language, edt });
      #region Trace

      LogService.TraceVariables("xmlFieldTags", xmlFieldTags);
      #endregion

      // InitializeMethod is called before the try block, so a failure there is not logged or
      // wrapped by the catch handler below.
      InitializeMethod();

      try
      {
        #region Input
        // dataLanguage is parsed with a different first flag than language on the next line; the
        // two inputs follow different parse rules and should not be aligned without checking
        // StringParser.ParseString.
        dataLanguage = StringParser.ParseString("dataLanguage", dataLanguage, false, false);
        language = StringParser.ParseString("language", language, true, false);
        // Both null and a zero-length array are rejected here, before any schema work, so an empty
        // payload never reaches the core SmartTag call.
        if (data == null || data.Length == 0)
        {
          throw new RequiredParameterNotFoundException("data", "");
        }

        string edtValue = StringStandard.ConformElementName("edt", edt, false);
        // The trailing `true` differs from ResolveIds, which builds IshFieldTags with `false`;
        // this validates against the smart-tag field tags schema id, not the one ResolveIds uses, so the
        // two methods are not interchangeable on input.
        Schema.Validate(SchemaId.ISHSmartTagFieldTags_In, "xmlFieldTags", ref xmlFieldTags, allowEmptyXml: false);
        // No ishFieldsIn to IshFieldTag, since we only require the values in Metadata Binding context
        IshFieldTags ishFieldTags = new IshFieldTags(xmlFieldTags, true);
        #endregion

        #region Process trough the core function
        string returnString = _metadataBinding.SmartTag(ishFieldTags, language, edtValue, data, objectName: null, dataLanguage: dataLanguage).ToString();
        #endregion

        #region Output

        // The returned string is checked against the OK schema before it leaves the API, so a core
        // result that fails the schema surfaces as an exception and goes through the catch block
        // below rather than reaching the caller.
        Schema.Validate(SchemaId.ISHFieldTags_Out, "xmlFieldTags", returnString);
        return returnString;
        #endregion
      }
      catch (Exception exception)
      {
        #region Error
        LogService.ErrorException(exception: exception);
        LogService.ErrorVariables("xmlFieldTags", xmlFieldTags);
        LogService.ErrorVariables("language", language);
        LogService.ErrorVariables("edt", edt);
        LogService.ErrorVariables("data", data);
        // Every failure, including parameter and schema errors raised above, is logged and
        // rethrown wrapped in RalreRaException, so callers see one exception type from this
        // method.
        throw new RalreRaException(exception);
        #endregion
      }
      finally
      {
        // MethodExit runs in finally so the timer token opened by MethodEnter is closed on both
        // the success and the error path.
        LogService.MethodExit(token);
      }
    }

    /// <summary>
    ///   <para></para>
    ///   Method replaces all element special chars (&lt;, ®, ©, ...) in the metadata and replaces them by their id value.
    /// </summary>
    /// <param name="xmlFieldTags">
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </param>
    /// <param name="language">Text Language elements in metadata tags will be displayed in. This value is not case sensitive.</param>
    /// <param name="outXmlFieldTags">
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </param>
    [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
    public void ResolveIds(string xmlFieldTags, string language, out string outXmlFieldTags)
    {
      // This overload only forwards to the returning ResolveIds, so logging, validation and error
      // wrapping happen once, in that method.
      outXmlFieldTags = ResolveIds(xmlFieldTags, language);
    }

    /// <summary>
    ///   <para></para>
    ///   Method replaces all element special chars (&lt;, ®, ©, ...) in the metadata and replaces them by their id value.
    /// </summary>
    /// <param name="xmlFieldTags">
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </param>
    /// <param name="language">Text Language elements in metadata tags will be displayed in. This value is not case sensitive.</param>
    /// <returns>
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </returns>
    public string ResolveIds(string xmlFieldTags, string language)
    {
      TimerToken token = LogService.MethodEnter(new[] { "language" }, new[] { language });

      InitializeMethod();

      try
      {
        #region Input
        language = StringParser.ParseString("language", language, true, false);
        // xmlFieldTags is passed by ref, so the value used afterwards, and logged on error, is the
        // one Schema.Validate leaves behind.
        Schema.Validate(SchemaId.ISHFieldTags_In, "xmlFieldTags", ref xmlFieldTags, allowEmptyXml: false);
        // The `false` flag here differs from the `true` passed in SmartTag for the same type.
        IshFieldTags ishFieldTags = new IshFieldTags(xmlFieldTags, false);
        #endregion

        #region Process trough the core function

        // The core result is turned into its string form once here and that same string is both
        // validated and returned.
        string returnString = _metadataBinding.ResolveIds(ishFieldTags, language).ToString();

        #endregion
        #region Output
        // The output is validated against the OK schema, the same id SmartTag and RetrieveTags
        // use, not the ishfieldtags schema the input is checked against.
        Schema.Validate(SchemaId.ISHFieldTags_Out, "xmlFieldTags", returnString);
        return returnString;
        #endregion

      }
      catch (Exception exception)
      {
        #region Error
        LogService.ErrorException(exception: exception);
        LogService.ErrorVariables("xmlFieldTags", xmlFieldTags);
        LogService.ErrorVariables("language", language);
        // As in the other methods, all failures including input validation are wrapped in
        // RalreRaException after their variables are logged.
        throw new RalreRaException(exception);
        #endregion
      }
      finally
      {
        LogService.MethodExit(token);
      }
    }

    /// <summary>
    ///   <para></para>
    ///   The way how system gets metadata tag values. There are several ways how user can use values from tags. <br />
    ///   1.) If user is about to get values according to specific metadata field with fieldName and fieldLevel then third
    /// and fourth parameter input_filter and xsdFieldsFilter parameter are left. Input_filter and xsdFieldsFilter are used to
    /// define which values should be
    ///   returned if there is no exact match with fieldName and fieldLevel. <br />
    ///   2.) If user does not know which kind of metadata is wanted then first two parameters fieldName and fieldLevel are
    /// left. They are used to specify
    ///   values. <br />
    ///   The first parameter input_filter is used to search metadata by name and to return several metadata fields. The
    /// filter is a regular expression search. The following constructions can be used: <br />
    ///   a. single name - the single name will be used to search metadata field by name, for example “InformationType” (if
    /// name not exists, the mapping by name will be not found) <br />
    ///   b. names divided by comma - list of names divided by comma can restrict and specifies names for metadata field
    /// names, for example “InformationType, Product” (if no names exists, the
    ///   mapping by name will be not found) <br />
    ///   c. empty parameter - empty parameter input_filter shows that all fields should be returned according to another
    /// filters, given in the next parameters <br>
    /// </br>
    ///   The second parameter input_filter is used to search metadata by field type system name. The logic is the same like
    /// the one for the field names, but in this
    ///   case, the different system fields are returned. <br />
    ///   System logic looks at what fields are usable on the given document or folder (document - take document, folder -
    /// take parent folders). The resulting fix set
    ///   is intersected with the fields defined in the concrete field group (the one defined in xsdFieldsFilter with 'Values
    /// required' attribute), afterwards input_filter limitations are applied and fields in final set are tested with a
    /// maximum amount
    ///   (maxTagsToReturn) that is allowed. <br />
    ///   Types of metadata fields that should be returned are defined in parameter xsdFieldsFilter. This parameter
    /// specifies in which group the field can be found and
    ///   what tasks
    ///   it should be included or what is more specific where fields
    ///   get their values (exact, exact or unknown? or unknown?). Language in which tags should be
    /// returned. Default language is English (ENG) <br />
    ///   If user needs only one type of metadata on one specified metadata binding module he needs only parameters fieldName
    /// and fieldLevel and other metadata
    ///   search parameters should be left blank. Should 0 be passed to maxTagsToReturn parameter then number of returned
    /// metadata fields is unlimited. <br />
    ///   All other cases return at least one metadata field and then second, third and fourth parameters act like
    /// restrictions and specificators for returned metadata fields. <br />
    ///   Language in which tags should be returned. If no language is given then users default language is used.
    /// </summary>
    /// <param name="fieldName">
    ///   The name of the requested field (if <c>null</c> then the field name will be completely discarded, if empty
    /// '' then will search for a field with a '' (null) name.)
    /// </param>
    /// <param name="fieldLevel">The level of the requested field.</param>
    /// <param name="inputFilter">
    ///  <para class="InternalOnly"/>
    ///  [system.regex.regex.[b81c0d1b-79c6-44df-bded-a06306595248].xsd](http://xsd-html/system.regex.regex.[b81c0d1b-79c6-44df-bded-a06306595248].xsd.html).
    /// </param>
    /// <param name="xmlFieldsFilter">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="language">Text ID, such as ENG, GER, FRA.</param>
    /// <param name="maxTagsToReturn">The maximum number of tags to be returned.</param>
    /// <param name="xmlFieldTags">
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </param>
    [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
    public void RetrieveTags(string fieldName, API.Enumerations.API25.ISHLevel fieldLevel, string inputFilter, string xmlFieldsFilter, string language, long maxTagsToReturn, out string xmlFieldTags)
    {
      // Forwards to the returning overload; all checks and logging live there.
      xmlFieldTags = RetrieveTags(fieldName, fieldLevel, inputFilter, xmlFieldsFilter, language, maxTagsToReturn);
    }

    /// <summary>
    ///   <para></para>
    ///   The way how system gets metadata tag values. There are several ways how user can use values from tags. <br />
    ///   1.) If user is about to get values according to specific metadata field with fieldName and fieldLevel then third
    /// and fourth parameter input_filter and xsdFieldsFilter parameter are left. Input_filter and xsdFieldsFilter are used to
    /// define which values should be returned if there is no exact match with fieldName and fieldLevel. <br />
    ///   2.) If user does not know which kind of metadata is wanted then first two parameters fieldName and fieldLevel are
    /// left. They are used to specify values. <br />
    ///   The first parameter input_filter is used to search metadata by name and to return several metadata fields. The
    /// filter is a regular expression search. The following constructions can be used: <br />
    ///   a. single name - the single name will be used to search metadata field by name, for example “InformationType” (if
    /// name not exists, the mapping by name will be not found) <br />
    ///   b. names divided by comma - list of names divided by comma can restrict and specifies names for metadata field
    /// names, for example “InformationType, Product” (if no names exists, the
    ///   mapping by name will be not found) <br />
    ///   c. empty parameter - empty parameter input_filter shows that all fields should be returned according to another
    /// filters, given in the next parameters <br>
    /// </br>
    ///   The second parameter input_filter is used to search metadata by field type system name. The logic is the same like
    /// the one for the field names, but in this case, the different system fields are returned.
    ///   <br />
    ///   System logic looks at what fields are usable on the given document or folder (document - take document, folder -
    /// take parent folders). The resulting fix set is intersected with the fields defined in the concrete field group (the
    /// one defined in xsdFieldsFilter with 'Values required' attribute), afterwards input_filter limitations are applied
    /// and fields in final set are tested with a maximum amount (maxTagsToReturn) that is allowed. <br />
    ///   Types of metadata fields that should be returned are defined in parameter xsdFieldsFilter. This parameter
    /// specifies in which group the field can be found and what tasks it should be included or what is more specific where
    /// fields get their values (exact, exact or unknown? or unknown?). Language in which tags should be returned. Default
    /// language is English (ENG) <br />
    ///   If user needs only one type of metadata on one specified metadata binding module he needs only parameters fieldName
    /// and fieldLevel and other metadata search parameters should be left blank. Should 0 be passed to maxTagsToReturn
    /// parameter then number of returned metadata fields is unlimited. <br />
    ///   All other cases return at least one metadata field and then second, third and fourth parameters act like
    /// restrictions and specificators for returned metadata fields. <br />
    ///   Language in which tags should be returned. If no language is given then users default language is used.
    /// </summary>
    /// <param name="fieldName">
    ///   The name of the requested field (if <c>null</c> then the field name will be completely ignored.)
    /// </param>
    /// <param name="fieldLevel">The level of the requested field.</param>
    /// <param name="inputFilter">Text. A field name search pattern.</param>
    /// <param name="xmlFieldsFilter">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="language">Text. A valid language definition.</param>
    /// <param name="maxTagsToReturn">Integer. The maximum number of tags to be returned.</param>
    /// <returns>
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </returns>
    public string RetrieveTags(string fieldName, API.Enumerations.API25.ISHLevel fieldLevel, string inputFilter, string xmlFieldsFilter, string language, long maxTagsToReturn)
    {
      // The values array is object[] because fieldLevel and maxTagsToReturn are not strings;
      // xmlFieldsFilter is left out of entry logging and appears only in the error log.
      TimerToken token = LogService.MethodEnter(new[] { "fieldName", "fieldLevel", "inputFilter", "language", "maxTagsToReturn" }, new object[] { fieldName, fieldLevel, inputFilter, language, maxTagsToReturn });

      InitializeMethod();

      try
      {
        // Parameter Trimming/Parsing and Schema checking where needed
        fieldName = StringStandard.ConformElementName("fieldName", fieldName, false);
        // inputFilter and language are parsed with the same flags, while fieldName on the line
        // above goes through ConformElementName instead.
        inputFilter = StringParser.ParseString("inputFilter", inputFilter, true, false);
        language = StringParser.ParseString("language", language, true, false);
        // Unlike the field tags checks in SmartTag and ResolveIds, this call accepts an empty
        // filter.
        Schema.Validate(SchemaId.ISHMetadataBindingFields, "xmlFieldsFilter", ref xmlFieldsFilter, true);
        // The filter is validated before CreateIshFields parses it, so a filter that fails the
        // schema never reaches the core call.
        FieldsFilter ishFieldsFilter = new FieldsFilter(CreateIshFields(xmlFieldsFilter));

        // Process through the core function
        string returnString = _metadataBinding.RetrieveTags(fieldName, fieldLevel: fieldLevel.ToCore(), inputFilter: inputFilter, fieldsFilter: ishFieldsFilter, language: language, maxTagsToReturn: maxTagsToReturn).ToString();

        // Post-processed Output Schema check
        Schema.Validate(SchemaId.ISHFieldTags_Out, "xmlFieldTags", returnString);
        // maxTagsToReturn is passed through unchanged; no range check is made on it in this
        // method.
        return returnString;
      }
      catch (Exception exception)
      {
        LogService.ErrorException(exception: exception);
        LogService.ErrorVariables("fieldName", fieldName);
        LogService.ErrorVariables("fieldLevel", fieldLevel);
        LogService.ErrorVariables("inputFilter", inputFilter);
        LogService.ErrorVariables("xmlFieldsFilter", xmlFieldsFilter);
        LogService.ErrorVariables("language", language);
        LogService.ErrorVariables("maxTagsToReturn", maxTagsToReturn);
        // Each input is logged separately before wrapping so the failing call can be reconstructed
        // from the error log.
        throw new RalreRaException(exception);
      }
      finally
      {
        LogService.MethodExit(token);
      }
    }

    /// <summary>
    ///   <para></para>
    ///   Method returns the structure of metadata fields that are defined by parameters fieldName, fieldLevel and language are
    /// stored in xml format. <br />
    ///   fieldName is the name of the metadata tag from where the structure of values is read. Parameter field level gives
    /// specification from which level the tag is taken
    ///   from. Third parameter is used to define the language in which metadata fields were defined. Returned structured
    /// xmlFieldTags consists of metadata field structure, its name, type and optionality.
    ///   There are no values of metadata field in output xmlFieldTags, only field definitions with their field names, not
    /// tag values. Language parameter is a string parameter where two or three letters of a language is given for example
    /// “ENG”, although it is not case sensitive. Should language string be empty then users default language is used.
    /// </summary>
    /// <param name="fieldName">The name of the requested field.</param>
    /// <param name="fieldLevel">The level of the requested field.</param>
    /// <param name="xmlFieldsFilter">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="language">Text ID, such as ENG, GER, FRA.</param>
    /// <param name="xmlFieldTags">
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </param>
    [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
    public void RetrieveTagStructure(string fieldName, API.Enumerations.API25.ISHLevel fieldLevel, string xmlFieldsFilter, string language, out string xmlFieldTags)
    {
      // Forwards to the returning overload; all checks and logging live there.
      xmlFieldTags = RetrieveTagStructure(fieldName, fieldLevel, xmlFieldsFilter, language);
    }

    /// <summary>
    ///   <para></para>
    ///   Method returns the structure of metadata fields that are defined by parameters fieldName, fieldLevel and language are
    /// stored in xml format. <br />
    ///   fieldName is the name of the metadata tag from where the structure of values is read. Parameter field level gives
    /// specification from which level the tag is taken from. Third parameter is used to define the language in which
    /// metadata fields were defined. Returned structured xmlFieldTags consists of metadata field structure, its name, type
    /// and optionality.
    ///   There are no values of metadata field in output xmlFieldTags, only field definitions with their field names, not
    /// tag values. Language parameter is a string parameter where two or three letters of a language is given for
    /// example “ENG”, although it is not case sensitive. Should language string be empty then users default
    /// language is used.
    /// </summary>
    /// <param name="fieldName">Text. A field name.</param>
    /// <param name="fieldLevel">The level of the requested field.</param>
    /// <param name="xmlFieldsFilter">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="language">Text. A valid language definition.</param>
    /// <returns>
    ///  <para class="InternalOnly"/>
    ///  [ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd](http://xsd-html/ishfieldtags.[36adfd2f-18c4-4074-a47b-04ee15af5846].xsd.html).
    /// </returns>
    public string RetrieveTagStructure(string fieldName, API.Enumerations.API25.ISHLevel fieldLevel, string xmlFieldsFilter, string language)
    {
      // Entry logging uses object[] to carry the fieldLevel enum; xmlFieldsFilter is logged only
      // on error.
      TimerToken token = LogService.MethodEnter(new[] { "fieldName", "fieldLevel", "language" }, new object[] { fieldName, fieldLevel, language });

      InitializeMethod();

      try
      {
        // Parameter Trimming/Parsing and Schema checking where needed
        fieldName = StringStandard.ConformElementName("fieldName", fieldName, false);
        language = StringParser.ParseString("language", language, true, false);
        // Validation precedes parsing so CreateIshFields only sees schema-checked XML.
        Schema.Validate(SchemaId.ISHMetadataBindingFields, "xmlFieldsFilter", ref xmlFieldsFilter, true);
        FieldsFilter ishFieldsFilter = new FieldsFilter(CreateIshFields(xmlFieldsFilter));

        // Process through the core function
        string returnString = _metadataBinding.RetrieveTagStructure(fieldName, fieldLevel.ToCore(), ishFieldsFilter, language).ToString();

        // Post-processed Output Schema check
        Schema.Validate(SchemaId.ISHFieldTags_Out, "xmlFieldTags", returnString);
        // The OK schema check just above is the same output rule used by RetrieveTags.
        return returnString;
      }
      catch (Exception exception)
      {
        #region Error
        LogService.ErrorException(exception: exception);
        LogService.ErrorVariables("fieldName", fieldName);
        LogService.ErrorVariables("fieldLevel", fieldLevel);
        LogService.ErrorVariables("xmlFieldsFilter", xmlFieldsFilter);
        LogService.ErrorVariables("language", language);
        throw new RalreRaException(exception);
        #endregion
      }
      finally
      {
        // Closes the timer token whether the call returned or threw.
        LogService.MethodExit(token);
      }
    }

    /// <summary>
    ///   <para></para>
    ///   Method checks does metadata follows an xml schema definition.
    /// </summary>
    /// <param name="xmlMetadata">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="xmlFieldsFilter">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="language">Text ID, such as ENG, GER, FRA.</param>
    /// <param name="xmlValidateResult">
    ///  <para class="InternalOnly"/>
    ///  [ishvalidateresult.[965556d1-0de9-4369-8252-037d026c7414].xsd](http://xsd-html/ishvalidateresult.[965556d1-0de9-4369-8252-037d026c7414].xsd.html).
    /// </param>
    [Obsolete("Use a method with the same name and the same entry parameters but which returns a value instead of out parameter.")]
    public void Validate(string xmlMetadata, string xmlFieldsFilter, string language, out string xmlValidateResult)
    {
      // Forwards to the returning overload; all checks and logging live there.
      xmlValidateResult = Validate(xmlMetadata, xmlFieldsFilter, language);
    }

    /// <summary>
    ///   <para></para>
    ///   Method checks does metadata follows an xml schema definition.
    /// </summary>
    /// <param name="xmlMetadata">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="xmlFieldsFilter">
    ///  <para class="InternalOnly"/>
    ///  [ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd](http://xsd-html/ishfields.[96d8f445-cb42-4fb4-8ccf-0e4ff7c0461d].xsd.html).
    /// </param>
    /// <param name="language">Text. A valid language definition.</param>
    /// <returns>
    ///  <para class="InternalOnly"/>
    ///  [ishvalidateresult.[965556d1-0de9-4369-8252-037d026c7414].xsd](http://xsd-html/ishvalidateresult.[965556d1-0de9-4369-8252-037d026c7414].xsd.html).
    /// </returns>
    public string Validate(string xmlMetadata, string xmlFieldsFilter, string language)
    {
      // Only language is logged on entry; both XML inputs are logged only if the call fails.
      TimerToken token = LogService.MethodEnter(new[] { "language" }, new[] { language });

      InitializeMethod();

      try
      {
        #region Input
        language = StringParser.ParseString("language", language, true, false);
        // xmlMetadata and xmlFieldsFilter are both checked against the ishfields schema and parsed
        // the same way; the first holds the values to check and the second the controlling field
        // definitions.
        Schema.Validate(SchemaId.ISHGeneralFields, "xmlMetadata", ref xmlMetadata, true);
        IshFields ishFieldsIn = CreateIshFields(xmlMetadata);
        Schema.Validate(SchemaId.ISHMetadataBindingFields, "xmlFieldsFilter", ref xmlFieldsFilter, true);
        IshFields ishFieldsControl = CreateIshFields(xmlFieldsFilter);

        #endregion

        #region Process trough the core function

        // Argument order matters here: the metadata being checked comes first and the control
        // fields second.
        string returnString = _metadataBinding.Validate(ishFieldsIn, ishFieldsControl, language).ToString();

        #endregion
        #region Output
        // Output is checked against the ishvalidateresult schema rather than the OK schema the
        // other methods use, because this method returns a validation result.
        Schema.Validate(SchemaId.ISHFieldTagValidations_Out, "xmlFieldTags", returnString);
        return returnString;
        #endregion
      }
      catch (Exception exception)
      {
        #region Error
        LogService.ErrorException(exception: exception);
        LogService.ErrorVariables("xmlMetadata", xmlMetadata);
        LogService.ErrorVariables("xmlFieldsFilter", xmlFieldsFilter);
        LogService.ErrorVariables("language", language);
        throw new RalreRaException(exception);
        #endregion
      }
      finally
      {
        // Closes the timer token whether the call returned or threw.
        LogService.MethodExit(token);
      }
    }
    #endregion

    /// <summary>
    /// The base class asks for the conform mode used when names are conformed; this class uses the
    /// default mode.
    /// </summary>
    protected override StringConformMode GetNameStringConformMode()
    {
      return StringConformMode.None;
    }
  }
}
