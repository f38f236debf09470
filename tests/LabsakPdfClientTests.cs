/*
 * Runs the PDF queue program against a SQL Server database and a PDF conversion service started
 * for each test, then checks the rows, PDF versions and mail files it leaves behind. Each test
 * instance gets its own temporary root folder and writes the program's settings into the current
 * user's registry. It also rewrites the program's configuration file so its service endpoint
 * points at the local service, and only then creates PdfQue inside a new application domain
 * through PdfQueHost. Tests seed tblPdfQue, tbDokumenter and tbPdfDocuments with the helper
 * methods, call one PdfQue method through the host proxy, and inspect the tables afterwards with
 * direct SQL. Dispose unloads the domain before it stops the service and database and deletes the
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using LabsakPdfClient;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// PdfQue as fPdfClient makes it (ProgramSettings from the registry), in an application domain
    /// of its own that reads the program's configuration file.
    /// </summary>
    public sealed class PdfQueHost : MarshalByRefObject
    {
        /// <summary>
        /// Built once in the constructor, so the settings are read when the test class creates the
        /// host. Each test makes a new domain and so gets a new PdfQue.
        /// </summary>
        private readonly PdfQue que;

        /// <summary>
        /// Runs inside the new application domain, so ProgramSettings sees the registry values and
        /// the configuration file the test constructor prepared. Those must be in place before the
        /// host is created.
        /// </summary>
        public PdfQueHost()
        {
            var settings = new ProgramSettings();
            que = new PdfQue(settings.LabSakConnectionString, settings.UserId, settings.DocumentPath);
        }

        /// <summary>
        /// Turns each queued document into "DocId Filename" and sorts the strings, so a test
        /// compares plain strings in a fixed order that cross the domain boundary by value. For
        /// example, DocId 1 with brev.docx becomes "1 brev.docx".
        /// </summary>
        public string[] LoadQue() { return que.LoadQue().Select(d => d.DocId + " " + d.Filename).OrderBy(s => s).ToArray(); }
        /// <summary>
        /// Like the methods below, this passes straight through to PdfQue. The host derives from
        /// MarshalByRefObject, so the test domain calls through a proxy and the work runs in the
        /// host's domain.
        /// </summary>
        public void ProcessQue() { que.ProcessQue(); }
        public void ProcessFile(string filename) { que.ProcessFile(filename); }
        public void ProcessGroupedDocsForMerging() { que.ProcessGroupedDocsForMerging(); }
        public void ClearQue() { que.ClearQue(); }
    }

    // PdfQue's work against the SqlServer and PdfService stand-ins.
    public sealed class LabsakPdfClientTests : IDisposable
    {
        /// <summary>
        /// The logged-in user id written to LastLogin. Queue tags rows with it unless a test passes
        /// another user, such as 8, for rows that are not this user's.
        /// </summary>
        private const int User = 7;
        /// <summary>
        /// A new folder for each test instance, ending in a slash so paths like root + "Document"
        /// can be built by concatenation; Dispose deletes it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "labsak-" + Guid.NewGuid().ToString("N")) + "/";
        private readonly Database db = new Database();
        /// <summary>
        /// Started with --mail pointing at root/mail, the folder the merge test reads the sent
        /// mails from.
        /// </summary>
        private readonly StandIn service;
        private readonly AppDomain domain;
        private readonly PdfQueHost que;

        /// <summary>
        /// The order matters: the folder, the service, the registry values and the configuration
        /// copy must all exist before the domain is created, because PdfQueHost reads its settings
        /// in its constructor.
        /// </summary>
        public LabsakPdfClientTests()
        {
            // Documents kept as files are read from root/Document.
            Directory.CreateDirectory(root + "Document");
            service = new StandIn("PdfService", "--mail", "\"" + root + "mail\"");
            const string settings = @"Software\Fenlatia Data AS\TelsaLia Saksbehandler\Settings";
            SetRegistry(@"Software\Fenlatia Data AS\TelsaLia Saksbehandler\Paths", "ServerPath", root);
            SetRegistry(settings, "StoreDocumentsInDatabase", "no");
            SetRegistry(settings, "Provider", "SQLOLEDB.1");
            // SQL Server takes "host,port" here, so the program reaches the database on the port
            // it listens on.
            SetRegistry(settings, "DataSource", "127.0.0.1," + db.Port);
            SetRegistry(settings, "Catalog", "LabSak");
            // Makes user 7 the logged-in user whose queue the program works on.
            SetRegistry(@"Software\Fenlatia Data AS\TelsaLia Login Manager\Settings", "LastLogin", User.ToString());
            // The program's configuration with the service endpoint moved to the stand-in. Mono
            // reads a configuration file once per application domain, so each test makes one.
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            // Single() fails if the shipped configuration has no endpoint element or more than
            // one.
            XDocument config = XDocument.Load(Path.Combine(bin, "LabsakPdfClient.exe.config"));
            config.Descendants("endpoint").Single().SetAttributeValue("address", service.Url + "PdfService");
            config.Save(root + "LabsakPdfClient.exe.config");
            // ApplicationBase is the test binaries folder so the new domain loads the same
            // assemblies; ConfigurationFile is the rewritten copy under root.
            domain = AppDomain.CreateDomain("LabsakPdfClient", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = root + "LabsakPdfClient.exe.config" });
            // Constructs PdfQueHost inside the new domain and hands back a proxy to it.
            que = (PdfQueHost)domain.CreateInstanceAndUnwrap(typeof(PdfQueHost).Assembly.FullName, typeof(PdfQueHost).FullName);
        }

        public void Dispose()
        {
            // The domain is unloaded first, so nothing in it still uses the service, the database
            // or the files while they are torn down.
            AppDomain.Unload(domain);
            service.Dispose();
            db.Dispose();
            // The recursive delete removes documents, mails and the configuration copy together.
            Directory.Delete(root, true);
        }

        // Closing the key writes it to Mono's registry files, where the other domain reads it.
        private static void SetRegistry(string path, string name, string value)
        {
            // CreateSubKey opens the key when it already exists, so each test overwrites the
            // values left by the one before.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }

        private Guid Queue(int docId, string filename, bool inDatabase = false, Guid group = default(Guid), int index = 0, string email = "", int user = User)
        {
            Guid id = Guid.NewGuid();
            db.Execute("INSERT INTO tblPdfQue (PK_QueId, DocId, AlisteId, AKode, DocName, Filename, AddedByUser, DateAdded, DocInDatabase, SendToEmail, GroupId, ItemIndex)"
                + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                id, docId, 3, "A", Path.GetFileNameWithoutExtension(filename), filename, user, DateTime.Now, inDatabase, email, group, index);
            return id;
        }

        private string Document(string name, string text)
        {
            // Writes a source document into root/Document and returns its full path.
            File.WriteAllText(root + "Document/" + name, text);
            return root + "Document/" + name;
        }

        private int StoredDocument(string text)
        {
            // Stores the text's UTF-8 bytes in tbDokumenter and returns the new identity.
            // SCOPE_IDENTITY() comes back as a decimal, hence Convert.ToInt32.
            return Convert.ToInt32(db.Scalar("INSERT INTO tbDokumenter (AListeId, Navn, DocData) VALUES (@p0, @p1, @p2); SELECT SCOPE_IDENTITY()", 3, "Referat", Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// Records an existing version 1 with the given checksum. A different checksum makes the
        /// next conversion version 2, and an equal one marks the document as unchanged.
        /// </summary>
        private void PdfVersion(int docId, string checksum)
        {
            db.Execute("INSERT INTO tbPdfDocuments (PK_PdfId, DocId, AlisteId, Version, DocName, CreatedUserId, CreatedDateTime, Checksum) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                Guid.NewGuid(), docId, 3, 1, "forrige", User, DateTime.Now, checksum);
        }

        /// <summary>
        /// MD5 of the source bytes as uppercase hex, two digits per byte (the byte 0x0A gives
        /// "0A"), the form the tests compare against tbPdfDocuments.Checksum.
        /// </summary>
        private static string Checksum(byte[] data)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(data).Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Reads one column of one queue row, with the column name spliced into the SQL. Once the
        /// row is gone the tests expect null.
        /// </summary>
        private object QueValue(string column, Guid id)
        {
            return db.Scalar("SELECT " + column + " FROM tblPdfQue WHERE PK_QueId = @p0", id);
        }

        private int Count(string table)
        {
            // COUNT(*) is an int in SQL Server, so the boxed result casts straight to int.
            return (int)db.Scalar("SELECT COUNT(*) FROM " + table);
        }

        private static int Pages(byte[] pdf)
        {
            // Counts page objects. The lookahead skips "/Type /Pages", the page-tree node, so a
            // PDF holding "/Type /Pages" and one "/Type /Page" counts 1.
            return Regex.Matches(Encoding.ASCII.GetString(pdf), @"/Type\s*/Page(?!s)").Count;
        }

        [Fact]
        public void WindowShowsTheLoggedInUsersQueue()
        {
            Queue(1, "brev.docx");
            Queue(2, "notat.txt");
            Queue(3, "annen.txt", user: 8);

            // Only user 7's two rows come back, sorted; the row added by user 8 is left out.
            Assert.Equal(new[] { "1 brev.docx", "2 notat.txt" }, que.LoadQue());
        }

        [Fact]
        public void WaitingDocumentsOnDiskAndInTheDatabaseBecomeTheirNextPdfVersion()
        {
            Queue(99, "slettet.txt", inDatabase: true); // no such document: the row is dropped
            Document("brev.txt", "Til menighetsrådet\nMøtet flyttes.");
            Queue(11, "brev.txt");
            // The earlier version's checksum "eldre" differs from the file's MD5, so brev.txt must
            // become version 2.
            PdfVersion(11, "eldre");
            int stored = StoredDocument("Referat fra møtet");
            // A database document with no earlier version gets version 1.
            Queue(stored, "referat.txt", inDatabase: true);

            que.ProcessQue();

            // All three rows are gone: two converted and one dropped.
            Assert.Equal(0, Count("tblPdfQue"));
            Assert.Equal(2, db.Scalar("SELECT MAX(Version) FROM tbPdfDocuments WHERE DocId = 11"));
            // The stored checksum is that of the source bytes, not of the produced PDF.
            Assert.Equal(Checksum(File.ReadAllBytes(root + "Document/brev.txt")), db.Scalar("SELECT Checksum FROM tbPdfDocuments WHERE DocId = 11 AND Version = 2"));
            Assert.Equal(Checksum(Encoding.UTF8.GetBytes("Referat fra møtet")), db.Scalar("SELECT Checksum FROM tbPdfDocuments WHERE DocId = @p0 AND Version = 1", stored));
            // Each produced PDF starts with the %PDF- header and holds one page for its short
            // text.
            foreach (byte[] pdf in new[] { db.Scalar("SELECT DocData FROM tbPdfDocuments WHERE DocId = 11 AND Version = 2"), db.Scalar("SELECT DocData FROM tbPdfDocuments WHERE DocId = @p0", stored) })
            {
                Assert.Equal("%PDF-", Encoding.ASCII.GetString(pdf, 0, 5));
                Assert.Equal(1, Pages(pdf));
            }
        }

        [Fact]
        public void FailedAndMissingDocumentsWaitAgainWithRetryRaised()
        {
            // skjema.doc exists but holds only four bytes; the test expects it to be retried just
            // like the absent mangler.txt.
            File.WriteAllBytes(root + "Document/skjema.doc", new byte[] { 0xD0, 0xCF, 0x11, 0xE0 });
            Guid failing = Queue(21, "skjema.doc");
            Guid missing = Queue(22, "mangler.txt");

            // Two runs: each failed attempt raises RetryTimes by one and puts the row back to
            // status 0.
            que.ProcessQue();
            que.ProcessQue();

            foreach (Guid id in new[] { failing, missing })
            {
                Assert.Equal(0, QueValue("QueStatus", id));
                Assert.Equal(2, QueValue("RetryTimes", id));
                Assert.IsType<DateTime>(QueValue("LastProcessed", id));
            }
            // Neither row produced a PDF version.
            Assert.Equal(0, Count("tbPdfDocuments"));
        }

        [Fact]
        public void UnchangedDocumentIsNotConvertedAgain()
        {
            string file = Document("vedtak.txt", "Vedtak");
            Queue(23, "vedtak.txt");
            // The recorded checksum equals the file's, so the run removes the row without writing
            // a new version.
            PdfVersion(23, Checksum(File.ReadAllBytes(file)));

            que.ProcessQue();

            Assert.Equal(0, Count("tblPdfQue"));
            Assert.Equal(1, Count("tbPdfDocuments"));
        }

        [Fact]
        public void FileMonitorConvertsTheReportedFile()
        {
            Document("notat.txt", "Notat");
            Document("annet.txt", "Annet");
            Queue(31, "notat.txt");
            Guid other = Queue(32, "annet.txt");

            // The watcher reports the file under the document path it watches.
            que.ProcessFile(Path.Combine(root + "Document\\", "notat.txt"));

            // Only notat.txt was converted, as version 1; the other row keeps status 0 and retry 0
            // and stays queued.
            Assert.Equal(1, db.Scalar("SELECT Version FROM tbPdfDocuments WHERE DocId = 31"));
            Assert.Equal(1, Count("tbPdfDocuments"));
            Assert.Equal(new object[] { 0, 0 }, new[] { QueValue("QueStatus", other), QueValue("RetryTimes", other) });
            Assert.Equal(1, Count("tblPdfQue"));
        }

        [Fact]
        public void GroupsOnDiskAndInTheDatabaseAreMergedAndMailedAsOnePdfEach()
        {
            // Two group keys: one for rows whose documents are files, one for a row whose document
            // is stored in the database.
            Guid onDisk = Guid.NewGuid(), inDatabase = Guid.NewGuid();
            Document("saksliste.txt", "Saksliste");
            Document("budsjett.txt", "Budsjett");
            // Index 2 is queued before index 1; both rows go to the same address and end up in one
            // two-page PDF.
            Queue(42, "budsjett.txt", group: onDisk, index: 2, email: "rad@menighet.example");
            Queue(41, "saksliste.txt", group: onDisk, index: 1, email: "rad@menighet.example");
            Queue(StoredDocument("Protokoll"), "protokoll.txt", inDatabase: true, group: inDatabase, email: "leder@menighet.example");
            // A group of its own whose address is not a valid address, so the service refuses this
            // order.
            Guid refused = Queue(43, "budsjett.txt", group: Guid.NewGuid(), email: "ingen adresse");

            que.ProcessGroupedDocsForMerging();

            // The order the service refuses stays in the queue for the next call.
            Assert.Equal(1, Count("tblPdfQue"));
            Assert.Equal(refused, db.Scalar("SELECT PK_QueId FROM tblPdfQue WHERE QueStatus = 0"));
            // Each mail is a PDF and a text file with the address, named by the order.
            var pages = Directory.GetFiles(root + "mail", "*.txt").ToDictionary(
                mail => File.ReadAllLines(mail)[0], mail => Pages(File.ReadAllBytes(Path.ChangeExtension(mail, ".pdf"))));
            // Two mails: two pages for the disk group and one for the database group.
            Assert.Equal(2, pages.Count);
            Assert.Equal(2, pages["Til: rad@menighet.example"]);
            Assert.Equal(1, pages["Til: leder@menighet.example"]);
        }

        [Fact]
        public void ClearQueRemovesOnlyTheUsersRows()
        {
            Queue(51, "a.txt");
            Queue(52, "b.txt", group: Guid.NewGuid());
            Queue(53, "c.txt", user: 8);

            que.ClearQue();

            // ClearQue removed both of user 7's rows, grouped or not, and left user 8's row.
            Assert.Equal(8, db.Scalar("SELECT AddedByUser FROM tblPdfQue"));
            Assert.Equal(1, Count("tblPdfQue"));
        }

        [Fact]
        public void RowsStuckInProgressAreResetAndDayOldRowsDropped()
        {
            Guid never = Queue(61, "a.txt"), recent = Queue(62, "b.txt"), stale = Queue(63, "c.txt"), old = Queue(64, "d.txt");
            // All four rows are marked in progress (status 1) and then given different
            // last-processed and added times.
            db.Execute("UPDATE tblPdfQue SET QueStatus = 1");
            // Ten minutes ago still counts as running and forty minutes as stuck, so the cutoff
            // lies between the two.
            db.Execute("UPDATE tblPdfQue SET LastProcessed = @p0 WHERE PK_QueId = @p1", DateTime.Now.AddMinutes(-10), recent);
            db.Execute("UPDATE tblPdfQue SET LastProcessed = @p0 WHERE PK_QueId = @p1", DateTime.Now.AddMinutes(-40), stale);
            // Added two days ago, so the row is dropped even though LastProcessed is now.
            db.Execute("UPDATE tblPdfQue SET LastProcessed = @p0, DateAdded = @p1 WHERE PK_QueId = @p2", DateTime.Now, DateTime.Now.AddDays(-2), old);

            que.ProcessQue();

            // The never-processed row and the stale row go back to waiting with RetryTimes 1. The
            // recent row keeps status 1 and retry 0. The old row no longer exists, so QueValue
            // gives null.
            Assert.Equal(new object[] { 0, 1 }, new[] { QueValue("QueStatus", never), QueValue("RetryTimes", never) });
            Assert.Equal(new object[] { 1, 0 }, new[] { QueValue("QueStatus", recent), QueValue("RetryTimes", recent) });
            Assert.Equal(new object[] { 0, 1 }, new[] { QueValue("QueStatus", stale), QueValue("RetryTimes", stale) });
            Assert.Null(QueValue("QueStatus", old));
        }
    }
}
