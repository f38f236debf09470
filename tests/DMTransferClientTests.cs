/*
 * Integration tests for CaseHelper, the layer that chooses which archive cases to send and closes
 * them into the remote archive. Each test makes its own Database, seeds archive lists, class
 * codes, cases and documents with raw SQL, and writes each document's file into a per-test folder.
 * Helper then joins an NHibernate session factory, an archive wrapper and a queue handler over
 * that database into a CaseHelper. Results are checked in two places: the rows CaseHelper updates
 * locally, and what the shared archive proxy holds when fetched by the case's stored archive id.
 * The tests cover which cases FetchCases lists and the outcomes of CloseCase: sent, skipped, or
 * failed with result code -1.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using CommonUtils;
using DMTransferClient;
using DocumasterIntegration;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using LabSakData.Entities;
using NHibernate;
using Quanefen.Acta.DocumasterModels;
using Xunit;

namespace Backend.Tests
{
    // CaseHelper's methods over the SQL Server, identity server and archive proxy stand-ins.
    public class DMTransferClientTests : IClassFixture<DocumasterHosts>
    {
        private readonly DocumasterHosts hosts;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own customer id and
        /// document folder while the host servers from the fixture are shared.
        /// </summary>
        private readonly Guid customer = Guid.NewGuid();
        /// <summary>
        /// Document writes its files here, and the wrapper built in Helper is given the same
        /// folder, so the files it reads for transfer are the ones just written.
        /// </summary>
        private readonly string docPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docs-" + Guid.NewGuid().ToString("N"))).FullName;

        public DMTransferClientTests(DocumasterHosts hosts)
        {
            this.hosts = hosts;
        }

        private CaseHelper Helper(Database db)
        {
            // A new session factory is built against this test's database for each call, with
            // mappings taken from the assembly that holds ArkivSak.
            ISessionFactory sf = Fluently.Configure()
                .Database(MsSqlConfiguration.MsSql2005.ConnectionString(db.ConnectionString))
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<ArkivSak>())
                .BuildSessionFactory();
            var wrapper = new DocumasterWrapper(db.ConnectionString, "", "", "", docPath, new Notifier(), customer, hosts.Proxy.Url);
            // The wrapper, the queue handler and the raw SqlConnection all point at the same
            // database, so updates made by any of them show up in the Scalar checks that follow.
            return new CaseHelper(sf, new QueHandler(sf, wrapper, "Kirkekontoret"), new SqlConnection(db.ConnectionString), new Settings { LabSakConnectionString = db.ConnectionString });
        }

        // An archive list (tied to a series or not) with the classes 0 > 00 > 002.
        private static int List(Database db, long? serie)
        {
            // A null series is bound as DBNull, which gives a list with no series. FetchCases is
            // expected to leave out the cases of such a list.
            db.Execute("INSERT INTO tbArkivListe (ArkivNavn, DocumasterSerieId) VALUES (@p0, @p1)", "Saksarkiv", serie);
            // MAX(Id) reads back the new row's id. This relies on each test having its own
            // database and inserting one row at a time.
            int liste = (int)db.Scalar("SELECT MAX(Id) FROM tbArkivListe");
            // Far holds the parent's class code, which builds the chain 0 > 00 > 002. Because 00
            // has a sub-class, a case filed under 00 is flagged in the FetchCases test.
            db.Execute("INSERT INTO tbArkivkoder (AListeId, KKode, Navn, Far) VALUES (@p0, '0', 'Fellesfunksjoner', NULL), (@p0, '00', 'Organisasjon', '0'), (@p0, '002', 'Kontorsaker', '00')", liste);
            return liste;
        }

        private static int Case(Database db, int liste, string nummer, string status, string klasse = "002", int antallDok = 1, object documasterId = null)
        {
            // The case number must be at least six characters with digits from position 5 on,
            // because that part sets the day of the case date. For example, "2024/00003" gives
            // "00003", so day 3. The default archive id of null is stored as DBNull.
            db.Execute("INSERT INTO tbArkivSaker (AlisteId, Saksnummer, Saksdato, SaksTittel, Status, ArkivNøkkel, AntallDok, DocumasterId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                liste, nummer, new DateTime(2024, 4, int.Parse(nummer.Substring(5))), "Sak " + nummer, status, klasse, antallDok, documasterId);
            // The tests pass this row id to FetchCases and CloseCase and compare it with the ids
            // they return.
            return (int)db.Scalar("SELECT MAX(Id) FROM tbArkivSaker");
        }

        // A document of the case, status F, with its file; an outgoing one with its recipient.
        private int Document(Database db, int liste, string sakNr, string løpeNr, string dokType, string mottaker = null)
        {
            string file = Guid.NewGuid().ToString("N") + ".pdf";
            // Each file gets a unique name and a distinct body, so each document's content can be
            // told apart.
            File.WriteAllText(Path.Combine(docPath, file), "%PDF-1.4 " + løpeNr);
            // Every document starts in status F with no archive id. The CloseCase tests check that
            // a document changes to J, and gets an archive id once it has been sent.
            db.Execute("INSERT INTO tbDokumenter (AListeId, Navn, Filnavn, SakNr, DokLøpeNr, Dato, DokType, Status, SaksBehandler, A_Navn, A_Postnummer) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'F', 'Kari', 'Ola', '0150')",
                liste, "Brev " + løpeNr, file, sakNr, løpeNr, new DateTime(2024, 4, 20), dokType);
            int id = (int)db.Scalar("SELECT MAX(Id) FROM tbDokumenter");
            // A recipient row is added only when one is given. The failure test leaves an outgoing
            // document without one.
            if (mottaker != null)
                db.Execute("INSERT INTO tbAvsMot (Id, DokumentId, Navn, Postnr, Poststed) VALUES (@p0, @p1, @p2, '0150', 'Oslo')", Guid.NewGuid(), id, mottaker);
            return id;
        }

        private DMCaseFile CaseFile(Database db, int sak)
        {
            // If the archive does not hold a case file under this id, the proxy gives back a null
            // ResponseValue, which one test asserts.
            object id = db.Scalar("SELECT DocumasterId FROM tbArkivSaker WHERE Id = @p0", sak);
            return hosts.Call<DMServiceResponse<DMCaseFile>>(customer, "CaseFileDM/GetCaseFileByExternalId", id.ToString()).ResponseValue;
        }

        [Fact]
        public void FetchCasesListsTheUnsentCasesOfListsWithASeriesAndFlagsClassCodesWithSubClasses()
        {
            using (var db = new Database())
            {
                // Two lists share series 7 and a third has none, so the test can check the filter
                // on series and the filter on a single list.
                int first = List(db, 7), second = List(db, 7), without = List(db, null);
                int valid = Case(db, first, "2024/00002", "B");
                // Status A with class 00 is still listed, but its ValidClassCode is false because
                // 00 has the sub-class 002.
                int parentClass = Case(db, first, "2024/00003", "A", "00");
                // A case that already has an archive id counts as sent, so it is not expected in
                // the list.
                Case(db, first, "2024/00004", "B", "002", 1, Guid.NewGuid());
                // A case with no documents is not expected in the list either.
                Case(db, first, "2024/00005", "B", "002", 0);
                int other = Case(db, second, "2024/00001", "B");
                Case(db, without, "2024/00006", "B");
                var helper = Helper(db);

                // Passing 0 asks for cases from every list, while passing a list id limits the
                // result to that list.
                var all = helper.FetchCases(0);
                var one = helper.FetchCases(second);

                // The expected order is case numbers 00003, 00002 and 00001, which is descending
                // by both case number and case date.
                Assert.Equal(new[] { parentClass, valid, other }, all.Select(c => c.Id));
                Assert.Equal(new[] { false, true, true }, all.Select(c => c.ValidClassCode));
                Assert.Equal(new[] { "2024/00003", "Sak 2024/00003", "A", "00" }, new[] { all[0].CaseNr, all[0].CaseTitle, all[0].CaseStatus, all[0].ClassCode });
                Assert.Equal(other, one.Single().Id);
            }
        }

        [Fact]
        public void CloseCaseJournalsAndSendsTheDocumentsOfAnOpenCaseAndLeavesItOpen()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                int liste = List(db, serie);
                int sak = Case(db, liste, "2024/00002", "B", "002", 2);
                int incoming = Document(db, liste, "2024/00002", "00021/2024", "I");
                int outgoing = Document(db, liste, "2024/00002", "00022/2024", "U", "Nordby kommune");

                // Passing the series makes CloseCase journal the documents of the open case and
                // send the case to that archive part.
                var result = Helper(db).CloseCase(liste, sak, serie);

                Assert.Equal(0, result.ResultCode);
                var caseFile = CaseFile(db, sak);
                Assert.Equal("B", caseFile.CaseStatus.Code);
                Assert.Null(caseFile.CaseCloseDate);
                // The record sequence numbers come from the document serial numbers, for example
                // "00021/2024" becomes 21.
                Assert.Equal(new[] { 21, 22 }, caseFile.DocumentRegistryEntries.Select(e => e.RecordSequenzeNumber));
                // The outgoing document's recipient becomes its single correspondence party, with
                // type code EM.
                Assert.Equal("EM Nordby kommune", caseFile.DocumentRegistryEntries[1].CorrespondenceParties.Select(p => p.CorrespondencePartyType.Code + " " + p.Name).Single());
                foreach (int doc in new[] { incoming, outgoing })
                {
                    // Both documents change from F to J and get an archive id, which shows each
                    // document was journaled and sent.
                    Assert.Equal("J", db.Scalar("SELECT Status FROM tbDokumenter WHERE Id = @p0", doc));
                    Assert.IsType<Guid>(db.Scalar("SELECT DocumasterId FROM tbDokumenter WHERE Id = @p0", doc));
                }
            }
        }

        [Fact]
        public void CloseCaseSendsACaseClosedHereWithoutArchiveIdAndClosesItThere()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                int liste = List(db, serie);
                int sak = Case(db, liste, "2024/00002", "A");
                Document(db, liste, "2024/00002", "00023/2024", "N");

                // A case closed locally (status A) with no archive id yet is still sent. It
                // arrives in the archive closed, with a close date set.
                Assert.Equal(0, Helper(db).CloseCase(liste, sak, serie).ResultCode);

                var caseFile = CaseFile(db, sak);
                Assert.Equal("A", caseFile.CaseStatus.Code);
                Assert.NotNull(caseFile.CaseCloseDate);
                Assert.Equal(23, caseFile.DocumentRegistryEntries.Single().RecordSequenzeNumber);
            }
        }

        [Fact]
        public void CloseCaseDoesNothingWithoutASeriesOrForACaseClosedAndSentAlready()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                int liste = List(db, serie);
                int open = Case(db, liste, "2024/00002", "B");
                int sent = Case(db, liste, "2024/00003", "A", "002", 1, Guid.NewGuid());
                Document(db, liste, "2024/00002", "00024/2024", "I");
                Document(db, liste, "2024/00003", "00025/2024", "I");
                var helper = Helper(db);

                // Series 0 stands for no archive part: the call still returns 0, but nothing is
                // sent.
                Assert.Equal(0, helper.CloseCase(liste, open, 0).ResultCode);
                // A closed case that already has an archive id is skipped, so its document is
                // never sent and the archive has no case under that id.
                Assert.Equal(0, helper.CloseCase(liste, sent, serie).ResultCode);

                // Both documents are still in status F with no archive id, so neither call
                // journaled anything.
                Assert.Equal(2, db.Scalar("SELECT COUNT(*) FROM tbDokumenter WHERE Status = 'F' AND DocumasterId IS NULL"));
                Assert.Null(CaseFile(db, sent));
            }
        }

        [Fact]
        public void CloseCaseReportsAFailedTransferAsResultCodeMinusOneWithTheDocumentJournaledAlready()
        {
            using (var db = new Database())
            {
                long serie = hosts.Archive(customer, "Saksarkiv");
                int liste = List(db, serie);
                int sak = Case(db, liste, "2024/00002", "B");
                int letter = Document(db, liste, "2024/00002", "00026/2024", "U");

                var result = Helper(db).CloseCase(liste, sak, serie);

                // The transfer failure is returned as -1 with the wrapper's message instead of
                // being thrown to the caller.
                Assert.Equal(-1, result.ResultCode);
                Assert.Equal("Dokumentet må ha minst en mottaker for å kunne overføres", result.ResultMessage);
                // The document is already in status J but has no archive id, so journaling comes
                // before the transfer and is kept when the transfer fails.
                Assert.Equal("J", db.Scalar("SELECT Status FROM tbDokumenter WHERE Id = @p0", letter));
                Assert.Equal(DBNull.Value, db.Scalar("SELECT DocumasterId FROM tbDokumenter WHERE Id = @p0", letter));
            }
        }
    }
}
