/*
 * Declares a family of internal exceptions. Each one is a ConfigurationException subclass that
 * carries one fixed negative resource id and an English message template, and binds the template's
 * brace-wrapped placeholders to its constructor arguments. Every class has two constructors. One
 * takes only the message arguments. The other takes an inner exception first and forwards it to
 * the base together with the same id. Both constructors of a class assign the same BaseDescription
 * text and call SetParameter once per distinct placeholder, in the order the arguments arrive. All
 * argument values are passed as strings, including counts and limits, and the ids fall into a few
 * numeric blocks.
 */
#region Using Directives

using Dalvovia.Utilities.Common.Exceptions;

#endregion

namespace Dalvovia.RalreRa.Configuration {
	/// <summary>
	/// Its message reports a value longer than a character limit. The limit arrives as text and
	/// nothing here compares lengths, so the caller must format the number it checked against.
	/// </summary>
	internal class ObjectTooLongException : ConfigurationException {
		/// <summary>
		/// The cast turns -102010 into a ResourceIds value. C# allows this even if the enum
		/// declares no member with that number, so a mistyped id still compiles. Within these
		/// classes each id belongs to exactly one class and is repeated in both of its
		/// constructors.
		/// </summary>
		public ObjectTooLongException(string objectParameter, string valueParameter, string lengthParameter) : base((ExceptionConstants.ResourceIds)(-102010)) {
			// Unlike most templates here, {object} and {value} are not quoted. With object "name",
			// value "abcdef" and length "5", the filled sentence reads: The name abcdef exceeds
			// the limit of 5 characters.
			BaseDescription = "The {object} {value} exceeds the limit of {length} characters.";
			// Keys are spelled exactly as the braces in the template, all lower-case, so renaming
			// a placeholder means changing the key too, in both constructors.
			SetParameter("object", objectParameter);
			SetParameter("value", valueParameter);
			SetParameter("length", lengthParameter);
		}

		/// <summary>
		/// Same id, template and bindings as the constructor above; the only addition is the inner
		/// exception handed to the base. A wording change has to be copied here as well, because
		/// the text is duplicated rather than shared.
		/// </summary>
		public ObjectTooLongException(System.Exception innerException, string objectParameter, string valueParameter, string lengthParameter) : base((ExceptionConstants.ResourceIds)(-102010), innerException) {
			BaseDescription = "The {object} {value} exceeds the limit of {length} characters.";
			SetParameter("object", objectParameter);
			SetParameter("value", valueParameter);
			SetParameter("length", lengthParameter);
		}
	}


	/// <summary>
	/// The wording matches InvalidFilterValueException except for the last tag of the bracketed
	/// tail. Here it is fd with the domain element; there it is ct with the card type. The two use
	/// different ids, -102011 and -102012.
	/// </summary>
	internal class InvalidFilterValueForLovException : ConfigurationException {
		public InvalidFilterValueForLovException(string fieldnameParameter, string filtervalueParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fielddomainelementParameter) : base((ExceptionConstants.ResourceIds)(-102011)) {
			// {reason} sits after the fixed sentence so the caller can append its own explanation.
			// The bracketed tail prints field id, element, type and domain element after the f,
			// fe, ft and fd tags.
			BaseDescription = "Filtering on field \"{fieldname}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} fd:{fielddomainelement}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			// Reason is bound third, matching its position among the constructor arguments, even
			// though it appears after both quoted values in the text.
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
			SetParameter("fielddomainelement", fielddomainelementParameter);
		}

		/// <summary>
		/// Overload that keeps the underlying failure as inner exception. Arguments follow it in
		/// the same order as the plain constructor.
		/// </summary>
		public InvalidFilterValueForLovException(System.Exception innerException, string fieldnameParameter, string filtervalueParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string fielddomainelementParameter) : base((ExceptionConstants.ResourceIds)(-102011), innerException) {
			BaseDescription = "Filtering on field \"{fieldname}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} fd:{fielddomainelement}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
			SetParameter("fielddomainelement", fielddomainelementParameter);
		}
	}


