/*
 * Turns field definitions plus raw input (database rows, strings, numbers, ids, dates, card and
 * LOV objects, or lists of them) into typed FieldValue objects, whose class is picked by the
 * field's type and by whether it is multi-value. The public CreateFieldValue overloads resolve an
 * element name to a definition through the configuration and normalise the input. They wrap a
 * single item in a list for multi-value fields, convert dates without a kind, and turn Int32 into
 * decimal or long. They then pass the input to a private GenerateFieldValue overload chosen by its
 * static type. Each generator first calls ValidateFieldType, which throws when the input type or
 * cardinality does not fit the field. It then either builds the object directly or resolves text
 * and ids for card, card-reference and LOV fields into CardValue or LOVValue objects through the
 * management classes, and re-enters the matching generator. Values read from rows are flagged as
 * original and values from callers are not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using ExceptionConstants = Dalvovia.Utilities.Common.Exceptions.ExceptionConstants;

namespace Dalvovia.RalreRa.Core.Factories
{
    /// <summary>
    /// Factory for creation FieldValue child types
    /// </summary>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.Base.FieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.StringFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.MultiStringFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.LongStringFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.NumberFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.MultiNumberFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.DateFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.MultiDateFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.LOVFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.MultiLOVFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.CardFieldValue"/>
    /// <seealso cref="Dalvovia.RalreRa.Core.FieldValueObjects.MultiCardFieldValue"/>
    public class FieldValueFactory
    {
        /// <summary>
        /// Optional configuration given at construction. When it is null, the Configuration
        /// property falls back to the shared current project configuration instead.
        /// </summary>
        private readonly IProjectConfiguration? _configuration;

        /// <summary>
        /// Evaluated on every access, so a factory built without a configuration follows whatever
        /// ProjectConfiguration.Current is at call time, not at construction. Every element-name
        /// overload and every LOV lookup reads the configuration through this property.
        /// </summary>
        private IProjectConfiguration Configuration => _configuration ?? ProjectConfiguration.Current;
        
        /// <summary>
        /// Passing nothing or null makes the factory use the current project configuration. A
        /// configuration that is given is used for all field definition lookups and LOV resolution.
        /// </summary>
        public FieldValueFactory(IProjectConfiguration? configuration = null)
        {
            _configuration = configuration;
        }

        #region Factory XSF

        #region Factory
        /// <summary>
        /// Resolves the element name to its definition and returns the empty value object for it.
        /// What happens for an unknown name is decided by GetFieldDefinition.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement)
        {
            return CreateFieldValue(Configuration.GetFieldDefinition(fieldElement));
        }

        /// <summary>
        /// Creates an empty value object of the class that matches the field type and cardinality.
        /// MLText shares the string classes, CardReference shares the card classes, and LongString is
        /// always single.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition)
        {
            switch (fieldDefinition.Type)
            {
                case FieldType.Text:
                case FieldType.MLText:
                    if (fieldDefinition.IsMultiValue())
                        return new MultiStringFieldValue(fieldDefinition);
                    else
                        return new StringFieldValue(fieldDefinition);
                case FieldType.LongText:
                    return new LongStringFieldValue(fieldDefinition);
                case FieldType.Number:
                    if (fieldDefinition.IsMultiValue())
                        return new MultiNumberFieldValue(fieldDefinition);
                    else
                        return new NumberFieldValue(fieldDefinition);
                case FieldType.Date:
                    if (fieldDefinition.IsMultiValue())
                        return new MultiDateFieldValue(fieldDefinition);
                    else
                        return new DateFieldValue(fieldDefinition);
                case FieldType.LOV:
                    if (fieldDefinition.IsMultiValue())
                        return new MultiLOVFieldValue(fieldDefinition);
                    else
                        return new LOVFieldValue(fieldDefinition);
                case FieldType.Card:
                case FieldType.CardReference:
                    if (fieldDefinition.IsMultiValue())
                        return new MultiCardFieldValue(fieldDefinition);
                    else
                        return new CardFieldValue(fieldDefinition);
                // Any FieldType value without a case above ends here, so a new field type needs
                // its own case in this switch as well as in the row-based overload below.
                default:
                    throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("Unknown FieldType");
            }
        }

        /// <summary>
        /// Builds the value loaded for a card from query rows. Each row holds one value in its
        /// VALUE column, and Date rows also carry a DATETIMEKIND column. Every result is flagged as
        /// original and has no level card. A null row collection yields an empty value of the right
        /// shape: an empty list for multi-value and LongText fields, or a typed null single value.
        /// Single-value fields take only the first row. With an empty, non-null collection the
        /// single result is default(T): null for text, 0 for Number, and id 0 for LOV and card
        /// fields.
        /// </summary>
        public FieldValue CreateFieldValue(long cardId, IFieldDefinition fieldDefinition, ICollection<DataRow> dataRows)
        {
            if (dataRows != null)
            {
                switch (fieldDefinition.Type)
                {
                    case FieldType.Text:
                    // Text, MLText and LongText rows are converted with Convert.ToString, so each
                    // VALUE becomes a string before reaching the string generators.
                    case FieldType.MLText:
                        // Each type's column converter is chosen so the VALUE column matches the
                        // type expected by the generator overload. LOV, card and card-reference values are
                        // read as Int64 ids.
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<string>.ToValueList(dataRows, Convert.ToString), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<string>.ToSingleValue(dataRows, Convert.ToString), true, null);
                    case FieldType.LongText:
                        // LongText rows always become a list, one entry per row, whatever
                        // IsMultiValue says. ValidateFieldType skips the cardinality check for
                        // LongText, so this list is accepted.
                        var longStringValueList = QueryResultsToValue<string>.ToValueList(dataRows, Convert.ToString);
                        return GenerateFieldValue(fieldDefinition, longStringValueList, true, null);
                    case FieldType.Number:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<decimal>.ToValueList(dataRows, Convert.ToDecimal), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<decimal>.ToSingleValue(dataRows, Convert.ToDecimal), true, null);
                    case FieldType.Date:
                        // The kind is taken from the first row only and is applied to every row.
                        // The collection must therefore hold at least one row here, because First
                        // throws InvalidOperationException on an empty one.
                        var datetimekind = dataRows.First()["DATETIMEKIND"].ToString();
                        // This is an exact, case-sensitive match. Only the text UTC selects the
                        // UTC converter; anything else, including utc or an empty value, reads the
                        // dates as local time.
                        QueryResultsToValue<DateTime>.ConvertColumnValueFunction convertColumnValueFunction = (datetimekind == "UTC") ? new QueryResultsToValue<DateTime>.ConvertColumnValueFunction(IshConverter.ToUtcDateTime) : IshConverter.ToLocalDateTime;
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<DateTime>.ToValueList(dataRows, convertColumnValueFunction), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<DateTime>.ToSingleValue(dataRows, convertColumnValueFunction), true, null);
                    // LOV ids from rows go through the Int64 generators, which look each id up
                    // under the field's LovId using the factory's configuration.
                    case FieldType.LOV:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<Int64>.ToValueList(dataRows, Convert.ToInt64), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<Int64>.ToSingleValue(dataRows, Convert.ToInt64), true, null);
                    // Card ids from rows follow two paths. A single id goes through the Int64
                    // generator, whose card lookup always checks security. A list goes through the
                    // List<Int64> generator, whose lookup never does.
                    case FieldType.Card:
                    case FieldType.CardReference:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<Int64>.ToValueList(dataRows, Convert.ToInt64), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, QueryResultsToValue<Int64>.ToSingleValue(dataRows, Convert.ToInt64), true, null);
                }
            }
            else
            {
                // With no rows, each branch passes an empty list or a typed null. The cast picks
                // the generator overload at compile time, because a bare null would match several
                // overloads at once.
                switch (fieldDefinition.Type)
                {
                    case FieldType.Text:
                    case FieldType.MLText:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, new List<string>(), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, null as string, true, null);
                    case FieldType.LongText:
                        List<string> valuestring = new List<string>();
                        return GenerateFieldValue(fieldDefinition, valuestring, true, null);
                    case FieldType.Number:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, new List<decimal>(), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, null as decimal?, true, null);
                    case FieldType.Date:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, new List<DateTime>(), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, null as DateTime?, true, null);
                    // A single LOV field gets a null LOVValue that goes straight to LOVFieldValue
                    // without any lookup, while a multi-value one gets an empty id list.
                    case FieldType.LOV:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, new List<Int64>(), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, null as LOVValue, true, null);
                    // Likewise, a single card or card-reference field gets a null CardValue
                    // wrapped directly in CardFieldValue, with no lookup against possible members.
                    case FieldType.Card:
                    case FieldType.CardReference:
                        if (fieldDefinition.IsMultiValue())
                            return GenerateFieldValue(fieldDefinition, new List<Int64>(), true, null);
                        else
                            return GenerateFieldValue(fieldDefinition, null as CardValue, true, null);

                }
            }
            // Reached only when the field type matches none of the cases in the branch that was
            // taken.
            throw new InvalidOperationException("FieldType not processed");
        }

        #endregion

        #region Factory string

        /// <summary>
        /// Element-name form: it looks up the definition and defers to the definition overload
        /// below with the same level card.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, string value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, levelCard);
        }

        /// <summary>
        /// Treats the text as a plain value. For card, card-reference and LOV fields it goes to the
        /// isElement overload with isElement false, so it is matched as a display value rather than
        /// an element name. Other types are generated as strings. Number and Date fields are not
        /// parsed here, so the string generators reject them as the wrong type.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, string value, LevelCard? levelCard = null)
        {
            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                case FieldType.LOV:
                    return CreateFieldValue(fieldDefinition, value, false, levelCard);
            }
            if (fieldDefinition.IsMultiValue())
            {
                List<string> valuelist = new List<string>();
                // Null and empty text both mean no value. For example, "" on a multi-value Text
                // field yields an empty MultiStringFieldValue, not a list holding one empty
                // string.
                if (!string.IsNullOrEmpty(value))
                    valuelist.Add(value);
                return this.GenerateFieldValue(fieldDefinition, valuelist, false, levelCard);
            }
            else
                return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        /// <summary>
        /// Element-name form of the isElement overload. It looks up the definition and forwards the
        /// text, flag and level card unchanged.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, string value, bool isElement, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, isElement, levelCard);
        }

        /// <summary>
        /// isElement selects whether the text is matched as an element name rather than as a
        /// display value. That only makes sense for card, card-reference and LOV fields.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, string value, bool isElement, LevelCard? levelCard = null)
        {
            // Text types go back to the plain-value overload. That overload routes card and LOV
            // types here only with isElement false, and this one never sends them back, so the two
            // do not call each other in a loop.
            switch (fieldDefinition.Type)
            {
                case FieldType.Text:
                case FieldType.LongText:
                case FieldType.MLText:
                    // A text field has no elements, so an element match is refused with the same
                    // wrong-type error that the validator raises.
                    if (isElement)
                        throw new FieldValueException(ExceptionConstants.ResourceIds.InvalidValueLevelCard, fieldDefinition, value, "The value is of the wrong type", levelCard);
                    return CreateFieldValue(fieldDefinition, value, levelCard);
            }
            // The text, card, card-reference and LOV types all return above, so only number and date
            // fields reach this point. The validation in the generator then rejects them as the
            // wrong type.
            if (fieldDefinition.IsMultiValue())
            {
                // Card, card-reference and LOV fields continue here and are resolved by element
                // name or display value. A multi-value field gets a list holding the text, or an
                // empty list for null or empty text, and each entry is looked up. Number and Date
                // fields fail validation in the generator.
                List<string> valuelist = new List<string>();
                if (!string.IsNullOrEmpty(value))
                    valuelist.Add(value);
                // The literal false is isOriginalValue, so this list is treated as
                // caller-supplied. The list generator nevertheless resolves cards without security
                // checks.
                return this.GenerateFieldValue(fieldDefinition, valuelist, isElement, false, levelCard);
            }
            else
                return this.GenerateFieldValue(fieldDefinition, value, isElement, false, levelCard);
        }

        #endregion

        #region Factory Int64

        /// <summary>
        /// Element-name form of the Int64 overload.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, Int64 value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, levelCard);
        }

        /// <summary>
        /// Takes an id for card, card-reference or LOV fields. A multi-value field gets a
        /// one-element list, so 7 becomes [7] and is resolved through the list generator. A single
        /// field resolves the id directly. Other types, including Number, are rejected by
        /// validation, so numbers have to arrive as decimal.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, Int64 value, LevelCard? levelCard = null)
        {
            if (fieldDefinition.IsMultiValue())
            {
                List<Int64> valuelist = new List<Int64>();
                valuelist.Add(value);
                return this.GenerateFieldValue(fieldDefinition, valuelist, false, levelCard);
            }
            else
                return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        #endregion

        #region Factory Int32

        /// <summary>
        /// Element-name form of the Int32 overload; the type-based split happens in the definition
        /// overload.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, Int32 value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, levelCard);
        }

        /// <summary>
        /// A factory for FieldValueObjects
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, Int32 value, LevelCard? levelCard = null)
        {
            // Number fields keep the value as a decimal. Every other type converts it to a long id
            // and is then resolved as a card, card-reference or LOV reference. For example, 42 becomes 42m
            // for a Number field and id 42 otherwise.
            if (fieldDefinition.Type == FieldType.Number)
                return this.CreateFieldValue(fieldDefinition, Convert.ToDecimal(value), levelCard);
            else
                return this.CreateFieldValue(fieldDefinition, IshConverter.ToLong("value", Convert.ToDecimal(value)), levelCard);
        }

        #endregion

        #region Factory CardValue

        /// <summary>
        /// Element-name form of the CardValue overload.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, CardValue value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, levelCard);
        }

        /// <summary>
        /// The CardValue is used as given, without any lookup. A null value on a multi-value field
        /// produces an empty MultiCardFieldValue, and on a single field the null is stored as is.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, CardValue value, LevelCard? levelCard = null)
        {
            if (fieldDefinition.IsMultiValue())
            {
                CardValues valuelist = new CardValues(false);
                if (value != null) //when value exists
                    valuelist.Add(value);
                return GenerateFieldValue(fieldDefinition, valuelist, false, levelCard);
            }
            else
                return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        #endregion

        #region Factory LOVValue

        /// <summary>
        /// Element-name form of the LOVValue overload.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, LOVValue value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, levelCard);
        }

        /// <summary>
        /// Mirrors the CardValue overload: null becomes an empty list for multi-value fields and a
        /// null value for single ones. No lookup is made.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, LOVValue value, LevelCard? levelCard = null)
        {
            if (fieldDefinition.IsMultiValue())
            {
                LOVValues valuelist = new LOVValues();
                if (value != null) //when value exists
                    valuelist.Add(value);
                return GenerateFieldValue(fieldDefinition, valuelist, false, levelCard);
            }
            else
                return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        #endregion

        #region Factory decimal?
        /// <summary>
        /// Element-name form of the decimal? overload; Int32 input on Number fields also lands
        /// here.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, decimal? value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, levelCard);
        }

        /// <summary>
        /// Null means no value: an empty list for multi-value Number fields and a null single value
        /// otherwise. Fields of any other type fail validation in the generators.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, decimal? value, LevelCard? levelCard = null)
        {
            if (fieldDefinition.IsMultiValue())
            {
                List<decimal> valuelist = new List<decimal>();
                if (value.HasValue) //when value exists
                    valuelist.Add(value.Value);
                return this.GenerateFieldValue(fieldDefinition, valuelist, false, levelCard);
            }
            else
                return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }
        #endregion

        #region Factory DateTime?
        /// <summary>
        /// Element-name form of the DateTime? overload.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, DateTime? value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.CreateFieldValue(fieldDefinition, value, levelCard);
        }

        /// <summary>
        /// Dates are normalised to the kind GetDateTimeKind picks for the field before they are
        /// stored. The multi-value path passes every value through the conversion whatever its
        /// Kind. The single path converts only a value whose Kind is Unspecified, so a Utc or Local
        /// value is kept unchanged.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, DateTime? value, LevelCard? levelCard = null)
        {
            if (fieldDefinition.IsMultiValue())
            {
                List<DateTime> valuelist = new List<DateTime>();
                if (value.HasValue) //when value exists
                    valuelist.Add(IshConverter.ToDateTime(value.Value, GetDateTimeKind(fieldDefinition)));
                return this.GenerateFieldValue(fieldDefinition, valuelist, false, levelCard);
            }
            else
            {
                // A null value stays null and skips conversion, giving an empty DateFieldValue.
                if (value != null)
                    if (value.Value.Kind == DateTimeKind.Unspecified)
                        value = IshConverter.ToDateTime(value.Value, GetDateTimeKind(fieldDefinition));
                return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
            }
        }
        #endregion

        #region Factory List<string>
        /// <summary>
        /// The list goes straight to the generator, so the field must be a multi-value Text or
        /// MLText field or a LongText field. A single text field given a list fails with the
        /// too-many-values error.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, List<string> value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, List<string> value, LevelCard? levelCard = null)
        {
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }
        /// <summary>
        /// Element-name form of the isElement list overload.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, List<string> value, bool isElement, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            // With the isElement flag a string list is valid only for card, card-reference and LOV fields.
            // Each entry is looked up by name or element.
            return this.GenerateFieldValue(fieldDefinition, value, isElement, false, levelCard);
        }

        /// <summary>
        /// The generator resolves card lists without security checks for every caller, and resolves
        /// LOV lists under the field's LovId.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, List<string> value, bool isElement, LevelCard? levelCard = null)
        {
            return this.GenerateFieldValue(fieldDefinition, value, isElement, false, levelCard);
        }

        #endregion

        #region Factory List<Int64>

        /// <summary>
        /// Ids for multi-value card, card-reference or LOV fields. Each id in the list is resolved
        /// through the management classes.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, List<Int64> value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, List<Int64> value, LevelCard? levelCard = null)
        {
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        #endregion

        #region Factory CardValues
        /// <summary>
        /// Already-resolved card values are wrapped as they are after validation. A single-value
        /// field given a collection is rejected as too many values.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, CardValues value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, CardValues value, LevelCard? levelCard = null)
        {
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        #endregion

        #region Factory LOVValues
        /// <summary>
        /// Already-resolved LOV values are wrapped as they are. Only multi-value LOV fields pass
        /// validation.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, LOVValues value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, LOVValues value, LevelCard? levelCard = null)
        {
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        #endregion

        #region Factory List<decimal>

        /// <summary>
        /// Decimals go into MultiNumberFieldValue unchanged, and only multi-value Number fields
        /// pass validation. This element-name form is not routed through the definition overload
        /// below.
        /// </summary>
        public FieldValue CreateFieldValue(string fieldElement, List<decimal> value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, List<decimal> value, LevelCard? levelCard = null)
        {
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }
        #endregion

        #region Factory List<DateTime>

        public FieldValue CreateFieldValue(string fieldElement, List<DateTime> value, LevelCard? levelCard = null)
        {
            var fieldDefinition = this.Configuration.GetFieldDefinition(fieldElement);
            return this.GenerateFieldValue(fieldDefinition, value, false, levelCard);
        }

        /// <summary>
        /// Only dates whose Kind is Unspecified are converted to the field's kind, and the others
        /// keep theirs. For example, an Unspecified date on a field that GetDateTimeKind maps to
        /// Utc is converted with DateTimeKind.Utc, while a Local date is left as given. A null list
        /// makes Select throw ArgumentNullException.
        /// </summary>
        public FieldValue CreateFieldValue(IFieldDefinition fieldDefinition, List<DateTime> value, LevelCard? levelCard = null)
        {
            var convertedValues = value.Select( date => (date.Kind == DateTimeKind.Unspecified ) ? IshConverter.ToDateTime(date, GetDateTimeKind(fieldDefinition)) : date).ToList();
            return this.GenerateFieldValue(fieldDefinition, convertedValues, false, levelCard);
        }

        #endregion

        #region GenerateFieldValue ...values...
        /// <summary>
        /// FieldValue generation through IFieldDefinition and single string value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, string value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Single text input: single Text and MLText fields become StringFieldValue and
            // LongText becomes LongStringFieldValue. A multi-value text field given one string
            // fails with the SystemFailureException from validation.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Text, FieldType.MLText, FieldType.LongText }, false, value, levelCard);
            if (fieldDefinition.Type == FieldType.LongText)
                return new LongStringFieldValue(fieldDefinition, value, isOriginalValue);
            else
                return new StringFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and single string value with isElement switch
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isElement"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, string? value, bool isElement, bool isOriginalValue, LevelCard? levelCard)
        {
            // Single text to be resolved: only card, card-reference and LOV fields pass, and only
            // when they are single-valued. Those three are exactly the cases in the switch below,
            // so the final return null is not reached after validation succeeds.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Card, FieldType.CardReference, FieldType.LOV }, false, value, levelCard);

            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                    CardValueManagement cardValueManagement;
                    // isOriginalValue true resolves without security checks and false resolves
                    // with them. The shown callers of this overload all pass false.
                    if (isOriginalValue)
                        cardValueManagement = CreateCardValueManagement(fieldDefinition, checkSecurity: false);
                    else
                        cardValueManagement = CreateCardValueManagement(fieldDefinition, checkSecurity: true);

                    // The text is matched within the field's possible members, by element name
                    // when isElement is true. The result goes to the CardValue generator, which
                    // wraps it in a CardFieldValue.
                    var cardValue = cardValueManagement.GetCardValue(value, fieldDefinition.PossibleMembers, isElement);
                    return GenerateFieldValue(fieldDefinition, cardValue, isOriginalValue, levelCard);
                case FieldType.LOV:
                    var lovValueManagement = new LOVValueManagement(this.Configuration);
                    // The LOV is found through the field's LovId using this factory's
                    // configuration. The resolved LOVValue is then wrapped by the LOVValue
                    // generator.
                    var lovValue = lovValueManagement.GetLOVValue(fieldDefinition.LovId, value, isElement);
                    return GenerateFieldValue(fieldDefinition, lovValue, isOriginalValue, levelCard);
            }
            return null;
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and single long value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, Int64 value, bool isOriginalValue, LevelCard? levelCard)
        {
            // A long is accepted only as an id for a card, card-reference or LOV field.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Card, FieldType.CardReference, FieldType.LOV }, false, value, levelCard);

            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                    // Unlike the text path, an id lookup always checks security, even for original
                    // values read from rows.
                    var cardValueManagement = this.CreateCardValueManagement(fieldDefinition, checkSecurity: true);
                    var cardValue = cardValueManagement.GetCardValue(value, false);
                    return GenerateFieldValue(fieldDefinition, cardValue, isOriginalValue, levelCard);
                case FieldType.LOV:
                    var lovValueManagement = new LOVValueManagement(this.Configuration);
                    // The id is looked up in the list of values named by the field's LovId.
                    var lovValue = lovValueManagement.GetLOVValue(fieldDefinition.LovId, value);
                    return GenerateFieldValue(fieldDefinition, lovValue, isOriginalValue, levelCard);
            }
            return null;
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and single CardValue
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, CardValue value, bool isOriginalValue, LevelCard? levelCard)
        {
            // The CardValue may be null and is stored without a lookup. LOV fields are refused
            // here even though they share the id and text paths with card fields.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Card, FieldType.CardReference }, false, value, levelCard);

            return new CardFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and single LOVValue
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, LOVValue value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Only single LOV fields pass, and a null value gives an empty LOVFieldValue.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.LOV }, false, value, levelCard);

            return new LOVFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and single decimal?
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, decimal? value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Single Number fields only. decimal values also reach here from Int32 input and from
            // row conversion.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Number }, false, value, levelCard);

            return new NumberFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and single DateTime?
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, DateTime? value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Dates are stored as received. Any kind conversion happens earlier, in the public
            // overloads or the row converters.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Date }, false, value, levelCard);

            return new DateFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and List<string> value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, List<string> value, bool isOriginalValue, LevelCard? levelCard)
        {
            // A list is valid for multi-value String or MLText fields and for LongString. The
            // LongString type decides the class, not the field's multi-value flag.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Text, FieldType.MLText, FieldType.LongText }, true, value, levelCard);
            if (fieldDefinition.Type == FieldType.LongText)
                return new LongStringFieldValue(fieldDefinition, value, isOriginalValue);
            else
                return new MultiStringFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and List<string> value with isElement switch
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isElement"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, List<string> value, bool isElement, bool isOriginalValue, LevelCard? levelCard)
        {
            // Lists to be resolved must belong to multi-value card, card-reference or LOV fields.
            // The switch covers exactly these types, so return null is not reached after
            // validation.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Card, FieldType.CardReference, FieldType.LOV }, true, value, levelCard);

            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                    // Text-list card lookups always run without security checks, regardless of
                    // isOriginalValue, unlike the single-text path.
                    var cardValueManagement = CreateCardValueManagement(fieldDefinition, checkSecurity: false);
                    var cardValues = cardValueManagement.GetCardValues(value, fieldDefinition.PossibleMembers, isElement);
                    return GenerateFieldValue(fieldDefinition, cardValues, isOriginalValue, levelCard);
                case FieldType.LOV:
                    var lovValueManagement = new LOVValueManagement(this.Configuration);
                    // Each entry is matched against the field's LOV by element name when isElement
                    // is true, otherwise by display value.
                    var lovValues = lovValueManagement.GetLOVValues(fieldDefinition.LovId, value, isElement);
                    return GenerateFieldValue(fieldDefinition, lovValues, isOriginalValue, levelCard);
            }
            return null;
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and List<Int64> value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, List<Int64> value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Id lists from rows and from callers are both resolved here, and card lookups run
            // without security checks.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Card, FieldType.CardReference, FieldType.LOV }, true, value, levelCard);

            switch (fieldDefinition.Type)
            {
                case FieldType.Card:
                case FieldType.CardReference:
                    var cardValueManagement = CreateCardValueManagement(fieldDefinition, checkSecurity: false);
                    var cardValues = cardValueManagement.GetCardValues(value);
                    return GenerateFieldValue(fieldDefinition, cardValues, isOriginalValue, levelCard);
                case FieldType.LOV:
                    var lovValueManagement = new LOVValueManagement(this.Configuration);
                    var lovValues = lovValueManagement.GetLOVValues(fieldDefinition.LovId, value);
                    return GenerateFieldValue(fieldDefinition, lovValues, isOriginalValue, levelCard);
            }
            return null;
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and List<CardValue> value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, CardValues value, bool isOriginalValue, LevelCard? levelCard)
        {
            // The collection is wrapped as given once the multi-value check passes.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Card, FieldType.CardReference }, true, value, levelCard);

            return new MultiCardFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and List<LOVValue> value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, LOVValues value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Only multi-value LOV fields pass, and the collection is wrapped unchanged.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.LOV }, true, value, levelCard);

            return new MultiLOVFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and List<decimal> value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, List<decimal> value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Only multi-value Number fields pass, and the decimals are stored unchanged.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Number }, true, value, levelCard);

            return new MultiNumberFieldValue(fieldDefinition, value, isOriginalValue);
        }

        /// <summary>
        /// FieldValue generation through IFieldDefinition and List<DateTime> value
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="value"></param>
        /// <param name="isOriginalValue"></param>
        /// <param name="levelCard"></param>
        /// <returns></returns>
        private FieldValue GenerateFieldValue(IFieldDefinition fieldDefinition, List<DateTime> value, bool isOriginalValue, LevelCard? levelCard)
        {
            // Only multi-value Date fields pass. Kind conversion has already happened in the
            // callers.
            ValidateFieldType(fieldDefinition, new FieldType[] { FieldType.Date }, true, value, levelCard);

            return new MultiDateFieldValue(fieldDefinition, value, isOriginalValue);
        }
       

        #endregion

        #region ValidateFieldType
        /// <summary>
        /// Validates if the value format supplied to the factory matches the fieldtype and multivalue
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <param name="allowedFieldTypes"></param>
        /// <param name="multiValue"></param>
        /// <param name="value"></param>
        /// <param name="levelCard"></param>
        private static void ValidateFieldType(IFieldDefinition fieldDefinition, FieldType[] allowedFieldTypes, bool multiValue, object value, LevelCard? levelCard)
        {
            // The field's type must equal one of the allowed types. The loop does not stop at the
            // first match, but the result is the same.
            bool isAllowedType = false;
            foreach (FieldType fieldType in allowedFieldTypes)
            {
                if (fieldDefinition.Type == fieldType)
                    isAllowedType = true;
            }
            // The type is checked before cardinality, so a single Number field given a string list
            // reports the wrong type rather than too many values.
            if (!isAllowedType)
                throw new FieldValueException(ExceptionConstants.ResourceIds.InvalidValueLevelCard, fieldDefinition, value, "The value is of the wrong type", levelCard);
            //LongString editor type reports Multivalue false and multiValue true making th choice of which FieldValue class to select ambiguous.
            //    Therefore Type LongString cannot break validation like other field types do
            if (fieldDefinition.Type != FieldType.LongText)
            {
                // The cardinality is checked in both directions. A list for a single field means
                // too many values, and a single value for a multi-value field is reported as
                // SystemFailureException. For example, a single Date field given a List<DateTime>
                // throws the too-many-values error.
                if (!fieldDefinition.IsMultiValue() && multiValue)
                    throw new FieldValueException(ExceptionConstants.ResourceIds.TooManyValuesLevelCard, fieldDefinition, value, "", levelCard);
                if (fieldDefinition.IsMultiValue() && !multiValue)
                    throw new SystemFailureException("A multi-value field must be supplied as List<X>");
            }
        }
        #endregion

        /// <summary>
        /// For the field name in FISHLEASEDON you are assuming UTC kind, so that works in all cases if ToUtcDatetime works
        /// </summary>
        /// <param name="fieldDefinition"></param>
        /// <returns></returns>
        internal static DateTimeKind GetDateTimeKind(IFieldDefinition fieldDefinition)
        {
            // An ordinal, case-sensitive match on the element name selects Utc, and every other
            // field's dates are treated as local.
            if (fieldDefinition.Element == "FISHLEASEDON")
                return DateTimeKind.Utc;
            else
                return DateTimeKind.Local;
        }

        #region Helpers
        /// <summary>
        /// The security flag and the field's possible members both go to a fresh management
        /// instance created on each call.
        /// </summary>
        private CardValueManagement CreateCardValueManagement(IFieldDefinition fieldDefinition, bool checkSecurity)
        {
            return CardValueManagement.Create(checkSecurity, fieldDefinition.PossibleMembers);
        }


        /// <summary>
        /// Converts query rows into typed values by reading the VALUE column of each row through
        /// the supplied converter delegate. The delegate decides how DBNull and values that do not
        /// convert are handled.
        /// </summary>
        private static class QueryResultsToValue<T>
        {
            /// <summary>
            /// The converters passed in are Convert methods or IshConverter date functions matching
            /// this signature.
            /// </summary>
            public delegate T ConvertColumnValueFunction(object columnValue);
            public static List<T> ToValueList(ICollection<DataRow> dataRows, ConvertColumnValueFunction convertColumnValueFunction)
            {
                List<T> returnValue = new List<T>();
                foreach (DataRow datarow in dataRows)
                {
                    // Rows are read in the collection's enumeration order, so the list order
                    // follows the order in which the rows were supplied.
                    returnValue.Add(convertColumnValueFunction(datarow["VALUE"]));
                }
                return returnValue;
            }
            public static T ToSingleValue(ICollection<DataRow> dataRows, ConvertColumnValueFunction convertColumnValueFunction)
            {
                T returnValue = default(T);
                // An empty collection yields default(T) without calling the converter. Rows after
                // the first are ignored, so a single field loaded with three rows keeps only the
                // first value.
                if (dataRows.Count > 0)
                {
                    returnValue = convertColumnValueFunction(dataRows.First()["VALUE"]);
                }
                return returnValue;
            }
        }

        #endregion

        #endregion
    }
}
