using System.Text;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class OrderByQueryPart : DatabaseQueryPart
    {
        public OrderByQueryPart(StringBuilder queryPart)
            : base(queryPart)
        { }

        public OrderByQueryPart()
        { }

        /// <summary>
        /// Adds the order by keyword only when text is present, so an empty part adds nothing to the
        /// query.
        /// </summary>
        public override string Query
        {
            get
            {
                if (this.QueryPart.Length > 0)
                {
                    return " order by " + base.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