	/// <summary>
	/// Message for a filter value with no match on a field, tagged with the card type instead of a
	/// domain element. Seven text arguments are bound, one per placeholder.
	/// </summary>
	internal class InvalidFilterValueException : ConfigurationException {
		public InvalidFilterValueException(string fieldnameParameter, string filtervalueParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string cardtypeParameter) : base((ExceptionConstants.ResourceIds)(-102012)) {
			// The bracketed tail ends in ct:{cardtype}, which is the only difference from the
			// template of InvalidFilterValueForLovException.
			BaseDescription = "Filtering on field \"{fieldname}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} ct:{cardtype}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
			// Card type is the seventh argument and fills the final tag.
			SetParameter("cardtype", cardtypeParameter);
		}

		/// <summary>
		/// Inner-exception overload with identical text and bindings.
		/// </summary>
		public InvalidFilterValueException(System.Exception innerException, string fieldnameParameter, string filtervalueParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string cardtypeParameter) : base((ExceptionConstants.ResourceIds)(-102012), innerException) {
			BaseDescription = "Filtering on field \"{fieldname}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} ct:{cardtype}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
			SetParameter("cardtype", cardtypeParameter);
		}
	}


	/// <summary>
	/// Message for an operator not accepted on a field. The operator comes first among the
	/// arguments because it is the first placeholder in the sentence.
	/// </summary>
	internal class InvalidOperatorForFieldTypeException : ConfigurationException {
		public InvalidOperatorForFieldTypeException(string filteroperatorParameter, string fieldnameParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base((ExceptionConstants.ResourceIds)(-102013)) {
			// The tail carries only f, fe and ft tags. Unlike the filter-value messages it has no
			// fourth tag, so the constructor takes six arguments.
			BaseDescription = "Filter operator \"{filteroperator}\" is not allowed on field \"{fieldname}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
		}

		/// <summary>
		/// Same six bindings after the inner exception.
		/// </summary>
		public InvalidOperatorForFieldTypeException(System.Exception innerException, string filteroperatorParameter, string fieldnameParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base((ExceptionConstants.ResourceIds)(-102013), innerException) {
			BaseDescription = "Filter operator \"{filteroperator}\" is not allowed on field \"{fieldname}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
		}
	}


	/// <summary>
	/// Message for a mismatch between the number of parsed filter values and the number the
	/// operator needs. With valueseparator ";", filtervaluecount "3" and expectedcount "2", the
	/// sentence reports 3 values found while 2 are expected.
	/// </summary>
	internal class InvalidNumberOfFilterValuesForOperatorException : ConfigurationException {
		public InvalidNumberOfFilterValuesForOperatorException(string fieldnameParameter, string filteroperatorParameter, string valueseparatorParameter, string filtervaluecountParameter, string expectedcountParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base((ExceptionConstants.ResourceIds)(-102014)) {
			// The template names {filteroperator} twice, once in each sentence, while only one
			// binding is made for it. Both spots rely on that single key.
			BaseDescription = "The number of filter values for field \"{fieldname}\" does not correspond to the requested filter operator \"{filteroperator}\". Parsing your filter value with separator \"{valueseparator}\" results in {filtervaluecount} values while expecting {expectedcount} filter values for filter operator \"{filteroperator}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("valueseparator", valueseparatorParameter);
			// Both counts are strings, so the caller converts the parsed count and the expected
			// count before constructing the exception.
			SetParameter("filtervaluecount", filtervaluecountParameter);
			SetParameter("expectedcount", expectedcountParameter);
			// Reason follows the two counts in both the argument list and the text, ahead of the
			// field tags.
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
		}

		/// <summary>
		/// Inner-exception overload; nine text arguments follow the inner exception in the same
		/// order as above.
		/// </summary>
		public InvalidNumberOfFilterValuesForOperatorException(System.Exception innerException, string fieldnameParameter, string filteroperatorParameter, string valueseparatorParameter, string filtervaluecountParameter, string expectedcountParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter) : base((ExceptionConstants.ResourceIds)(-102014), innerException) {
			BaseDescription = "The number of filter values for field \"{fieldname}\" does not correspond to the requested filter operator \"{filteroperator}\". Parsing your filter value with separator \"{valueseparator}\" results in {filtervaluecount} values while expecting {expectedcount} filter values for filter operator \"{filteroperator}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("valueseparator", valueseparatorParameter);
			SetParameter("filtervaluecount", filtervaluecountParameter);
			SetParameter("expectedcount", expectedcountParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
		}
	}


	/// <summary>
	/// Its text speaks of a database limitation met while filtering on a field. The filter operator
	/// is taken last and printed after the fo tag at the end of the tail.
	/// </summary>
	internal class FilterQuerySyntaxErrorException : ConfigurationException {
		public FilterQuerySyntaxErrorException(string fieldnameParameter, string filtervalueParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string filteroperatorParameter) : base((ExceptionConstants.ResourceIds)(-102015)) {
			// The sentence quotes the field name and the filter value. The operator appears only
			// in the bracketed tail, not in the sentence.
			BaseDescription = "Encountered database limitation when filtering on field \"{fieldname}\" with filter value \"{filtervalue}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} fo:{filteroperator}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
			// Bound last to match its last place in both the argument list and the tail.
			SetParameter("filteroperator", filteroperatorParameter);
		}

		/// <summary>
		/// Same bindings after the inner exception.
		/// </summary>
		public FilterQuerySyntaxErrorException(System.Exception innerException, string fieldnameParameter, string filtervalueParameter, string reasonParameter, string fieldidParameter, string fieldelementParameter, string fieldtypeParameter, string filteroperatorParameter) : base((ExceptionConstants.ResourceIds)(-102015), innerException) {
			BaseDescription = "Encountered database limitation when filtering on field \"{fieldname}\" with filter value \"{filtervalue}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} fo:{filteroperator}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
			SetParameter("fieldtype", fieldtypeParameter);
			SetParameter("filteroperator", filteroperatorParameter);
		}
	}


	/// <summary>
	/// Its message says that repopulating a field that already holds an updated value is refused.
	/// Doing so would replace the updated value with the one read from the database.
	/// </summary>
	internal class PopulatingAnUpdatedFieldValueException : ConfigurationException {
		public PopulatingAnUpdatedFieldValueException(string fieldnameParameter, string currentvalueParameter, string valueParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter) : base((ExceptionConstants.ResourceIds)(-102016)) {
			// Per the wording, {currentvalue} is the updated value that would be lost and {value}
			// is the database value. Callers must not swap these two arguments. Card tags c, ce
			// and ct come before field tags f and fe.
			BaseDescription = "Populating the already updated field \"{fieldname}\" is not allowed. The updated value \"{currentvalue}\" would get lost when refreshing with database value \"{value}\". [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("currentvalue", currentvalueParameter);
			// The plain key "value" here names the database value, not the updated one.
			SetParameter("value", valueParameter);
			SetParameter("cardid", cardidParameter);
			SetParameter("cardelement", cardelementParameter);
			SetParameter("cardtype", cardtypeParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
		}

		/// <summary>
		/// Overload with the inner exception first; the eight remaining bindings are unchanged.
		/// </summary>
		public PopulatingAnUpdatedFieldValueException(System.Exception innerException, string fieldnameParameter, string currentvalueParameter, string valueParameter, string cardidParameter, string cardelementParameter, string cardtypeParameter, string fieldidParameter, string fieldelementParameter) : base((ExceptionConstants.ResourceIds)(-102016), innerException) {
			BaseDescription = "Populating the already updated field \"{fieldname}\" is not allowed. The updated value \"{currentvalue}\" would get lost when refreshing with database value \"{value}\". [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement}]";
			SetParameter("fieldname", fieldnameParameter);
			SetParameter("currentvalue", currentvalueParameter);
			SetParameter("value", valueParameter);
			SetParameter("cardid", cardidParameter);
			SetParameter("cardelement", cardelementParameter);
			SetParameter("cardtype", cardtypeParameter);
			SetParameter("fieldid", fieldidParameter);
			SetParameter("fieldelement", fieldelementParameter);
		}
	}


	/// <summary>
	/// Table and column counterpart of the field filter-value message. The first argument fills
	/// {name} in the sentence, while the column name is taken separately and printed after the col
	/// tag.
	/// </summary>
	internal class InvalidTableFilterValueException : ConfigurationException {
		public InvalidTableFilterValueException(string nameParameter, string filtervalueParameter, string reasonParameter, string tablenameParameter, string columnnameParameter, string columntypeParameter) : base((ExceptionConstants.ResourceIds)(-102020)) {
			// The tail uses t, col and coltype tags for table name, column name and column type
			// instead of the field tags.
			BaseDescription = "Filtering on column \"{name}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
			SetParameter("name", nameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columnname", columnnameParameter);
			SetParameter("columntype", columntypeParameter);
		}

		/// <summary>
		/// Same six bindings, preceded by the inner exception.
		/// </summary>
		public InvalidTableFilterValueException(System.Exception innerException, string nameParameter, string filtervalueParameter, string reasonParameter, string tablenameParameter, string columnnameParameter, string columntypeParameter) : base((ExceptionConstants.ResourceIds)(-102020), innerException) {
			BaseDescription = "Filtering on column \"{name}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
			SetParameter("name", nameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columnname", columnnameParameter);
			SetParameter("columntype", columntypeParameter);
		}
	}


	/// <summary>
	/// Column counterpart of the field operator message. There is no separate label argument:
	/// {columnname} serves both the quoted sentence and the col tag.
	/// </summary>
	internal class InvalidOperatorForColumnTypeException : ConfigurationException {
		public InvalidOperatorForColumnTypeException(string filteroperatorParameter, string columnnameParameter, string reasonParameter, string tablenameParameter, string columntypeParameter) : base((ExceptionConstants.ResourceIds)(-102021)) {
			// {columnname} appears twice but is bound once, so the sentence and the tail always
			// show the same column name.
			BaseDescription = "Filter operator \"{filteroperator}\" is not allowed on column \"{columnname}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("columnname", columnnameParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columntype", columntypeParameter);
		}

		/// <summary>
		/// Five text arguments after the inner exception, in the same order.
		/// </summary>
		public InvalidOperatorForColumnTypeException(System.Exception innerException, string filteroperatorParameter, string columnnameParameter, string reasonParameter, string tablenameParameter, string columntypeParameter) : base((ExceptionConstants.ResourceIds)(-102021), innerException) {
			BaseDescription = "Filter operator \"{filteroperator}\" is not allowed on column \"{columnname}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("columnname", columnnameParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columntype", columntypeParameter);
		}
	}


	/// <summary>
	/// Column counterpart of the count-mismatch message. Its template repeats both {filteroperator}
	/// and {columnname}, so eight distinct keys cover ten placeholder occurrences.
	/// </summary>
	internal class InvalidNumberOfTableFilterValuesForOperatorException : ConfigurationException {
		public InvalidNumberOfTableFilterValuesForOperatorException(string columnnameParameter, string filteroperatorParameter, string valueseparatorParameter, string filtervaluecountParameter, string expectedcountParameter, string reasonParameter, string tablenameParameter, string columntypeParameter) : base((ExceptionConstants.ResourceIds)(-102022)) {
			// With columnname "Status", filteroperator "between", valueseparator ",",
			// filtervaluecount "1" and expectedcount "2", the text names Status in the sentence
			// and again after col.
			BaseDescription = "The number of filter values for column \"{columnname}\" does not correspond to the requested filter operator \"{filteroperator}\". Parsing your filter value with separator \"{valueseparator}\" results in {filtervaluecount} values while expecting {expectedcount} filter values for filter operator \"{filteroperator}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
			SetParameter("columnname", columnnameParameter);
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("valueseparator", valueseparatorParameter);
			// Counts arrive already formatted as text, as in the field version of this message.
			SetParameter("filtervaluecount", filtervaluecountParameter);
			SetParameter("expectedcount", expectedcountParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columntype", columntypeParameter);
		}

		/// <summary>
		/// Inner-exception overload; bindings match the plain constructor.
		/// </summary>
		public InvalidNumberOfTableFilterValuesForOperatorException(System.Exception innerException, string columnnameParameter, string filteroperatorParameter, string valueseparatorParameter, string filtervaluecountParameter, string expectedcountParameter, string reasonParameter, string tablenameParameter, string columntypeParameter) : base((ExceptionConstants.ResourceIds)(-102022), innerException) {
			BaseDescription = "The number of filter values for column \"{columnname}\" does not correspond to the requested filter operator \"{filteroperator}\". Parsing your filter value with separator \"{valueseparator}\" results in {filtervaluecount} values while expecting {expectedcount} filter values for filter operator \"{filteroperator}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
			SetParameter("columnname", columnnameParameter);
			SetParameter("filteroperator", filteroperatorParameter);
			SetParameter("valueseparator", valueseparatorParameter);
			SetParameter("filtervaluecount", filtervaluecountParameter);
			SetParameter("expectedcount", expectedcountParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columntype", columntypeParameter);
		}
	}


	/// <summary>
	/// Column counterpart of the database-limitation message, with the operator taken last for the
	/// fo tag.
	/// </summary>
	internal class TableFilterQuerySyntaxErrorException : ConfigurationException {
		public TableFilterQuerySyntaxErrorException(string columnnameParameter, string filtervalueParameter, string reasonParameter, string tablenameParameter, string columntypeParameter, string filteroperatorParameter) : base((ExceptionConstants.ResourceIds)(-102023)) {
			// {columnname} is both quoted in the sentence and printed after col; one binding
			// serves both.
			BaseDescription = "Encountered database limitation when filtering on column \"{columnname}\" with filter value \"{filtervalue}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype} fo:{filteroperator}]";
			SetParameter("columnname", columnnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columntype", columntypeParameter);
			SetParameter("filteroperator", filteroperatorParameter);
		}

		/// <summary>
		/// Same six bindings after the inner exception.
		/// </summary>
		public TableFilterQuerySyntaxErrorException(System.Exception innerException, string columnnameParameter, string filtervalueParameter, string reasonParameter, string tablenameParameter, string columntypeParameter, string filteroperatorParameter) : base((ExceptionConstants.ResourceIds)(-102023), innerException) {
			BaseDescription = "Encountered database limitation when filtering on column \"{columnname}\" with filter value \"{filtervalue}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype} fo:{filteroperator}]";
			SetParameter("columnname", columnnameParameter);
			SetParameter("filtervalue", filtervalueParameter);
			SetParameter("reason", reasonParameter);
			SetParameter("tablename", tablenameParameter);
			SetParameter("columntype", columntypeParameter);
			SetParameter("filteroperator", filteroperatorParameter);
		}
	}


	/// <summary>
	/// Message for a failed crawler lookup, keyed by hostname and catalog. It has no reason or tag
	/// tail, only the two quoted values.
	/// </summary>
	internal class NoRegisteredCrawlerFoundException : ConfigurationException {
		public NoRegisteredCrawlerFoundException(string hostnameParameter, string catalogParameter) : base((ExceptionConstants.ResourceIds)(-103001)) {
			// Both values are quoted, so an empty hostname or catalog still shows as a pair of
			// quotes in the sentence.
			BaseDescription = "No registered crawler found for hostname \"{hostname}\" and catalog \"{catalog}\".";
			SetParameter("hostname", hostnameParameter);
			SetParameter("catalog", catalogParameter);
		}

		/// <summary>
		/// Inner-exception overload with the same two bindings.
		/// </summary>
		public NoRegisteredCrawlerFoundException(System.Exception innerException, string hostnameParameter, string catalogParameter) : base((ExceptionConstants.ResourceIds)(-103001), innerException) {
			BaseDescription = "No registered crawler found for hostname \"{hostname}\" and catalog \"{catalog}\".";
			SetParameter("hostname", hostnameParameter);
			SetParameter("catalog", catalogParameter);
		}
	}


	/// <summary>
	/// Message for a refused deletion of an object that lacked a deletion mark. It takes a single
	/// object label.
	/// </summary>
	internal class ObjectNotMarkedForDeletionException : ConfigurationException {
		public ObjectNotMarkedForDeletionException(string objectParameter) : base((ExceptionConstants.ResourceIds)(-103002)) {
			BaseDescription = "Deleting the object \"{object}\" failed, because it was not marked for deletion.";
			SetParameter("object", objectParameter);
		}

		/// <summary>
		/// Same single binding, with the inner exception passed to the base.
		/// </summary>
		public ObjectNotMarkedForDeletionException(System.Exception innerException, string objectParameter) : base((ExceptionConstants.ResourceIds)(-103002), innerException) {
			BaseDescription = "Deleting the object \"{object}\" failed, because it was not marked for deletion.";
			SetParameter("object", objectParameter);
		}
	}


	/// <summary>
	/// Message for information that does not fit a type. The quoted part joins object, the letter
	/// v, version, language and resolution with spaces. Object "Report", version "3", language "en"
	/// and resolution "hd" give "Report v 3 en hd".
	/// </summary>
	internal class InvalidInformationForTypeException : ConfigurationException {
		public InvalidInformationForTypeException(string objectParameter, string versionParameter, string languageParameter, string resolutionParameter, string typeParameter) : base((ExceptionConstants.ResourceIds)(-104001)) {
			// The literal v between {object} and {version} is fixed text, not a placeholder.
			BaseDescription = "Provided information \"{object} v {version} {language} {resolution}\" is not of type \"{type}\".";
			SetParameter("object", objectParameter);
			SetParameter("version", versionParameter);
			SetParameter("language", languageParameter);
			SetParameter("resolution", resolutionParameter);
			SetParameter("type", typeParameter);
		}

		/// <summary>
		/// Five bindings after the inner exception, unchanged.
		/// </summary>
		public InvalidInformationForTypeException(System.Exception innerException, string objectParameter, string versionParameter, string languageParameter, string resolutionParameter, string typeParameter) : base((ExceptionConstants.ResourceIds)(-104001), innerException) {
			BaseDescription = "Provided information \"{object} v {version} {language} {resolution}\" is not of type \"{type}\".";
			SetParameter("object", objectParameter);
			SetParameter("version", versionParameter);
			SetParameter("language", languageParameter);
			SetParameter("resolution", resolutionParameter);
			SetParameter("type", typeParameter);
		}
	}


	/// <summary>
	/// Uses the same sentence shape as InvalidInformationForTypeException, but the quoted part is
	/// only the card id.
	/// </summary>
	internal class InvalidCardIdForTypeException : ConfigurationException {
		public InvalidCardIdForTypeException(string cardidParameter, string typeParameter) : base((ExceptionConstants.ResourceIds)(-104002)) {
			// A card id with no version, language or resolution fills the whole quoted part.
			BaseDescription = "Provided information \"{cardid}\" is not of type \"{type}\".";
			SetParameter("cardid", cardidParameter);
			SetParameter("type", typeParameter);
		}

		/// <summary>
		/// Same two bindings with the inner exception.
		/// </summary>
		public InvalidCardIdForTypeException(System.Exception innerException, string cardidParameter, string typeParameter) : base((ExceptionConstants.ResourceIds)(-104002), innerException) {
			BaseDescription = "Provided information \"{cardid}\" is not of type \"{type}\".";
			SetParameter("cardid", cardidParameter);
			SetParameter("type", typeParameter);
		}
	}


	/// <summary>
	/// Message for a field not defined on a type; both field and type are quoted.
	/// </summary>
	internal class InvalidFieldForTypeException : ConfigurationException {
		public InvalidFieldForTypeException(string fieldParameter, string typeParameter) : base((ExceptionConstants.ResourceIds)(-104003)) {
			BaseDescription = "The provided field \"{field}\" is not defined on type \"{type}\".";
			SetParameter("field", fieldParameter);
			SetParameter("type", typeParameter);
		}

		/// <summary>
		/// Inner-exception overload, bindings as above.
		/// </summary>
		public InvalidFieldForTypeException(System.Exception innerException, string fieldParameter, string typeParameter) : base((ExceptionConstants.ResourceIds)(-104003), innerException) {
			BaseDescription = "The provided field \"{field}\" is not defined on type \"{type}\".";
			SetParameter("field", fieldParameter);
			SetParameter("type", typeParameter);
		}
	}


	/// <summary>
	/// Message for a list-value element that cannot be deleted because a configuration XML still
	/// uses it. Four arguments fill five placeholder occurrences.
	/// </summary>
	internal class LovValueUsedOnConfigurationXmlException : ConfigurationException {
		public LovValueUsedOnConfigurationXmlException(string lovvalueelementParameter, string configurationxmlParameter, string lovelementParameter, string lovvalueParameter) : base((ExceptionConstants.ResourceIds)(-104004)) {
			// {lovvalueelement} is quoted in the sentence and repeated after the lve tag, so one
			// binding covers both. Unlike most templates, the sentence has no closing period
			// before the bracket.
			BaseDescription = "The value \"{lovvalueelement}\" you try to delete is still used on \"{configurationxml}\" [le:{lovelement} lve:{lovvalueelement} lv:{lovvalue}]";
			SetParameter("lovvalueelement", lovvalueelementParameter);
			SetParameter("configurationxml", configurationxmlParameter);
			SetParameter("lovelement", lovelementParameter);
			SetParameter("lovvalue", lovvalueParameter);
		}

		/// <summary>
		/// Inner-exception overload; the four bindings follow in the same order.
		/// </summary>
		public LovValueUsedOnConfigurationXmlException(System.Exception innerException, string lovvalueelementParameter, string configurationxmlParameter, string lovelementParameter, string lovvalueParameter) : base((ExceptionConstants.ResourceIds)(-104004), innerException) {
			BaseDescription = "The value \"{lovvalueelement}\" you try to delete is still used on \"{configurationxml}\" [le:{lovelement} lve:{lovvalueelement} lv:{lovvalue}]";
			SetParameter("lovvalueelement", lovvalueelementParameter);
			SetParameter("configurationxml", configurationxmlParameter);
			SetParameter("lovelement", lovelementParameter);
			SetParameter("lovvalue", lovvalueParameter);
		}
	}


	/// <summary>
	/// General message for a rejected parameter. {object} is unquoted, {value} is quoted, and
	/// {reason} trails the fixed sentence.
	/// </summary>
	internal class InvalidParameterException : ConfigurationException {
		public InvalidParameterException(string objectParameter, string valueParameter, string reasonParameter) : base((ExceptionConstants.ResourceIds)(-105001)) {
			// With object "pageSize", value "-1" and reason "Must be positive.", the sentence
			// reads: The parameter pageSize with value "-1" is invalid. Must be positive.
			BaseDescription = "The parameter {object} with value \"{value}\" is invalid. {reason}";
			SetParameter("object", objectParameter);
			SetParameter("value", valueParameter);
			SetParameter("reason", reasonParameter);
		}

		/// <summary>
		/// Same three bindings after the inner exception.
		/// </summary>
		public InvalidParameterException(System.Exception innerException, string objectParameter, string valueParameter, string reasonParameter) : base((ExceptionConstants.ResourceIds)(-105001), innerException) {
			BaseDescription = "The parameter {object} with value \"{value}\" is invalid. {reason}";
			SetParameter("object", objectParameter);
			SetParameter("value", valueParameter);
			SetParameter("reason", reasonParameter);
		}
	}


	/// <summary>
	/// Message for XML that failed validation against a schema. The object, schema id and reason
	/// are all shown unquoted except as the caller formats them.
	/// </summary>
	internal class SchemaValidationFailureException : ConfigurationException {
		public SchemaValidationFailureException(string objectParameter, string schemaIdParameter, string reasonParameter) : base((ExceptionConstants.ResourceIds)(-105002)) {
			BaseDescription = "The XML of {object} did not pass schema {schemaId} validation. {reason}";
			SetParameter("object", objectParameter);
			// schemaId is the only key here with an upper-case letter, and it matches {schemaId}
			// in the template exactly.
			SetParameter("schemaId", schemaIdParameter);
			SetParameter("reason", reasonParameter);
		}

		/// <summary>
		/// Inner-exception overload with identical bindings.
		/// </summary>
		public SchemaValidationFailureException(System.Exception innerException, string objectParameter, string schemaIdParameter, string reasonParameter) : base((ExceptionConstants.ResourceIds)(-105002), innerException) {
			BaseDescription = "The XML of {object} did not pass schema {schemaId} validation. {reason}";
			SetParameter("object", objectParameter);
			SetParameter("schemaId", schemaIdParameter);
			SetParameter("reason", reasonParameter);
		}
	}


	/// <summary>
	/// Message for two parameters that cannot be combined. Only one value argument is taken, so the
	/// message shows a single quoted value for the pair.
	/// </summary>
	internal class InvalidParameterCombinationException : ConfigurationException {
		public InvalidParameterCombinationException(string object1Parameter, string object2Parameter, string valueParameter, string reasonParameter) : base((ExceptionConstants.ResourceIds)(-105003)) {
			// object1 and object2 are unquoted names; the shared {value} is the only quoted part,
			// followed by the caller's {reason}.
			BaseDescription = "Parameters {object1} and {object2} with value \"{value}\" is not a valid combination. {reason}";
			SetParameter("object1", object1Parameter);
			SetParameter("object2", object2Parameter);
			SetParameter("value", valueParameter);
			SetParameter("reason", reasonParameter);
		}

		/// <summary>
		/// Four bindings after the inner exception, in the same order as the plain constructor.
		/// </summary>
		public InvalidParameterCombinationException(System.Exception innerException, string object1Parameter, string object2Parameter, string valueParameter, string reasonParameter) : base((ExceptionConstants.ResourceIds)(-105003), innerException) {
			BaseDescription = "Parameters {object1} and {object2} with value \"{value}\" is not a valid combination. {reason}";
			SetParameter("object1", object1Parameter);
			SetParameter("object2", object2Parameter);
			SetParameter("value", valueParameter);
			SetParameter("reason", reasonParameter);
		}
	}
}
