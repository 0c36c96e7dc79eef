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

        private void PostAndCommit(CatalogStructureFolderType folder, string xml)
        {
            SolrConnection.Update(_settings, folder, Encoding.UTF8.GetBytes(xml), "add");
            SolrConnection.Update(_settings, folder, Encoding.UTF8.GetBytes("<commit/>"), "commit");
        }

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
            Assert.Contains("<int name=\"status\">0</int>", answer);
            // Not visible before the commit.
            Assert.Equal(0, SolrConnection.Select(_settings, CatalogStructureFolderType.LatestVersion, "q=*:*&wt=xml").TotalHits);
            SolrConnection.Update(_settings, CatalogStructureFolderType.LatestVersion, Encoding.UTF8.GetBytes("<commit/>"), "commit");

            Assert.Equal(2, SolrConnection.Select(_settings, CatalogStructureFolderType.LatestVersion, "q=*:*&wt=xml").TotalHits);

            ResultSet resultSet = SolrConnection.Select(_settings, CatalogStructureFolderType.LatestVersion, TitleQuery("wheels").ToString());
            Assert.Equal(1, resultSet.TotalHits);
            Assert.Equal(1, resultSet.Count);
            ResultSetEntry entry = Assert.Single(ToList(resultSet));
            Assert.Equal(new List<long> { 102 }, ((ResultLongFieldValue)entry[new SolrLuceneField("LNG_CARD_ID")]).Value);
            Assert.Equal(new List<string> { "ISHMasterDoc" }, ((ResultStringFieldValue)entry[new SolrLuceneField("ISHTYPE")]).Value);
            Assert.Equal(new List<string> { "GUID-B" }, ((ResultStringFieldValue)entry[new SolrLuceneField("LNG_FMAPID", "Text", false)]).Value);
            Assert.Equal(SolrLuceneResultFieldValueType.Double, entry[new SolrLuceneField("ISHSCORE")].SolrLuceneResultFieldValueType);
            // Not asked for in fl, so not returned.
            Assert.Null(entry[new SolrLuceneField("LOG_CARD_ID")]);

            string ping = SolrConnection.Admin(_settings, CatalogStructureFolderType.LatestVersion, "ping");
            Assert.Contains("<str name=\"status\">OK</str>", ping);
            Assert.Contains("OK", PingCommand.Execute(_settings, CatalogStructureFolderType.LatestVersion));
        }

        [Fact]
        public async Task AdminAsync_Ping_Answers()
        {
            string ping = await SolrConnection.AdminAsync(_settings, CatalogStructureFolderType.AllVersions, "ping");
            Assert.Contains("<str name=\"status\">OK</str>", ping);
        }

        [Fact]
        public void QueryCommand_FiltersOnReadAccess_AndDeleteRemovesDocument()
        {
            PostAndCommit(CatalogStructureFolderType.AllVersions, TwoDocuments);

            // "about" is in both titles; only the first is readable with ISRALL alone.
            QueryBuilder queryBuilder = new QueryBuilder(10, new List<string> { "EN" });
            queryBuilder.AddResultField(new SolrLuceneField("LNG_CARD_ID"));
            queryBuilder.AddFilterField(new SolrLuceneField("READ-ACCESS"), "OR", new List<string> { "ISRALL" });
            queryBuilder.StartOr();
            queryBuilder.AddField(new SolrLuceneField("LNG_FTITLE", "Text", false), "contains", new List<string> { "about" });
            queryBuilder.EndOr();
            ResultSet resultSet = QueryCommand.Execute(_settings, CatalogStructureFolderType.AllVersions, queryBuilder);
            Assert.Equal(1, resultSet.TotalHits);
            Assert.Equal(new List<long> { 101 }, ((ResultLongFieldValue)ToList(resultSet)[0][new SolrLuceneField("LNG_CARD_ID")]).Value);

            PostAndCommit(CatalogStructureFolderType.AllVersions, "<delete><id>101=EN=</id></delete>");
            Assert.Equal(1, SolrConnection.Select(_settings, CatalogStructureFolderType.AllVersions, "q=*:*&wt=xml").TotalHits);
            Assert.Equal(0, QueryCommand.Execute(_settings, CatalogStructureFolderType.AllVersions, queryBuilder).TotalHits);
        }

        [Fact]
        public void ErrorStatus_GivesBadSolrLuceneRequestException()
        {
            // A stand-in that serves only LatestVersion answers 404 for AllVersions.
            using (SolrStubServer onlyLatest = new SolrStubServer("LatestVersion"))
            {
                onlyLatest.Start(SolrStubServer.FindFreePort());
                Settings settings = new Settings(onlyLatest.BaseUrl, 5, 1);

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

            Assert.Throws<InvalidSolrConnectionException>(() => SolrConnection.Select(settings, CatalogStructureFolderType.LatestVersion, "q=*:*"));
            Assert.Throws<InvalidSolrConnectionException>(() => SolrConnection.Update(settings, CatalogStructureFolderType.LatestVersion, Encoding.UTF8.GetBytes("<commit/>"), "commit"));
            Assert.Throws<InvalidSolrConnectionException>(() => SolrConnection.Admin(settings, CatalogStructureFolderType.LatestVersion, "ping"));
            await Assert.ThrowsAsync<InvalidSolrConnectionException>(() => SolrConnection.AdminAsync(settings, CatalogStructureFolderType.LatestVersion, "ping"));
        }

        [Fact]
        public void QueryBuilder_Forms_AreAnsweredFromPostedDocuments()
        {
            PostAndCommit(CatalogStructureFolderType.LatestVersion,
                "<add>" +
                "<doc><field name=\"ID\">1=EN=</field><field name=\"LNG_CARD_ID\">1</field><field name=\"VER_FVERSIONNR_DOUBLE\">1.5</field>" +
                "<field name=\"LNG_FMODIFIEDON_DATE\">2024-01-10T08:00:00Z</field><field name=\"LOG_FSTATUS_STR\">Draft</field>" +
                "<field name=\"ISHANYWHERE_EN\">Pump maintenance guide</field></doc>" +
                "<doc><field name=\"ID\">2=DE=</field><field name=\"LNG_CARD_ID\">2</field><field name=\"VER_FVERSIONNR_DOUBLE\">3</field>" +
                "<field name=\"LNG_FMODIFIEDON_DATE\">2024-03-01T08:00:00Z</field><field name=\"LOG_FSTATUS_STR\">Released</field>" +
                "<field name=\"ISHANYWHERE_DE\">Pumpe Wartung</field></doc>" +
                "</add>");

            Assert.Equal(new[] { 2L }, Ids(q => q.AddField(new SolrLuceneField("VER_FVERSIONNR", "Number", false), "greaterthan", new List<decimal> { 1.5m })));
            Assert.Equal(new[] { 1L, 2L }, Ids(q => q.AddField(new SolrLuceneField("VER_FVERSIONNR", "Number", false), "greaterthanorequal", new List<decimal> { 1.5m })));
            Assert.Equal(new[] { 1L }, Ids(q => q.AddField(new SolrLuceneField("LNG_FMODIFIEDON", "Date", false), "lessthan", new List<DateTime> { new DateTime(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc) })));
            Assert.Equal(new[] { 2L }, Ids(q => q.AddField(new SolrLuceneField("LOG_FSTATUS", "LOV", false), "notequal", new List<string> { "Draft" })));
            Assert.Equal(new[] { 1L }, Ids(q => q.AddField(new SolrLuceneField("ISHANYWHERE"), "contains", new List<string> { "pump guide" })));
            Assert.Equal(new[] { 2L }, Ids(q =>
            {
                q.AddFilterField(new SolrLuceneField("ID"), "OR", new List<string> { "*=DE=*" });
                q.StartOr();
                q.AddField(new SolrLuceneField("LOG_FSTATUS", "LOV", false), "equal", new List<string> { "Draft" });
                q.AddField(new SolrLuceneField("LOG_FSTATUS", "LOV", false), "equal", new List<string> { "Released" });
                q.EndOr();
            }));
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
            using (IEnumerator<ResultSetEntry> enumerator = resultSet.GetEnumerator())
                while (enumerator.MoveNext())
                    entries.Add(enumerator.Current);
            return entries;
        }
    }
}
