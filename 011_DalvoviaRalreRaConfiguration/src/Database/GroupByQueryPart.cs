namespace Dalvovia.RalreRa.Configuration.Database
{
    public class GroupByQueryPart : DatabaseQueryPart
    {
        public GroupByQueryPart()
        { }

        /// <summary>
        /// Adds the group by keyword only when text is present, so an empty part adds nothing to the
        /// query.
        /// </summary>
        public override string Query
        {
            get
            {
                if (this.QueryPart.Length > 0)
                {
                    return " group by " + base.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }
}
