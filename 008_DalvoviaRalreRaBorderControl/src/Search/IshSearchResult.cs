/*
 * Wraps the entries and hit count returned by the search component and serializes them as an
 * 'ishsearchresults' XML fragment. The constructors convert the raw entries lazily into
 * IshSearchResultEntry objects numbered from 1. ToString walks them through GetXml, which writes
 * one 'ishobject' element per entry through AppendSearchResultEntry.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Base;
using Dalvovia.RalreRa.BorderControl.Helpers;
using Dalvovia.RalreRa.Components.SearchObjects;
using Dalvovia.RalreRa.Configuration;


namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>   
    /// Wrapper class for the Search result produced by the Search component.
    /// </summary>
    public class IshSearchResult
    {
        /// <summary>
        /// Produced lazily, so each enumeration reads the source entries again and numbers them
        /// again from 1; the source must still be enumerable when the result is read.
        /// </summary>
        public IEnumerable<IshSearchResultEntry> IshSearchResultEntries { get; }

        /// <summary>
        /// Stored as given, not derived from the entries, and not written to the XML.
        /// </summary>
        public long TotalHits { get; }

        public IshSearchResult(SearchResult searchResult)
        {
            IshSearchResultEntries = AppendIshSearchResultEntry(searchResult.Entries);
            TotalHits = searchResult.TotalHits;
        }

        public IshSearchResult(IEnumerable<SearchResultEntry> searchResultEntries, long totalHits)
        {
            IshSearchResultEntries = AppendIshSearchResultEntry(searchResultEntries);
            TotalHits = totalHits;
        }

        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter(false, null); // create xml writer for resulting xml

            this.GetXml(ref xmlWriter);

            xmlWriter.Close(); // close the writer -> flush!

            return xmlWriter.ToString();
        }

        /// <summary>
        /// Writes an 'ishobjects' container inside 'ishsearchresults'; with no entries the
        /// container is written empty.
        /// </summary>
        private void GetXml(ref IshXmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("ishsearchresults");

            // IshObjects
            xmlWriter.WriteStartElement("ishobjects");
            foreach (IshSearchResultEntry ishSearchResultEntry in this.IshSearchResultEntries)
            {
                // IshObject
                this.AppendSearchResultEntry(ref xmlWriter, ishSearchResultEntry);
            }
            xmlWriter.WriteEndElement();
            
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Copies the identifying fields and the score of each source entry and assigns Sequence by
        /// position, so the third entry gets 3.
        /// </summary>
        private IEnumerable<IshSearchResultEntry> AppendIshSearchResultEntry(IEnumerable<SearchResultEntry> searchResultEntries)
        {
            int sequence = 0;

            foreach (SearchResultEntry searchResultEntry in searchResultEntries)
            {
                yield return new IshSearchResultEntry
                {
                    LogicalId = searchResultEntry.LogicalId,
                    IshType = searchResultEntry.IshType,
                    LogicalCardId = searchResultEntry.LogicalCardId,
                    VersionCardId = searchResultEntry.VersionCardId,
                    LanguageCardId = searchResultEntry.LanguageCardId,
                    Score = searchResultEntry.Score,
                    Sequence = ++sequence
                }; 
            }
        }

        /// <summary>
        /// Writes the sequence, ids and type as attributes of an empty 'ishobject' element; the
        /// score is not written.
        /// </summary>
        private void AppendSearchResultEntry(ref IshXmlWriter xmlWriter, IshSearchResultEntry ishSearchResultEntry)
        {
            // IshObject
            xmlWriter.WriteStartElement("ishobject");

            xmlWriter.WriteAttributeString("ishsequence",
                                            ishSearchResultEntry.Sequence.ToString());
            xmlWriter.WriteAttributeString("ishref",
                                            ishSearchResultEntry.LogicalId);
            xmlWriter.WriteAttributeString("ishlogicalref",
                                            ishSearchResultEntry.LogicalCardId.ToString());
            xmlWriter.WriteAttributeString("ishtype",
                                            Dalvovia.RalreRa.Configuration.Enumerations.ToStringFast(ishSearchResultEntry.IshType));
            xmlWriter.WriteAttributeString("ishversionref",
                                            ishSearchResultEntry.VersionCardId.ToString());
            xmlWriter.WriteAttributeString("ishlngref",
                                            ishSearchResultEntry.LanguageCardId.ToString());

            xmlWriter.WriteEndElement();
        }
    }
}
