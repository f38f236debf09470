/*
 * Tests the low-level HttpClientRMSN5 client against a records server that RecordsServerFixture
 * starts once per test class. The server has two accounts: one holding screening codes 13 and 14
 * and one with none. Each test logs in on a new client, which keeps the returned token in
 * AuthToken for later calls, and builds its own fonds, series and case file with a single push
 * through NewCaseFile. The tests then drive the service builders and check the results with
 * searches by id, which return null once an object is gone.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CommonClient.Exceptions;
using RMSClient.Api.RMS.Classes;
using RMSClient.Client.Http;
using Xunit;

namespace Backend.Tests
{
    /// <summary>One records-server stand-in for the class; each test writes objects of its own.</summary>
    public sealed class RecordsServerFixture : IDisposable
    {
        /// <summary>
        /// Each --user gives name:password and, after a second colon, a comma-separated list of
        /// screening codes; the first account is the one both test classes use by default.
        /// </summary>
        public readonly StandIn Server = new StandIn("RecordsServer", "--user", "arkivar:hemmelig:13,14", "--user", "leser:lese");

        public void Dispose()
        {
            // xUnit disposes the fixture after the class's last test, which stops the server.
            Server.Dispose();
        }
    }

    public class RMSClientTests : IClassFixture<RecordsServerFixture>
    {
        private readonly string url;

        public RMSClientTests(RecordsServerFixture fixture)
        {
            url = fixture.Server.Url;
        }

        private HttpClientRMSN5 LoggedIn(string user = "arkivar", string password = "hemmelig")
        {
            var client = new HttpClientRMSN5(url, url);
            client.ServiceLogin().Login(user, password);
            return client;
        }

        /// <summary>A fonds, a series in it and a case file in the series, written in one push.</summary>
        private static ObjectId NewCaseFile(HttpClientRMSN5 client, out ObjectId series)
        {
            // New ObjectIds are temporary until the push, and references to them can be set before
            // the server assigns real ids.
            ObjectId fonds = new ObjectId(), caseFile = new ObjectId();
            series = new ObjectId();
            // All three objects go in one push, each referring to the one created before it.
            client.ServicePush()
                .Create(fonds, "Fonds").Set("title", "Arkiv")
                .Create(series, "Series").Set("refFonds", fonds).Set("title", "Serie")
                .Create(caseFile, "CaseFile").Set("refSeries", series).Set("title", "Sak")
                .Push();
            return caseFile;
        }

        private static SearchResults.Result Find(HttpClientRMSN5 client, string type, ObjectId id)
        {
            // SingleOrDefault gives null when no object has that id, which tests use to check
            // deletion.
            return client.ServiceSearch().Type(type).Query("id=@id").Parameter("@id", id).Search(0, 1).Results.SingleOrDefault();
        }

        [Fact]
        public void LoginKeepsTheTokenOnTheClientAndPingAndCheckTokenUseIt()
        {
            var client = new HttpClientRMSN5(url, url);
            Assert.Throws<UnauthorizedException>(() => client.ServiceLogin().Login("arkivar", "feil"));

            string token = client.ServiceLogin().Login("arkivar", "hemmelig");

            Assert.Equal(token, client.AuthToken);
            Assert.True(client.ServicePing().Ping());
            Assert.True(client.ServiceCheckToken().IsTokenValid());
            // A bad token makes IsTokenValid return false rather than throw.
            client.AuthToken = "bad";
            Assert.False(client.ServiceCheckToken().IsTokenValid());
        }

        [Fact]
        public void CreateTokenActsForTheGivenIdentity()
        {
            var client = LoggedIn("leser", "lese");
            // The reading account starts with no screening codes.
            Assert.Empty(client.ServiceGetScreeningInfo().GetScreeningInfo().Screen);

            // The new token replaces the client's own and carries access code 15.
            string token = client.ServiceCreateToken().Name("Kari").RealUserId("kari").AccessCode("15").AccessCodeGrant("15").CreateToken();

            Assert.Equal(token, client.AuthToken);
            Assert.Equal(new[] { "15" }, client.ServiceGetScreeningInfo().GetScreeningInfo().Screen.Keys);
        }

        [Fact]
        public void EntityTypesListTheCatalogue()
        {
            var client = LoggedIn();

            Assert.Contains("RegistryEntry", client.ServiceGetEntityTypes().GetEntityTypes().Entities);
        }

        [Fact]
        public void PushMapsTemporaryIdsAndAppliesEveryAction()
        {
            var client = LoggedIn();
            ObjectId series;
            var caseFile = NewCaseFile(client, out series);
            // The push replaced the temporary id with a long.
            Assert.IsType<long>(caseFile.Value);
            ObjectId other = new ObjectId(), note = new ObjectId();
            // The fonds id is read back through the series' reference.
            var fonds = Find(client, "Series", series).GetRefId("refFonds");
            client.ServicePush()
                .Create(other, "Series").Set("refFonds", fonds).Set("title", "Annen")
                .Create(note, "Note").Set("refFile", caseFile).Set("noteText", "x").Push();

            // One push carries an update, a move of refSeries from the first series to the other,
            // a screen with code 13 and a deletion.
            client.ServicePush()
                .Update(caseFile, "CaseFile").Set("title", "Ny tittel").Set("caseStatus", "B")
                .Move(caseFile, "CaseFile", "refSeries", series.AsLong(), other.AsLong())
                .Screen(caseFile, "CaseFile", "13")
                .Delete(note, "Note")
                .Push();

            var found = Find(client, "CaseFile", caseFile);
            Assert.Equal("Ny tittel", found.Object["title"]);
            Assert.Equal(other.AsLong(), found.GetRefId("refSeries").AsLong());
            // Screening marks the title field as screened.
            Assert.Contains("title", found.Meta.Screened);
            Assert.Null(Find(client, "Note", note));
            // Unscreen empties the screened list again.
            client.ServicePush().Unscreen(caseFile, "CaseFile").Push();
            Assert.Empty(Find(client, "CaseFile", caseFile).Meta.Screened);
        }

        [Fact]
        public void SearchFollowsAliasesAndSortsAndPages()
        {
            var client = LoggedIn();
            ObjectId series;
            var caseFile = NewCaseFile(client, out series);
            var push = client.ServicePush();
            // Three entries: B and A are "U" and C is "I".
            foreach (var title in new[] { "B", "C", "A" })
                push.Create(new ObjectId(), "RegistryEntry").Set("refFile", caseFile).Set("title", title).Set("recordType", title == "C" ? "I" : "U");
            push.Push();

            // The aliases let the query reach the series through each entry's case file. With page
            // size 1 the start is an offset into the hits, so start 1 returns the second. Sorted
            // by title descending, the two "U" entries come as B, then A.
            Func<long, SearchResults> page = start => client.ServiceSearch().Type("RegistryEntry")
                .Alias("refFile", "file").Alias("file.refSeries", "series")
                .Query("series.id=@series && recordType=@type")
                .Parameter("@series", series).Parameter("@type", "U")
                .SortOrder("title", Search.SortOrderEnum.desc)
                .Search(start, 1);

            var first = page(0);
            // Total counts both matches although the page holds one.
            Assert.Equal(2, first.Total);
            Assert.True(first.HasMore);
            Assert.Equal("B", first.Results[0].Object["title"]);
            var second = page(1);
            Assert.Equal("A", second.Results[0].Object["title"]);
            Assert.False(second.HasMore);
        }

        [Fact]
        public void RelatedObjectsAreReadThroughTheReferenceField()
        {
            var client = LoggedIn();
            ObjectId series;
            var caseFile = NewCaseFile(client, out series);

            // Asks for the case files whose refSeries points at the series.
            var related = client.ServiceGetRelatedObjects().Id(series.AsLong()).Type("Series").RefField("refSeries").RelatedType("CaseFile").GetRelatedObjects(0, 10);

            Assert.Equal(caseFile.AsLong(), related.Results.Single().GetId().AsLong());
        }

        [Fact]
        public void AnUploadedFileDownloadsByteForByte()
        {
            var client = LoggedIn();
            byte[] bytes = Encoding.UTF8.GetBytes("innhold æøå");

            // Upload's first result describes the stored file: its docId and the file name as
            // given.
            var uploaded = client.ServiceUpload().Upload(new MemoryStream(bytes), "brev æ.txt").Results[0].Object;
            var downloaded = new MemoryStream();
            client.ServiceDownload().Download(uploaded["docId"].ToString(), downloaded);

            Assert.Equal("brev æ.txt", uploaded["fileName"]);
            Assert.Equal(bytes, downloaded.ToArray());
        }

        [Fact]
        public void N5ScreenUnscreenAndCloseChangeTheCaseFile()
        {
            var client = LoggedIn();
            ObjectId series;
            var caseFile = NewCaseFile(client, out series);
            long id = caseFile.AsLong();

            // Screens only the case file itself, with code 14.
            Assert.True(client.ServiceN5Screen().Id(id).Type("CaseFile").Code("14").Recursive(false).Screen());
            // After screening, the info reports that the object can be unscreened.
            Assert.True(client.ServiceGetScreeningInfo().Id(id).Type("CaseFile").GetScreeningInfo().Unscreen);
            Assert.True(client.ServiceN5Unscreen().Id(id).Type("CaseFile").Recursive(false).Unscreen());
            Assert.True(client.ServiceN5Close().Id(id).Type("CaseFile").Recursive(true).Close());

            var closed = Find(client, "CaseFile", caseFile);
            // Closing sets caseStatus to "A" and leaves no writable fields.
            Assert.Equal("A", closed.Object["caseStatus"]);
            Assert.Empty(closed.Meta.Writable);
        }

        [Fact]
        public void N5ExtractWritesTheIncludedObjectsToAStreamOrKeepsThemUnderAnId()
        {
            var client = LoggedIn();
            ObjectId series;
            var caseFile = NewCaseFile(client, out series);

            var stream = new MemoryStream();
            // Synchronous extraction writes a zip whose arkivstruktur.xml includes the case file
            // in the series.
            client.ServiceN5Extract().IncludeObject("Series", series.AsLong()).ExtractSynchronous(stream);
            string xml;
            using (var zip = new ZipArchive(stream))
                xml = new StreamReader(zip.GetEntry("arkivstruktur.xml").Open()).ReadToEnd();
            // The check relies on the case file's ObjectId printing as its number in the XML
            // attribute.
            Assert.Contains("type=\"CaseFile\" id=\"" + caseFile + "\"", xml);

            // Asynchronous extraction returns an id under which the result can be downloaded.
            string id = client.ServiceN5Extract().IncludeObject("CaseFile", caseFile.AsLong()).ExtractAsynchronous();
            var kept = new MemoryStream();
            client.ServiceDownload().Download(id, kept);
            Assert.NotEqual(0, kept.Length);
        }

        [Fact]
        public void AFailedPushKeepsTheBatchForARetry()
        {
            var client = LoggedIn();
            ObjectId series;
            var caseFile = NewCaseFile(client, out series);
            var entry = new ObjectId();
            var push = client.ServicePush();
            // The series still holds the case file, so deleting it conflicts and the whole push
            // fails.
            push.Create(entry, "RegistryEntry").Set("refFile", caseFile).Set("title", "Brev").Set("recordType", "I")
                .Delete(series, "Series");

            Assert.Throws<ConflictException>(() => push.Push());
            // The entry's id is still the temporary string.
            Assert.IsType<string>(entry.Value);

            var other = new ObjectId();
            client.ServicePush().Create(other, "Series").Set("refFonds", Find(client, "Series", series).GetRefId("refFonds")).Set("title", "Annen").Push();
            // Moving the case file away empties the series.
            client.ServicePush().Move(caseFile, "CaseFile", "refSeries", series.AsLong(), other.AsLong()).Push();
            // The same push object is sent again with its original actions, and this time it
            // succeeds.
            push.Push();

            Assert.IsType<long>(entry.Value);
            // The entry now has a real id and the series is gone.
            Assert.Null(Find(client, "Series", series));
        }
    }
}
