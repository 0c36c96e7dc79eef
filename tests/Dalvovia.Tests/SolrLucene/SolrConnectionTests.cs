/*
 * Exercises SolrConnection, QueryCommand, PingCommand, QueryBuilder and ResultSet against a
 * SolrStubServer. xUnit makes a new class instance per test, so each test starts its own server on
 * a free local port and stops it in Dispose. Documents go in as an add followed by a separate
 * commit. Select parses the response into a ResultSet, whose entries ToList copies into a list for
 * assertions. The tests cover what a query returns and in which order, how HTTP error statuses and
 * refused connections become exceptions, and how empty response fields are parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.Utilities.Connect.SolrLucene;
using SolrStub;
using Xunit;

namespace Dalvovia.Tests.SolrLucene
{
    /// <summary>
    /// SolrConnection against the in-memory stand-in (stubs/SolrStub) started on a free local port.
    /// </summary>
    public class SolrConnectionTests : IDisposable
    {
        private readonly SolrStubServer _server;
        private readonly Settings _settings;

        public SolrConnectionTests()
        {
            _server = new SolrStubServer();
            _server.Start(SolrStubServer.FindFreePort());
            // Timeout in seconds, one retry: keeps the failing paths short.
            _settings = new Settings(_server.BaseUrl, 5, 1);
        }

        public void Dispose()
        {
            _server.Stop();
        }

        /// <summary>
        /// The two documents differ in type, ids and title words: only document 102's title
        /// contains "wheels". Both READ-ACCESS values are in TitleQuery's filter, so the access
        /// filter excludes neither.
        /// </summary>
        private const string TwoDocuments =
            "<add>" +
            "<doc><field name=\"ID\">101=EN=</field><field name=\"ISHTYPE\">ISHModule</field>" +
            "<field name=\"LOG_CARD_ID\">1</field><field name=\"VER_CARD_ID\">11</field><field name=\"LNG_CARD_ID\">101</field>" +
            "<field name=\"LNG_FMAPID_STR\">GUID-A</field><field name=\"LNG_FTITLE_TEXT_METADATA\">First topic about engines</field>" +
            "<field name=\"READ-ACCESS\">ISRALL</field></doc>" +
            "<doc><field name=\"ID\">102=DE=</field><field name=\"ISHTYPE\">ISHMasterDoc</field>" +
            "<field name=\"LOG_CARD_ID\">2</field><field name=\"VER_CARD_ID\">12</field><field name=\"LNG_CARD_ID\">102</field>" +
            "<field name=\"LNG_FMAPID_STR\">GUID-B</field><field name=\"LNG_FTITLE_TEXT_METADATA\">Second map about wheels</field>" +
            "<field name=\"READ-ACCESS\">ISR12</field></doc>" +
            "</add>";

        /// <summary>
        /// The commit is a separate update; the first test shows that documents posted without it
        /// are not yet found by Select.
        /// </summary>
        private void PostAndCommit(CatalogStructureFolderType folder, string xml)
        {
            SolrConnection.Update(_settings, folder, Encoding.UTF8.GetBytes(xml), "add");
            SolrConnection.Update(_settings, folder, Encoding.UTF8.GetBytes("<commit/>"), "commit");
        }

        /// <summary>
        /// Requests four result fields, including ISHSCORE. One StartAnd/EndAnd group filters
        /// READ-ACCESS to either listed value; a second requires the LNG_FTITLE text to contain the
        /// word.
        /// </summary>
        private static QueryBuilder TitleQuery(string word)
        {
            QueryBuilder queryBuilder = new QueryBuilder(10, new List<string> { "EN" });
            queryBuilder.AddResultField(new SolrLuceneField("ISHTYPE"));
            queryBuilder.AddResultField(new SolrLuceneField("LNG_CARD_ID"));
            queryBuilder.AddResultField(new SolrLuceneField("ISHSCORE"));
            queryBuilder.AddResultField(new SolrLuceneField("LNG_FMAPID", "Text", false));
            queryBuilder.StartAnd();
            queryBuilder.AddFilterField(new SolrLuceneField("READ-ACCESS"), "OR", new List<string> { "ISRALL", "ISR12" });
            queryBuilder.EndAnd();
            queryBuilder.StartAnd();
            queryBuilder.AddField(new SolrLuceneField("LNG_FTITLE", "Text", false), "contains", new List<string> { word });
            queryBuilder.EndAnd();
            return queryBuilder;
        }

        [Fact]
        public void Update_TwoDocuments_SelectFindsOneBack_AndPingAnswers()
        {
            string answer = SolrConnection.Update(_settings, CatalogStructureFolderType.LatestVersion, Encoding.UTF8.GetBytes(TwoDocuments), "add");
            // The add succeeds at once with status 0, even though the documents are not searchable
            // until the commit below.
            Assert.Contains("<int name=\"status\">0</int>", answer);
            // Not visible before the commit.
            Assert.Equal(0, SolrConnection.Select(_settings, CatalogStructureFolderType.LatestVersion, "q=*:*&wt=xml").TotalHits);
            SolrConnection.Update(_settings, CatalogStructureFolderType.LatestVersion, Encoding.UTF8.GetBytes("<commit/>"), "commit");

            Assert.Equal(2, SolrConnection.Select(_settings, CatalogStructureFolderType.LatestVersion, "q=*:*&wt=xml").TotalHits);

            // "wheels" occurs only in document 102's title, so exactly one hit comes back.
            ResultSet resultSet = SolrConnection.Select(_settings, CatalogStructureFolderType.LatestVersion, TitleQuery("wheels").ToString());
            Assert.Equal(1, resultSet.TotalHits);
            Assert.Equal(1, resultSet.Count);
            ResultSetEntry entry = Assert.Single(ToList(resultSet));
            // Each entry is looked up with a SolrLuceneField equal to the one the value was
            // requested with; LNG_CARD_ID comes back as a list of longs.
            Assert.Equal(new List<long> { 102 }, ((ResultLongFieldValue)entry[new SolrLuceneField("LNG_CARD_ID")]).Value);
            Assert.Equal(new List<string> { "ISHMasterDoc" }, ((ResultStringFieldValue)entry[new SolrLuceneField("ISHTYPE")]).Value);
            Assert.Equal(new List<string> { "GUID-B" }, ((ResultStringFieldValue)entry[new SolrLuceneField("LNG_FMAPID", "Text", false)]).Value);
            // ISHSCORE is requested as a plain field yet is returned as a double value.
            Assert.Equal(SolrLuceneResultFieldValueType.Double, entry[new SolrLuceneField("ISHSCORE")].SolrLuceneResultFieldValueType);
            // Not asked for in fl, so not returned.
            Assert.Null(entry[new SolrLuceneField("LOG_CARD_ID")]);

            string ping = SolrConnection.Admin(_settings, CatalogStructureFolderType.LatestVersion, "ping");
            Assert.Contains("<str name=\"status\">OK</str>", ping);
            // PingCommand reaches the same ping endpoint through the same settings.
            Assert.Contains("OK", PingCommand.Execute(_settings, CatalogStructureFolderType.LatestVersion));
        }

        [Fact]
        public void Select_SortedOnScore_PutsTheBestMatchFirst()
        {
            // The stand-in scores how often the searched words occur in the field: 302 has pump twice and housing once.
            PostAndCommit(CatalogStructureFolderType.LatestVersion,
                "<add>" +
                "<doc><field name=\"ID\">301=EN=</field><field name=\"LNG_CARD_ID\">301</field><field name=\"LNG_FTITLE_TEXT_METADATA\">Pump manual</field></doc>" +
                "<doc><field name=\"ID\">302=EN=</field><field name=\"LNG_CARD_ID\">302</field><field name=\"LNG_FTITLE_TEXT_METADATA\">Pump housing, pump seal</field></doc>" +
                "<doc><field name=\"ID\">303=EN=</field><field name=\"LNG_CARD_ID\">303</field><field name=\"LNG_FTITLE_TEXT_METADATA\">Housing cover with pump</field></doc>" +
                "<doc><field name=\"ID\">304=EN=</field><field name=\"LNG_CARD_ID\">304</field><field name=\"LNG_FTITLE_TEXT_METADATA\">Valve</field></doc>" +
                "</add>");
            QueryBuilder queryBuilder = new QueryBuilder(10, new List<string> { "EN" });
            queryBuilder.AddResultField(new SolrLuceneField("LNG_CARD_ID"));
            queryBuilder.AddResultField(new SolrLuceneField("ISHSCORE"));
            // Sorting descending on ISHSCORE puts the highest score first.
            queryBuilder.AddSortField(new SolrLuceneField("ISHSCORE"), "desc");
            // No AND group here; both words go into one contains clause on the title.
            queryBuilder.AddField(new SolrLuceneField("LNG_FTITLE", "Text", false), "contains", new List<string> { "pump", "housing" });

            List<ResultSetEntry> entries = ToList(SolrConnection.Select(_settings, CatalogStructureFolderType.LatestVersion, queryBuilder.ToString()));

            // Counting "pump" and "housing": 302 has three matches, 303 two and 301 one, while 304
            // ("Valve") has none and is not returned.
            Assert.Equal(new[] { 302L, 303L, 301L }, entries.Select(entry => ((ResultLongFieldValue)entry[new SolrLuceneField("LNG_CARD_ID")]).Value[0]));
            Assert.Equal(new[] { 3.0, 2.0, 1.0 }, entries.Select(entry => ((ResultDoubleFieldValue)entry[new SolrLuceneField("ISHSCORE")]).Value[0]));
        }

        [Fact]
        public void ErrorStatus_GivesBadSolrLuceneRequestException()
        {
            // A stand-in that serves only LatestVersion answers 404 for AllVersions.
            using (SolrStubServer onlyLatest = new SolrStubServer("LatestVersion"))
            {
                onlyLatest.Start(SolrStubServer.FindFreePort());
                Settings settings = new Settings(onlyLatest.BaseUrl, 5, 1);

                // The missing core's 404 maps to BadSolrLuceneRequestException for Select, Update
                // and Admin alike.
                Assert.Throws<BadSolrLuceneRequestException>(() => SolrConnection.Select(settings, CatalogStructureFolderType.AllVersions, "q=*:*"));
                Assert.Throws<BadSolrLuceneRequestException>(() => SolrConnection.Update(settings, CatalogStructureFolderType.AllVersions, Encoding.UTF8.GetBytes(TwoDocuments), "add"));
                Assert.Throws<BadSolrLuceneRequestException>(() => SolrConnection.Admin(settings, CatalogStructureFolderType.AllVersions, "ping"));
                // A query the server cannot parse is a 400 on an existing core.
                Assert.Throws<BadSolrLuceneRequestException>(() => SolrConnection.Select(settings, CatalogStructureFolderType.LatestVersion, "q=ID:(unclosed"));
            }
        }

        [Fact]
        public async Task NoServer_GivesInvalidSolrConnectionException_AfterRetries()
        {
            // A port nothing listens on: every attempt is refused at once.
            Settings settings = new Settings("http://127.0.0.1:" + SolrStubServer.FindFreePort() + "/solr/", 2, 1);

            // The refused connection surfaces as InvalidSolrConnectionException once the single
            // retry is used up, for the synchronous calls and for AdminAsync.
            Assert.Throws<InvalidSolrConnectionException>(() => SolrConnection.Select(settings, CatalogStructureFolderType.LatestVersion, "q=*:*"));
            Assert.Throws<InvalidSolrConnectionException>(() => SolrConnection.Update(settings, CatalogStructureFolderType.LatestVersion, Encoding.UTF8.GetBytes("<commit/>"), "commit"));
            Assert.Throws<InvalidSolrConnectionException>(() => SolrConnection.Admin(settings, CatalogStructureFolderType.LatestVersion, "ping"));
            await Assert.ThrowsAsync<InvalidSolrConnectionException>(() => SolrConnection.AdminAsync(settings, CatalogStructureFolderType.LatestVersion, "ping"));
        }

        private long[] Ids(Action<QueryBuilder> build)
        {
            QueryBuilder queryBuilder = new QueryBuilder(10, new List<string> { "EN" });
            queryBuilder.AddResultField(new SolrLuceneField("LNG_CARD_ID"));
            queryBuilder.AddSortField(new SolrLuceneField("LNG_CARD_ID"), "asc");
            queryBuilder.StartAnd();
            build(queryBuilder);
            queryBuilder.EndAnd();
            return ToList(QueryCommand.Execute(_settings, CatalogStructureFolderType.LatestVersion, queryBuilder))
                .Select(entry => ((ResultLongFieldValue)entry[new SolrLuceneField("LNG_CARD_ID")]).Value[0]).ToArray();
        }

        private static List<ResultSetEntry> ToList(ResultSet resultSet)
        {
            List<ResultSetEntry> entries = new List<ResultSetEntry>();
            // Walks the enumerator directly and disposes it, giving the tests a list they can
            // count and index.
            using (IEnumerator<ResultSetEntry> enumerator = resultSet.GetEnumerator())
                while (enumerator.MoveNext())
                    entries.Add(enumerator.Current);
            return entries;
        }

        [Fact]
        public void ResultSet_EmptyFieldsAndArrays_AreReadWithoutShiftingLaterFields()
        {
            // Parsed from a hand-written response, without a server: ISHTYPE is an empty str,
            // A_STR is an empty arr, and B_STR holds an empty str before "y".
            ResultSet resultSet = new ResultSet(
                "<response><result numFound=\"1\"><doc>" +
                "<str name=\"ISHTYPE\"/><arr name=\"A_STR\"/><str name=\"ID\">101=EN=</str>" +
                "<arr name=\"B_STR\"><str/><str>y</str></arr>" +
                "</doc></result></response>");

            ResultSetEntry entry = Assert.Single(ToList(resultSet));
            // An empty str element gives one empty string, not a missing value.
            Assert.Equal(new List<string> { "" }, ((ResultStringFieldValue)entry[new SolrLuceneField("ISHTYPE")]).Value);
            // An empty arr gives no value, so looking up A with type String returns null.
            Assert.Null(entry[new SolrLuceneField("A", "String", false)]);
            // ID still reads its own value, so the empty elements before it did not shift it onto
            // another field.
            Assert.Equal(new List<string> { "101=EN=" }, ((ResultStringFieldValue)entry[new SolrLuceneField("ID")]).Value);
            // The empty str inside the arr is kept in its place as an empty string.
            Assert.Equal(new List<string> { "", "y" }, ((ResultStringFieldValue)entry[new SolrLuceneField("B", "String", false)]).Value);
        }
    }
}
