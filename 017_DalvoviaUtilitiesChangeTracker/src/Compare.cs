/*
 * Compares two XML inputs and writes a merged, change-marked result. The public overloads take
 * file paths, strings or XmlDocuments, turn each input into a stream, and pass both to the Stream
 * overload. That overload parses both sides into DiffXMLData buffers that share one namespace
 * table, diffs the buffers, and merges them into the output stream using the first input's
 * encoding. Either input may be missing, but if both are missing the method returns false and
 * writes nothing. The resolver held by the instance is used both to parse the inputs and to reload
 * a merged XmlDocument.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Logging;

namespace Dalvovia.Utilities.ChangeTracker
{
	/// <summary>
	/// This class is used to do XML diff
	/// </summary>
	public class Compare : IDisposable
	{
		private static readonly ILogService _logService = LogService.Create(null);

		#region member variables
		private bool _disposed = false;
		/// <summary>
		/// Used for every parse and for the reader that reloads merged documents; it may be null
		/// when no catalog location is given.
		/// </summary>
		private XmlResolver _xmlResolver; 
		/// <summary>
		/// settings for ChangeTracker dll.
		/// </summary>
		private Settings _changeTrackerSettings;
		#endregion

		#region Constructors
		/// <param name="xmlResolver">XmlResolver</param>
		/// <param name="changeTrackerSettings">Settings</param>
		public Compare(XmlResolver xmlResolver, Settings changeTrackerSettings)
		{
			_changeTrackerSettings = changeTrackerSettings;
			_xmlResolver = xmlResolver;
		}
		/// <param name="catalogLocation">catalog location</param>
		/// <param name="changeTrackerSettings">Settings</param>
		public Compare(string catalogLocation, Settings changeTrackerSettings)
		{
			_changeTrackerSettings = changeTrackerSettings;
			if(!string.IsNullOrEmpty(catalogLocation))
			{
				// With a null or empty catalog location the resolver field stays null.
				_xmlResolver = new XmlResolverUsingCatalog(catalogLocation);
			}
		}
		#endregion

		#region Destructors
		/// <summary>
		/// Destructor
		/// </summary>
		~Compare()
		{
			Dispose(false);
		}
		/// <summary>
		/// IDisposable.Dispose
		/// </summary>
		public void Dispose()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}
		private void Dispose (bool disposeManagedResources)
		{
			// No resources are held, so disposing only records the flag.
			if (!_disposed || disposeManagedResources)
			{
				_disposed = true;
			}
		}
		#endregion

		#region Public Methods
		/// <param name="xml1">file path</param>
		/// <param name="xml2">file path</param>
		/// <param name="xmlCompareOptions">XMLCompareOptions</param>
		/// <param name="outputFileLocation">result file path</param>
		public bool XmlFileDiff ( string xml1, string xml2, XMLCompareOptions xmlCompareOptions, string outputFileLocation )
		{
			// One missing path is allowed, and that side reaches the Stream overload as null.
			if ( string.IsNullOrEmpty(xml1) && string.IsNullOrEmpty(xml2) )
			{
				return false;
			}
			FileStream fs1 = null;
			FileStream fs2 = null;
			if ( !string.IsNullOrEmpty(xml1) )
			{
				fs1 =  new FileStream ( xml1, FileMode.Open, FileAccess.Read );
			}
			if ( !string.IsNullOrEmpty(xml2) )
			{
				fs2 = new FileStream ( xml2, FileMode.Open, FileAccess.Read );
			}

			bool result = false;
			FileStream fs3 = null;
			try
			{
				if ( fs1 != null || fs2 != null)
				{
					// FileMode.Create replaces any existing file at the output location.
					fs3 = new FileStream ( outputFileLocation, FileMode.Create, FileAccess.Write );

					result = XmlDiff ( fs1, fs2, xmlCompareOptions, fs3 );
				}
				return result;
			}
			finally
			{
				if ( fs1 != null )
				{
					fs1.Close ();
				}
				if ( fs2 != null )
				{
					fs2.Close ();
				}
				if ( fs3 != null )
				{
					fs3.Close();
				}
			}
		}

		/// <param name="xml1">xml content</param>
		/// <param name="xml2">xml content</param>
		/// <param name="xmlCompareOptions">XMLCompareOptions</param>
		/// <param name="outputXml">result xml content</param>
		public bool XmlDiff ( string xml1, string xml2, XMLCompareOptions xmlCompareOptions, ref string outputXml )
		{
			if ( (xml1 == null || xml1.Length == 0) && (xml2 == null ||  xml2.Length == 0) )
			{
				return false;
			}
			else
			{
				// UnicodeEncoding produces UTF-16 bytes, which match the UTF-16 declaration added
				// below.
				UnicodeEncoding enc = new UnicodeEncoding();
				MemoryStream  ms1 = null;
				MemoryStream  ms2 = null;
				try
				{
					if ( xml1 != null && xml1.Length > 0 )
					{
						// Only the first 20 characters are searched for a declaration. For
						// "<root/>" (7 characters) the search covers all 7, finds none, and
						// prepends the declaration.
						if ( xml1.IndexOf ( "<?xml", 0, Math.Min ( 20, xml1.Length ) ) < 0)
						{
							xml1 = "<?xml version=\"1.0\" encoding=\"UTF-16\" standalone=\"no\"?>" + xml1;
						}
						ms1 = new MemoryStream ( enc.GetBytes ( xml1 ) );
					}
					if ( xml2 != null && xml2.Length > 0 )
					{
						if ( xml2.IndexOf ( "<?xml", 0, Math.Min ( 20, xml2.Length ) ) < 0)
						{
							xml2 = "<?xml version=\"1.0\" encoding=\"UTF-16\" standalone=\"no\"?>" + xml2;
						}

						ms2 = new MemoryStream ( enc.GetBytes ( xml2 ) );
					}
					bool result;
					// The merge writes into this buffer, which is read back as text before it is
					// disposed.
					using( MemoryStream  ms3 = new MemoryStream ( ) )
					{
						result = XmlDiff ( ms1, ms2, xmlCompareOptions, ms3 );

						using (StreamReader  sr = new StreamReader ( ms3 ) )
						{
							// The merge leaves the position at the end, so it is rewound here or
							// ReadToEnd would return an empty string.
							ms3.Position = 0;
							outputXml = sr.ReadToEnd ();
						}
					}
					return result;
				}
				finally
				{
					if( ms1 != null )
					{
						ms1.Close ();
					}
					if( ms2 != null )
					{
						ms2.Close ();
					}
				}
			}
		}
		/// <param name="xml1">xml Document</param>
		/// <param name="xml2">xml Document</param>
		/// <param name="xmlCompareOptions">XMLCompareOptions</param>
		/// <param name="outputXml">mergedXml</param>
		public bool XmlDiff ( XmlDocument xml1, XmlDocument xml2, XMLCompareOptions xmlCompareOptions, XmlDocument outputXml )
		{
			if ( xml1 == null && xml2 == null )
			{
				return false;
			}
			else
			{
				// A null document leaves its stream empty, so the Stream overload receives an
				// empty stream rather than null for that side.
				using( MemoryStream  ms1 = new MemoryStream() )
				{
					using( MemoryStream  ms2 = new MemoryStream () )
					{
						// Not wrapped in using: the XmlReader below closes it through CloseInput.
						Stream ms3 = new MemoryStream () ;
						if ( xml1 != null )
						{
							xml1.Save ( ms1 );
						}
						if ( xml2 != null )
						{
							xml2.Save ( ms2 );
						}

						bool result = XmlDiff ( ms1, ms2, xmlCompareOptions, ms3 );

						// The result document and its reader share the resolver so that DTD
						// references in the merged output can be resolved while it loads with
						// DtdProcessing.Parse.
						outputXml.XmlResolver = _xmlResolver;
						XmlReaderSettings readerSettings = new XmlReaderSettings();
						readerSettings.DtdProcessing = DtdProcessing.Parse;
						readerSettings.CheckCharacters = false;
						readerSettings.CloseInput = true;
						readerSettings.ConformanceLevel = ConformanceLevel.Document;
						// Whitespace-only nodes in the merged output are dropped when it loads
						// into the result document.
						readerSettings.IgnoreWhitespace = true;
						readerSettings.IgnoreComments = false;
						readerSettings.IgnoreProcessingInstructions = false;
						readerSettings.ValidationType = ValidationType.None;
						readerSettings.ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None;
						readerSettings.XmlResolver = _xmlResolver;

						// Rewound because the merge leaves the stream positioned at its end.
						ms3.Position = 0;
						using (XmlReader reader = XmlReader.Create ( ms3, readerSettings )) 
						{
							outputXml.Load (reader);
						}
						return result;
					}
				}
			}
		}
		/// <param name="xml1">Stream</param>
		/// <param name="xml2">Stream</param>
		/// <param name="xmlCompareOptions">XMLCompareOptions</param>
		/// <param name="outputStream">Stream</param>
		public bool XmlDiff ( Stream xml1, Stream xml2, XMLCompareOptions xmlCompareOptions, Stream outputStream)
		{

			ISHSaxParser parser = null;
			bool result = false;
			try 
			{
				if ( xml1 == null && xml2 == null )
				{
					return false;
				}
				
				// Both DiffXMLData buffers share this table, so namespaces from either input land
				// in one lookup.
				Hashtable namespaceHash = new Hashtable(1000);
				DiffXMLData data1 = new DiffXMLData(500, namespaceHash, xmlCompareOptions, _changeTrackerSettings);
				DiffXMLData data2 = new DiffXMLData(500, namespaceHash, xmlCompareOptions, _changeTrackerSettings);

				parser = new ISHSaxParser ();
				bool parserModified = true;
				bool parserModified2 = true;
				parserModified = parser.ParseXML(xml1, data1, _xmlResolver);
				// The encoding is captured after the first parse and is later passed to the merge
				// as the output encoding.
				System.Text.Encoding enc = parser.Encoding;
				parserModified2 = parser.ParseXML(xml2, data2, _xmlResolver);
				_ = parser.Encoding;
				// When neither parse reports a modification and the root nodes differ, both sides
				// are rebuilt into fresh buffers with a new shared namespace table, and the first
				// input is set to null before re-parsing.
				if (!parserModified && !parserModified2 && data1.RootNode != data2.RootNode)
				{
					xml1 = null;
					data1 = null;
					data2 = null;
					namespaceHash = null;
					namespaceHash = new Hashtable(1000);
					data1 = new DiffXMLData(500, namespaceHash, xmlCompareOptions, _changeTrackerSettings);
					data2 = new DiffXMLData(500, namespaceHash, xmlCompareOptions, _changeTrackerSettings);
					parser.ParseXML(xml1, data1, _xmlResolver);
					parser.ParseXML(xml2, data2, _xmlResolver);
				}
				namespaceHash = null;
				Diff diff = new Diff();
				diff.DiffText(data1, data2);

				if (parserModified || parserModified2)
				{
					// If either parse reported a modification, the first entry on both sides is
					// flagged as modified before the merge.
					data1[0].modified = true;
					data2[0].modified = true;
				}

				DiffMerge merge = new DiffMerge();
				// The merge result becomes the method's return value, and the output stream is
				// left open for the caller.
				result = merge.MergeXML(data1, data2, outputStream, enc);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				parser = null;
			}
			return result;
		}


		#endregion
	}
}
