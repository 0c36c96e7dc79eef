using System;
using System.Collections.Generic;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Helpers;
using Dalvovia.RalreRa.BorderControl.Fields;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl
{
	/// <summary>
	/// Collection list of IshFolder
	/// </summary>
	public class IshFolders
	{
		/// <summary>
		/// List
		/// </summary>
		public List<IIshFolder> List { get; }
		/// <summary>
		/// Indexer
		/// </summary>
		/// <param name="index"></param>
		public IIshFolder this[int index] => List[index];
		/// <summary>
		/// Holds each folder card id once, while List keeps every folder added, duplicates
		/// included. Contains answers from this set, not from List.
		/// </summary>
		private readonly UniqueLongList _folderIds;

		/// <summary>
		/// Constructor of IshFolders
		/// </summary>
		public IshFolders()
		{
			List = new List<IIshFolder>();
			_folderIds = new UniqueLongList();
		}

		/// <summary>
		/// Copy one IshFolders to another one while appending each IshFolder.
		/// </summary>
		/// <param name="ishFolders"></param>
		public void Add(IshFolders ishFolders)
		{
			// The foreach casts each item to IshFolder, so every folder in the source must be an
			// IshFolder or an InvalidCastException is thrown partway through, leaving the earlier
			// folders already added.
			foreach (IshFolder ishFolder in ishFolders)
			{
				this.Add(ishFolder);
			}
		}

		/// <summary>
		/// Adds an IshFolder to the IshFolders
		/// </summary>
		/// <param name="ishFolder"></param>
		public void Add(IIshFolder ishFolder)
		{
			List.Add(ishFolder);
			// A second folder with the same card id is still appended to List, but its id is
			// recorded only once.
			if (!this._folderIds.Contains(ishFolder.FolderCardId))
			{
				this._folderIds.Add(ishFolder.FolderCardId);
			}
		}

		/// <summary>
		/// Returns the xml
		/// </summary>
		/// <param name="xmlWriter"></param>
		public void GetXml(ref IshXmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement("ishfolders");
			// Each entry is cast to IshFolder, so an IIshFolder of another type throws
			// InvalidCastException here.
			foreach (IIshFolder ishFolder in List)
			{
				((IshFolder)ishFolder).GetXml(ref xmlWriter);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Returns the xml
		/// </summary>
		/// <param name="xmlWriter"></param>
		/// <param name="requestedMetadata"></param>
		public void GetXml(ref IshXmlWriter xmlWriter, IshRequestedFields requestedMetadata)
		{
			xmlWriter.WriteStartElement("ishfolders");
			foreach (IIshFolder ishFolder in List)
			{
				((IshFolder)ishFolder).GetXml(ref xmlWriter, requestedMetadata, false);
			}
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Returns the xml
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			IshXmlWriter xmlWriter = new IshXmlWriter();
			GetXml(ref xmlWriter);
			// The writer is closed before its text is read, so the returned string holds the whole
			// element.
			xmlWriter.Close();
			return xmlWriter.ToString();
		}


		/// <summary>
		/// Gets the XML string of the IshObjects. Allows you to specify the fields that should be returned.
		/// </summary>
		/// <param name="requestedMetadata">Lists the Ish Fields</param>
		/// <returns></returns>
		public string ToString(IshRequestedFields requestedMetadata)
		{
			IshXmlWriter xmlWriter = new IshXmlWriter();
			GetXml(ref xmlWriter, requestedMetadata);
			xmlWriter.Close();
			return xmlWriter.ToString();
		}

		/// <summary>
		/// Determines if a folder with the given card id is in the collection
		/// </summary>
		/// <param name="folderCardId"></param>
		public bool Contains(long folderCardId)
		{
			return this._folderIds.Contains(folderCardId);
		}

		/// <summary>
		/// Gets an enumerator that can iterate through the list of IIshFolders.
		/// </summary>
		public IEnumerator<IIshFolder> GetEnumerator()
		{
			return List.GetEnumerator();
		}
	}
}
