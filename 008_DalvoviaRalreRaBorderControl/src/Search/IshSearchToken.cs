/*
 * Base node of the search query tree. Each token keeps an ordered list of child tokens, exposed
 * through Count, an indexer and an enumerator. Subclasses write themselves as XML through GetXml,
 * which ToString uses to return the XML text.
 */
using System.Collections;
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl.Helpers;

namespace Dalvovia.RalreRa.BorderControl.Search
{
    /// <summary>
    /// Abstract class representing an search token.
    /// </summary>
    public abstract class IshSearchToken
    {
        /// <summary>
        /// Children in insertion order; the list is created once per token and never replaced, only
        /// appended to.
        /// </summary>
        protected List<IshSearchToken> IshSearchTokens { get; }

        public IshSearchTokenType Type { get; }

        public int Count => this.IshSearchTokens.Count;

        /// <summary>
        /// Throws for an index outside 0 to Count - 1, as the list indexer does.
        /// </summary>
        public IshSearchToken this[int index] => this.IshSearchTokens[index];

        public abstract void GetXml(ref IshXmlWriter xmlWriter);

        protected IshSearchToken(IshSearchTokenType type)
        {
            this.IshSearchTokens = new List<IshSearchToken>();
            this.Type = type;
        }

        public void Add(IshSearchToken ishSearchToken)
        {
            this.IshSearchTokens.Add(ishSearchToken);
        }

        public IEnumerator<IshSearchToken> GetEnumerator()
        {
            return this.IshSearchTokens.GetEnumerator();
        }

        public override string ToString()
        {
            IshXmlWriter xmlWriter = new IshXmlWriter(false, null); // create xml writer for resulting xml

            GetXml(ref xmlWriter);

            xmlWriter.Close(); // close the writer -> flush!

            return xmlWriter.ToString();
        }
    }
}
