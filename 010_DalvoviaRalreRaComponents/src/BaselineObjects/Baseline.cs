using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Components.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Factories;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.FieldValueObjects.Base;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.RalreRa.Core.Services.Selector;
using Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Components.Factories;

namespace Dalvovia.RalreRa.Components.BaselineObjects {
	/// <summary>
	/// Collection of methods to support baseline methods.
	/// </summary>
	public class Baseline : SystemCard {
		/// <summary>
		/// An empty string means the frozen state has not been read yet. Once read, the result is
		/// cached from the original value of FISHLABELRELEASED and is not refreshed after edits on
		/// this instance.
		/// </summary>
		private string _isFrozen = string.Empty;

		/// <summary>
		/// Indicates whether the baseline is frozen, based on the original value of the FISHLABELRELEASED field.
		/// </summary>
		public bool IsFrozen {
			get {
				if (_isFrozen != string.Empty) {
					return (_isFrozen == "TRUE");
				}
				LOVFieldValue labelReleased = (LOVFieldValue)FieldValues["FISHLABELRELEASED"];
				_isFrozen = labelReleased.OriginalValue.Element;
				return _isFrozen == "TRUE";
			}
		}
		/// <summary>
		/// The label of the baseline, being the string representation of the BaselineLovValue.
		/// </summary>
		public string Label {
			// The label text comes from the Name LOV field value, not from the NAME field.
			get { return BaselineLovValue.ToString(); }
		}

		/// <summary>
		/// Give a LOV object back if needed by the LOV methods to retrieve original value etc.
		/// </summary>
		public LOVFieldValue BaselineLovValue {
			get { return LovFieldValue; }
		}
		#region Constructor(s)

		/// <summary>
		/// Construct a already existing Baseline by his cardId
		/// </summary>
		/// <param name="cardId">The Baseline cardId</param>
		public Baseline(long cardId) : base(cardId, CardTypeElement.CTBASELINE, "FISHDOCUMENTRELEASE", "FISHBASELINEACTIVE") {}
		
		/// <summary>
		/// Construct a already existing baseline by his cardId, against an alternate projectConfiguration
		/// </summary>
		/// <param name="cardId">The BaselineElement cardId</param>
		/// <param name="projectConfiguration">Different projectConfiguration than the default ProjectConfiguration.Current</param>
		public Baseline(long cardId, IProjectConfiguration projectConfiguration)
		  : base(cardId, CardTypeElement.CTBASELINE, "FISHDOCUMENTRELEASE", "FISHBASELINEACTIVE", projectConfiguration) {}

		/// <summary>
		/// DataFlowElement constructor allow you to edit and commit the object read
		/// Construct a new Baseline object.
		/// </summary>
		/// <param name="baselineName">The name of the Baseline</param>
		public Baseline(string baselineName) : base(ElementStandard.GenerateGUID("baselineName"), baselineName, CardTypeElement.CTBASELINE, "FISHDOCUMENTRELEASE", "FISHBASELINEACTIVE") {}
		/// <summary>
		/// Set the standard fields in the Baseline.  If possible also supply the usergroup to limit access.
		/// </summary>
		/// <param name="userGroup">The usergroup you which to update</param>
		public void SetStandardFields(UserGroup userGroup) {
			// Calling this is allowed only before the first commit. For existing baselines it
			// always throws.
			if(LevelCardStatus!=LevelCardStatus.Create) {
				throw new InternalErrorException("The standard fields can only be set for a new baseline.");
			} else {
				FieldValueFactory fieldValueFactory = new FieldValueFactory();
				// Without a user group, FUSERGROUP is set to an empty list rather than being left
				// unset.
				if(userGroup!=null) {
					SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FUSERGROUP"), new List<long>{userGroup.CardId}));
				} else {
					SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FUSERGROUP"), new List<long>{}));
				}
				// New baselines always start unfrozen.
				SetFieldValue(fieldValueFactory.CreateFieldValue(ProjectConfiguration.Current.GetFieldDefinition("FISHLABELRELEASED"), "FALSE", true));
			}
		}

		#endregion Constructors
		#region Methods to check write/read access
		public override bool ReadOnly() {
			MultiCardFieldValue fishUserGroup=(MultiCardFieldValue)FieldValues["FUSERGROUP"];
			// Write access is decided by the user groups stored in FUSERGROUP.
			return !Authorization.Current.HasWriteAccessOn(fishUserGroup);
		}
		#endregion Methods
		
		#region Baseline static methods

		/// <summary>
		/// Return a baseline from baselineId.
		/// </summary>
		/// <param name="baselineId">The baselineId given from LOV table.</param>
		/// <returns>The Baseline</returns>
		/// <example>
		/// Baseline Baseline = Baseline.Get("minimal");
		/// </example>
		public static Baseline Get(string baselineId) {
			InformationSet informationSet;
			return Get(baselineId, out informationSet);
		}

		/// <summary>
		/// Retrieves the baseline and the informationSet that was used to read the baseline
		/// </summary>
		/// <param name="baselineId">The baselineId given from LOV table.</param>
		/// <param name="informationSet">The informationSet which was used to populate the returned Baseline</param>
		/// <returns>The Baseline</returns>
		public static Baseline Get(string baselineId, out InformationSet informationSet) {
			ObjectFilterResultSet ofrs;
			BaselineSelectorService selector = new BaselineSelectorService();
			selector.Filter(out ofrs, baselineId);

			// If the filter returns no match, an InvalidObjectException is thrown instead of
			// returning null. When there are several matches, only the first one is used.
			if(ofrs.Count==0) {
				throw new InvalidObjectException("Baseline", baselineId, "ce", baselineId);
			}

			Baseline baseline = new Baseline(ofrs[0].NoneCardId);

			informationSet = new InformationSet();

			informationSet.Add(baseline);
			// The baseline must also pass validation inside an InformationSet, and that set is
			// handed back to the caller.
			informationSet.Validate();
			if(!informationSet.IsValid(baseline)) {
				throw new InvalidObjectException("baseline", baselineId, "ce", baselineId);
			}

			return baseline;
		}

		/// <summary>
		/// Build a new baseline from an objectFilterResultSetEntry
		/// </summary>
		/// <param name="objectFilterResultSetEntry">the element/cardId of the baseline and external attr.</param>
		/// <returns>a Baseline Object</returns>
		public static Baseline Create(ObjectFilterResultSetEntry objectFilterResultSetEntry) {
			return new Baseline(objectFilterResultSetEntry.NoneCardId);
		}
		
		/// <summary>
		/// Returns a lovvalue element based on the baseline string.
		/// </summary>
		/// <param name="baselineName">Represents the baseline name</param>
		/// <returns>Returns the element</returns>
		public static string GetElement(string baselineName) {
			try {
				// If the label is unknown or the lookup fails in any other way, the same
				// InvalidObjectException is thrown.
				return new LOVValueManagement().GetLOVValue(ProjectConfiguration.Current.GetLOVDefinition("DDOCUMENTRELEASE").Id, baselineName, false).Element;
			} catch(Exception) {
				throw new InvalidObjectException("Baseline", baselineName, "label", baselineName);
			}
		}

		#endregion Baseline static methods
	}
}
