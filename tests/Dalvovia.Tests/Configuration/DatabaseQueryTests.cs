/*
 * Exercises DatabaseQuery, which assembles a select statement from separate builder parts and
 * gathers the parameters attached to them. Text is appended piece by piece to the Select, From and
 * Where builders, or handed to a constructor. Query joins the parts, putting a newline before each
 * keyword. GetDatabaseParameters returns the parts' parameters as one set keyed by name. A shared
 * SQL Server command object creates every parameter.
 */
using System;
using System.Text;
using Dalvovia.RalreRa.Configuration.Database;
using Xunit;

namespace Dalvovia.Tests.Configuration
{
    /// <summary>
    /// DatabaseQuery joins its parts into one statement: each part adds its own keyword when it has
    /// text, and the parameters of the select, from and where parts are handed on together.
    /// </summary>
    public class DatabaseQueryTests
    {
        /// <summary>
        /// Built once from the closed-port options and used only to create parameters; no test here
        /// opens a connection through it.
        /// </summary>
        private static readonly DatabaseCommand Command =
            new DatabaseConfigurationSqlServer(ConfigurationTestSupport.DatabaseOptions("SQLServer", ConfigurationTestSupport.SqlServerClosedPort)).GenerateDatabaseCommand();

        [Fact]
        public void SelectWithWhereParts_BuildsStatementAndCollectsParameters()
        {
            var query = new DatabaseQuery();
            query.Select.Append("c.card_id ID, c.is_name ELEMENT");
            query.From.Append("card c");
            // Where text is appended exactly as given, so this trailing space is what separates
            // the two conditions in the expected statement.
            query.Where.Append("c.card_id = @CardId ");
            query.Where.Append("and c.is_name = @Element");
            query.Where.DatabaseParameters.Add(Command.CreateParameter("@CardId", 42L));
            query.Where.DatabaseParameters.Add(Command.CreateParameter("@Element", "CTMAP"));

            string nl = Environment.NewLine;
            // Expected shape: newline and select text, then newline, space and from text, then
            // newline, space and where text. The two Where appends run together with no separator
            // added.
            Assert.Equal(nl + "select c.card_id ID, c.is_name ELEMENT" + nl + " from card c" + nl + " where c.card_id = @CardId and c.is_name = @Element", query.Query);

            DatabaseParameters parameters = query.GetDatabaseParameters();
            // Both parameters were added to the Where part, and each appears once in the combined
            // set, reachable by its name.
            Assert.Equal(2, parameters.Count);
            Assert.True(parameters.TryGetValue("@CardId", out DatabaseParameter cardId));
            Assert.Equal(42L, cardId.Parameter.Value);
            Assert.Equal("CTMAP", parameters["@Element"].Parameter.Value);
        }

        [Fact]
        public void EmptyWhereAndOrderBy_AddNoKeyword()
        {
            // This constructor takes select, from and where builders plus a name. The empty where
            // builder adds no where keyword.
            var query = new DatabaseQuery(new StringBuilder("count(*)"), new StringBuilder("card"), new StringBuilder(), "count");

            string nl = Environment.NewLine;
            // With no where or order-by text, the statement ends after the from part with a bare
            // newline and no keyword.
            Assert.Equal(nl + "select count(*)" + nl + " from card" + nl, query.Query);
            // AppendComment adds the query's name in square brackets after the given text, so
            // caller and count give caller[count].
            Assert.Equal("caller[count]", query.AppendComment("caller"));
        }

        [Fact]
        public void OrderBy_IsAppendedOnItsOwnLine()
        {
            var parameters = new DatabaseParameters();
            parameters.Add(Command.CreateParameter("@Type", "CTMAP"));
            // The longer constructor also takes an order-by builder and a ready parameter set, and
            // here an empty name.
            var query = new DatabaseQuery(new StringBuilder("c.card_id"), new StringBuilder("card c"), new StringBuilder("c.is_name = @Type"), new StringBuilder("c.card_id desc"), parameters, string.Empty);

            string nl = Environment.NewLine;
            // Order by gets its own line, after the where part, led by a space like from and
            // where.
            Assert.Equal(nl + "select c.card_id" + nl + " from card c" + nl + " where c.is_name = @Type" + nl + " order by c.card_id desc", query.Query);
            DatabaseParameters queryParameters = query.GetDatabaseParameters();
            Assert.Equal(1, queryParameters.Count);
            Assert.Equal("CTMAP", queryParameters["@Type"].Parameter.Value);
        }

        [Fact]
        public void GenerateCopy_DoesNotShareTextOrParameters()
        {
            var query = new DatabaseQuery();
            query.Select.Append("c.card_id");
            query.From.Append("card c");
            query.Where.Append("c.card_id = @CardId");
            query.Where.DatabaseParameters.Add(Command.CreateParameter("@CardId", 1L));

            // The asserts below show that appending text or parameters to the copy leaves the
            // original with its one condition and its single parameter.
            DatabaseQuery copy = query.GenerateCopy();
            copy.Where.Append(" and c.is_name = @Element");
            copy.Where.DatabaseParameters.Add(Command.CreateParameter("@Element", "CTMAP"));

            Assert.EndsWith(" where c.card_id = @CardId", query.Query);
            Assert.Equal(1, query.GetDatabaseParameters().Count);
            Assert.Equal(2, copy.GetDatabaseParameters().Count);
        }
    }
}
