using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.Baseline.Selector;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.RalreRa.Core.Management;
using Dalvovia.Utilities.Common;
using System;
namespace Dalvovia.RalreRa.Components.BaselineObjects{
	/// <summary>
	/// Representing a collection of BaselineContentEntry objects, keyed on LogicalId.
	/// </summary>
	public class BaselineContentEntries {
		private Dictionary<string, BaselineContentEntry> _baselineEntries;
		/// <summary>
		/// The indexer to access the given key.
		/// </summary>
		/// <param name="logicalId">The logicalId as key</param>
		/// <returns>And BaselineContentEntry</returns>
		public BaselineContentEntry this[string logicalId]{
			get{return _baselineEntries[logicalId];}
		}
		/// <summary>
		/// To check how many BaselineContentEntry object are in this collection.
		/// </summary>
		public int Count{
			get{return _baselineEntries.Count;}
		}
		/// <summary>
		/// Construct a new instance of the BaselineContentEntries object.
		/// </summary>
		public BaselineContentEntries(){
			// Keys are compared ordinally, so logical ids that differ only in case are treated as
			// distinct entries.
			_baselineEntries = new Dictionary<string, BaselineContentEntry>(StringComparer.Ordinal);
		}
		/// <summary>
		/// Try to get a BaselineContentEntry of out of the container.
		/// </summary>
		/// <param name="logicalId">The logicalId to lookup</param>
		/// <param name="baselineEntry">The output parameter</param>
		/// <returns>Returns True if it was able to find one.</returns>
		public bool TryGetValue(string logicalId, out BaselineContentEntry baselineEntry) {
			return _baselineEntries.TryGetValue(logicalId, out baselineEntry);
		}
		/// <summary>
		/// To check if we have the value in the container.
		/// </summary>
		/// <param name="logicalId">The logicalId to lookup</param>
		/// <returns>Returns True if it was able to find one.</returns>
		public bool ContainsKey(string logicalId) {
			return _baselineEntries.ContainsKey(logicalId);			
		}
		/// <summary>
		/// Adding a baselineEntry to the container
		/// </summary>
		/// <param name="baselineEntry">The entry to add</param>
		public void Add(BaselineContentEntry baselineEntry) {
			// A duplicate LogicalId makes Dictionary.Add throw an ArgumentException.
			_baselineEntries.Add(baselineEntry.LogicalId, baselineEntry);	
		}
		/// <summary>
		/// Removing a BaselineContentEntry from the container
		/// </summary>
		/// <param name="logicalId">The logicalId to lookup</param>
		public void Remove(string logicalId) {
			// Removing an id that is not present does nothing and does not throw.
			if(_baselineEntries.ContainsKey(logicalId)) {
				_baselineEntries.Remove(logicalId);
			}
		}
		/// <summary>
		/// Return an enumerator, to have access the object in the object
		/// Use it like: BaselineContentEntries bce; foreach(BaselineEntry bs in bce)
		/// </summary>
		/// <returns>returns the Enumerator</returns>
		public IEnumerator<BaselineContentEntry> GetEnumerator() {
			return new DictionaryEnumerator<string, BaselineContentEntry>(_baselineEntries);
		}
	}
	/// <summary>
	/// DataContract of a a baseline entry information.
	/// </summary>
	public class BaselineContentEntry {
		/// <summary>
		/// The The logical unique identifier. This identifier remains the same between versions of an object.
		/// </summary>
		public string LogicalId {get; private set;}
		/// <summary>
		/// The version of an object that uniquely identifies that object by combining it with its logical ID.
		/// </summary>
		public string VersionNumber {get; private set;}
		/// <summary>
		/// The Author of this version.
		/// </summary>
		public CardValue Author { get; private set; }
		/// <summary>
		/// The moment (including date and time) of the creation of the version.
		/// </summary>
		public DateTime CreationDate {get; private set;}
		/// <summary>
		/// The moment (including date and time) of the last modification of the version. 
		/// </summary>
		public DateTime ModificationDate {get; private set;}
		/// <summary>
		/// Indicates in which way a candidate object in this baseline was added to the baseline. In case of Boolean true, by a query. In case of Boolean false, manually or via import.
		/// </summary>
		public BaselineEntrySource Source {get; private set;}
		/// <summary>
		/// A constructor of a BaselineContentEntry, based on individual attributes.
		/// </summary>
		/// <param name="logicalId">The logical unique identifier. This identifier remains the same between versions of an object.</param>
		/// <param name="versionNumber">The version of an object that uniquely identifies that object by combining it with its logical ID.</param>
		/// <param name="author">The Author of this version.</param>
		/// <param name="source">Indicates in which way a candidate object in this baseline was added to the baseline. In case of Boolean true, by a query. In case of Boolean false, manually or via import.</param>
		public BaselineContentEntry(string logicalId, string versionNumber, CardValue author, BaselineEntrySource source) {
			this.LogicalId = logicalId;
			this.VersionNumber = versionNumber;
			this.Author = author;
			// Both dates are set to the same UTC timestamp, so a new entry has CreationDate equal
			// to ModificationDate.
			this.CreationDate = BlockTimeStampHelper.GetUTC();
			this.ModificationDate = this.CreationDate;
			this.Source = source;
		}
		/// <summary>
		/// A constructor of a BaselineContentEntry, based on individual attributes.
		/// </summary>
		/// <param name="logicalId">The logical unique identifier. This identifier remains the same between versions of an object.</param>
		/// <param name="versionNumber">The version of an object that uniquely identifies that object by combining it with its logical ID.</param>
		/// <param name="author">The Author of this version.</param>
		/// <param name="creationDate">The moment (including date and time) of the creation of the version.</param>
		/// <param name="modificationDate">The moment (including date and time) of the last modification of the version. </param>
		/// <param name="source">Indicates in which way a candidate object in this baseline was added to the baseline. In case of Boolean true, by a query. In case of Boolean false, manually or via import.</param>
		public BaselineContentEntry(string logicalId, string versionNumber, CardValue author, DateTime creationDate, DateTime modificationDate, BaselineEntrySource source) {
			this.LogicalId = logicalId;
			this.VersionNumber = versionNumber;
			this.Author = author;
			this.CreationDate = creationDate;
			this.ModificationDate = modificationDate;
			this.Source = source;
		}
		/// <summary>
		/// A constructor of a BaselineContentEntry, based on the BaselineResultSetEntry.
		/// </summary>
		/// <param name="baselineResultSetEntry">Represents an entry of the RetrieveVersionObject method.</param>
		public BaselineContentEntry(BaselineResultSetEntry baselineResultSetEntry) {
			this.LogicalId = baselineResultSetEntry.LogicalId;
			this.VersionNumber = baselineResultSetEntry.VersionNumber;
			this.Author = baselineResultSetEntry.Author;
			this.CreationDate = baselineResultSetEntry.CreationDate;
			this.ModificationDate = baselineResultSetEntry.ModificationDate;
			// The result-set source value is converted through Enumerations.ToBaselineEntrySource.
			this.Source = Enumerations.ToBaselineEntrySource(baselineResultSetEntry.Source.Value);
		}
		/// <summary>
		/// A constructor of a BaselineContentEntry, based on individual attributes.
		/// </summary>
		/// <param name="logicalId">The logical unique identifier. This identifier remains the same between versions of an object.</param>
		/// <param name="versionNumber">The version of an object that uniquely identifies that object by combining it with its logical ID.</param>
		public BaselineContentEntry(string logicalId, string versionNumber){
			CardValueManagement cardValueManager = CardValueManagement.Create(CardValueType.Other);

			this.LogicalId = logicalId;
			this.VersionNumber = versionNumber;
			// The author is the current user. Entries built through this constructor are always
			// marked Manual.
			this.Author = cardValueManager.GetCardValue(Authorization.Current.UserCardId, false);
			this.CreationDate = BlockTimeStampHelper.GetUTC();
			this.ModificationDate = this.CreationDate;
			this.Source = BaselineEntrySource.Manual;
		}
	}	
}
