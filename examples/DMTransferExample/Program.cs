/*
 * Runs DMTransferClient end to end against the case database and the archive proxy, then prints
 * what each side holds. Main builds one NHibernate session factory and passes the same connection
 * string to DocumasterWrapper, QueHandler and CaseHelper, so all three work on one database. The
 * archive series and the archive list are created only when missing, so a rerun reuses them and
 * PutInRows inserts its rows once. The later steps use the ids from those lookups: the series id
 * goes to CloseCase, and the list id scopes every query and printout.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using CommonUtils;
using DMTransferClient;
using DMTransferClient.DTO;
using DocumasterIntegration;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using LabSakData.Entities;
using log4net.Config;
using NHibernate;
using Quanefen.Acta.DocumasterModels;

using DocumasterExample;
using static DocumasterExample.ExampleHosts;

namespace DMTransferExample
{
    /// <summary>
    /// The caller's part of DMTransferClient: builds the session factory (MsSql2005 with the LabSakData
    /// mappings), DocumasterWrapper, QueHandler and CaseHelper from its settings (App.config), lists the
    /// cases that may be transferred (FetchCases) and closes cases (CloseCase), then prints what the
    /// archive proxy and the case database hold. When the case database has no archive list
    /// "Menighetsarkiv" it puts in its rows first.
    /// Usage, after the stand-ins (README): mono DMTransferExample.exe
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            XmlConfigurator.Configure();
            var appSettings = ConfigurationManager.AppSettings;
            ExampleHosts.Init(appSettings);
            // Path.Combine returns DocPath unchanged when it is rooted; only a relative DocPath is
            // resolved under the program's directory.
            string docPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appSettings["DocPath"]);

            ISessionFactory sf = Fluently.Configure()
                .Database(MsSqlConfiguration.MsSql2005.ConnectionString(ConnectionString))
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<ArkivSak>())
                .BuildSessionFactory();
            var wrapper = new DocumasterWrapper(ConnectionString, "", "", "", docPath, new Notifier(), Customer, appSettings["DMProxyUrl"]);
            var queHandler = new QueHandler(sf, wrapper, appSettings["AdministrativeUnit"]);
            var caseHelper = new CaseHelper(sf, queHandler, new SqlConnection(ConnectionString), new Settings { LabSakConnectionString = ConnectionString });

            // The archive part as the archive holds it (the request CreateAndSetupNewArchive sends).
            if (wrapper.GetSeriesByName("Menighetsarkiv").Result.Count == 0)
                SetUpArchive("Menighetsarkiv", "Arkivnøkkel");
            // Single throws when no series or more than one series has this name, so the name must
            // be unique in the archive.
            long serieId = wrapper.GetSeriesByName("Menighetsarkiv").Result.Single().Id;
            // GetScalarFromSql gives default(int) when no row matches, so 0 here means the list is
            // missing and its rows are still to be inserted.
            int listId = DBUtils.GetScalarFromSql<int>(ConnectionString, "SELECT Id FROM tbArkivListe WHERE ArkivNavn = @Navn", false, new SqlParameter("Navn", "Menighetsarkiv"));
            if (listId == 0)
                listId = PutInRows(serieId, docPath);
            // Gravferdsarkiv is created together with Menighetsarkiv, but if only Menighetsarkiv
            // exists this stays 0 and the loop below calls FetchCases(0) twice.
            int otherListId = DBUtils.GetScalarFromSql<int>(ConnectionString, "SELECT Id FROM tbArkivListe WHERE ArkivNavn = @Navn", false, new SqlParameter("Navn", "Gravferdsarkiv"));

            foreach (int arkivId in new[] { 0, otherListId })
            {
                Console.WriteLine("FetchCases(" + arkivId + "):");
                foreach (ArchiveCase c in caseHelper.FetchCases(arkivId))
                    Console.WriteLine("  case " + c.Id + " list " + c.AlisteId + " " + c.CaseNr + " '" + c.CaseTitle + "' status " + c.CaseStatus + ", class " + c.ClassCode + ", ValidClassCode " + c.ValidClassCode);
            }

            var cases = DBUtils.GetDataTableFromSql(ConnectionString, "SELECT Id, Saksnummer, SaksTittel FROM tbArkivSaker WHERE AlisteId = @AlisteId ORDER BY Saksnummer", false, new SqlParameter("AlisteId", listId));
            // Rows[0] needs at least one case in the list; with the rows from PutInRows it is
            // 2024/00011, closed here with series 0 before the loop closes every case with the
            // real series, the first one included.
            Console.WriteLine("CloseCase(" + listId + ", " + cases.Rows[0]["Id"] + ", 0): " + Show(caseHelper.CloseCase(listId, (int)cases.Rows[0]["Id"], 0)));
            foreach (DataRow row in cases.Rows)
                Console.WriteLine("CloseCase(" + listId + ", " + row["Id"] + ", " + serieId + ") " + row["Saksnummer"] + " '" + row["SaksTittel"] + "': " + Show(caseHelper.CloseCase(listId, (int)row["Id"], serieId)));

            Console.WriteLine();
            Console.WriteLine("The archive proxy holds:");
            // Only cases that already have a DocumasterId are looked up, for example 2024/00013,
            // which PutInRows inserts with one.
            foreach (DataRow row in DBUtils.GetDataTableFromSql(ConnectionString, "SELECT DocumasterId FROM tbArkivSaker WHERE AlisteId = @AlisteId AND DocumasterId IS NOT NULL ORDER BY Saksnummer", false, new SqlParameter("AlisteId", listId)).Rows)
            {
                DMCaseFile caseFile = Call<DMServiceResponse<DMCaseFile>>("CaseFileDM/GetCaseFileByExternalId", row["DocumasterId"].ToString()).ResponseValue;
                // A null ResponseValue counts as no case file for that id; the row is reported and
                // skipped.
                if (caseFile == null)
                {
                    Console.WriteLine("  no case file " + row["DocumasterId"]);
                    continue;
                }
                // The closing date is printed only when the case file has one.
                Console.WriteLine("  case file " + caseFile.DocumasterId + " (" + caseFile.Id + ") " + caseFile.CaseYear + "/" + caseFile.CaseSequenceNumber + " '" + caseFile.CaseTitle
                    + "', class " + caseFile.Klass.ClassCode + ", status " + caseFile.CaseStatus.Code + (caseFile.CaseCloseDate == null ? "" : ", closed " + caseFile.CaseCloseDate));
                // SelectMany flattens the versions of all document objects of the entry into one
                // list, joined with "; ".
                foreach (DMDocumentRegistryEntry entry in caseFile.DocumentRegistryEntries)
                    Console.WriteLine("    entry " + entry.RecordYear + "/" + entry.RecordSequenzeNumber + " '" + entry.Title + "', type " + entry.RecordType.Code + ", status " + entry.RecordStatus.Code
                        + ", files " + string.Join("; ", entry.DocumentObjects.SelectMany(o => o.DocumentVersions).Select(v => v.FileName + " " + v.FileSize + " bytes")));
            }

            Console.WriteLine();
            Console.WriteLine("The case database holds:");
            Print("SELECT Id, Saksnummer, Status, DocumasterId, DocumasterTransferDate FROM tbArkivSaker WHERE AlisteId = @p0", listId);
            Print("SELECT Id, SakNr, DokLøpeNr, Status, DocumasterId, TransferDateDocumaster FROM tbDokumenter WHERE AListeId = @p0", listId);
        }

        private static string Show(LabSakResult result)
        {
            // ResultCode 0 with no message prints "ResultCode 0"; ResultCode -1 with message m
            // prints "ResultCode -1, m".
            return "ResultCode " + result.ResultCode + (result.ResultMessage == null ? "" : ", " + result.ResultMessage);
        }

        // Two archive lists tied to the archive part and one that isn't, with their classes; in the first:
        // an open case, a case closed here but not yet sent, a case closed and sent already, and a case
        // filed under a class with sub-classes whose outgoing letter has no recipient; one case in each other.
        private static int PutInRows(long serieId, string docPath)
        {
            // Select is lazy, and ToArray runs it once, in order; without ToArray each use of
            // lists would insert the three lists again.
            var lists = new[] { "Menighetsarkiv", "Gravferdsarkiv", "Papirarkiv" }.Select(name =>
            {
                // Papirarkiv gets a null series id, which leaves it not tied to the archive
                // series.
                Sql("INSERT INTO tbArkivListe (ArkivNavn, DocumasterSerieId) VALUES (@p0, @p1)", name, name == "Papirarkiv" ? (object)null : serieId);
                // The id is read back by name, so each list name must occur once in tbArkivListe.
                int id = DBUtils.GetScalarFromSql<int>(ConnectionString, "SELECT Id FROM tbArkivListe WHERE ArkivNavn = @Navn", false, new SqlParameter("Navn", name));
                // Each list gets its own class tree: '0' has child '00', and '00' has children
                // '002' and '003', so '00' is the code with sub-classes.
                Sql("INSERT INTO tbArkivkoder (AListeId, KKode, Navn, Far) VALUES (@p0, '0', 'Fellesfunksjoner', NULL), (@p0, '00', 'Administrasjon', '0'), "
                    + "(@p0, '002', 'Kirkegårder', '00'), (@p0, '003', 'Utleie', '00')", id);
                return id;
            }).ToArray();
            int listId = lists[0];
            // @p0 to @p7 are filled in order from the arguments after the SQL text.
            string insertCase = "INSERT INTO tbArkivSaker (AlisteId, Saksnummer, Saksdato, SaksTittel, Status, ArkivNøkkel, Saksansvarlig, SaksAnsvId, AntallDok, DocumasterId) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 'Kari Nordmann', 7, @p6, @p7)";
            Sql(insertCase, listId, "2024/00011", new DateTime(2024, 4, 2), "Utvidelse av kirkegården", "B", "002", 2, null);
            Sql(insertCase, listId, "2024/00012", new DateTime(2024, 4, 9), "Leie av kirkestua", "A", "003", 1, null);
            Sql(insertCase, listId, "2024/00013", new DateTime(2024, 1, 3), "Gjerde rundt kirkegården", "A", "002", 1, Guid.NewGuid());
            Sql(insertCase, listId, "2024/00014", new DateTime(2024, 4, 20), "Nytt orgel", "B", "00", 1, null);
            Sql(insertCase, lists[1], "2024/00001", new DateTime(2024, 3, 1), "Festeavgift", "B", "002", 1, null);
            Sql(insertCase, lists[2], "2024/00001", new DateTime(2024, 2, 1), "Kirkebakken", "B", "002", 1, null);
            // Every document is inserted with status 'F'; the DokType values I, U and N give the
            // three record types used here.
            string insertDoc = "INSERT INTO tbDokumenter (AListeId, Navn, Filnavn, SakNr, DokLøpeNr, Dato, DokType, Status, SaksBehandler, A_Navn, A_Postnummer) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'F', 'Kari Nordmann', @p7, @p8)";
            Sql(insertDoc, listId, "Søknad om utvidelse", "utvidelse.pdf", "2024/00011", "00021/2024", new DateTime(2024, 4, 2), "I", "Nordby kommune", "0150");
            Sql(insertDoc, listId, "Svar på søknad om utvidelse", "svar-utvidelse.pdf", "2024/00011", "00022/2024", new DateTime(2024, 4, 5), "U", "", "");
            // MAX(Id) is the row just inserted only when nothing else writes tbDokumenter at the
            // same time and ids increase.
            int svar = DBUtils.GetScalarFromSql<int>(ConnectionString, "SELECT MAX(Id) FROM tbDokumenter", false);
            // The recipient of the reply goes in tbAvsMot, since its A_Navn is empty; the organ
            // order below gets no such row.
            Sql("INSERT INTO tbAvsMot (Id, DokumentId, Navn, Postadresse, Postnr, Poststed, MainReceiver) VALUES (@p0, @p1, 'Nordby kommune', 'Rådhuset', '0150', 'Oslo', 1)", Guid.NewGuid(), svar);
            Sql(insertDoc, listId, "Leiekontrakt", "leiekontrakt.pdf", "2024/00012", "00023/2024", new DateTime(2024, 4, 9), "N", "", "0150");
            Sql(insertDoc, listId, "Tilbud på gjerde", "gjerde.pdf", "2024/00013", "00001/2024", new DateTime(2024, 1, 3), "I", "Gjerde AS", "0150");
            Sql(insertDoc, listId, "Bestilling av orgel", "orgel.pdf", "2024/00014", "00024/2024", new DateTime(2024, 4, 20), "U", "", "");
            // The postal code 0150 used by the documents and tbAvsMot gets its city here.
            Sql("INSERT INTO tbZip (Zip, City) VALUES (@p0, @p1)", "0150", "Oslo");
            Directory.CreateDirectory(docPath);
            // These names must match the Filnavn values above. WriteAllText overwrites existing
            // files, and each file holds only a short PDF header, a line with its name and an end
            // marker.
            foreach (string file in new[] { "utvidelse.pdf", "svar-utvidelse.pdf", "leiekontrakt.pdf", "gjerde.pdf", "orgel.pdf" })
                File.WriteAllText(Path.Combine(docPath, file), "%PDF-1.4\n% " + file + "\n%%EOF\n");
            return listId;
        }
    }
}
