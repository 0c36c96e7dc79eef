/*
 * Query part for the from clause that renders its text after a leading " from " keyword and
 * renders nothing when the text is empty.
 */
using System.Text;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class FromQueryPart : DatabaseQueryPart
    {
        public FromQueryPart(StringBuilder queryPart, DatabaseParameters databaseParameters)
            : base(queryPart, databaseParameters)
        { }

        public FromQueryPart(StringBuilder queryPart)
            : base(queryPart)
        { }

        public FromQueryPart(string queryPart)
            : base(queryPart)
        { }

        public FromQueryPart()
        { }

        public override string Query
        {
            get
            {
                // For example, the text "CARDS c" renders as " from CARDS c"; the leading space
                // lets it follow the select text directly.
                if (this.QueryPart.Length > 0)
                {
                    return " from " + base.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
