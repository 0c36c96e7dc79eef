using System.Text;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class WhereQueryPart : DatabaseQueryPart
    {
        public WhereQueryPart(StringBuilder queryPart, DatabaseParameters databaseParameters)
            : base(queryPart, databaseParameters)
        { }

        public WhereQueryPart(StringBuilder queryPart)
            : base(queryPart)
        { }

        public WhereQueryPart()
        { }

        /// <summary>
        /// Adds the where keyword only when text is present, so an empty part adds nothing to the
        /// query.
        /// </summary>
        public override string Query
        {
            get
            {
                if (this.QueryPart.Length > 0)
                {
                    return " where " + base.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
