using System.Text;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class SelectQueryPart : DatabaseQueryPart
    {
        public SelectQueryPart(StringBuilder queryPart)
            : base(queryPart)
        { }

        public SelectQueryPart()
        { }

        /// <summary>
        /// Adds a column under an alias. Separators between columns are not added.
        /// </summary>
        public void Append(string columnName, string columnAlias)
        {
            this.Append(columnName + " " + columnAlias);
        }

        /// <summary>
        /// Adds the select keyword only when text is present, so an empty part adds nothing to the
        /// query.
        /// </summary>
        public override string Query
        {
            get
            {
                if (this.QueryPart.Length > 0)
                {
                    return "select " + base.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
