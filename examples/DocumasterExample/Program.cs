/*
 * Drives every DocumasterWrapper call once against a case database and an archive proxy, then
 * prints what each side holds afterwards. Main builds the wrapper from App.config and saves its
 * settings. It makes sure the "Saksarkiv" series exists and puts in the list rows through
 * PutInRows when the database has none. It then loads cases and documents with NHibernate and
 * uploads a case, the second case's documents and the meeting documents, and closes the first case
 * file. ConnectionString, Customer and the helpers Sql, Print, Call and SetUpArchive are used
 * unqualified through the static import of ExampleHosts, after Init has been given the settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using CommonUtils;
using DocumasterIntegration;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using LabSakData.Entities;
using log4net.Config;
using NHibernate;
using Quanefen.Acta.DocumasterModels;

using static DocumasterExample.ExampleHosts;

namespace DocumasterExample
{
    /// <summary>
    /// The caller's part of DocumasterIntegration: reads its settings (App.config), creates Notifier and
    /// DocumasterWrapper, and calls each of its methods on rows of the case database (put in first when the database
    /// has no archive list "Saksarkiv"), then prints what the archive proxy and the case database hold.
    /// Usage, after the stand-ins (README): mono DocumasterExample.exe
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Notifier's messages go to log4net, here the console (App.config).
            XmlConfigurator.Configure();
            var settings = ConfigurationManager.AppSettings;
            // Init takes the settings before any of the ExampleHosts members is read on the
            // following lines.
            ExampleHosts.Init(settings);
            string admUnit = settings["AdministrativeUnit"];
            // DocPath is resolved against the executable's directory, so a relative setting does
            // not depend on the working directory; a rooted DocPath is kept as is by Path.Combine.
            string docPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["DocPath"]);
            // The same docPath goes to the wrapper and to PutInRows, which writes the document
            // files under it.
            var wrapper = new DocumasterWrapper(ConnectionString, "", "", "", docPath, new Notifier(), Customer, settings["DMProxyUrl"]);

            // .Result blocks until the task ends; a failed task throws here as an
            // AggregateException and stops the run.
            Console.WriteLine("SaveSettings: " + wrapper.SaveSettings(true, "https://arkiv.example:8083/", "labsak", "passord", Guid.NewGuid(), "", "").Result);
            // The series is set up only when the proxy reports none of that name, so later runs
            // reuse it.
            if (wrapper.GetSeriesByName("Saksarkiv").Result.Count == 0)
                SetUpArchive("Saksarkiv", "Arkivnøkkel");
            foreach (DocumasterSerie serie in wrapper.GetSeries().Result)
                Console.WriteLine("GetSeries: " + serie.Id + " " + serie.Title);
            // Single throws when the proxy returns zero or several series named "Saksarkiv", so a
            // duplicate name stops the run here.
            long serieId = wrapper.GetSeriesByName("Saksarkiv").Result.Single().Id;
            Console.WriteLine("GetSeriesByName(Saksarkiv): " + serieId);

            // A result of 0 is taken below as "no list row yet", so PutInRows writes its rows only
            // on the first run against an empty database.
            int listId = DBUtils.GetScalarFromSql<int>(ConnectionString, "SELECT Id FROM tbArkivListe WHERE ArkivNavn = @Navn", false, new SqlParameter("Navn", "Saksarkiv"));
            if (listId == 0)
                listId = PutInRows(serieId, docPath);

            // The entities as the programs load them: NHibernate with the LabSakData mappings.
            List<ArkivSak> cases;
            List<Dokument> docs;
            // The session factory uses the SQL Server 2005 dialect with every fluent mapping in
            // the assembly that holds ArkivSak.
            ISessionFactory sf = Fluently.Configure().Database(MsSqlConfiguration.MsSql2005.ConnectionString(ConnectionString))
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<ArkivSak>()).BuildSessionFactory();
            using (ISession session = sf.OpenSession())
            {
                // Ordering by Saksnummer puts "2024/00001" before "2024/00002", so with
                // PutInRows's rows cases[0] is the case with no documents and cases[1] the case
                // with two.
                cases = session.Query<ArkivSak>().Where(c => c.AlisteId.Id == listId).OrderBy(c => c.Saksnummer).ToList();
                docs = session.Query<Dokument>().Where(d => d.AListeId == listId).OrderBy(d => d.ID).ToList();
                // Mottakere is loaded while the session is open; the session is disposed at the
                // end of this block, and the recipients are read later during the uploads.
                foreach (Dokument doc in docs)
                    NHibernateUtil.Initialize(doc.Mottakere);
            }

            // At least two cases are needed here; fewer makes the indexer throw
            // ArgumentOutOfRangeException.
            ArkivSak first = cases[0], second = cases[1];
            Console.WriteLine("UploadArchiveCase " + first.Saksnummer + ": " + wrapper.UploadArchiveCase(first, admUnit, serieId));
            // Documents are matched to the second case by SakNr, which with PutInRows's rows gives
            // the application "00004/2024" and the reply "00005/2024".
            foreach (Dokument doc in docs.Where(d => d.SakNr == second.Saksnummer))
                Console.WriteLine("UploadToDocumaster " + second.Saksnummer + " " + doc.DokLøpeNr + ": " + wrapper.UploadToDocumaster(second, doc, admUnit, serieId).Result);
            var meetings = new List<Guid>();
            foreach (Dokument doc in docs.Where(d => d.BrowseType == (int)DocBrowseType.dtInnkalling || d.BrowseType == (int)DocBrowseType.dtMøtebok))
            {
                // One archive case file per meeting, dated by its first document: its id is recorded with
                // the first document sent.
                Guid remoteId = DBUtils.GetScalarFromSql<Guid>(ConnectionString, "SELECT RemoteId FROM DocumasterTransfersForMeeting WHERE MeetingId = @MeetingId AND AlisteId = @AlisteId", false,
                    new SqlParameter("MeetingId", doc.MøteId), new SqlParameter("AlisteId", listId));
                // The lookup runs again for each document, so once the first document of a meeting
                // has stored its id, the second finds it and passes exists as true with the same
                // remote id.
                bool exists = remoteId != Guid.Empty;
                if (!exists)
                    remoteId = Guid.NewGuid();
                // Both meeting documents from PutInRows have MøteId 3, so each gets the earlier of
                // the two dates; Dato.Value throws if any document of the meeting has no date.
                DateTime meetingDate = docs.Where(d => d.MøteId == doc.MøteId).Min(d => d.Dato.Value);
                Console.WriteLine("UploadMeetingDoc " + doc.Navn + ": " + wrapper.UploadMeetingDoc(exists, remoteId, "00", listId, doc.MøteId, meetingDate, doc.UtvalgsNavn, doc, admUnit, serieId).Result);
                // A meeting with two documents adds its id twice; Distinct at the listing below
                // keeps one.
                meetings.Add(remoteId);
            }
            Console.WriteLine("CloseCaseFile " + first.Saksnummer + ": " + wrapper.CloseCaseFile(first.DocumasterId, null).Result);

            Console.WriteLine();
            Console.WriteLine("The archive proxy holds:");
            // The archive part is looked up by the series id, and its primary classification
            // system selects the classes to list.
            var part = Call<DMServiceResponse<DMArchivePart>>("ArchiveDM/GetArchivePartByDocumasterId", serieId).ResponseValue;
            foreach (DMKlass klass in Call<DMServiceResponseList<DMKlass>>("ClassificationDM/GetClassesByClassificationSystemId?classificationSystemId=" + part.PrimaryKlassificationSystem.DocumasterId).Entities)
                Console.WriteLine("  class " + klass.DocumasterId + " " + klass.ClassCode + " " + klass.Title + ", parent " + (klass.ParentClassDocumasterId ?? "-"));
            foreach (Guid id in new[] { first.DocumasterId, second.DocumasterId }.Concat(meetings.Distinct()))
            {
                // Each id, from the two cases and each meeting, is looked up on the proxy as the
                // case file's external id.
                DMCaseFile caseFile = Call<DMServiceResponse<DMCaseFile>>("CaseFileDM/GetCaseFileByExternalId", id.ToString()).ResponseValue;
                Console.WriteLine("  case file " + caseFile.DocumasterId + " (" + caseFile.Id + ") " + caseFile.CaseYear + "/" + caseFile.CaseSequenceNumber + " '" + caseFile.CaseTitle
                    + "', class " + caseFile.Klass.ClassCode + ", status " + caseFile.CaseStatus.Code + (caseFile.CaseCloseDate == null ? "" : ", closed " + caseFile.CaseCloseDate));
                foreach (DMDocumentRegistryEntry entry in caseFile.DocumentRegistryEntries)
                    Console.WriteLine("    entry " + entry.RecordYear + "/" + entry.RecordSequenzeNumber + " '" + entry.Title + "', type " + entry.RecordType.Code
                        + ", parties " + string.Join("; ", entry.CorrespondenceParties.Select(p => p.CorrespondencePartyType.Code + " " + p.Name + " " + p.PostalCode + " " + p.City))
                        + ", files " + string.Join("; ", entry.DocumentObjects.SelectMany(o => o.DocumentVersions).Select(v => v.FileName + " " + v.FileSize + " bytes")));
            }

            Console.WriteLine();
            Console.WriteLine("The case database holds:");
            // The helper queries name their arguments @p0, @p1 and so on, in the order the values
            // are passed.
            Print("SELECT Id, Saksnummer, DocumasterId, DocumasterTransferDate, DocumasterArchiveStatus FROM tbArkivSaker WHERE AlisteId = @p0", listId);
            Print("SELECT Id, DokLøpeNr, BrowseType, DocumasterId, TransferDateDocumaster FROM tbDokumenter WHERE AListeId = @p0", listId);
            Print("SELECT RemoteId, MeetingId, Utvalg, Innkalling_Id, Motebok_Id, DateTransferred FROM DocumasterTransfersForMeeting WHERE AlisteId = @p0", listId);
        }

        // An archive list tied to the archive part, its classes, two cases with documents and a
        // meeting's notice and minutes, with their files under the document path.
        private static int PutInRows(long serieId, string docPath)
        {
            // The list row ties the list name to the archive series id that Main got from the
            // proxy.
            Sql("INSERT INTO tbArkivListe (ArkivNavn, DocumasterSerieId) VALUES (@p0, @p1)", "Saksarkiv", serieId);
            // The new list's id is read back by name for the rows below.
            int listId = DBUtils.GetScalarFromSql<int>(ConnectionString, "SELECT Id FROM tbArkivListe WHERE ArkivNavn = @Navn", false, new SqlParameter("Navn", "Saksarkiv"));
            // Far names each code's parent: '0' is the root, '00' sits under it, and '002' and
            // '003' sit under '00'. The two cases use '002' and '003' as their ArkivNøkkel.
            Sql("INSERT INTO tbArkivkoder (AListeId, KKode, Navn, Far) VALUES (@p0, '0', 'Fellesfunksjoner', NULL), (@p0, '00', 'Administrasjon', '0'), "
                + "(@p0, '002', 'Kirkegårder', '00'), (@p0, '003', 'Utleie', '00')", listId);
            // Postal code 0150 is the code used by the application's sender and the reply's
            // recipient below.
            Sql("INSERT INTO tbZip (Zip, City) VALUES (@p0, @p1)", "0150", "Oslo");
            string insertCase = "INSERT INTO tbArkivSaker (AlisteId, Saksnummer, Saksdato, SaksTittel, Status, ArkivNøkkel, Saksansvarlig, SaksAnsvId, AntallDok) VALUES (@p0, @p1, @p2, @p3, 'B', @p4, 'Kari Nordmann', 7, @p5)";
            Sql(insertCase, listId, "2024/00001", new DateTime(2024, 1, 15), "Ny kirkegård på Nordby", "002", 0);
            // The second case has AntallDok 2, matching the two documents inserted with SakNr
            // "2024/00002".
            Sql(insertCase, listId, "2024/00002", new DateTime(2024, 2, 1), "Leie av menighetssalen", "003", 2);
            string insertDoc = "INSERT INTO tbDokumenter (AListeId, Navn, Filnavn, SakNr, DokLøpeNr, Dato, DokType, Status, SaksBehandler, A_Navn, A_Postnummer, BrowseType, MøteId, Utv_Navn) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'J', 'Kari Nordmann', @p7, @p8, @p9, @p10, @p11)";
            // The values after the date are DokType, A_Navn, A_Postnummer, BrowseType, MøteId and
            // Utv_Navn. Case documents pass BrowseType 0 and MøteId 0.
            Sql(insertDoc, listId, "Søknad om leie", "soknad.pdf", "2024/00002", "00004/2024", new DateTime(2024, 2, 1), "I", "Ola Nordmann", "0150", 0, 0, null);
            Sql(insertDoc, listId, "Svar på søknad om leie", "svar.pdf", "2024/00002", "00005/2024", new DateTime(2024, 2, 5), "U", "", "", 0, 0, null);
            // MAX(Id) read right after the insert gives the reply's id, as long as no other
            // document row is inserted in between; the recipient row is tied to it.
            int svar = DBUtils.GetScalarFromSql<int>(ConnectionString, "SELECT MAX(Id) FROM tbDokumenter", false);
            Sql("INSERT INTO tbAvsMot (Id, DokumentId, Navn, Postadresse, Postnr, Poststed, MainReceiver) VALUES (@p0, @p1, 'Ola Nordmann', 'Storgata 1', '0150', 'Oslo', 1)", Guid.NewGuid(), svar);
            // The notice and the minutes have no SakNr and share MøteId 3 and the committee name.
            // They differ in BrowseType, 23 and 24.
            Sql(insertDoc, listId, "Innkalling til møte i Fellesrådet", "innkalling.pdf", null, "00006/2024", new DateTime(2024, 3, 1), "U", "", "", 23, 3, "Fellesrådet");
            Sql(insertDoc, listId, "Møtebok fra møte i Fellesrådet", "motebok.pdf", null, "00007/2024", new DateTime(2024, 3, 10), "U", "", "", 24, 3, "Fellesrådet");
            // CreateDirectory does nothing when the folder exists, and WriteAllText replaces
            // existing files.
            Directory.CreateDirectory(docPath);
            foreach (string file in new[] { "soknad.pdf", "svar.pdf", "innkalling.pdf", "motebok.pdf" })
                File.WriteAllText(Path.Combine(docPath, file), "%PDF-1.4\n% " + file + "\n%%EOF\n");
            return listId;
        }
    }
}
