/*
 * Integration tests for the archive wrapper against two servers started by StandIn: an identity
 * server that issues tokens and a proxy for the archive that checks them. DocumasterHosts is the
 * class fixture that owns both servers. Its Call method reads from the proxy under the server
 * token and its Archive method seeds an archive part, and tests use both to compare what the
 * wrapper sent with what the proxy now holds. Each test also has its own customer id and document
 * folder, and most seed a fresh Database with lists, class codes, cases and documents before
 * running a wrapper method. The tests cover settings, series lookup, case and class transfer,
 * document entries and their correspondence parties, refusals, meeting documents and closing case
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using CommonUtils;
using DocumasterIntegration;
using DocumasterIntegration.Helpers;
using LabSakData.Entities;
using Quanefen.Acta.DocumasterModels;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The identity server and archive proxy stand-ins, shared by the tests (each test is its own customer).</summary>
    public sealed class DocumasterHosts : IDisposable
    {
        // TokenHelper reads the identity server and the client from the appSettings in tests/App.config.
        public readonly StandIn Identity = new StandIn(new Uri(ConfigurationManager.AppSettings["IdentityServerUrl"]).Port, "IdentityServer",
            "--client", ConfigurationManager.AppSettings["ServerClientId"], "--secret", ConfigurationManager.AppSettings["ServerClientSecret"], "--scope", "acta.api");
        /// <summary>
        /// Set in the constructor rather than by an initializer because it needs Identity.Url.
        /// Field initializers run before the constructor body, so Identity already exists at that
        /// point.
        /// </summary>
        public readonly StandIn Proxy;

        public DocumasterHosts()
        {
            Proxy = new StandIn("DocumasterProxy", "--issuer", Identity.Url);
        }

        // Calls a proxy route (GET without a body) as a client of the archive would, with the server token.
        public T Call<T>(Guid customer, string route, object body = null)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(Proxy.Url) })
            {
                // Each call gets a fresh token for the acta.api scope, which is the scope the
                // identity server was started with.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TokenHelper.GetServerAuthHeader("acta.api"));
                // The customer id is part of the route, so each test's data on the proxy is kept
                // apart from the data of other tests.
                string url = "api/" + customer + "/" + route;
                // A null body makes this a GET, and any other body is posted as JSON. Blocking on
                // Result keeps the helper synchronous for the test code.
                HttpResponseMessage response = (body == null ? client.GetAsync(url) : client.PostAsJsonAsync(url, body)).Result;
                // EnsureSuccessStatusCode turns any status other than success into an
                // HttpRequestException, so a failed seed or lookup stops the test at this point.
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsAsync<T>().Result;
            }
        }

        // What the archive holds already: an archive part with its classification system. Returns the part's id.
        public long Archive(Guid customer, string title)
        {
            var system = new DMKlassificationSystem { Title = "Arkivnøkkel" };
            var archive = new DMArchive { Title = "Arkiv" };
            // The part and the transfer share the same classification system object, so the proxy
            // receives it once as a system and once as the part's primary system.
            archive.ArchiveParts.Add(new DMArchivePart { Title = title, PrimaryKlassificationSystem = system });
            var transfer = new DMArchiveTransfer { Archive = archive };
            transfer.KlassificationSystems.Add(system);
            var result = Call<DMServiceResponseList<DMDocumasterResult>>(customer, "ArchiveDM/TransferArchive", transfer);
            // Of the entities in the result, the one whose type is the archive-part constant gives
            // the id, which is parsed as a long. Single throws unless exactly one such entity
            // comes back.
            return long.Parse(result.Entities.Single(e => e.Type == DocumasterWrapper.DOCUMASTER_ENTITY_ARCHIVEPART_GUID).DocumasterId);
        }

        public void Dispose()
        {
            Proxy.Dispose();
            Identity.Dispose();
        }
    }

    public class DocumasterIntegrationTests : IClassFixture<DocumasterHosts>
    {
        private readonly DocumasterHosts hosts;
        private readonly Guid customer = Guid.NewGuid();
        private readonly string docPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docs-" + Guid.NewGuid().ToString("N"))).FullName;

        public DocumasterIntegrationTests(DocumasterHosts hosts)
        {
            this.hosts = hosts;
        }

        private DocumasterWrapper Wrapper(Database db = null)
        {
            // Tests that only talk to the proxy pass no database, and the wrapper then gets an
            // empty connection string.
            return new DocumasterWrapper(db == null ? "" : db.ConnectionString, "", "", "", docPath, new Notifier(), customer, hosts.Proxy.Url);
        }

        // An archive list tied to the archive part, with the classes 0 > 00 > 002 and 003.
        private static int List(Database db, long serie)
        {
            db.Execute("INSERT INTO tbArkivListe (ArkivNavn, DocumasterSerieId) VALUES (@p0, @p1)", "Saksarkiv", serie);
            int liste = (int)db.Scalar("SELECT MAX(Id) FROM tbArkivListe");
            // A null parent marks 0 as the root. Both 002 and 003 hang under 00, so the second
            // branch can test that existing classes are reused.
            foreach (var k in new[] { new[] { "0", "Fellesfunksjoner", null }, new[] { "00", "Organisasjon", "0" }, new[] { "002", "Kontorsaker", "00" }, new[] { "003", "Eiendom", "00" } })
                db.Execute("INSERT INTO tbArkivkoder (AListeId, KKode, Navn, Far) VALUES (@p0, @p1, @p2, @p3)", liste, k[0], k[1], k[2]);
            // The postcode 0150 is given a city here, and Document puts that postcode on every
            // document. The correspondence-party test expects that city on incoming and internal
            // parties.
            db.Execute("INSERT INTO tbZip (Zip, City) VALUES (@p0, @p1)", "0150", "Oslo");
            return liste;
        }

        private static ArkivSak Case(Database db, int liste, string klasse, string nummer = "2023/00012")
        {
            // The object carries more than the row holds, such as the responsible person, so the
            // wrapper sees them only through the object it is given.
            var sak = new ArkivSak { AlisteId = new Arkiv { Id = liste }, Saksnummer = nummer, Saksdato = new DateTime(2023, 3, 1), SaksTittel = "Ny kirkegård", Status = "B", ArkivNøkkel = klasse, Saksansvarlig = "Kari", SaksAnsvId = 7 };
            // The returned object must match the inserted row, because the wrapper later updates
            // this row by the ID set below.
            db.Execute("INSERT INTO tbArkivSaker (AlisteId, Saksnummer, Saksdato, SaksTittel, Status, ArkivNøkkel) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", liste, nummer, sak.Saksdato, sak.SaksTittel, sak.Status, klasse);
            // Worked example: the default number "2023/00012" is expected to arrive in the archive
            // as sequence number "12" and case year 2023.
            sak.ID = (int)db.Scalar("SELECT MAX(Id) FROM tbArkivSaker");
            return sak;
        }

        private Dokument Document(Database db, ArkivSak sak, string dokType, int browseType = 0, string løpeNr = "00034/2023")
        {
            // The document starts in status J with an empty A_Navn and no recipients. The
            // recipient list is empty rather than null, so a test can add one with AddMottaker.
            var doc = new Dokument { AListeId = sak.AlisteId.Id, Navn = "Brev " + dokType, Filnavn = "brev" + Guid.NewGuid().ToString("N") + ".pdf", SakNr = sak.Saksnummer, DokLøpeNr = løpeNr, Dato = new DateTime(2023, 3, 2), DokType = dokType, Status = "J", SaksBehandler = "Kari", A_Navn = "", A_Postnummer = "0150", BrowseType = browseType, Mottakere = new List<AvsMot>() };
            File.WriteAllText(Path.Combine(docPath, doc.Filnavn), "%PDF-1.4 " + doc.Navn);
            // The serial number from the parameter is what the upload tests later read back as the
            // record sequence number, for example "00034/2023" becomes 34.
            db.Execute("INSERT INTO tbDokumenter (AListeId, Navn, Filnavn, SakNr, DokLøpeNr, Dato, DokType, Status) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", doc.AListeId, doc.Navn, doc.Filnavn, doc.SakNr, løpeNr, doc.Dato, dokType, doc.Status);
            doc.ID = (int)db.Scalar("SELECT MAX(Id) FROM tbDokumenter");
            return doc;
        }

        private DMCaseFile CaseFile(Guid id)
        {
            return hosts.Call<DMServiceResponse<DMCaseFile>>(customer, "CaseFileDM/GetCaseFileByExternalId", id.ToString()).ResponseValue;
        }

        private List<DMKlass> Classes(long serie)
        {
            // The archive part gives its primary classification system id, and that id is then
            // used to list the classes the proxy holds for the system.
            string system = hosts.Call<DMServiceResponse<DMArchivePart>>(customer, "ArchiveDM/GetArchivePartByDocumasterId", serie).ResponseValue.PrimaryKlassificationSystem.DocumasterId;
            return hosts.Call<DMServiceResponseList<DMKlass>>(customer, "ClassificationDM/GetClassesByClassificationSystemId?classificationSystemId=" + system).Entities.ToList();
        }

        [Fact]
        public void SaveSettingsReturnsTheCustomerWhenTheProxyTakesThem()
        {
            var wrapper = Wrapper();

            // A settings address that parses as a URL is accepted and the customer id comes back.
            Assert.Equal(customer, wrapper.SaveSettings(true, "https://arkiv.example:8083/", "bruker", "passord", Guid.NewGuid(), "", "").Result);
            // A string that is not a URL makes SaveSettings return Guid.Empty instead of throwing.
            Assert.Equal(Guid.Empty, wrapper.SaveSettings(true, "ikke en adresse", "bruker", "passord", Guid.NewGuid(), "", "").Result);
        }

        [Fact]
        public void GetSeriesListsTheArchivePartsAndGetSeriesByNameOnlyThatOne()
        {
            long first = hosts.Archive(customer, "Saksarkiv");
            long second = hosts.Archive(customer, "Møtearkiv");
            var wrapper = Wrapper();

            var all = wrapper.GetSeries().Result;
            var named = wrapper.GetSeriesByName("Møtearkiv").Result;

            // Both parts come back in the order they were created, with the same ids that Archive
            // returned.
            Assert.Equal(new[] { first, second }, all.Select(s => s.Id));
            Assert.Equal(new[] { "Saksarkiv", "Møtearkiv" }, all.Select(s => s.Title));
            Assert.Equal(second, named.Single().Id);
        }

        [Fact]
        public void UploadArchiveCaseSendsTheCaseUnderItsClassChainAndRecordsTheTransfer()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                var sak = Case(db, List(db, serie), "002");

                // Sends the case alone, with no document. The wrapper has to create the class
                // chain 0 > 00 > 002 in the archive before it can place the case under 002.
                Assert.True(Wrapper(db).UploadArchiveCase(sak, "Kirkekontoret", serie));

                var classes = Classes(serie);
                Assert.Equal(new[] { "0", "00", "002" }, classes.Select(k => k.ClassCode));
                // Each class points at the archive id of the class before it, and the root has no
                // parent, which mirrors the Far column of the local rows.
                Assert.Equal(new[] { null, classes[0].DocumasterId, classes[1].DocumasterId }, classes.Select(k => k.ParentClassDocumasterId));
                var caseFile = CaseFile(sak.DocumasterId);
                Assert.Equal("002", caseFile.Klass.ClassCode);
                Assert.Equal("12", caseFile.CaseSequenceNumber);
                Assert.Equal(2023, caseFile.CaseYear);
                Assert.Equal("Kirkekontoret", caseFile.AdministrativeUnit);
                // After the transfer the wrapper writes the case's new archive id, its status and
                // the transfer date back to the local case row.
                Assert.Equal(sak.DocumasterId, db.Scalar("SELECT DocumasterId FROM tbArkivSaker WHERE Id = @p0", sak.ID));
                Assert.Equal("dmCaseTransferred", db.Scalar("SELECT DocumasterArchiveStatus FROM tbArkivSaker WHERE Id = @p0", sak.ID));
                Assert.IsType<DateTime>(db.Scalar("SELECT DocumasterTransferDate FROM tbArkivSaker WHERE Id = @p0", sak.ID));
            }
        }

        [Fact]
        public void ClassesThatExistAreReusedAndOnlyTheMissingOnesCreated()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                int liste = List(db, serie);
                var wrapper = Wrapper(db);
                // Uploading a second case under 002 must not create 0, 00 or 002 again.
                Assert.True(wrapper.UploadArchiveCase(Case(db, liste, "002"), "Kirkekontoret", serie));
                Assert.True(wrapper.UploadArchiveCase(Case(db, liste, "002", "2023/00013"), "Kirkekontoret", serie));
                // The case number "14" has no year part, and it is expected to arrive as sequence
                // number "14".
                var withoutYear = Case(db, liste, "003", "14");
                Assert.True(wrapper.UploadArchiveCase(withoutYear, "Kirkekontoret", serie));

                var classes = Classes(serie);
                // After three uploads there are exactly four classes: the shared branch was reused
                // and only 003 was added.
                Assert.Equal(new[] { "0", "00", "002", "003" }, classes.Select(k => k.ClassCode));
                Assert.Equal(classes[1].DocumasterId, classes[3].ParentClassDocumasterId);
                Assert.Equal("14", CaseFile(withoutYear.DocumasterId).CaseSequenceNumber);
            }
        }

        [Fact]
        public void UploadToDocumasterSendsTheCaseAndDocumentAndAnExistingCaseGetsOnlyTheDocument()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                var sak = Case(db, List(db, serie), "002");
                var first = Document(db, sak, "U");
                first.AddMottaker(new AvsMot { Navn = "Ola Nordmann", Postadresse = "Storgata 1", Postnr = "0150", Poststed = "Oslo" });
                var wrapper = Wrapper(db);

                // The first upload of this case sends both the case and the document.
                Assert.True(wrapper.UploadToDocumaster(sak, first, "Kirkekontoret", serie).Result);
                // The case's transfer date is set to a fixed earlier value. If the next upload
                // sent the case again, this value would change.
                db.Execute("UPDATE tbArkivSaker SET DocumasterTransferDate = @p0", new DateTime(2000, 1, 1));
                var second = Document(db, sak, "N", 0, "00035/2023");
                // Leaving the date empty checks that a document can be sent without a date.
                second.Dato = null; // the document date is optional
                Assert.True(wrapper.UploadToDocumaster(sak, second, "Kirkekontoret", serie).Result);

                var entries = CaseFile(sak.DocumasterId).DocumentRegistryEntries;
                Assert.Equal(new[] { first.DocumasterId, second.DocumasterId }, entries.Select(e => e.Id));
                Assert.Equal(new[] { 34, 35 }, entries.Select(e => e.RecordSequenzeNumber));
                var version = entries[0].DocumentObjects.Single().DocumentVersions.Single();
                Assert.Equal(first.Filnavn, version.FileName);
                Assert.Equal(new FileInfo(Path.Combine(docPath, first.Filnavn)).Length, version.FileSize);
                // The transfer date is still the fixed value, so the second upload sent only the
                // document and left the existing case alone.
                Assert.Equal(new DateTime(2000, 1, 1), db.Scalar("SELECT DocumasterTransferDate FROM tbArkivSaker WHERE Id = @p0", sak.ID));
                foreach (var doc in new[] { first, second })
                {
                    // Each document row gets the archive id that the wrapper also set on its
                    // Dokument object, plus a transfer date.
                    Assert.Equal(doc.DocumasterId, db.Scalar("SELECT DocumasterId FROM tbDokumenter WHERE Id = @p0", doc.ID));
                    Assert.IsType<DateTime>(db.Scalar("SELECT TransferDateDocumaster FROM tbDokumenter WHERE Id = @p0", doc.ID));
                }
            }
        }

        [Fact]
        public void CorrespondencePartiesFollowTheRecordTypeAndAnOutgoingDocumentNeedsARecipient()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                var sak = Case(db, List(db, serie), "002");
                var wrapper = Wrapper(db);
                // Incoming (I), internal (N) and S documents are sent without any recipient rows.
                foreach (string dokType in new[] { "I", "N", "S" })
                    Assert.True(wrapper.UploadToDocumaster(sak, Document(db, sak, dokType), "Kirkekontoret", serie).Result);
                var outgoing = Document(db, sak, "U");

                // Result wraps the task's exception in an AggregateException, so the check below
                // reads the innermost exception with GetBaseException.
                var e = Assert.ThrowsAny<Exception>(() => wrapper.UploadToDocumaster(sak, outgoing, "Kirkekontoret", serie).Result);

                Assert.Equal("Dokumentet må ha minst en mottaker for å kunne overføres", e.GetBaseException().Message);
                // The refused document gets no archive id, so a later attempt can still send it.
                Assert.Equal(DBNull.Value, db.Scalar("SELECT DocumasterId FROM tbDokumenter WHERE Id = @p0", outgoing.ID));
                var parties = CaseFile(sak.DocumasterId).DocumentRegistryEntries.Select(r => r.CorrespondenceParties.Single()).ToList();
                Assert.Equal(new[] { "EA", "EA", "EI" }, parties.Select(p => p.CorrespondencePartyType.Code));
                Assert.Equal(new[] { "Ikke oppgitt", "Ikke oppgitt", "Kirkekontoret" }, parties.Select(p => p.Name));
                Assert.Equal(new[] { "Oslo", "Oslo", null }, parties.Select(p => p.City));
            }
        }

        [Fact]
        public void AnEntryTheProxyRefusesIsAnExceptionAndNothingIsRecorded()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                // The class code 999 has no row in this list's class codes.
                var sak = Case(db, List(db, serie), "999");
                var doc = Document(db, sak, "I");

                var e = Assert.ThrowsAny<Exception>(() => Wrapper(db).UploadToDocumaster(sak, doc, "Kirkekontoret", serie).Result);

                // The proxy's refusal reaches the caller as an exception whose message starts with
                // the name of the failed operation.
                Assert.StartsWith("Error in TransferDocumentRegistryEntry: no case file", e.GetBaseException().Message);
                Assert.Equal(DBNull.Value, db.Scalar("SELECT DocumasterId FROM tbDokumenter WHERE Id = @p0", doc.ID));
                // The same case then fails through UploadArchiveCase, which reports the failure as
                // false instead of throwing.
                Assert.False(Wrapper(db).UploadArchiveCase(sak, "Kirkekontoret", serie));
            }
        }

        [Fact]
        public void UploadMeetingDocRecordsTheNoticeAndThenTheMinutesOfTheMeeting()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Møtearkiv");
                int liste = List(db, serie);
                var meeting = Case(db, liste, "00");
                // The notice and the minutes are both outgoing documents, told apart here by
                // browse types 23 and 24 and their serial numbers.
                var notice = Document(db, meeting, "U", 23);
                var minutes = Document(db, meeting, "U", 24, "00036/2023");
                Guid remoteId = Guid.NewGuid();
                var wrapper = Wrapper(db);

                // The first argument false marks the notice. The remote id becomes the case file's
                // external id, and 5 is the meeting id kept in the transfer table.
                Assert.True(wrapper.UploadMeetingDoc(false, remoteId, "002", liste, 5, new DateTime(2023, 4, 1), "Fellesrådet", notice, "Kirkekontoret", serie).Result);
                Assert.Equal(notice.ID, db.Scalar("SELECT Innkalling_Id FROM DocumasterTransfersForMeeting WHERE RemoteId = @p0", remoteId));
                // Until the minutes are sent, the transfer row holds 0 for them.
                Assert.Equal(0, db.Scalar("SELECT Motebok_Id FROM DocumasterTransfersForMeeting WHERE RemoteId = @p0", remoteId));
                // The call with true sends the minutes under the same remote id, and it fills in
                // the existing transfer row instead of adding a new one.
                Assert.True(wrapper.UploadMeetingDoc(true, remoteId, "002", liste, 5, new DateTime(2023, 4, 1), "Fellesrådet", minutes, "Kirkekontoret", serie).Result);

                // One row now holds both the notice id and the minutes id for meeting 5 under this
                // remote id.
                Assert.Equal(minutes.ID, db.Scalar("SELECT Motebok_Id FROM DocumasterTransfersForMeeting WHERE RemoteId = @p0 AND Innkalling_Id = @p1 AND MeetingId = 5", remoteId, notice.ID));
                var caseFile = CaseFile(remoteId);
                Assert.StartsWith("Innkalling og Møtebok", caseFile.CaseTitle);
                // The meeting case file gets the fixed sequence number "99999", and both of its
                // entries have the administrative unit as their single EI party.
                Assert.Equal("99999", caseFile.CaseSequenceNumber);
                Assert.Equal(new[] { "EI Kirkekontoret", "EI Kirkekontoret" }, caseFile.DocumentRegistryEntries.Select(r => r.CorrespondenceParties.Single()).Select(p => p.CorrespondencePartyType.Code + " " + p.Name));
            }
        }

        [Fact]
        public void CloseCaseFileClosesTheCaseInTheArchiveAndFailsForOneItDoesNotHold()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                var sak = Case(db, List(db, serie), "002");
                var wrapper = Wrapper(db);
                Assert.True(wrapper.UploadArchiveCase(sak, "Kirkekontoret", serie));

                // Closing a case file the archive holds returns true and stores the given close
                // date there.
                Assert.True(wrapper.CloseCaseFile(sak.DocumasterId, new DateTime(2023, 6, 30)).Result);
                // An id the archive does not hold makes CloseCaseFile return false instead of
                // throwing, even when no close date is given.
                Assert.False(wrapper.CloseCaseFile(Guid.NewGuid(), null).Result);

                var caseFile = CaseFile(sak.DocumasterId);
                // Closing sets the archive status to A, which is the code the local closed cases
                // use as well.
                Assert.Equal("A", caseFile.CaseStatus.Code);
                Assert.Equal(new DateTime(2023, 6, 30), caseFile.CaseCloseDate);
            }
        }
    }
}
