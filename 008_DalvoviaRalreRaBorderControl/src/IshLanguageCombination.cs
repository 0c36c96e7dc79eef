using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.BorderControl
{
	/// <summary>
	/// This object represent an Ish language combination
	/// </summary>
	public class IshLanguageCombination
	{
		/// <summary>
		/// The language combination separator
		/// </summary>
		public const string LanguageCombinationSeparator = "+";

		/// <summary>
		/// String representation of the parsed language combination
		/// </summary>
		private readonly string _languageCombination;

		/// <summary>
		/// An empty language value
		/// </summary>
		public static readonly IshLanguageCombination Empty = new IshLanguageCombination();

		/// <summary>
		/// Languages
		/// </summary>
		public IshLovValues Languages { get; }

		/// <summary>
		/// Used only for Empty: empty text and no languages, so IsEmpty returns true.
		/// </summary>
		private IshLanguageCombination()
		{
			_languageCombination = string.Empty;
			Languages = new IshLovValues();
		}

		/// <summary>
		/// Creates a new instance of the IshLanguageCombination class
		/// </summary>
		/// <param name="objectName">The object name (used in exceptions for readability)</param>
		/// <param name="languageCombination">The language</param>
		/// <param name="allowEmpty">Determines if null or empty is allowed</param>
		/// <param name="configuration">The target database</param>
		/// <param name="lovValueParser"></param>
		public IshLanguageCombination(string objectName, string languageCombination, bool allowEmpty, IProjectConfiguration configuration = null, ILOVValueParser lovValueParser = null)
		{
			// With no configuration given, the DLANGUAGE list is looked up in
			// ProjectConfiguration.Current.
			if (configuration == null)
			{
				configuration = ProjectConfiguration.Current;
			}
			if(lovValueParser == null)
			{
				lovValueParser = new LOVValueParser();
			}
			this._languageCombination = StringParser.ParseString(objectName, languageCombination, allowEmpty, true);
			Languages = new IshLovValues();
			// An empty parsed value produces no languages and skips the configuration lookup
			// entirely.
			if (_languageCombination != string.Empty)
			{
				// "EN+FR" splits into "EN" and "FR". Every piece, including an empty one from a
				// doubled separator, goes to the parser.
				string[] allLanguages = _languageCombination.Split(LanguageCombinationSeparator.ToCharArray());
				LOVDefinition lovDefinition = configuration.GetLOVDefinition("DLANGUAGE");
				foreach (string language in allLanguages)
				{
					Languages.Add(lovValueParser.ParseLOVValue(objectName, lovDefinition, language, false, false));
				}
			}
		}

		/// <summary>
		/// Creates a new instance of the IshLanguageCombination class
		/// </summary>
		/// <param name="objectName">The object name (used in exceptions for readability)</param>
		/// <param name="languageCombination">The list of language to be combined</param> 
		/// <param name="allowEmpty">Determines if null or empty is allowed</param>
		/// <param name="lovValueParser"></param>
		public IshLanguageCombination(string objectName, List<string> languageCombination, bool allowEmpty, ILOVValueParser lovValueParser = null)
		{
			if(lovValueParser == null)
			{
				lovValueParser = new LOVValueParser();
			}
			Languages = lovValueParser.ParseLanguage(objectName, languageCombination, allowEmpty);
			// The text is rebuilt from the parsed values with the separator, not copied from the
			// input list.
			this._languageCombination = Languages.LovValues.ToString(LanguageCombinationSeparator);
		}

		/// <summary>
		/// Creates a new instance of the IshLanguageCombination class
		/// </summary>
		/// <param name="objectName">The object name (used in exceptions for readability)</param>
		/// <param name="languageCombination">The list of language to be combined</param> 
		/// <param name="allowEmpty">Determines if null or empty is allowed</param>
		public IshLanguageCombination(string objectName, List<string> languageCombination, bool allowEmpty)
		{
			// Same as the overload above, but always uses the static parser, so no parser can be
			// injected.
			Languages = LOVValueParser.ParseLanguage(objectName, languageCombination, allowEmpty);
			this._languageCombination = Languages.LovValues.ToString(LanguageCombinationSeparator);
		}

		/// <summary>
		/// Creates a new instance of the IshLanguageCombination class
		/// </summary>
		/// <param name="objectName">The object name (used in exceptions for readability)</param>
		/// <param name="languageCombination">The IshLovValues</param>
		/// <param name="allowEmpty">Determines if null or empty is allowed</param>
		public IshLanguageCombination(string objectName, IshLovValues languageCombination, bool allowEmpty)
		{
			// When empty is not allowed, null or a zero count throws
			// RequiredParameterNotFoundException. When it is allowed, null yields empty text and a
			// new empty list.
			if (!allowEmpty)
			{
				if (languageCombination == null || languageCombination.Count == 0)
				{
					throw new RequiredParameterNotFoundException(objectName, "");
				}
			}
			_languageCombination = languageCombination == null ? string.Empty : languageCombination.LovValues.ToString(LanguageCombinationSeparator);
			// The given collection is kept by reference. Later additions to it change Languages,
			// but not the text computed above.
			Languages = languageCombination ?? new IshLovValues();
		}

		/// <summary>
		/// Gets the string representation of the language
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this._languageCombination;
		}

		/// <summary>
		/// Returns if the combination has been set
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty()
		{
			// Emptiness is judged by the text only, not by Languages.Count.
			return string.IsNullOrEmpty(_languageCombination);
		}

		/// <summary>
		/// Returns a string list of the language combination
		/// </summary>
		/// <param name="ishValueType"></param>
		/// <param name="removeDuplicates"></param>
		/// <returns></returns>
		public IList<string> ToStringList(IshValueType ishValueType = IshValueType.value, bool removeDuplicates = false)
		{
			return Languages.LovValues.ToStringList(ishValueType, removeDuplicates);
		}
	}
}
