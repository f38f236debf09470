/*
 * Prepares the input that a PDF queue client reads, in place of the program that normally fills
 * the queue. Main checks its three arguments, writes registry values under the current user, and
 * writes five files into the Document folder under the server path. It then inserts, on one open
 * connection, one document whose content is held in tbDokumenter and six tblPdfQue rows through
 * Queue. The document insert runs first because its new id is the DocId of the in-database queue
 * row.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace LabsakPdfClientQueue
{
    /// <summary>
    /// Example for LabsakPdfClient, in place of the case-handling program that fills tblPdfQue:
    /// sets the registry values ProgramSettings and PdfQue read, writes a few documents to
    /// SERVERPATH/Document and queues them for the user, with one document held in tbDokumenter,
    /// one that can't be converted and a group of two to merge and e-mail.
    ///
    ///   mono LabsakPdfClientQueue.exe DATASOURCE SERVERPATH USERID
    ///   (for example 127.0.0.1,14330 /tmp/labsak/ 7)
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Key shared by the four Settings values written below.
        /// </summary>
        private const string Settings = @"HKEY_CURRENT_USER\Software\Fenlatia Data AS\TelsaLia Saksbehandler\Settings";

        public static int Main(string[] args)
        {
            // A wrong argument count exits with code 2 before anything is written.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: LabsakPdfClientQueue DATASOURCE SERVERPATH USERID");
                return 2;
            }
            string dataSource = args[0], serverPath = args[1];
            // Int32.Parse throws FormatException for a non-numeric user id, still before any
            // registry value or file is written.
            int user = Int32.Parse(args[2]);
            // Registry.SetValue creates the key when it is missing and stores each string as a
            // string value. ServerPath is the same folder that gets the Document subfolder below.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Fenlatia Data AS\TelsaLia Saksbehandler\Paths", "ServerPath", serverPath);
            Registry.SetValue(Settings, "StoreDocumentsInDatabase", "no");
            Registry.SetValue(Settings, "Provider", "SQLOLEDB.1");
            Registry.SetValue(Settings, "DataSource", dataSource);
            Registry.SetValue(Settings, "Catalog", "LabSak");
            // LastLogin gets the same user id that Queue writes as AddedByUser.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Fenlatia Data AS\TelsaLia Login Manager\Settings", "LastLogin", user.ToString());

            string documents = Path.Combine(serverPath, "Document");
            Directory.CreateDirectory(documents);
            File.WriteAllText(Path.Combine(documents, "Brev til menighetsrådet.txt"), "Til menighetsrådet\n\nVi viser til møtet i mars og sender med referatet.\n\nMed vennlig hilsen\nKirkevergen\n");
            // A 400 by 240 white image with an ellipse at 40,40 of size 320 by 160, which ends at
            // 360,200 and so leaves a 40-pixel margin on each side.
            using (var bitmap = new Bitmap(400, 240))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.FillEllipse(Brushes.SteelBlue, 40, 40, 320, 160);
                }
                bitmap.Save(Path.Combine(documents, "Kart over kirkegården.png"), ImageFormat.Png);
            }
            File.WriteAllBytes(Path.Combine(documents, "Gammelt skjema.doc"), new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
            File.WriteAllText(Path.Combine(documents, "Saksliste.txt"), "Saksliste\n\nSak 1/26 Godkjenning av innkalling\nSak 2/26 Budsjett\n");
            File.WriteAllText(Path.Combine(documents, "Budsjett.txt"), "Budsjett 2026\n\nDrift: 1 200 000\nVedlikehold: 350 000\n");

            string connectionString = "Data Source=" + dataSource + ";Initial Catalog=LabSak;User ID=sa;Password=sa";
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // SCOPE_IDENTITY returns the id made by this batch's insert as a numeric value,
                // hence the Convert.ToInt32 below.
                var document = new SqlCommand("INSERT INTO tbDokumenter (AListeId, Navn, Filnavn, DocData) VALUES (@p0, @p1, @p2, @p3); SELECT SCOPE_IDENTITY()", connection);
                document.Parameters.AddWithValue("@p0", 1);
                document.Parameters.AddWithValue("@p1", "Referat");
                document.Parameters.AddWithValue("@p2", "Referat.txt");
                document.Parameters.AddWithValue("@p3", Encoding.UTF8.GetBytes("Referat fra menighetsrådets møte\n\nTil stede: alle.\n"));
                // This id is the only DocId backed by a row inserted here; the file queue rows use
                // the fixed ids 101 to 105.
                int referat = Convert.ToInt32(document.ExecuteScalar());

                Queue(connection, user, 101, "Brev til menighetsrådet.txt", false, Guid.Empty, 0, null);
                Queue(connection, user, 102, "Kart over kirkegården.png", false, Guid.Empty, 0, null);
                Queue(connection, user, 103, "Gammelt skjema.doc", false, Guid.Empty, 0, null);
                Queue(connection, user, referat, "Referat.txt", true, Guid.Empty, 0, null);
                // The last two rows share one GroupId and one address, with ItemIndex 1 and 2
                // giving their order. The other rows pass Guid.Empty, 0 and no address.
                Guid group = Guid.NewGuid();
                Queue(connection, user, 104, "Saksliste.txt", false, group, 1, "post@menighet.example");
                Queue(connection, user, 105, "Budsjett.txt", false, group, 2, "post@menighet.example");
            }
            Console.WriteLine("queued 6 documents for user " + user + " in " + documents);
            return 0;
        }

        private static void Queue(SqlConnection connection, int user, int docId, string filename, bool inDatabase, Guid group, int index, string email)
        {
            var command = new SqlCommand("INSERT INTO tblPdfQue (PK_QueId, DocId, AlisteId, AKode, DocName, Filename, AddedByUser, DateAdded, DocInDatabase, SendToEmail, GroupId, ItemIndex)"
                + " VALUES (@p0, @p1, @p10, @p11, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", connection);
            command.Parameters.AddWithValue("@p0", Guid.NewGuid());
            command.Parameters.AddWithValue("@p1", docId);
            command.Parameters.AddWithValue("@p2", Path.GetFileNameWithoutExtension(filename));
            command.Parameters.AddWithValue("@p3", filename);
            command.Parameters.AddWithValue("@p4", user);
            // DateTime.Now is local time.
            command.Parameters.AddWithValue("@p5", DateTime.Now);
            command.Parameters.AddWithValue("@p6", inDatabase);
            // A null address is stored as an empty string; a parameter whose value is null would
            // be sent with no value at all.
            command.Parameters.AddWithValue("@p7", (object)email ?? "");
            command.Parameters.AddWithValue("@p8", group);
            command.Parameters.AddWithValue("@p9", index);
            command.Parameters.AddWithValue("@p10", 1);
            command.Parameters.AddWithValue("@p11", "A");
            command.ExecuteNonQuery();
        }
    }
}
