using System;
using Dalvovia.Utilities.Logging.Tokens;
using Dalvovia.Utilities.Logging.Helpers;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.ConditionFilter;
using Dalvovia.Utilities.Common;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.Factories;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.BorderControl.Factories;
using System.Diagnostics.CodeAnalysis;
using CardTypeSetup = Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;

namespace Dalvovia.RalreRa.Business
{
	/// <summary>
	/// Provides Document object element login (with technical key dcfextref)
	/// </summary>
	public partial class DocumentObject : BusinessClass, IDocumentObject
	{
		/// <inheritdoc/>
		public IshObjects RetrieveMetadataByIshVersionRefs(UniqueLongList versionRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder = null)
		{
			// Delegates with an empty type filter and forwards ishParentFolder unchanged.
			return RetrieveMetadataByIshVersionRefs(new UniqueList<BorderControl.IshType>(), versionRefs, statusFilter, ishFieldsMetadataFilter, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
		}
		
		/// <inheritdoc/>
		public IshObjects RetrieveMetadataByIshVersionRefs(UniqueList<IshType> ishTypeFilter, UniqueLongList versionRefs, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions, IIshFolder ishParentFolder)
		{
			try
			{
				LogService.MethodEnter(false);
				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(ishTypeFilter);
				if (statusFilter != StatusFilter.NoStatusFilter)
				{
					// The status condition goes into the caller's filter collection before
					// GenerateFilterFieldValues runs, so it ends up in filterFieldValues and is
					// applied by Refine. AllWorkinprogressObjects adds no status condition at all.
					ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
				}

				ISHLevel metadataLevel;
				// This check runs after the status field has been added, so a status field at
				// language level also moves the selector to language level.
				if (ishFieldsRequestedMetadata.HasLevel(ISHLevel.Language) || ishFieldsMetadataFilter.HasLevel(ISHLevel.Language))
				{
					metadataLevel = ISHLevel.Language;
				}
				else
				{
					metadataLevel = ISHLevel.Version;
				}

				FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
				Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.ObjectFilterResultSet objectFilterResults;
				Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService selector =
					new Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService(metadataLevel);

				StringFilterFieldValue documentTypeFFV, filenameFFV;
				LOVFilterFieldValue activeFFV, languageFFV;
				NumberFilterFieldValue lngRefFFV;
				FilterFieldValue pubRefFFV;
				if (GetStartingFilterValues(filterFieldValues, out documentTypeFFV, out filenameFFV, out activeFFV, out languageFFV, out lngRefFFV, out pubRefFFV))
				{
					// The ids are version refs, so the initial filter always runs at version
					// level, whatever level the selector was built for.
					selector.Filter(out objectFilterResults, versionRefs, ISHLevel.Version, coreCardtypes,	 documentTypeFFV, filenameFFV, activeFFV, languageFFV, lngRefFFV, pubRefFFV);
				}
				else
				{
					selector.Filter(out objectFilterResults, versionRefs, ISHLevel.Version, coreCardtypes);
				}
				// Refine runs after both branches with the full value set, so every metadata
				// filter applies even when no starting values were taken out.
				selector.Refine(ref objectFilterResults, filterFieldValues);

				ComponentInformationSet informationSet =
					InformationSetFactory.GenerateComponentInformationSet(objectFilterResults);

				return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
			}
			catch (Exception eX)
			{
				// The exception is logged, then rethrown with throw; so its original stack trace
				// is kept. Every method in this class follows the same pattern.
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				// The finally block logs method exit on success and on failure alike.
				LogService.MethodExit(null);
			}
		}

		/// <summary>Retrieves the IshObject elements of BaseMetadata with attributes (H, S, B) 
		/// for a set of DocumentObject logicalid. This retrieval is optimized as follows;
		/// 1) Only returns one (latest) element for the true true specified virtual element (e.g. 1.0 returns the element with 1.0H1.1 and 1.0H2.1
		/// and 1.0H3.1, but not 1.0H1.2. If you really want all PUBLOGVers than continue to use the Find(DocumentObjectQuery..) method)
		/// 2) Does not return the MetadataItems URL element. The creation of these url's is also expensive. (If you really want that than continue to use the Find method
		/// )
		/// All fields that have been asked must be handed as a parameter via the fieldset parameter
		/// </summary>
		/// <param name="ishFieldsRequestedMetadata">Fieldsets of fields that should be returned as BaseMetadata xml attributes</param>
		/// <param name="logicalIds">List of IsitSearch logical ids</param> 
		/// <param name="ishVersion">IshVersion for which the document details should be retrieved.</param>
		/// <returns>IshObjects element of BaseMetadata with xml tags for metadata</returns>
		public IshObjects RetrieveVersionMetadata(UniqueStringList logicalIds, IshVersion ishVersion, IshRequestedFields ishFieldsRequestedMetadata)
		{
			try
			{
				LogService.MethodEnter(false);
				int iMinimumLevel = (int)ISHLevel.Version;

				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(true);

				Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.ObjectFilterResultSet objectFilterResults;
				Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService selector =
					new Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService((ISHLevel)iMinimumLevel);
				// An exact version number is matched as a version filter value. Otherwise
				// FilterLatestVersion selects by VersionNumber.
				if (ishVersion.VersionNumber.IsExactVersionNumber)
				{
					StringFilterFieldValue versionFFV = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(ishVersion);
					// The null slots leave all other starting filters unused, so only logical id,
					// card type and version narrow the result.
					selector.Filter(out objectFilterResults, logicalIds, coreCardtypes, versionFFV, null, null, null, null, null);
				}
				else
				{
					selector.FilterLatestVersion(out objectFilterResults, logicalIds, coreCardtypes, ishVersion.VersionNumber);
				}

				ComponentInformationSet informationSet =
					InformationSetFactory.GenerateComponentInformationSet(objectFilterResults);

				// No actions and no parent folder are included in this result.
				return GetMetadata(informationSet, ishFieldsRequestedMetadata, false);
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}

		/// <summary>Retrieves the IshObject elements of BaseMetadata with attributes (H, S, B) for a set of DocumentObject logicalid
		/// The method in addition to RetrieveObject(logicalid, PubLOgver, fieldsettype, parent-
		/// folder, bool) can filter the documents on languages.
		/// All fields that have been asked must be handed as a parameter via the fieldset parameter. When more then one language selected the found language list contains all selected languages in descending priority.
		/// </summary>
		/// <param name="ishFieldsRequestedMetadata">Fieldsets of fields that should be returned as BaseMetadata xml attributes</param>
		/// <param name="logicalIds">List of IsitSearch logical ids</param>
		/// <param name="ishVersion">IshVersion for which the document details should be retrieved.</param>
		/// <param name="languages">List of languages for which the version should be found. If 'null' of Invariant-language then any available language is used. The actual retrieved language will be returned in the element BaseMetadata.ishLanguage. </param>
		/// <param name="resolutions">List of string containing the resolutions (paper, screen) in which the object should be available</param>
		/// <param name="statusFilter">Filter on publication status (Application-, Pending-, Workinprogress objects etc.)</param>
		/// <returns>IshObjects element of Collection of BaseMetadata with xml tags for metadata.</returns>
		public IshObjects RetrieveLanguageMetadata(UniqueStringList logicalIds, IshVersion ishVersion, IshLovValues languages, IshLovValues resolutions, StatusFilter statusFilter, IshRequestedFields ishFieldsRequestedMetadata)
		{
			try
			{
				LogService.MethodEnter(false);
				int iMinimumLevel = (int)ISHLevel.Language;

				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(true);
				LOVFilterFieldValue languageFFV = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(languages);
				LOVFilterFieldValue resolutionFFV = CoreFilterFieldValueFactory.GenerateResolutionFilterFieldValue(resolutions);
				NumberFilterFieldValue statusFFV = null;
				// For AllWorkinprogressObjects statusFFV stays null, and the status slot passes no
				// condition to the selector.
				if (statusFilter != StatusFilter.NoStatusFilter)
				{
					statusFFV = CoreFilterFieldValueFactory.GenerateStatusFilterFieldValue(statusFilter);
				}

				Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.ObjectFilterResultSet objectFilterResults;

				Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService selector =
					new Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService((ISHLevel)iMinimumLevel);
				// An exact version number is matched as a version filter value, with language,
				// resolution and status as extra starting filters. Otherwise FilterLatestVersion
				// gets the same three filters.
				if (ishVersion.VersionNumber.IsExactVersionNumber)
				{
					StringFilterFieldValue versionFFV = CoreFilterFieldValueFactory.GenerateVersionFilterFieldValue(ishVersion);

					selector.Filter(out objectFilterResults,
						logicalIds,
						coreCardtypes,
						versionFFV, null, languageFFV, resolutionFFV, statusFFV, null);
				}
				else
				{
					selector.FilterLatestVersion(out objectFilterResults,
						logicalIds,
						coreCardtypes,
						ishVersion.VersionNumber,
						languageFFV, resolutionFFV, statusFFV);
				}

				ComponentInformationSet informationSet =
					InformationSetFactory.GenerateComponentInformationSet(objectFilterResults);

				// No actions and no parent folder are included in this result.
				return GetMetadata(informationSet, ishFieldsRequestedMetadata, false);
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}

		/// <summary>Retrieves the IshObject elements of BaseMetadata with attributes (H, S, B)</summary>
		/// <returns>IshObjects element of Collection of BaseMetadata with xml tags for metadata.</returns>
		public IshObjects Find(UniqueList<IshType> ishTypeFilter, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null)
		{
			try
			{
				LogService.MethodEnter(false);

				if (statusFilter != StatusFilter.NoStatusFilter)
				{
					// The status condition goes into the caller's filter collection before filter
					// values are generated and the level is calculated. AllWorkinprogressObjects
					// adds none.
					ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
				}

				// The level is calculated after the status field is added, so that field's level
				// is taken into account.
				ISHLevel requestedLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, ishFieldsMetadataFilter);

				FilterFieldValues filterFieldValues = CoreFilterFieldValueFactory.GenerateFilterFieldValues(ishFieldsMetadataFilter);
				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(ishTypeFilter);
				Dalvovia.RalreRa.Core.Services.Selector.FilterResultSet.ObjectFilterResultSet objectFilterResults;
				Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService selector =
					new Dalvovia.RalreRa.Core.Services.Selector.DocumentObjectSelectorService(requestedLevel);

				// Refine only runs when there are filter values to apply.
				if (filterFieldValues.Count == 0)
				{
					selector.Filter(out objectFilterResults, coreCardtypes);
				}
				else
				{
					// Logical level passes all values as they are. Version level first takes out
					// document type and filename as starting values. Any other level also takes
					// out active, language and two more starting values.
					switch (requestedLevel)
					{
						case ISHLevel.Logical:
							selector.Filter(out objectFilterResults,
								coreCardtypes,
								filterFieldValues);
							break;
						case ISHLevel.Version:
							StringFilterFieldValue documentTypeFFV, filenameFFV;
							CoreFilterFieldValueFactory.GetStartingFilterValues(filterFieldValues, out documentTypeFFV, out filenameFFV);
							selector.Filter(out objectFilterResults,
								coreCardtypes,
								documentTypeFFV,
								filenameFFV,
								filterFieldValues);
							break;
						default:
							StringFilterFieldValue documentTypeFFV2, filenameFFV2;
							LOVFilterFieldValue activeFFV, languageFFV;
							NumberFilterFieldValue statusFFV;
							FilterFieldValue pubRefFFV;

							GetStartingFilterValues(filterFieldValues, out documentTypeFFV2,
								out filenameFFV2, out activeFFV, out languageFFV, out statusFFV, out pubRefFFV);
							selector.Filter(out objectFilterResults,
								coreCardtypes,
								documentTypeFFV2,
								filenameFFV2,
								activeFFV,
								languageFFV,
								statusFFV,
								filterFieldValues);
							break;
					}
					selector.Refine(ref objectFilterResults, filterFieldValues);
				}

				ComponentInformationSet informationSet =
					InformationSetFactory.GenerateComponentInformationSet(objectFilterResults);

				return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}


		#region IMetadataRetrievable Members
		/// <summary>Retrieves the elements of BaseMetadata with attributes (H, S, I, B)</summary>
		/// <returns>IshObjects element of Collection of BaseMetadata with xml tags for metadata.</returns>
		public IshObjects GetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null)
		{
			try
			{
				LogService.MethodEnter(false);

				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(true);

				// Determine at what level the information in the query can be found.
				ISHLevel requestedLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, logicalId, ishVersion, language, resolution);

				ComponentInformationSet informationSet;
				switch (requestedLevel)
				{
					case ISHLevel.Logical:
						ComponentLogical.Get(logicalId, coreCardtypes, out informationSet);
						break;
					case ISHLevel.Version:
						// ishVersion is passed by ref into the version and language lookups, so
						// the caller's value can be changed by them.
						GetComponentVersionObject(logicalId, coreCardtypes, ref ishVersion, false, out informationSet); break;
					case ISHLevel.Language:
						GetComponentObject(logicalId, coreCardtypes, ref ishVersion, language, resolution, false, out informationSet); break;
					default:
						// Only Logical, Version and Language levels are handled. Any other
						// calculated level is treated as a system failure.
						throw new SystemFailureException("Unexpected requested level: " + requestedLevel.ToString());
				}
				// Generate a collection of metadata elements based on the retrieved information.
				return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}

		/// <summary>
		/// Returns false when the lookup for the calculated level finds nothing. Actions and a
		/// parent folder are never included in the result.
		/// </summary>
		public bool TryGetMetadata(string logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, IshRequestedFields ishFieldsRequestedMetadata, out IshObjects ishObjects)
		{
			try
			{
				LogService.MethodEnter(false);
				// The out parameter must be set before any return, so every false return leaves
				// ishObjects null.
				ishObjects = null;

				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(true);

				// Determine at what level the information in the query can be found.
				ISHLevel requestedLevel = RequestedLevelFactory.Calculate(ishFieldsRequestedMetadata, logicalId, ishVersion, language, resolution);

				ComponentInformationSet informationSet;
				switch (requestedLevel)
				{
					case ISHLevel.Logical:
						// False comes only from a lookup reporting no match. Any exception is
						// still logged and rethrown.
						if (!ComponentLogical.TryGetComponentLogical(logicalId, coreCardtypes, out informationSet, out ComponentLogical componentLogical)) { return false; }
						break;
					case ISHLevel.Version:
						if (!TryGetComponentVersionObject(logicalId, coreCardtypes, ref ishVersion, false, out informationSet, out ComponentVersionObject componentObject)) { return false; }
						break;
					case ISHLevel.Language:
						if (!TryGetComponentObject(logicalId, coreCardtypes, ref ishVersion, language, resolution, false, out informationSet, out var componentLanguageObject)) { return false; }
						break;
					default:
						throw new SystemFailureException("Unexpected requested level: " + requestedLevel.ToString());
				}

				// Generate a collection of metadata elements based on the retrieved information.
				ishObjects = GetMetadata(informationSet, ishFieldsRequestedMetadata, false);
				return true;
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}


		/// <summary>Retrieves the elements of BaseMetadata with attributes (H, S, I, B)</summary>
		/// <param name="lngRef">Long integer reference of version objectref element</param>
		/// <returns>IshObjects element of Collection of BaseMetadata with xml tags for metadata.</returns>
		public IshObjects GetMetadata(long lngRef, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null)
		{
			try
			{
				LogService.MethodEnter(false);

				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(true);
				ComponentInformationSet informationSet;

				ComponentObject.Get(lngRef, coreCardtypes, out informationSet);


				return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}

		/// <summary>Retrieves the elements of BaseMetadata with attributes (H, S, I, B)</summary>
		/// <param name="revisionId">String key value of Revision to find</param>
		/// <param name="ishFieldsRequestedMetadata">String of fields that should be returned as BaseMetadata xml attributes</param>
		/// <returns>IshObjects containing BaseMetadata with xml tags for metadata.</returns>
		public IshObjects GetMetadata(string revisionId, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false, IIshFolder ishParentFolder = null)
		{
			try
			{
				LogService.MethodEnter(false);

				// Retrieve the general informatino set. This should have a single item in it.
				ComponentInformationSet informationSet;
				ComponentRevisionObject.Get(revisionId, out informationSet);

				return GetMetadata(informationSet, ishFieldsRequestedMetadata, includeActions, ishParentFolder);
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}

		/// <summary>Retrieves the set of revisioninfo of the requested number of lngrefs</summary> 
		/// <param name="ishFieldsRequestedMetadata">String of fields that should be returned as BaseMetadata xml attributes</param>
		/// <param name="includeActions">Boolean to indicate teh actions on an object have to be returned in the response.</param>
		/// <param name="lngRefs">List of DocumentObject lngref that should be updated for an approval</param>
		/// <returns>IshObjectsRevisionInfo element with {lngref, revisionid}+attributes list .</returns>
		public IshObjectsRevisionInfo RetrieveRevisionInfo(UniqueLongList lngRefs, IshRequestedFields ishFieldsRequestedMetadata, bool includeActions = false)
		{
			try
			{
				LogService.MethodEnter(false);
				// An empty FilterFieldValues applies no metadata filter to the given lngrefs.
				ComponentInformationSet informationSet = RetrieveComponentsByIshLngRefs(lngRefs, new FilterFieldValues());

				FieldSet requestedFieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), false);
				if (includeActions)
				{
					// These fields are added before populator.Fill, so they are filled along with
					// the requested ones.
					AddValidationFields(requestedFieldSet, informationSet);
				}
				// Makes sure that revision element in every component object is filled with SpecificInfo(FISHREVISIONLOG) 
				// (simply by including requestmetadata with the filter)
				if (!ishFieldsRequestedMetadata.Exists("FISHREVISIONLOG", ISHLevel.Language, IshValueType.Info))
				{
					// Checking first keeps FISHREVISIONLOG from being added twice when the caller
					// already requested it at language level as an Info value.
					requestedFieldSet.Add(informationSet.GetCardTypes(ISHLevel.Language), "FISHREVISIONLOG", true);
				}

				Dalvovia.RalreRa.Core.Services.Populator.PopulatorService populator =
					new Dalvovia.RalreRa.Core.Services.Populator.PopulatorService();
				populator.Fill(informationSet, requestedFieldSet);

				IshObjectsRevisionInfo ishObjects = new IshObjectsRevisionInfo();
				foreach (ComponentObject componentObject in informationSet.ComponentObjects)
				{
					ishObjects.Add(IshObjectFactory.GenerateIshObjectComponent(componentObject));
				}
				if (includeActions) { foreach(var ishObject in ishObjects)
				{
					// Actions are fetched only when includeActions is set, with one call per
					// object after all objects are built.
					ishObject.AvailableActions = ActionProvider.Value.GetActions(ishObject.IshObjectComponent.ComponentObject, true);
				} } 
				
					return ishObjects;
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}



		/// <summary>Gets a collection of metadata elements and Object(stream) for logical object and one language</summary>
		/// <returns>IshObjects element of Collection of BaseMetadata with xml tags for metadata and Object attribute on the last element.</returns>
		public IshObjects GetObject(String logicalId, ref IshVersion ishVersion, IshLovValue language, IshLovValue resolution, string xmlProductDefinition, IshRequestedFields ishFieldsRequestedMetadata)
		{
			try
			{
				LogService.MethodEnter(false);

				CardTypeSetup.CardTypes coreCardtypes = GetCardTypes(true);
				ComponentInformationSet informationSet;
				GetComponentObject(logicalId, coreCardtypes, ref ishVersion, language, resolution, false, out informationSet);

				// Generate the fieldset for the requested metadata. The currentrevision should be included.
				FieldSet requestedFieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), false);

				Dalvovia.RalreRa.Core.Services.Populator.PopulatorService populator =
					new Dalvovia.RalreRa.Core.Services.Populator.PopulatorService();
				populator.Fill(informationSet, requestedFieldSet);
				populator.FillCurrentRevision(informationSet);

				ProductDefinition productDefinition = null;
				// A null or empty xmlProductDefinition leaves every revision without a
				// ProductDefinition. A non-empty one is parsed once and shared by all revisions
				// below.
				if (!string.IsNullOrEmpty(xmlProductDefinition))
				{
					productDefinition = new ProductDefinition(xmlProductDefinition);
				}
				foreach (ComponentObject componentObject in informationSet.ComponentObjects)
				{
					// One revision object is built per component, in that component's language. It
					// is added to the same information set, so GenerateIshObjects emits it
					// together with the metadata.
					ComponentRevisionObject componentRevision = ComponentObjectFactory.GenerateComponentRevisionObject(componentObject, new Revision(componentObject.Language));
					if (productDefinition != null)
					{
						componentRevision.Revision.ProductDefinition = productDefinition;
					}
					informationSet.Add(componentRevision);
				}
				// Validate runs only after all revision objects have been added, and before the
				// result is generated.
				informationSet.Validate();
				IshObjects ishObjects = new IshObjects();
				IshObjectFactory.GenerateIshObjects(informationSet, ref ishObjects);

				return ishObjects;
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}


		/// <summary>Gets a collection of metadata elements and Object(stream) for logical object and one language</summary>
		/// <returns>IshObjects element of Collection of BaseMetadata with xml tags for metadata and Object attribute on the last element.</returns>
		public IshObjects RetrieveObjects(UniqueStringList logicalIds, StatusFilter statusFilter, IshFilterFields ishFieldsMetadataFilter, string xmlProductDefinition, IshRequestedFields ishFieldsRequestedMetadata)
		{
			try
			{
				LogService.MethodEnter(false);

				// The status condition is added before RetrieveComponents, so it is part of the
				// filter applied there.
				if (statusFilter != StatusFilter.NoStatusFilter)
				{
					ishFieldsMetadataFilter.Add(IshFilterFieldFactory.ToIshFilterField(statusFilter));
				}

				// Components are retrieved at language level, because each revision object is
				// built from a component's language.
				ComponentInformationSet informationSet = RetrieveComponents(logicalIds, ISHLevel.Language, ishFieldsMetadataFilter);

				// Generate the fieldset for the requested metadata. The currentrevision should be included.
				FieldSet requestedFieldSet = FieldSetFactory.Generate(ishFieldsRequestedMetadata, informationSet.GetCardTypes(), false);

				Dalvovia.RalreRa.Core.Services.Populator.PopulatorService populator =
					new Dalvovia.RalreRa.Core.Services.Populator.PopulatorService();
				populator.Fill(informationSet, requestedFieldSet);
				populator.FillCurrentRevision(informationSet);

				ProductDefinition productDefinition = null;
				// Same product definition rule as in GetObject: null or empty means none,
				// otherwise one parsed instance shared by all revisions.
				if (!string.IsNullOrEmpty(xmlProductDefinition))
				{
					productDefinition = new ProductDefinition(xmlProductDefinition);
				}
				foreach (ComponentObject componentObject in informationSet.ComponentObjects)
				{
					// One revision object is built per component, in that component's language,
					// and added to the set that GenerateIshObjects reads.
					ComponentRevisionObject componentRevision = ComponentObjectFactory.GenerateComponentRevisionObject(componentObject, new Revision(componentObject.Language));
					if (productDefinition != null)
					{
						componentRevision.Revision.ProductDefinition = productDefinition;
					}
					informationSet.Add(componentRevision);
				}
				// Validate runs only after all revision objects have been added, and before the
				// result is generated.
				informationSet.Validate();

				IshObjects ishObjects = new IshObjects();
				IshObjectFactory.GenerateIshObjects(informationSet, ref ishObjects);

				return ishObjects;
			}
			catch (Exception eX)
			{
				LogService.ErrorException(null, eX);
				throw;
			}
			finally
			{
				LogService.MethodExit(null);
			}
		}
		#endregion

	}
}
