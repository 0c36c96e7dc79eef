/*
 * Turns an IshSearchQuery into a Solr/Lucene query, runs it and wraps the hits as an
 * IshSearchResult. There are three public entry points. PerformSearch searches without a card-id
 * restriction. PerformSearchByIshLngRefs limits results to given language card ids and splits long
 * id lists into several queries whose hits are merged by score. PerformSearchInPublication
 * resolves a publication's baseline to card ids and then hands them to PerformSearchByIshLngRefs.
 * All three reach the private PerformSearch, which fills a QueryBuilder with result fields,
 * filters, the recursive AND/OR token tree and the sort fields before executing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.BorderControl.IshBaseline;
using Dalvovia.RalreRa.BorderControl.IshObject;
using Dalvovia.RalreRa.BorderControl.Search;
using Dalvovia.RalreRa.BorderControl.Settings;
using Dalvovia.RalreRa.Business.Base;
using Dalvovia.RalreRa.Business.Factories;
using Dalvovia.RalreRa.Business.Interfaces;
using Dalvovia.RalreRa.Components;
using Dalvovia.RalreRa.Components.BaselineObjects;
using Dalvovia.RalreRa.Components.ComponentObjects;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Components.SearchObjects;
using Dalvovia.RalreRa.Components.Settings;
using Dalvovia.RalreRa.Components.Settings.Extension;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Configuration.Setup.Search;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FilterFieldValueObjects;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Connect;
using Dalvovia.Utilities.Connect.SolrLucene;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;
using Enumerations = Dalvovia.Utilities.Connect.SolrLucene.Enumerations;

namespace Dalvovia.RalreRa.Business
{
	/// <summary>
	/// Class Search contains methods performing searches based on the SearchSetup of the project configuration.
	/// </summary>
	public class Search : Base.BusinessClass, Interfaces.ISearch
	{
		/// <summary>
		/// Backing field for SearchSetup; it stays null until the first read of that property and
		/// then holds the setup for the lifetime of this instance.
		/// </summary>
		private ISearchSetup _searchSetup;
		private ISearchSetup SearchSetup
		{
			get
			{
				// Lazy load: only the first access reads ProjectConfiguration.Current, and later
				// accesses reuse the cached setup.
				if (_searchSetup == null)
					_searchSetup = ProjectConfiguration.Current.SearchSetup;
				return _searchSetup;
			}
		}

		public Search() : base() { }

		#region ISearch Members		
		/// <summary>
		/// Performs a search in Lucene and doesn't filter on any iShub card type
		/// </summary>
		/// <param name="ishSearchQuery">Query</param>
		/// <param name="maxHitsToReturn">Maximum number of hits to return</param>
		/// <param name="totalHitsFound">Total number of found hits</param>
		public IshSearchResult PerformSearch(IshSearchQuery ishSearchQuery, long maxHitsToReturn, out long totalHitsFound)
		{
			try
			{
				LogService.MethodEnter();
				// Passing null lngRefs makes AppendFilters skip the card-id filter, so only read
				// security and the query's own filters limit the hits. The caller's IshSort is
				// used here, unlike the lngRefs overload, which forces a score sort.
				SearchResult searchResult = new SearchResult(this.PerformSearch(null, ishSearchQuery, ishSearchQuery.IshSort, maxHitsToReturn));
				// The hit total comes from the TotalHits of the result, which the private
				// PerformSearch logs separately from the number of entries returned.
				totalHitsFound = searchResult.TotalHits;
				return new IshSearchResult(searchResult);
			}
			catch (Exception ex)
			{
				// The error is logged and rethrown with a bare throw, so the original stack trace
				// is kept; the finally block logs method exit on both the success and failure
				// paths.
				LogService.ErrorException(null, ex);
				throw;
			}
			finally
			{
				LogService.MethodExit();
			}
		}

		/// <summary>
		/// Performs a search limited to a list of content cards and doesn't filter on any iShub card type
		/// </summary>
		/// <param name="lngRefs">List of content LngRefs</param>
		/// <param name="ishSearchQuery">Query</param>
		/// <param name="maxHitsToReturn">Maximum number of hits to return</param>
		/// <param name="totalHitsFound">Total number of found hits</param>
		public IshSearchResult PerformSearchByIshLngRefs(UniqueLongList lngRefs, IshSearchQuery ishSearchQuery, long maxHitsToReturn, out long totalHitsFound)
		{
			try
			{
				LogService.MethodEnter();

				// The out parameter must be assigned on every path, so it is set to zero first;
				// this is the value reported when the id list is empty.
				totalHitsFound = 0;

				// This caps how many card ids may go into one query. A list longer than this is
				// split into chunks of at most this size, and with a value of zero or less the
				// split throws ArgumentException.
				int booleanClauseMaxCountPerQuery = this.SearchSetup.SolrLuceneSettings.MaxBooleanClauses;

				// IshSearchSort specifications
				IshSearchSort ishSearchSort = new IshSearchSort();
				// The query's own IshSort is ignored here: hits are ordered only by descending
				// score. MergeAndSortResults uses the same order, so the single-query and split
				// paths rank hits alike.
				ishSearchSort.Add(new IshSearchScoreSortField(IshSearchSortOrder.desc.ToString()));

				// A null or empty id list returns an empty result with zero hits and no query is
				// sent. This differs from the no-argument PerformSearch, where null means no card
				// restriction at all.
				if (lngRefs == null || lngRefs.Count == 0)
				{
					return new IshSearchResult(new List<SearchResultEntry>(), 0);
				}
				else if (lngRefs.Count > booleanClauseMaxCountPerQuery)
				{
					// Search limited to list of language cards: Prevent too many items in FilterQuery. So split the list and perform many searches
					List<ResultSet> results = SplitUniqueLongList(lngRefs, booleanClauseMaxCountPerQuery)
						.Select(lngRefsPart => PerformSearch(lngRefsPart, ishSearchQuery, ishSearchSort, 1000000)).ToList();
					// Each chunk is queried with a cap of 1,000,000 hits, so that high scorers
					// from every chunk reach the merge, which then keeps only the top
					// maxHitsToReturn. For example, 2,500 ids with a limit of 1,024 give chunks of
					// 1,024, 1,024 and 452, which means three queries.
					IshSearchResult ishSearchResult = MergeAndSortResults(results, maxHitsToReturn);
					totalHitsFound = ishSearchResult.TotalHits;
					return ishSearchResult;
				}
				else
				{
					// Search limited to list of language cards: Normal search since there is a single value in the filter query
					SearchResult searchResult = new SearchResult(this.PerformSearch(lngRefs, ishSearchQuery, ishSearchSort, maxHitsToReturn));
					// A list whose count equals the clause limit still takes this single-query
					// path, because the split test is strictly greater than.
					totalHitsFound = searchResult.TotalHits;
					return new IshSearchResult(searchResult);
				}
			}
			catch (Exception ex)
			{
				LogService.ErrorException(null, ex);
				throw;
			}
			finally
			{
				LogService.MethodExit();
			}
		}

		/// <summary>
		/// Performs a search in Lucene, limited to a specified baseline.
		/// </summary>
		/// <param name="publicationLogicalId">Publication LogicalId.</param>
		/// <param name="publicationIshVersion">Publication specific IshVersion for the specified baseline, after function has identified the baseline version.</param>
		/// <param name="autoCompleteMode">Baseline mode to find eligible publication entries.</param>
		/// <param name="ishSearchQuery">Query to use.</param>
		/// <param name="maxHitsToReturn">Maximum number of hits to return.</param>
		/// <param name="totalHitsFound">Total number of found hits.</param>
		public IshSearchResult PerformSearchInPublication(string publicationLogicalId, ref IshVersion publicationIshVersion, Baseline.AutoCompleteMode autoCompleteMode, IshSearchQuery ishSearchQuery, long maxHitsToReturn, out long totalHitsFound)
		{
			try
			{
				LogService.MethodEnter();

				// Retrieve actual publication requesting specific IshFields, so later we are sure on the eligible entries
				IshLovValue outputFormatIshLovValue = LOVValueParser.ParseOutputFormat("outputFormat", "", true);
				IshLanguageCombination publishingTargetIshLanguageCombination = new IshLanguageCombination("languageCombination", "", true);
				// These language-level fields (baseline, master reference, resources, source
				// languages and required resolutions) are the ones read below to drive baseline
				// completion.
				IshRequestedFields ishRequestedFields = new IshRequestedFields()
				{
					new IshRequestedField("FISHBASELINE", ISHLevel.Language, IshValueType.value),
					new IshRequestedField("FISHMASTERREF", ISHLevel.Language, IshValueType.value),
					new IshRequestedField("FISHRESOURCES", ISHLevel.Language, IshValueType.value),
					new IshRequestedField("FISHPUBSOURCELANGUAGES", ISHLevel.Language, IshValueType.element),
					new IshRequestedField("FISHREQUIREDRESOLUTIONS", ISHLevel.Language, IshValueType.element)
				};
				PublicationOutput publicationOutput = new PublicationOutput();
				// First() throws InvalidOperationException if GetMetadata returns no entry. The
				// version is passed by ref so that the version GetMetadata resolves can flow back
				// to the caller.
				IshObjectPublicationOutput publicationOutputMetadata = (IshObjectPublicationOutput)publicationOutput.GetMetadata(publicationLogicalId, ref publicationIshVersion, outputFormatIshLovValue, publishingTargetIshLanguageCombination, ishRequestedFields, false).List.First();
				var baseline = publicationOutputMetadata.Version.BaselineFieldValue.Value.Element;
				var baselineMasterDocumentFolder = new UniqueStringList();
				// The master reference is optional, and the folder list stays empty when it has no
				// value.
				if (publicationOutputMetadata.Version.MasterFieldValue.Value != null)
					baselineMasterDocumentFolder.Add(publicationOutputMetadata.Version.MasterFieldValue.Value.Element);
				var baselineResourceDocumentFolders = new UniqueStringList(publicationOutputMetadata.Version.ResourcesFieldValue.Value.ToStringList(IshValueType.value, false));
				// Single-value lists are built from the publication version's source language and
				// source resolution. The language list is used both for the baseline completion
				// and as the default language filter below.
				var baselineMasterSourceLanguage = new IshLovValues(new Components.LovObjects.LovValue(publicationOutputMetadata.Version.SourceLanguage.Value));
				var baselineMasterSourceResolution = new IshLovValues(new Components.LovObjects.LovValue(publicationOutputMetadata.Version.SourceResolution.Value));
				// CompleteBaselineByMode receives the source language list in three language
				// arguments, together with the source resolution. Its report classifies each
				// baseline entry, and only valid entries are used afterwards.
				Baseline baselineAction = new Baseline();
				IshBaselineReport_Out baselineReportEntries =
					baselineAction.CompleteBaselineByMode(baseline, autoCompleteMode,
														  baselineMasterDocumentFolder, baselineResourceDocumentFolders,
														  baselineMasterSourceLanguage, baselineMasterSourceLanguage, baselineMasterSourceLanguage,
														  baselineMasterSourceResolution);

				// Give me all cccard in directed language (since filters doesn't work to well in baseline functions at this time, we don't give you exact languageFilters)
				LOVValueManagement lovValueManagement = new LOVValueManagement(null);
				IshLovValues ishLanguageIshLovValues, ishResolutionIshLovValues;
				// With no language filter in the query, only the publication's source language is
				// used. Otherwise the filter codes are resolved against the DLANGUAGE list of
				// values.
				if (ishSearchQuery.IshLanguageFilter == null || ishSearchQuery.IshLanguageFilter.Count == 0)
				{
					ishLanguageIshLovValues = baselineMasterSourceLanguage;
				}
				else
				{
					LOVDefinition lovValueLanguage = ProjectConfiguration.Current.GetLOVDefinition("DLANGUAGE");
					ishLanguageIshLovValues = new IshLovValues(new Components.LovObjects.LovValues(lovValueManagement.GetLOVValues(lovValueLanguage.Id, ishSearchQuery.IshLanguageFilter, false)));
				}
				LOVDefinition lovValueResolution = ProjectConfiguration.Current.GetLOVDefinition("DRESOLUTION");
				// With no resolution filter, every value of the DRESOLUTION list is eligible.
				// Otherwise only the filtered resolutions are looked up and used.
				if (ishSearchQuery.ResolutionFilter == null || ishSearchQuery.ResolutionFilter.Count == 0)
				{
					ishResolutionIshLovValues = new IshLovValues(new Components.LovObjects.LovValues(lovValueManagement.GetLOVValues(lovValueResolution.Id)));
				}
				else
				{
					ishResolutionIshLovValues = new IshLovValues(new Components.LovObjects.LovValues(lovValueManagement.GetLOVValues(lovValueResolution.Id, ishSearchQuery.ResolutionFilter, false)));
				}

				// Entries of any type other than Valid are dropped here, so their metadata is
				// never retrieved.
				ValidBaselineEntries validBaselineEntries = this.GetValidBaselineEntries(baselineReportEntries);
				LOVFilterFieldValue ishLanguageFilterFieldValue = CoreFilterFieldValueFactory.GenerateLanguageFilterFieldValue(ishLanguageIshLovValues);
				LOVFilterFieldValue ishResolutionFilterFieldValue = CoreFilterFieldValueFactory.GenerateResolutionFilterFieldValue(ishResolutionIshLovValues);
				// Metadata is retrieved only for valid entries that match the language and
				// resolution filter values and the document card types. Each ComponentLanguage
				// returned adds its CardId to the id list.
				ComponentInformationSet componentInformationSet = baselineAction.RetrieveBaselineEntryMetadata(validBaselineEntries,
																		   ishLanguageFilterFieldValue,
																		   ishResolutionFilterFieldValue,
																		   DocumentObject.GetCardTypes(),
																		   new FieldSet());
				UniqueLongList baselineResultLngRefs = new UniqueLongList();
				foreach (ComponentLanguage componentLanguage in componentInformationSet.ComponentLanguages)
				{
					baselineResultLngRefs.Add(componentLanguage.CardId);
				}

				// The collected ids are passed on, so an empty baseline result yields an empty
				// search result with zero hits. The query's language filter is applied again
				// inside AppendFilters.
				return this.PerformSearchByIshLngRefs(baselineResultLngRefs, ishSearchQuery, maxHitsToReturn, out totalHitsFound);
			}
			catch (Exception ex)
			{
				LogService.ErrorException(null, ex);
				throw;
			}
			finally
			{
				LogService.MethodExit();
			}
		}
		#endregion

		#region function IshTypeSetting
		/// <summary>
		/// IshType definitions are not applicable to search
		/// </summary>
		internal override IshTypeDefinition GetIshTypeDefinition(ISHType ishType, MetadataBindings metadataBindings, bool enableSmartTagging)
		{
			// Search has no IshType definition, so any call to this override throws.
			throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("IshType definition is not applicable to type " + this.GetType().Name);
		}
		#endregion

		protected override List<string> InitializeSystemFields(crudMode crudMode)
		{
			// Search defines no system fields, so this override throws for every crud mode.
			throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException("");
		}

		#region private functions
		/// <summary>
		/// Every filter goes into one AND group. The read-security filter, built from the current
		/// user's rights, is always added. Card ids, type and language are added only when their
		/// lists are non-empty, and within each field the values are joined with OR.
		/// </summary>
		private void AppendFilters(UniqueLongList lngRefs, IshSearchQuery ishSearchQuery, ref QueryBuilder queryBuilder)
		{
			// Authorization
			queryBuilder.StartAnd();
			queryBuilder.AddFilterField(SearchSetup.GetSolrLuceneField(SearchSetup.SearchFieldReadSecurity, ISHLevel.LogicalALL), IshSearchTokenType.or.ToString(), SearchSetup.GetSearchReadSecurity(Core.Identity.Authorization.Current.UserRights));

			// lngRefs filter
			if (lngRefs != null && lngRefs.Count > 0)
			{
				queryBuilder.AddFilterField(SearchSetup.GetSolrLuceneField(SearchSetup.SearchFieldLanguageCardId, ISHLevel.LogicalALL), IshSearchTokenType.or.ToString(), lngRefs.ToStringList());
			}

			// IshType filter
			if (ishSearchQuery.IshTypeFilter.Count > 0)
			{
				queryBuilder.AddFilterField(SearchSetup.GetSolrLuceneField(SearchSetup.SearchFieldIshType, ISHLevel.Logical), IshSearchTokenType.or.ToString(), ishSearchQuery.IshTypeFilter);
			}

			// IshLanguage filter
			if (ishSearchQuery.IshLanguageFilter.Count > 0)
			{
				// Each language code is wrapped in Lucene wildcards and matched against the unique
				// key field. For example, "en" becomes "*=en=*", which matches any key that
				// contains "=en=".
				IEnumerable<string> lovValueStrings = ishSearchQuery.IshLanguageFilter.Select<string, string>(x => "*=" + x + "=*");
				queryBuilder.AddFilterField(SearchSetup.GetSolrLuceneField(SearchSetup.SearchFieldUniqueKey, ISHLevel.Logical), IshSearchTokenType.or.ToString(), lovValueStrings.ToList());
			}
			queryBuilder.EndAnd();
		}

		/// <summary>
		/// Opens an AND group and dispatches each child token by its Type. Nested operators recurse
		/// into their own group and field leaves are appended, so the Start/End calls mirror the
		/// token tree. An unknown token type throws NotImplementedException.
		/// </summary>
		private void AppendSearchFieldsRecursive(IshSearchOperatorAND ishSearchOperator, ref QueryBuilder queryBuilder)
		{
			// AppendSearchFieldsRecursive (AND)
			queryBuilder.StartAnd();
			foreach (IshSearchToken searchToken in ishSearchOperator)
			{
				switch (searchToken.Type)
				{
					case IshSearchTokenType.or:
						AppendSearchFieldsRecursive((IshSearchOperatorOR)searchToken, ref queryBuilder);
						break;
					case IshSearchTokenType.and:
						AppendSearchFieldsRecursive((IshSearchOperatorAND)searchToken, ref queryBuilder);
						break;
					case IshSearchTokenType.ishfield:
						AppendSearchField((IshSearchFieldValue)searchToken, ref queryBuilder);
						break;
					default:
						throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException(string.Format("Unknown IshSearchToken '{0}'", searchToken.Type));
				}
			}
			queryBuilder.EndAnd();
		}

		/// <summary>
		/// The OR counterpart of the AND overload, differing only in the group it opens and closes.
		/// The two overloads call each other for mixed nesting.
		/// </summary>
		private void AppendSearchFieldsRecursive(IshSearchOperatorOR ishSearchOperator, ref QueryBuilder queryBuilder)
		{
			// AppendSearchFieldsRecursive (OR)
			queryBuilder.StartOr();
			foreach (IshSearchToken searchToken in ishSearchOperator)
			{
				switch (searchToken.Type)
				{
					case IshSearchTokenType.or:
						AppendSearchFieldsRecursive((IshSearchOperatorOR)searchToken, ref queryBuilder);
						break;
					case IshSearchTokenType.and:
						AppendSearchFieldsRecursive((IshSearchOperatorAND)searchToken, ref queryBuilder);
						break;
					case IshSearchTokenType.ishfield:
						AppendSearchField((IshSearchFieldValue)searchToken, ref queryBuilder);
						break;
					default:
						throw new Dalvovia.Utilities.Common.Exceptions.NotImplementedException(string.Format("Unknown IshSearchToken '{0}'", searchToken.Type));
				}
			}
			queryBuilder.EndOr();
		}

		/// <summary>
		/// The two anywhere fields are looked up by element name alone, with no ISHLevel, and
		/// return early, so FieldType is never checked for them.
		/// </summary>
		private void AppendSearchField(IshSearchFieldValue ishSearchFieldValue, ref QueryBuilder queryBuilder)
		{
			// When the field is of type ISHAnywhere
			if (ishSearchFieldValue.FieldElement == "ISHANYWHERE")
			{
				queryBuilder.AddField(this.SearchSetup.GetSolrLuceneField(ishSearchFieldValue.FieldElement), ishSearchFieldValue.IshSearchOperator.ToString(), ishSearchFieldValue.Values);
				return;
			}
			// Or the field is of type ISHAnywhereInContent
			if (ishSearchFieldValue.FieldElement == "ISHANYWHEREINCONTENT")
			{
				queryBuilder.AddField(this.SearchSetup.GetSolrLuceneField(ishSearchFieldValue.FieldElement), ishSearchFieldValue.IshSearchOperator.ToString(), ishSearchFieldValue.Values);
				return;
			}

			// Number fields pass DecimalValues, and date fields are looked up by FieldDefinition
			// rather than by element and pass DateValues. Every other field type passes its raw
			// Values. The casts throw InvalidCastException if the object is not of the matching
			// subclass.
			switch (ishSearchFieldValue.FieldType)
			{
				// Number value is converted to decimal string
				case FieldType.Number:
					IshSearchNumberFieldValue ishSearchNumberFieldValue = (IshSearchNumberFieldValue)ishSearchFieldValue;
					queryBuilder.AddField(this.SearchSetup.GetSolrLuceneField(ishSearchNumberFieldValue.FieldElement, ishSearchNumberFieldValue.IshLevel), ishSearchNumberFieldValue.IshSearchOperator.ToString(), ishSearchNumberFieldValue.DecimalValues);
					break;
				// Date value is converted to UTC date string
				case FieldType.Date:
					IshSearchDateFieldValue ishSearchDateFieldValue = (IshSearchDateFieldValue)ishSearchFieldValue;
					queryBuilder.AddField(this.SearchSetup.GetSolrLuceneField(ishSearchDateFieldValue.FieldDefinition, ishSearchDateFieldValue.IshLevel), ishSearchDateFieldValue.IshSearchOperator.ToString(), ishSearchDateFieldValue.DateValues);
					break;
				// Other values are normally passed as strings into solr
				default:
					queryBuilder.AddField(this.SearchSetup.GetSolrLuceneField(ishSearchFieldValue.FieldElement, ishSearchFieldValue.IshLevel), ishSearchFieldValue.IshSearchOperator.ToString(), ishSearchFieldValue.Values);
					break;
			}
		}

		/// <summary>
		/// Sort fields are added in the order given. A field whose element equals the configured
		/// score field is mapped without a level. Every other field is cast according to its
		/// FieldType, and any type other than Number or Date must be a string sort field, or the
		/// cast throws.
		/// </summary>
		private void AppendSearchSort(IshSearchSort ishSearchSort, ref QueryBuilder queryBuilder)
		{
			// AppendSearchSort
			foreach (IshSearchSortField searchSort in ishSearchSort)
			{
				if ((searchSort.Element == this.SearchSetup.SearchFieldScore))
				{
					IshSearchScoreSortField sortScore = (IshSearchScoreSortField)searchSort;
					queryBuilder.AddSortField(this.SearchSetup.GetSolrLuceneField(sortScore.Element), sortScore.IshSearchSortOrder.ToString());
					continue;
				}

				switch (searchSort.FieldType)
				{
					// Number value is converted to decimal string
					case FieldType.Number:
						IshSearchNumberSortField sortNumber = (IshSearchNumberSortField)searchSort;
						queryBuilder.AddSortField(this.SearchSetup.GetSolrLuceneField(sortNumber.Element, sortNumber.IshLevel), sortNumber.IshSearchSortOrder.ToString());
						continue;
					// Date value is converted to UTC date string
					case FieldType.Date:
						IshSearchDateSortField sortDate = (IshSearchDateSortField)searchSort;
						queryBuilder.AddSortField(this.SearchSetup.GetSolrLuceneField(sortDate.FieldDefinition, sortDate.IshLevel), sortDate.IshSearchSortOrder.ToString());
						continue;
					default:
						IshSearchStringSortField sortString = (IshSearchStringSortField)searchSort;
						queryBuilder.AddSortField(this.SearchSetup.GetSolrLuceneField(sortString.Element, sortString.IshLevel), sortString.IshSearchSortOrder.ToString());
						continue;
				}
			}
		}

		/// <summary>
		/// Splits the list into consecutive chunks that keep their order. For example, five ids
		/// with a chunkSize of 2 give [1,2], [3,4] and [5], and an empty list gives no chunks.
		/// </summary>
		private List<UniqueLongList> SplitUniqueLongList(UniqueLongList list, int chunkSize)
		{
			if (chunkSize <= 0)
			{
				throw new ArgumentException("SplitUniqueLongList: chunkSize must be greater than 0.");
			}

			List<UniqueLongList> listUniqueLongList = new List<UniqueLongList>();
			for (int i = 0; i < list.Count; i += chunkSize)
			{
				listUniqueLongList.Add(new UniqueLongList(list.Skip(i).Take(chunkSize).ToList()));
			}
			return listUniqueLongList;
		}

		/// <summary>
		/// SearchResult combines the entries of all result sets. They are then reordered by
		/// descending score and cut to maxHitsToReturn, while the reported total is taken from the
		/// combined result.
		/// </summary>
		private IshSearchResult MergeAndSortResults(List<ResultSet> results, long maxHitsToReturn)
		{
			SearchResult result = new SearchResult(results);
			return new IshSearchResult(result.Entries.OrderByDescending(x => x.Score).Take((int)maxHitsToReturn), result.TotalHits);
		}

		/// <summary>
		/// The core query routine. It chooses the content languages, then adds result fields,
		/// filters, the query token tree and the sort fields to one QueryBuilder, and finally
		/// executes it against the configured Solr settings.
		/// </summary>
		private ResultSet PerformSearch(UniqueLongList lngRefs, IshSearchQuery ishSearchQuery, IshSearchSort ishSearchSort, long maxHitsToReturn)
		{
			TimerToken tokenMethodEnter = LogService.MethodEnter(new[] { "lngRefs" }, new object[] { lngRefs }, true);

			List<string> languageList = new List<string>();
			// Each language filter code is mapped through SupportedLanguage to a search language.
			// When there is no language filter, only the default content language is queried.
			if (ishSearchQuery.IshLanguageFilter.Count > 0)
			{
				// Collect language of filter
				foreach (string language in ishSearchQuery.IshLanguageFilter)
				{
					languageList.Add(this.SearchSetup.SupportedLanguage[language]);
				}
			}
			else
			{
				// If no language filter is active, query the master language
				languageList.Add(this.SearchSetup.DefaultContentLanguage);
			}
			QueryBuilder queryBuilder = new QueryBuilder(maxHitsToReturn, languageList);
			this.SearchSetup.InitializeSearchResultFields(ref queryBuilder);
			this.AppendFilters(lngRefs, ishSearchQuery, ref queryBuilder);
			// The root token is handled as an OR group if its Type says so; any other root is cast
			// to an AND group, and that cast fails for a root that is not an AND operator.
			if (ishSearchQuery.IshSearchToken.Type == IshSearchTokenType.or)
			{
				AppendSearchFieldsRecursive((IshSearchOperatorOR)ishSearchQuery.IshSearchToken, ref queryBuilder);
			}
			else
			{
				AppendSearchFieldsRecursive((IshSearchOperatorAND)ishSearchQuery.IshSearchToken, ref queryBuilder);
			}

			AppendSearchSort(ishSearchSort, ref queryBuilder);
			LogService.Debug(string.Format("SolrLucene.QueryBuilder[{0}]", queryBuilder));

			// The version filter is converted through its string form into a catalog folder type,
			// which selects the part of the index that is queried.
			ResultSet resultSet = QueryCommand.Execute(ProjectConfiguration.Current.SearchSetup.SolrLuceneSettings, Enumerations.ConvertToCatalogStructureFolderType(ishSearchQuery.IshVersionFilter.ToString()), queryBuilder);
			// Method exit logs both TotalHits and the number of entries returned, and passes the
			// timer token taken on entry.
			LogService.MethodExit(new[] { "TotalHits", "ResultEntries" }, new object[] { resultSet.TotalHits, resultSet.Count }, tokenMethodEnter);
			return resultSet;
		}

		/// <summary>
		/// Collects the baseline entries of the report that are included in the baseline
		/// </summary>
		/// <param name="baselineReportOut">Baseline report</param>
		/// <returns>The included baseline entries</returns>
		private ValidBaselineEntries GetValidBaselineEntries(IshBaselineReport_Out baselineReportOut)
		{
			// Entries of any type other than Valid are skipped, and each kept entry's
			// BaselineEntry is cast to ValidBaselineEntry.
			ValidBaselineEntries validBaselineEntries = new ValidBaselineEntries();
			foreach (IshBaselineReportEntry baselineReportEntry in baselineReportOut.IshBaselineReportEntries)
			{
				if (baselineReportEntry.BaselineEntryType == BaselineProcessedEntryType.Valid)
				{
					validBaselineEntries.Add((ValidBaselineEntry)baselineReportEntry.BaselineEntry);
				}
			}
			return validBaselineEntries;
		}
		#endregion
	}
}
