/*
 * Reads and writes the revision data kept for a component language. Revision streams one
 * revision's stored content, running DTS-type content through document evaluation when a product
 * definition is set or the target encoding is not UTF-16. RevisionInformation wraps the revision
 * log XML: it parses the log lazily, prepends new rev and to elements, and flattens the log into
 * an ordered list of RevisionInformationItem entries that is rebuilt after each change. Revisions
 * is a dictionary of Revision objects keyed by each revision's Element, with overloads that take
 * the revision itself as the key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Core;
using Dalvovia.RalreRa.Core.FieldValueObjects;
using Dalvovia.RalreRa.Core.Helpers;
using Dalvovia.RalreRa.Core.Identity;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Components.ComponentObjects
{
	public class Revision : Dalvovia.RalreRa.Components.Base.Revision
	{
		/// <summary>
		/// Create a Revision for a new revision not yet saved
		/// </summary>
		public Revision(ComponentLanguage parentCard, long cardId, string element) : base(parentCard, cardId, element)
		{
			// Every constructor leaves ProductDefinition null, so DTS content is copied unchanged
			// unless a caller sets one or asks for an encoding other than Encoding.Unicode.
			ProductDefinition = null;
		}

		/// <summary>
		/// Create a Revision for the current, most recent revision of the component language.
		/// </summary>
		public Revision(ComponentLanguage componentLanguage) : base(componentLanguage, componentLanguage.CurrentRevision)
		{
			ProductDefinition = null;
		}

		internal Revision(ComponentLanguage parentCard, EDT edt) : base(parentCard, edt)
		{
			ProductDefinition = null;
		}

		/// <summary>
		/// Appends this revision's content to the given stream. The database stream is disposed
		/// when the using block ends, and that includes the early return for DTS content.
		/// </summary>
		public void AppendContentToStream(Stream stream, Encoding encoding)
		{
			using (DatabaseStream databaseStream = GetStream())
			{
				if (EDT.Type == EDTType.EdtDts)
				{
					// Evaluation runs when a product definition is set or the caller wants
					// anything other than UTF-16 (Encoding.Unicode); with neither, the bytes are
					// copied unchanged. For example, a DTS revision requested as UTF-8 with no
					// product definition is still evaluated.
					if (ProductDefinition != null || !encoding.Equals(Encoding.Unicode))
					{
						EvaluateDocument(databaseStream.Stream, stream, encoding, ProductDefinition);
					}
					else
					{
						databaseStream.Stream.CopyTo(stream, CopyDBToStreamBufferSize);
					}
					return;
				}
				// Content of every other EDT type is copied byte for byte, whatever encoding was
				// asked for.
				databaseStream.Stream.CopyTo(stream, CopyDBToStreamBufferSize);
			}
		}

		/// <summary>
		/// Asks for Encoding.Unicode, so DTS content goes through evaluation only when
		/// ProductDefinition is set.
		/// </summary>
		public override void AppendContentToStream(Stream stream)
		{
			AppendContentToStream(stream, Encoding.Unicode);
		}
	}

	/// <summary>
	/// RevisionInformation encapsulates a list of RevisionInformationItems
	/// </summary>
	public class RevisionInformation
	{
		private const string RootNode = "revs";
		/// <summary>
		/// Raw log text given at creation. It is parsed only when Xml is first read and is never
		/// rewritten, since edits go to _xml.
		/// </summary>
		private readonly string _revisionLog;
		private XDocument _xml;
		private List<RevisionInformationItem> _items;

		/// <summary>
		/// Parses the log on first access and keeps the result; later additions change this
		/// in-memory document.
		/// </summary>
		private XDocument Xml
		{
			get
			{
				if (_xml == null)
					Initialize();
				return _xml;
			}
		}

		/// <summary>
		/// Built from Xml on first access. It is reset to null after every edit, so the next read
		/// reflects the change.
		/// </summary>
		private List<RevisionInformationItem> Items
		{
			get
			{
				if (_items == null)
					InitializeItems();
				return _items;
			}
		}

		public RevisionInformationItem this[int index]
		{
			get { return Items[index]; }
		}

		public int Count
		{
			get { return Items.Count; }
		}

		/// <summary>
		/// Starts false and becomes true once AddRevision or AddStatusTransition has changed the
		/// XML; nothing sets it back.
		/// </summary>
		public bool IsUpdated { get; private set; }

		private RevisionInformation(string revisionLog)
		{
			_revisionLog = revisionLog;
			IsUpdated = false;
		}

		public IEnumerator<RevisionInformationItem> GetEnumerator()
		{
			return ((IEnumerable<RevisionInformationItem>)Items).GetEnumerator();
		}

		public override string ToString()
		{
			// Serializes the current XML, including in-memory additions, indented as
			// SaveOptions.None produces.
			return Xml.ToString(SaveOptions.None);
		}

		public void AddRevision(string revisionId, long revisionCounter)
		{
			// By default use the current end user of the session
			string currentUser = Authorization.Current.UserName;
			AddRevision(revisionId, revisionCounter, currentUser);
		}

		public void AddRevision(string revisionId, long revisionCounter, string currentUser)
		{
			var newElement = new XElement("rev",
					new XAttribute("id", revisionId),
					new XAttribute("counter", revisionCounter),
					new XAttribute("ts", GetTimeStamp()),
					new XAttribute("by", currentUser));

			// AddFirst keeps the newest rev at the top of the log, and AddStatusTransition relies
			// on that to find it.
			Xml.Root?.AddFirst(newElement);
			IsUpdated = true;
			_items = null;
		}

		public void AddStatusTransition(string status)
		{
			// By default use the current end user of the session
			string currentUser = Authorization.Current.UserName;
			AddStatusTransition(status, currentUser);
		}

		public void AddStatusTransition(string status, string currentUser)
		{
			// For a status transition the elements are stored in an ordered hierarchy
			// A statustransition is always related to the latest revision (always the first rev element)
			var currentRevision = Xml.Root?.Element("rev");
			var newElement = new XElement("to",
					new XAttribute("status", status),
					new XAttribute("ts", GetTimeStamp()),
					new XAttribute("by", currentUser));
			// If the log has no rev element yet, nothing is added, but IsUpdated is still set.
			// AddFirst also puts the newest transition first within its rev.
			currentRevision?.AddFirst(newElement);
			IsUpdated = true;
			_items = null;
		}

		private static string GetTimeStamp()
		{
			// Gives the current UTC time to the second in the fixed-width form
			// yyyy-MM-ddTHH:mm:ssZ, so these timestamps sort correctly as strings, which the ts
			// fallback ordering depends on.
			return IshConverter.ToString(BlockTimeStampHelper.GetUTC(), "yyyy-MM-ddTHH:mm:ssZ", DateTimeKind.Utc);
		}

		private void Initialize()
		{
			// A missing or empty log starts as an empty revs root, so additions and enumeration
			// work on a new object.
			if (string.IsNullOrEmpty(_revisionLog))
			{
				_xml = new XDocument(new XElement(RootNode));
				return;
			}

			try
			{
				// Any parse failure is rethrown as XMLParseErrorException carrying only the
				// parser's message.
				_xml = XDocument.Parse(_revisionLog);
			}
			catch (Exception ex)
			{
				throw new XMLParseErrorException("RevisionInformation", ex.Message);
			}
		}

		private void InitializeItems()
		{
			_items = new List<RevisionInformationItem>();
			// The document's root element must be named revs; with any other root name, building
			// the item list throws.
			var rootNode = Xml.Element(RootNode);
			if (rootNode == null)
			{
				throw new XMLParseErrorException("FISHREVISIONLOG", "There should always be a root node 'revs'");
			}

			// SEQ#1 - work from sequence counter on the revision if available and consistent
			var allRevisions = rootNode.Elements("rev").Count();
			var allRevisionsWithSequence = rootNode.Elements("rev").Count(element => element.Attribute("counter") != null);
			// SEQ#2 - fallback, and work from timestamp
			List<XElement> sortElements;
			// Counters are used only when every rev has one. For example, if only two of three
			// revs carry counter, all three are ordered by their ts strings instead.
			if (allRevisions == allRevisionsWithSequence)
				sortElements = rootNode.Elements("rev").OrderBy(element => IshConverter.ToLong("counter", element.Attribute("counter")?.Value)).ToList();
			else
				sortElements = rootNode.Elements("rev").OrderBy(element => element.Attribute("ts")?.Value).ToList();

			long sequence = 0; // use a helper to maintain status transition order across revisions
			// Revisions are walked oldest first, so the sequence numbers rise across the whole
			// log.
			foreach (var revisionElement in sortElements)
			{
				ProcessRevisionElement(ref sequence, revisionElement);
			}
		}

		private void ProcessRevisionElement(ref long sequence, XElement revisionElement)
		{
			string revisionId = GetAttributeValue(revisionElement, "id", null);
			string revisionTimeStamp = GetAttributeValue(revisionElement, "ts", null);
			string revisionUserName = GetAttributeValue(revisionElement, "by", null);

			// 'to' can return 0 (if no status change), 1 (first status added done, normal), >1 if multi steps done
			var statusElements = revisionElement.Elements("to").Reverse().ToList();
			if (statusElements.Count == 0)
			{
				// never had a status, add revision
				AddRevisionInformationItem(revisionId, revisionTimeStamp, revisionUserName, string.Empty, string.Empty, ref sequence);
				return;
			}

			for (int index = 0; index < statusElements.Count; index++)
			{
				var statusElement = statusElements[index];
				string statusTimeStamp = GetAttributeValue(statusElement, "ts", null);
				string statusUserName = GetAttributeValue(statusElement, "by", null);
				string statusName = GetAttributeValue(statusElement, "status", string.Empty);
				string fromStatus = GetAttributeValue(statusElement, "from", string.Empty);
				if (index == 0)
				{
					// If the first transition was made with the revision itself (same ts and by,
					// nulls matching nulls), one item carries both the revision and its status;
					// otherwise a status-less item for the revision comes first. For example, a
					// rev by u at T whose first to is also by u at T yields one item, while a to
					// at a later ts yields two.
					if ((statusTimeStamp != revisionTimeStamp) || (statusUserName != revisionUserName))
						AddRevisionInformationItem(revisionId, revisionTimeStamp, revisionUserName, string.Empty, string.Empty, ref sequence);

					AddRevisionInformationItem(revisionId, statusTimeStamp, statusUserName, statusName, fromStatus, ref sequence);
				}
				else
				{
					AddRevisionInformationItem(revisionId, statusTimeStamp, statusUserName, statusName, fromStatus, ref sequence);
				}
			}
		}

		private void AddRevisionInformationItem(string revisionId, string timeStamp, string userName, string status, string fromStatus, ref long sequence)
		{
			// Incremented before use, so the first item gets sequence 1 and the numbers run on
			// across revisions.
			sequence++;
			_items.Add(new RevisionInformationItem(revisionId, timeStamp, userName, status, fromStatus, sequence));
		}

		/// <summary>
		/// Returns the first attribute with the given name, or defaultValue when there is none.
		/// Here id, ts and by default to null, and status and from default to an empty string.
		/// </summary>
		private string GetAttributeValue(XElement element, string attributeName, string defaultValue)
		{
			// When there are no attributes the evaluation cannot be done directly
			var attributes = element.Attributes(attributeName).ToList();
			if (attributes.Count == 0)
				return defaultValue;
			return attributes.First().Value;
		}

		public static RevisionInformation Create(LongStringFieldValue revisionLog)
		{
			// Accepts only the FISHREVISIONLOG field; any other field is refused with
			// SystemFailureException before parsing.
			if (revisionLog.FieldDefinition.Element != "FISHREVISIONLOG")
				throw new SystemFailureException("Unexpected field '" + revisionLog.FieldDefinition.Element + "'");
			return Create(revisionLog.ToString());
		}

		/// <summary>
		/// Only stores the text. Parsing and validation wait until the log is first read, so
		/// malformed XML surfaces then rather than here.
		/// </summary>
		public static RevisionInformation Create(string revisionLog)
		{
			return new RevisionInformation(revisionLog);
		}
	}

	/// <summary>
	/// One flattened log entry: a revision on its own, or a revision step with its status change,
	/// numbered by Sequence in the order InitializeItems produced it.
	/// </summary>
	public class RevisionInformationItem
	{
		internal const string RevisionElement = "rev";
		internal const string StatusElement = "to";
		internal const string RevisionIdAttribute = "id";
		internal const string RevisionCounterAttribute = "counter";
		internal const string RevisionTimestampAttribute = "ts";
		internal const string RevisionByAttribute = "by";
		internal const string StatusNameAttribute = "status";
		internal const string FromStatusNameAttribute = "from";

		public string RevisionId { get; private set; }
		public DateTime DateTime { get; private set; }
		public string TimeStamp { get; private set; }
		public string UserName { get; private set; }
		public string Status { get; private set; }
		public string FromStatus { get; private set; }
		public long Sequence { get; private set; }

		public RevisionInformationItem(string revisionId, string timeStamp, string userName, string status, string fromStatus, long sequence)
		{
			Sequence = sequence;
			RevisionId = revisionId;
			TimeStamp = timeStamp;
			// Parsed once from the timestamp string, and the raw TimeStamp text is kept next to
			// it.
			DateTime = IshConverter.ToDateTime(timeStamp);
			UserName = userName;
			Status = status;
			FromStatus = fromStatus;
		}
	}

	/// <summary>
	/// Stores revisions keyed by their Element string, so two Revision objects with the same
	/// Element count as one entry.
	/// </summary>
	public class Revisions : Dictionary<string, Revision>
	{
		/// <summary>
		/// Looks up by the revision's Element; a missing key throws KeyNotFoundException, as the
		/// dictionary indexer does.
		/// </summary>
		public new Revision this[Revision revision]
		{
			get { return base[revision.Element]; }
		}

		/// <summary>
		/// Throws ArgumentException when a revision with the same Element is already present.
		/// </summary>
		public void Add(Revision revision)
		{
			base.Add(revision.Element, revision);
		}

		public void Remove(Revision revision)
		{
			base.Remove(revision.Element);
		}

		/// <summary>
		/// Returns the stored revision with the same Element, which may be a different instance
		/// from the argument, or null on a miss.
		/// </summary>
		public bool TryGetValue(Revision revision, out Revision currentRevision)
		{
			bool result = base.TryGetValue(revision.Element, out currentRevision);
			if (result)
				return true;
			currentRevision = null;
			return false;
		}

		public bool ContainsKey(Revision revision)
		{
			return base.ContainsKey(revision.Element);
		}

		/// <summary>
		/// Hides the dictionary enumerator, so foreach over a Revisions variable yields Revision
		/// values rather than key-value pairs; through a Dictionary reference, the pairs come back.
		/// </summary>
		new public IEnumerator<Revision> GetEnumerator()
		{
			return base.Values.GetEnumerator();
		}
	}
}
