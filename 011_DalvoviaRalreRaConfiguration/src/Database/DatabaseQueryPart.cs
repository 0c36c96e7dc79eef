/*
 * Holds one clause of a query as a mutable StringBuilder together with the parameters that clause
 * uses. Subclasses override Query to add the clause keyword, while Length and ToString report the
 * raw text.
 */
using System.Text;

namespace Dalvovia.RalreRa.Configuration.Database
{
    public class DatabaseQueryPart
    {
        /// <summary>
        /// Both the builder and the parameter collection are kept by reference, not copied.
        /// </summary>
        public DatabaseQueryPart(StringBuilder queryPart, DatabaseParameters databaseParameters)
        {
            this.QueryPart = queryPart;
            this.DatabaseParameters = databaseParameters;
        }

        public DatabaseQueryPart(StringBuilder queryPart)
        {
            this.QueryPart = queryPart;
            this.DatabaseParameters = new DatabaseParameters();
        }

        public DatabaseQueryPart(string queryPart)
        {
            this.QueryPart = new StringBuilder(queryPart);
            this.DatabaseParameters = new DatabaseParameters();
        }

        public DatabaseQueryPart()
        {
            this.QueryPart = new StringBuilder();
            this.DatabaseParameters = new DatabaseParameters();
        }

        public DatabaseParameters DatabaseParameters { get; }

        public StringBuilder QueryPart { get; }

        public int Length
        {
            get { return this.QueryPart.Length; }
        }

        public virtual string Query
        {
            get { return this.QueryPart.ToString(); }
        }

        /// <summary>
        /// Copies only the other part's raw text and leaves its parameters behind, which is why
        /// GenerateCopy appends the parameters separately.
        /// </summary>
        public void Append(DatabaseQueryPart databaseQueryPart)
        {
            this.Append(databaseQueryPart.QueryPart.ToString());
        }

        /// <summary>
        /// Returns this part so that calls can be chained.
        /// </summary>
        public DatabaseQueryPart Append(string queryPart)
        {
            this.QueryPart.Append(queryPart);
            return this;
        }

        public void AppendLine(string queryPart)
        {
            this.QueryPart.AppendLine(queryPart);
        }

        public void AppendLine()
        {
            this.QueryPart.AppendLine();
        }

        public override string ToString()
        {
            return this.QueryPart.ToString();
        }
    }
}
