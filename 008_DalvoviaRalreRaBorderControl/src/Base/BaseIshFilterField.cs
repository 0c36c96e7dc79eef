using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Core;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using System.Xml.XPath;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl.Base
{
	/// <summary>
	/// Base class for all filterfields for IshFolder, IshProperty, IshDocumentObj, IshTranslation, etc
	/// </summary>
	public abstract class BaseIshFilterField : BaseIshField
	{
		/// <summary>
		/// One value present, default equal or valueString will parse value into several values, default "in"
		/// </summary>
		public UniqueStringList FilterValues { get; protected set; }
		/// <summary>
		/// Filter field operator or the operator used in the filter/query
		/// </summary>
		public FilterFieldValueOperator IshOperator { get; set; }

		/// <summary>
		/// Strictly create BaseIshFilterField based on the string value of the field name, filter field value operator and filter values.
		/// Although this should ONLY be called by the constructors of derived classes.
		/// Also used global configuration.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="filterFieldValueOperator"></param>
		/// <param name="filterValues"></param>
		protected BaseIshFilterField(string element, FilterFieldValueOperator filterFieldValueOperator, UniqueStringList filterValues, IProjectConfiguration configuration = null) : base(element, configuration)
		{
			// The element-only constructor leaves FilterValues null and IshOperator at its default
			// until a derived class sets them.
			FilterValues = filterValues;
			IshOperator = filterFieldValueOperator;
		}

		/// <summary>
		/// Strictly create BaseIshFilterField based on the string value of the field name.
		/// Although this should ONLY be called by the constructors of derived classes.
		/// </summary>
		/// <param name="element"></param>
		protected BaseIshFilterField(string element, IProjectConfiguration configuration = null) : base(element, configuration)
		{}

		/// <summary>
		/// Strictly create BaseIshFilterField based on an XML structure xpath navigator.
		/// Although this should ONLY be called by the constructors of derived classes.
		/// </summary>
		/// <param name="ishFilterFieldElement">The ISHFilterField element cast into an xpath navigator</param>
		protected BaseIshFilterField(XPathNavigator ishFilterFieldElement) : base(ishFilterFieldElement, null) { }

		/// <summary>
		/// Converts the string value `ishOperator` to the serializable value `filterFieldValueOperator` in the derived classes.
		/// </summary>
		/// <param name="ishOperator"></param>
		/// <param name="isSupportEmpty"></param>
		/// <param name="isSupportNotEmpty"></param>
		protected void InitializeFilterFieldValueOperator(string ishOperator, bool isSupportEmpty, bool isSupportNotEmpty)
		{
			// Empty and notempty are tested before the switch, so a caller that does not allow
			// them gets the exception in the default branch for those names. A null ishOperator
			// throws on ToLower.
			if (isSupportEmpty && ishOperator.ToLower() == "empty")
			{
				IshOperator = FilterFieldValueOperator.Empty;
				return;
			}

			if (isSupportNotEmpty && ishOperator.ToLower() == "notempty")
			{
				IshOperator = FilterFieldValueOperator.NotEmpty;
				return;
			}

			switch (ishOperator.ToLower())
			{
				case "equal":
					IshOperator = FilterFieldValueOperator.Equal;
					break;
				case "notequal":
					IshOperator = FilterFieldValueOperator.NotEqual;
					break;
				case "in":
					IshOperator = FilterFieldValueOperator.In;
					break;
				case "notin":
					IshOperator = FilterFieldValueOperator.NotIn;
					break;
				case "between":
					IshOperator = FilterFieldValueOperator.Between;
					break;
				case "like":
					IshOperator = FilterFieldValueOperator.Like;
					break;
				// "morethan" is an alias that gives the same operator as "greaterthan"; the "or
				// equal" pair below works the same way.
				case "greaterthan":
				case "morethan":
					IshOperator = FilterFieldValueOperator.GreaterThan;
					break;
				case "lessthan":
					IshOperator = FilterFieldValueOperator.LessThan;
					break;
				case "greaterthanorequal":
				case "morethanorequal":
					IshOperator = FilterFieldValueOperator.GreaterThanOrEqual;
					break;
				case "lessthanorequal":
					IshOperator = FilterFieldValueOperator.LessThanOrEqual;
					break;
				case "cilike":
					IshOperator = FilterFieldValueOperator.CiLike;
					break;
				default:
					// An unknown name throws and leaves IshOperator as it was.
					throw new NotImplementedException("Unknown 'ishoperator' attribute with value '" + ishOperator + "'.");
			}
		}

		/// <summary>
		/// Splits the `value` in the `FilterValues` as defined in the derived classes.
		/// </summary>
		/// <param name="value"></param>
		protected void InitializeFilterValues(string value, bool allowEmptyList, bool trimValue)
		{
			// Replaces the whole list rather than adding to it.
			FilterValues = StringParser.ParseStringList("value", value, allowEmptyList, trimValue);
		}

        /// <summary>
        /// Specify whether the filter requires an single operator(equal) or for multiple an special In operator
        /// </summary>
        protected void SpecifyFilterFieldValueOperator()
        {
            // Needs FilterValues set first, or this throws. Exactly one value gives Equal; zero or
            // several give In. For example, a list of "a" and "b" gives In, and a list of "a"
            // alone gives Equal.
            IshOperator = FilterValues.Count == 1 ? FilterFieldValueOperator.Equal : FilterFieldValueOperator.In;
        }
    }
}
