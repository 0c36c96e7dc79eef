/*
 * Defines a family of exception types, all derived from one base exception, that each carry a
 * message template and a set of named string values describing a failed check. The checks cover
 * value counts on card fields, read-only objects, length limits, filter values and operators on
 * fields and table columns, database filter errors, repopulating updated fields, crawler lookup,
 * deletion marks and type checks. Every class has two constructors with the same string
 * parameters: one passes only the class's resource id to the base constructor, the other also
 * passes an inner exception. Each constructor assigns BaseDescription, a template of {key}
 * placeholders, and then calls SetParameter once for every distinct key in that template, even
 * when a key appears twice in the text. All arguments are strings stored as given, with no check
 * or conversion here, so callers format counts and identifiers themselves.
 */
using System;

namespace Dalvovia.Utilities.Common.Exceptions {

  /// <summary>
  /// Raised for a value whose separated parts are too few for a card field that has both a lower
  /// and an upper bound. It mirrors TooManyValuesLevelCardException, whose constructors take the
  /// same fourteen strings but with the two bounds in swapped positions.
  /// </summary>
  public class NotEnoughValuesLevelCardException : DalvoviaException {

    /// <summary>
    /// The sixth argument is the minimum and the last is the maximum. Because every parameter is a
    /// string, a call written in the TooMany class's order still compiles but stores each bound
    /// under the other's key.
    /// </summary>
    public NotEnoughValuesLevelCardException(
      string valueParameter
      , string fieldnameParameter
      , string objectParameter
      , string valueseparatorParameter
      , string fieldvaluecountParameter
      , string fieldminParameter
      , string reasonParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string fieldmaxParameter
    ) : base(ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard) {
      // {fieldmin} occurs twice in this template, once in the sentence and once in the bracketed
      // tail, yet it is set only once below. With fieldvaluecount "2" and fieldmin "3" filled in,
      // the middle sentence reads "results in 2 values not exceeding 3."
      BaseDescription = "Value \"{value}\" contains not enough values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values not exceeding {fieldmin}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
      SetParameter("value", valueParameter);
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("object", objectParameter);
      SetParameter("valueseparator", valueseparatorParameter);
      // The count arrives already as text, so how it is written, for example with or without digit
      // grouping, is decided by the caller and not here.
      SetParameter("fieldvaluecount", fieldvaluecountParameter);
      SetParameter("fieldmin", fieldminParameter);
      // The reason text sits between the fixed sentences and the bracketed tail, so it is the only
      // free-form part of this message.
      SetParameter("reason", reasonParameter);
      SetParameter("cardid", cardidParameter);
      SetParameter("cardelement", cardelementParameter);
      SetParameter("cardtype", cardtypeParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
      // The maximum appears only in the bracketed tail; the sentence itself cites just the
      // minimum.
      SetParameter("fieldmax", fieldmaxParameter);
    }

    /// <summary>
    /// Takes the inner exception first, ahead of the string keys, so the remaining fourteen
    /// arguments keep exactly the order of the first constructor.
    /// </summary>
    public NotEnoughValuesLevelCardException(
      Exception innerException
      , string valueParameter
      , string fieldnameParameter
      , string objectParameter
      , string valueseparatorParameter
      , string fieldvaluecountParameter
      , string fieldminParameter
      , string reasonParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string fieldmaxParameter
    ) : base(ExceptionConstants.ResourceIds.NotEnoughValuesLevelCard, innerException) {
      // This template must stay identical to the one in the first constructor, or the two
      // overloads produce different text for the same data.
      BaseDescription = "Value \"{value}\" contains not enough values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values not exceeding {fieldmin}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
      SetParameter("value", valueParameter);
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("object", objectParameter);
      SetParameter("valueseparator", valueseparatorParameter);
      SetParameter("fieldvaluecount", fieldvaluecountParameter);
      SetParameter("fieldmin", fieldminParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("cardid", cardidParameter);
      SetParameter("cardelement", cardelementParameter);
      SetParameter("cardtype", cardtypeParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
      SetParameter("fieldmax", fieldmaxParameter);
    }

  }


  /// <summary>
  /// Raised for a value whose separated parts exceed a card field's upper bound. The template, keys
  /// and bracketed tail match NotEnoughValuesLevelCardException except that the sentence cites the
  /// maximum and says "exceeding".
  /// </summary>
  public class TooManyValuesLevelCardException : DalvoviaException {

    /// <summary>
    /// The sixth argument is the maximum and the last is the minimum, the reverse of the NotEnough
    /// class; with all strings, the compiler cannot catch a swap between the two classes' argument
    /// orders.
    /// </summary>
    public TooManyValuesLevelCardException(
      string valueParameter
      , string fieldnameParameter
      , string objectParameter
      , string valueseparatorParameter
      , string fieldvaluecountParameter
      , string fieldmaxParameter
      , string reasonParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string fieldminParameter
    ) : base(ExceptionConstants.ResourceIds.TooManyValuesLevelCard) {
      // {fieldmax} occurs in both the sentence and the tail and is set once. With fieldvaluecount
      // "5" and fieldmax "3" filled in, the sentence reads "results in 5 values exceeding 3."
      BaseDescription = "Value \"{value}\" contains too many values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values exceeding {fieldmax}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
      SetParameter("value", valueParameter);
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("object", objectParameter);
      SetParameter("valueseparator", valueseparatorParameter);
      SetParameter("fieldvaluecount", fieldvaluecountParameter);
      // Set immediately after the count, matching the order in which the two appear in the
      // sentence.
      SetParameter("fieldmax", fieldmaxParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("cardid", cardidParameter);
      SetParameter("cardelement", cardelementParameter);
      SetParameter("cardtype", cardtypeParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
      // The minimum is carried only for the bracketed tail, where fmin is listed before fmax even
      // though it is the last argument.
      SetParameter("fieldmin", fieldminParameter);
    }

    /// <summary>
    /// Inner-exception overload; the inner exception goes to the base constructor along with the
    /// same resource id as the first constructor, and the string keys follow in the same order.
    /// </summary>
    public TooManyValuesLevelCardException(
      Exception innerException
      , string valueParameter
      , string fieldnameParameter
      , string objectParameter
      , string valueseparatorParameter
      , string fieldvaluecountParameter
      , string fieldmaxParameter
      , string reasonParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string fieldminParameter
    ) : base(ExceptionConstants.ResourceIds.TooManyValuesLevelCard, innerException) {
      // Kept identical to the first constructor's template; the order of the tags in the tail is
      // fixed by this text, not by the order of the SetParameter calls.
      BaseDescription = "Value \"{value}\" contains too many values for the \"{fieldname}\" field of object \"{object}\". Parsing your value with separator \"{valueseparator}\" results in {fieldvaluecount} values exceeding {fieldmax}. {reason} [c:{cardid} ce:{cardelement} ct:{cardtype} f:{fieldid} fe:{fieldelement} ft:{fieldtype} fmin:{fieldmin} fmax:{fieldmax}]";
      SetParameter("value", valueParameter);
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("object", objectParameter);
      SetParameter("valueseparator", valueseparatorParameter);
      SetParameter("fieldvaluecount", fieldvaluecountParameter);
      SetParameter("fieldmax", fieldmaxParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("cardid", cardidParameter);
      SetParameter("cardelement", cardelementParameter);
      SetParameter("cardtype", cardtypeParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
      SetParameter("fieldmin", fieldminParameter);
    }

  }


  /// <summary>
  /// Raised when a requested change to an object is refused. Its bracketed tail lists only the
  /// three card keys, with no field keys, unlike the value-count classes above.
  /// </summary>
  public class ObjectIsReadOnlyException : DalvoviaException {

    /// <summary>
    /// objectParameter is placed unquoted before the quoted object name. With object "card" and
    /// objectname "A1" the sentence reads: not allowed to alter card "A1".
    /// </summary>
    public ObjectIsReadOnlyException(
      string objectParameter
      , string objectnameParameter
      , string reasonParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
    ) : base(ExceptionConstants.ResourceIds.ObjectIsReadOnly) {
      // Six keys, each used once in the template: two in the sentence, reason after it, and three
      // in the bracketed tail.
      BaseDescription = "Unable to complete your request, you are not allowed to alter {object} \"{objectname}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype}]";
      SetParameter("object", objectParameter);
      SetParameter("objectname", objectnameParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("cardid", cardidParameter);
      SetParameter("cardelement", cardelementParameter);
      SetParameter("cardtype", cardtypeParameter);
    }

    /// <summary>
    /// Inner-exception overload with the same six strings after the inner exception; the template
    /// and keys repeat those above.
    /// </summary>
    public ObjectIsReadOnlyException(
      Exception innerException
      , string objectParameter
      , string objectnameParameter
      , string reasonParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
    ) : base(ExceptionConstants.ResourceIds.ObjectIsReadOnly, innerException) {
      BaseDescription = "Unable to complete your request, you are not allowed to alter {object} \"{objectname}\". {reason} [c:{cardid} ce:{cardelement} ct:{cardtype}]";
      SetParameter("object", objectParameter);
      SetParameter("objectname", objectnameParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("cardid", cardidParameter);
      SetParameter("cardelement", cardelementParameter);
      SetParameter("cardtype", cardtypeParameter);
    }

  }


  /// <summary>
  /// Raised when a value is longer than a character limit. This is the only template with no reason
  /// placeholder and no bracketed tail.
  /// </summary>
  public class ObjectTooLongException : DalvoviaException {

    /// <summary>
    /// lengthParameter is the limit, not the value's actual length, since the template reads
    /// "exceeds the limit of {length} characters".
    /// </summary>
    public ObjectTooLongException(
      string objectParameter
      , string valueParameter
      , string lengthParameter
    ) : base(ExceptionConstants.ResourceIds.ObjectTooLong) {
      // Neither {object} nor {value} is quoted. With object "name", value "Alpha" and length "4"
      // the text reads: The name Alpha exceeds the limit of 4 characters.
      BaseDescription = "The {object} {value} exceeds the limit of {length} characters.";
      SetParameter("object", objectParameter);
      SetParameter("value", valueParameter);
      SetParameter("length", lengthParameter);
    }

    /// <summary>
    /// Inner-exception overload taking the same three strings, in the same order, after the inner
    /// exception.
    /// </summary>
    public ObjectTooLongException(
      Exception innerException
      , string objectParameter
      , string valueParameter
      , string lengthParameter
    ) : base(ExceptionConstants.ResourceIds.ObjectTooLong, innerException) {
      BaseDescription = "The {object} {value} exceeds the limit of {length} characters.";
      SetParameter("object", objectParameter);
      SetParameter("value", valueParameter);
      SetParameter("length", lengthParameter);
    }

  }


  /// <summary>
  /// Raised for a filter value on a list-of-values field that is absent from that list. The
  /// sentence matches InvalidFilterValueException word for word; what differs is the resource id
  /// and the last tail key, fielddomainelement here against cardtype there.
  /// </summary>
  public class InvalidFilterValueForLovException : DalvoviaException {

    /// <summary>
    /// The seven strings follow the same order as in InvalidFilterValueException, and only the
    /// seventh differs in meaning, so the choice between the two classes is made by the type the
    /// caller constructs.
    /// </summary>
    public InvalidFilterValueForLovException(
      string fieldnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string fielddomainelementParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidFilterValueForLov) {
      // The message attributes the empty result to the missing filter value; this constructor runs
      // no query and makes no such check itself.
      BaseDescription = "Filtering on field \"{fieldname}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} fd:{fielddomainelement}]";
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("filtervalue", filtervalueParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
      // The domain element is the only key that appears in this class and nowhere else in this
      // group.
      SetParameter("fielddomainelement", fielddomainelementParameter);
    }

    /// <summary>
    /// Inner-exception overload; the seven strings keep the first constructor's order, ending with
    /// the domain element.
    /// </summary>
    public InvalidFilterValueForLovException(
      Exception innerException
      , string fieldnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string fielddomainelementParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidFilterValueForLov, innerException) {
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
  /// Raised for a filter value on a field that matches nothing. The sentence is the same as the
  /// list-of-values variant, but the tail ends with the card type.
  /// </summary>
  public class InvalidFilterValueException : DalvoviaException {

    /// <summary>
    /// The seventh argument is the card type and goes only into the tail, after the three field
    /// keys.
    /// </summary>
    public InvalidFilterValueException(
      string fieldnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string cardtypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidFilterValue) {
      // Three keys precede the tail: fieldname and filtervalue, both quoted, and reason after the
      // sentence.
      BaseDescription = "Filtering on field \"{fieldname}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} ct:{cardtype}]";
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("filtervalue", filtervalueParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
      SetParameter("cardtype", cardtypeParameter);
    }

    /// <summary>
    /// Inner-exception overload; passing the inner exception here keeps the underlying cause
    /// reachable from this exception through the base class.
    /// </summary>
    public InvalidFilterValueException(
      Exception innerException
      , string fieldnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string cardtypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidFilterValue, innerException) {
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
  /// Raised when a filter operator is not permitted on a field.
  /// InvalidOperatorForColumnTypeException is its column-based counterpart, with table and column
  /// keys in place of field keys.
  /// </summary>
  public class InvalidOperatorForFieldTypeException : DalvoviaException {

    /// <summary>
    /// The operator comes first, before the field name, in both this constructor and its
    /// column-based counterpart.
    /// </summary>
    public InvalidOperatorForFieldTypeException(
      string filteroperatorParameter
      , string fieldnameParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidOperatorForFieldType) {
      // With filteroperator "like" and fieldname "Date" filled in, the sentence reads: Filter
      // operator "like" is not allowed on field "Date".
      BaseDescription = "Filter operator \"{filteroperator}\" is not allowed on field \"{fieldname}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
      SetParameter("filteroperator", filteroperatorParameter);
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
    }

    /// <summary>
    /// Inner-exception overload; the six strings that follow keep the order of the first
    /// constructor.
    /// </summary>
    public InvalidOperatorForFieldTypeException(
      Exception innerException
      , string filteroperatorParameter
      , string fieldnameParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidOperatorForFieldType, innerException) {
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
  /// Raised when the number of filter values parsed from one filter string does not match the
  /// number that the chosen operator takes.
  /// </summary>
  public class InvalidNumberOfFilterValuesForOperatorException : DalvoviaException {

    /// <summary>
    /// Both counts arrive as strings, and the constructor does not compare them; deciding that they
    /// differ, and producing them, is left to the caller.
    /// </summary>
    public InvalidNumberOfFilterValuesForOperatorException(
      string fieldnameParameter
      , string filteroperatorParameter
      , string valueseparatorParameter
      , string filtervaluecountParameter
      , string expectedcountParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidNumberOfFilterValuesForOperator) {
      // {filteroperator} appears twice in the sentence and is set once. With separator ",", count
      // "3", expected count "2" and operator "between", it reads: results in 3 values while
      // expecting 2 filter values for filter operator "between".
      BaseDescription = "The number of filter values for field \"{fieldname}\" does not correspond to the requested filter operator \"{filteroperator}\". Parsing your filter value with separator \"{valueseparator}\" results in {filtervaluecount} values while expecting {expectedcount} filter values for filter operator \"{filteroperator}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype}]";
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("filteroperator", filteroperatorParameter);
      SetParameter("valueseparator", valueseparatorParameter);
      // Set after the separator and before the expected count, in the order these appear in the
      // sentence.
      SetParameter("filtervaluecount", filtervaluecountParameter);
      SetParameter("expectedcount", expectedcountParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
    }

    /// <summary>
    /// Inner-exception overload; the nine strings follow the inner exception in the order of the
    /// first constructor.
    /// </summary>
    public InvalidNumberOfFilterValuesForOperatorException(
      Exception innerException
      , string fieldnameParameter
      , string filteroperatorParameter
      , string valueseparatorParameter
      , string filtervaluecountParameter
      , string expectedcountParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidNumberOfFilterValuesForOperator, innerException) {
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
  /// Raised when filtering on a field runs into what the message calls a database limitation. The
  /// inner-exception overload lets the caller keep the underlying database error attached.
  /// </summary>
  public class FilterQuerySyntaxErrorException : DalvoviaException {

    /// <summary>
    /// The operator is the last argument and appears only in the tail, after the three field keys,
    /// unlike the operator classes above where it comes first.
    /// </summary>
    public FilterQuerySyntaxErrorException(
      string fieldnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string filteroperatorParameter
    ) : base(ExceptionConstants.ResourceIds.FilterQuerySyntaxError) {
      // The quoted filter value appears in the sentence, while the operator that was applied to it
      // appears only in the tail.
      BaseDescription = "Encountered database limitation when filtering on field \"{fieldname}\" with filter value \"{filtervalue}\". {reason} [f:{fieldid} fe:{fieldelement} ft:{fieldtype} fo:{filteroperator}]";
      SetParameter("fieldname", fieldnameParameter);
      SetParameter("filtervalue", filtervalueParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("fieldid", fieldidParameter);
      SetParameter("fieldelement", fieldelementParameter);
      SetParameter("fieldtype", fieldtypeParameter);
      SetParameter("filteroperator", filteroperatorParameter);
    }

    /// <summary>
    /// Inner-exception overload; the string keys follow in the same order, with the operator still
    /// last.
    /// </summary>
    public FilterQuerySyntaxErrorException(
      Exception innerException
      , string fieldnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string fieldidParameter
      , string fieldelementParameter
      , string fieldtypeParameter
      , string filteroperatorParameter
    ) : base(ExceptionConstants.ResourceIds.FilterQuerySyntaxError, innerException) {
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
  /// Raised when a field that already holds an updated value would be populated again from the
  /// database, which would overwrite the update.
  /// </summary>
  public class PopulatingAnUpdatedFieldValueException : DalvoviaException {

    /// <summary>
    /// currentvalue is the pending updated value and value is the database value. Passing them in
    /// reverse swaps the two quoted values in the message without any error.
    /// </summary>
    public PopulatingAnUpdatedFieldValueException(
      string fieldnameParameter
      , string currentvalueParameter
      , string valueParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
      , string fieldidParameter
      , string fieldelementParameter
    ) : base(ExceptionConstants.ResourceIds.PopulatingAnUpdatedFieldValue) {
      // This template has no reason placeholder and no field type key. With currentvalue "B" and
      // value "A" it reads: The updated value "B" would get lost when refreshing with database
      // value "A".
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

    /// <summary>
    /// Inner-exception overload; the eight strings that follow keep the first constructor's order,
    /// with current value before database value.
    /// </summary>
    public PopulatingAnUpdatedFieldValueException(
      Exception innerException
      , string fieldnameParameter
      , string currentvalueParameter
      , string valueParameter
      , string cardidParameter
      , string cardelementParameter
      , string cardtypeParameter
      , string fieldidParameter
      , string fieldelementParameter
    ) : base(ExceptionConstants.ResourceIds.PopulatingAnUpdatedFieldValue, innerException) {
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
  /// The table-column form of InvalidFilterValueException: the same sentence, naming a column
  /// instead of a field, with table, column and column type in the tail.
  /// </summary>
  public class InvalidTableFilterValueException : DalvoviaException {

    /// <summary>
    /// nameParameter fills the quoted name in the sentence, while columnnameParameter fills only
    /// the tail; they are separate keys and may carry different text.
    /// </summary>
    public InvalidTableFilterValueException(
      string nameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string tablenameParameter
      , string columnnameParameter
      , string columntypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidTableFilterValue) {
      // {name} and {columnname} are different keys, so this template has six distinct keys and six
      // SetParameter calls.
      BaseDescription = "Filtering on column \"{name}\" returns an empty result set because filter value \"{filtervalue}\" does not exist. {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
      SetParameter("name", nameParameter);
      SetParameter("filtervalue", filtervalueParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("tablename", tablenameParameter);
      SetParameter("columnname", columnnameParameter);
      SetParameter("columntype", columntypeParameter);
    }

    /// <summary>
    /// Inner-exception overload; name comes first among the strings and columnname fifth, as in the
    /// first constructor.
    /// </summary>
    public InvalidTableFilterValueException(
      Exception innerException
      , string nameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string tablenameParameter
      , string columnnameParameter
      , string columntypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidTableFilterValue, innerException) {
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
  /// Raised when a filter operator is not permitted on a column; the column-based counterpart of
  /// InvalidOperatorForFieldTypeException.
  /// </summary>
  public class InvalidOperatorForColumnTypeException : DalvoviaException {

    /// <summary>
    /// Unlike InvalidTableFilterValueException there is no separate name key here: the column name
    /// serves both the sentence and the tail.
    /// </summary>
    public InvalidOperatorForColumnTypeException(
      string filteroperatorParameter
      , string columnnameParameter
      , string reasonParameter
      , string tablenameParameter
      , string columntypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidOperatorForColumnType) {
      // {columnname} appears in the sentence and again in the tail and is set once. With operator
      // "like" and column "amount" the sentence reads: Filter operator "like" is not allowed on
      // column "amount".
      BaseDescription = "Filter operator \"{filteroperator}\" is not allowed on column \"{columnname}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
      SetParameter("filteroperator", filteroperatorParameter);
      SetParameter("columnname", columnnameParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("tablename", tablenameParameter);
      SetParameter("columntype", columntypeParameter);
    }

    /// <summary>
    /// Inner-exception overload; the five strings that follow keep the first constructor's order.
    /// </summary>
    public InvalidOperatorForColumnTypeException(
      Exception innerException
      , string filteroperatorParameter
      , string columnnameParameter
      , string reasonParameter
      , string tablenameParameter
      , string columntypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidOperatorForColumnType, innerException) {
      BaseDescription = "Filter operator \"{filteroperator}\" is not allowed on column \"{columnname}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype}]";
      SetParameter("filteroperator", filteroperatorParameter);
      SetParameter("columnname", columnnameParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("tablename", tablenameParameter);
      SetParameter("columntype", columntypeParameter);
    }

  }


  /// <summary>
  /// Raised when the number of parsed filter values for a column does not match the number that the
  /// operator takes; the column counterpart of InvalidNumberOfFilterValuesForOperatorException.
  /// </summary>
  public class InvalidNumberOfTableFilterValuesForOperatorException : DalvoviaException {

    /// <summary>
    /// The first six strings follow the same order as in the field variant, with tablename and
    /// columntype at the end in place of the three field keys.
    /// </summary>
    public InvalidNumberOfTableFilterValuesForOperatorException(
      string columnnameParameter
      , string filteroperatorParameter
      , string valueseparatorParameter
      , string filtervaluecountParameter
      , string expectedcountParameter
      , string reasonParameter
      , string tablenameParameter
      , string columntypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidNumberOfTableFilterValuesForOperator) {
      // Both {columnname} and {filteroperator} appear twice in this template; each is set once
      // below.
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

    /// <summary>
    /// Inner-exception overload; the eight strings follow the inner exception in the first
    /// constructor's order.
    /// </summary>
    public InvalidNumberOfTableFilterValuesForOperatorException(
      Exception innerException
      , string columnnameParameter
      , string filteroperatorParameter
      , string valueseparatorParameter
      , string filtervaluecountParameter
      , string expectedcountParameter
      , string reasonParameter
      , string tablenameParameter
      , string columntypeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidNumberOfTableFilterValuesForOperator, innerException) {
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
  /// Raised when filtering on a column runs into what the message calls a database limitation; the
  /// column counterpart of FilterQuerySyntaxErrorException.
  /// </summary>
  public class TableFilterQuerySyntaxErrorException : DalvoviaException {

    /// <summary>
    /// As in the field variant, the operator is the last argument and is used only in the bracketed
    /// tail.
    /// </summary>
    public TableFilterQuerySyntaxErrorException(
      string columnnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string tablenameParameter
      , string columntypeParameter
      , string filteroperatorParameter
    ) : base(ExceptionConstants.ResourceIds.TableFilterQuerySyntaxError) {
      // {columnname} appears in the sentence and again after col: in the tail; one SetParameter
      // call covers both.
      BaseDescription = "Encountered database limitation when filtering on column \"{columnname}\" with filter value \"{filtervalue}\". {reason} [t:{tablename} col:{columnname} coltype:{columntype} fo:{filteroperator}]";
      SetParameter("columnname", columnnameParameter);
      SetParameter("filtervalue", filtervalueParameter);
      SetParameter("reason", reasonParameter);
      SetParameter("tablename", tablenameParameter);
      SetParameter("columntype", columntypeParameter);
      SetParameter("filteroperator", filteroperatorParameter);
    }

    /// <summary>
    /// Inner-exception overload; this is the form that can carry the database error as the cause.
    /// </summary>
    public TableFilterQuerySyntaxErrorException(
      Exception innerException
      , string columnnameParameter
      , string filtervalueParameter
      , string reasonParameter
      , string tablenameParameter
      , string columntypeParameter
      , string filteroperatorParameter
    ) : base(ExceptionConstants.ResourceIds.TableFilterQuerySyntaxError, innerException) {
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
  /// Raised when no registered crawler is found for a hostname and catalog pair. It has no reason
  /// text and no bracketed tail.
  /// </summary>
  public class NoRegisteredCrawlerFoundException : DalvoviaException {

    /// <summary>
    /// Hostname comes before catalog, matching the order in which they appear in the sentence.
    /// </summary>
    public NoRegisteredCrawlerFoundException(
      string hostnameParameter
      , string catalogParameter
    ) : base(ExceptionConstants.ResourceIds.NoRegisteredCrawlerFound) {
      // With hostname "srv1" and catalog "main" the message reads: No registered crawler found for
      // hostname "srv1" and catalog "main".
      BaseDescription = "No registered crawler found for hostname \"{hostname}\" and catalog \"{catalog}\".";
      SetParameter("hostname", hostnameParameter);
      SetParameter("catalog", catalogParameter);
    }

    /// <summary>
    /// Inner-exception overload taking the same two strings after the inner exception.
    /// </summary>
    public NoRegisteredCrawlerFoundException(
      Exception innerException
      , string hostnameParameter
      , string catalogParameter
    ) : base(ExceptionConstants.ResourceIds.NoRegisteredCrawlerFound, innerException) {
      BaseDescription = "No registered crawler found for hostname \"{hostname}\" and catalog \"{catalog}\".";
      SetParameter("hostname", hostnameParameter);
      SetParameter("catalog", catalogParameter);
    }

  }


  /// <summary>
  /// Raised when deleting an object is refused because it was not marked for deletion. It uses a
  /// single key.
  /// </summary>
  public class ObjectNotMarkedForDeletionException : DalvoviaException {

    public ObjectNotMarkedForDeletionException(
      string objectParameter
    ) : base(ExceptionConstants.ResourceIds.ObjectNotMarkedForDeletion) {
      // With object "Report" the message reads: Deleting the object "Report" failed, because it
      // was not marked for deletion.
      BaseDescription = "Deleting the object \"{object}\" failed, because it was not marked for deletion.";
      SetParameter("object", objectParameter);
    }

    /// <summary>
    /// Inner-exception overload with the single object key.
    /// </summary>
    public ObjectNotMarkedForDeletionException(
      Exception innerException
      , string objectParameter
    ) : base(ExceptionConstants.ResourceIds.ObjectNotMarkedForDeletion, innerException) {
      BaseDescription = "Deleting the object \"{object}\" failed, because it was not marked for deletion.";
      SetParameter("object", objectParameter);
    }

  }


  /// <summary>
  /// Raised when provided information, described by object, version, language and resolution, is
  /// not of an expected type.
  /// </summary>
  public class InvalidInformationForTypeException : DalvoviaException {

    /// <summary>
    /// The first four strings are combined into one quoted phrase, in the order object, version,
    /// language, resolution, and the type is quoted on its own.
    /// </summary>
    public InvalidInformationForTypeException(
      string objectParameter
      , string versionParameter
      , string languageParameter
      , string resolutionParameter
      , string typeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidInformationForType) {
      // With object "Manual", version "2", language "en", resolution "hd" and type "pdf" the
      // message reads: Provided information "Manual v 2 en hd" is not of type "pdf".
      BaseDescription = "Provided information \"{object} v {version} {language} {resolution}\" is not of type \"{type}\".";
      SetParameter("object", objectParameter);
      SetParameter("version", versionParameter);
      SetParameter("language", languageParameter);
      SetParameter("resolution", resolutionParameter);
      SetParameter("type", typeParameter);
    }

    /// <summary>
    /// Inner-exception overload; the five strings keep the first constructor's order.
    /// </summary>
    public InvalidInformationForTypeException(
      Exception innerException
      , string objectParameter
      , string versionParameter
      , string languageParameter
      , string resolutionParameter
      , string typeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidInformationForType, innerException) {
      BaseDescription = "Provided information \"{object} v {version} {language} {resolution}\" is not of type \"{type}\".";
      SetParameter("object", objectParameter);
      SetParameter("version", versionParameter);
      SetParameter("language", languageParameter);
      SetParameter("resolution", resolutionParameter);
      SetParameter("type", typeParameter);
    }

  }


  /// <summary>
  /// Raised when a card id is not of an expected type. The sentence is shaped like that of
  /// InvalidInformationForTypeException but quotes a single card id instead of the four-part
  /// phrase.
  /// </summary>
  public class InvalidCardIdForTypeException : DalvoviaException {

    public InvalidCardIdForTypeException(
      string cardidParameter
      , string typeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidCardIdForType) {
      // With cardid "42" and type "Order" the message reads: Provided information "42" is not of
      // type "Order".
      BaseDescription = "Provided information \"{cardid}\" is not of type \"{type}\".";
      SetParameter("cardid", cardidParameter);
      SetParameter("type", typeParameter);
    }

    /// <summary>
    /// Inner-exception overload; card id comes before type, as in the first constructor.
    /// </summary>
    public InvalidCardIdForTypeException(
      Exception innerException
      , string cardidParameter
      , string typeParameter
    ) : base(ExceptionConstants.ResourceIds.InvalidCardIdForType, innerException) {
      BaseDescription = "Provided information \"{cardid}\" is not of type \"{type}\".";
      SetParameter("cardid", cardidParameter);
      SetParameter("type", typeParameter);
    }

  }

}
