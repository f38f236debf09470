/*
 * Drives UserManager's licence check, certificate handling and account mapping against two SQL
 * Server databases, and prints what each step returns or leaves in the tables. Main reads the
 * connection strings, starts a timer that answers the dialogs the library opens, and runs
 * CheckLicense once before Init and then at several sign-in and licence states. MapAccount then
 * maps a local account through the login form. Execute and Scalar seed rows and read results back,
 * each over its own connection.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NHibernate.Linq;
using PritaVoDataLayer.Data;
using ValteRio;

namespace ValteRioExample
{
    /// <summary>
    /// Does the COM host's part against the SQL Server and licence stand-ins (README, ValteRio):
    /// ValteRioExample.exe "user database connection string" ["case database connection string"]
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Set once in Main and read by MapAccount and the SQL helpers.
        /// </summary>
        private static string userDb, caseDb;

        [STAThread]
        public static int Main(string[] args)
        {
            // Exit code 2 means the user database connection string is missing.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: ValteRioExample.exe USER_DB_CONNECTION_STRING [CASE_DB_CONNECTION_STRING]");
                return 2;
            }
            userDb = args[0];
            // With one argument, user and case data share one database.
            caseDb = args.Length > 1 ? args[1] : args[0];
            // Under Mono a WCF call made on a thread whose SynchronizationContext is WinForms' own can
            // wait for its reply until it times out; UserManager sets a plain one, and forms keep it.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // The host answers each dialog the library opens, as a user would.
            var answer = new Timer { Interval = 100 };
            // This Timer is the Windows Forms one, so Tick runs on this thread and only while a
            // message loop runs, such as a modal dialog's.
            answer.Tick += (s, e) => AnswerDialogs();
            answer.Start();

            var manager = new UserManager();
            // A failure here is printed and the run goes on to Init.
            try { manager.CheckLicense(); }
            catch (Exception e) { Console.WriteLine("CheckLicense before Init: " + e.Message); }
            manager.Init(userDb, caseDb);
            // Execute binds the trailing values to @p0..@p3 in order.
            Execute(userDb, "INSERT INTO tbLamParish (Id, Name, Address, Zip, City) VALUES (1, @p0, @p1, @p2, @p3)", "Nordre sokn", "Kirkeveien 1", "1234", "Nordby");

            Console.WriteLine("CheckLicense, no licence row and nobody logged in: " + manager.CheckLicense());
            // Sets the login field directly, so CheckLicense sees a signed-in user with no sign-in
            // step.
            manager._LoginInfo = new LoginInfo { SSOId = Guid.NewGuid().ToString(), SSOUserName = "ola", AccessToken = "token-from-sign-in" };
            Console.WriteLine("CheckLicense, no licence row, signed in (request sent): " + manager.CheckLicense());
            Console.WriteLine("CheckLicense, request still pending: " + manager.CheckLicense());
            var orgSSOId = Guid.NewGuid();
            // There is no WHERE clause, so every licence row gets this organisation id.
            Execute(caseDb, "UPDATE tbOrganizationLicense SET OrganizationSSOId = @p0", orgSSOId);
            Console.WriteLine("CheckLicense, organisation " + orgSSOId + " (licence refused): " + manager.CheckLicense());
            Console.WriteLine("HasOrgLicense: " + manager.HasOrgLicense(orgSSOId));

            string certificate = Path.Combine(Path.GetTempPath(), "ValteRioExample", "client.p12");
            // Removes a file left by an earlier run, so the first ProcessCertificate call finds no
            // file.
            if (File.Exists(certificate)) File.Delete(certificate);
            manager.ProcessCertificate(certificate, orgSSOId.ToString());
            Console.WriteLine("ProcessCertificate, no file: file " + (File.Exists(certificate) ? "written" : "not written")
                + ", settings rows " + Scalar(caseDb, "SELECT COUNT(*) FROM DocumasterSettings"));
            // The fixed timestamp saved here is the one the later file is compared with.
            manager.SaveSetting("certificate password", new DateTime(2020, 1, 1));
            Console.WriteLine("SaveSetting: " + Scalar(caseDb, "SELECT CertificatePwd FROM DocumasterSettings") + ", " + Scalar(caseDb, "SELECT CertificateTimestamp FROM DocumasterSettings"));
            Directory.CreateDirectory(Path.GetDirectoryName(certificate));
            // Writing a file first sends the second ProcessCertificate call down its existing-file
            // path.
            File.WriteAllText(certificate, "old certificate");
            manager.ProcessCertificate(certificate, orgSSOId.ToString());
            Console.WriteLine("ProcessCertificate, file older than the server's: file " + (File.Exists(certificate) ? "kept" : "removed and requested again"));

            MapAccount();
            return 0;
        }

        // A local account, mapped to the signed-in user through the dialog Login shows when no account is mapped yet.
        private static void MapAccount()
        {
            // "hemmelig" hashed for user 7 as the desktop program stores it.
            Execute(userDb, "INSERT INTO tbSlsUsers (Id, Type, Name, Password, SecurityId, WinLogon, SSOUserId) VALUES (7, 2, @p0, @p1, 2, 0, @p2)", "Kari", "pb|vkqqq", Guid.Empty);
            // The Admin row is filtered out of the combo by the query below.
            Execute(userDb, "INSERT INTO tbSlsUsers (Id, Type, Name, Password, SecurityId, WinLogon, SSOUserId) VALUES (1, 2, 'Admin', '', 1, 0, @p0)", Guid.Empty);
            var ssoId = Guid.NewGuid();
            var form = new WinLoginForm { LoginInfo = new LoginInfo { SSOId = ssoId.ToString(), SSOUserName = "kari@example.org" } };
            // The query keeps type 2 users other than Admin, ordered by name, so of the rows
            // inserted here only Kari is listed.
            using (var session = UserManager.sf.OpenSession())
                form.FillUsersCombo(session.Query<SlsUsers>().Where(u => u.Name != "Admin" && u.Type == 2).OrderBy(u => u.Name).ToList());
            // Show is non-modal, so this method goes on and drives the controls itself;
            // PerformClick runs the accept handler before returning.
            form.Show();
            form.cmbSlsUsers.SelectedValue = 7;
            form.txtLpwd.Text = "feil";
            form.AcceptButton.PerformClick();
            Console.WriteLine("MapUser, wrong password: mapped " + form.MappingStatus + ", SSOUserId " + Scalar(userDb, "SELECT SSOUserId FROM tbSlsUsers WHERE Id = 7"));
            // The second try gives a different password; SSOUserId is read back after each try to
            // show whether the mapping was stored.
            form.txtLpwd.Text = "Hemmelig";
            form.AcceptButton.PerformClick();
            Console.WriteLine("MapUser, right password: mapped " + form.MappingStatus + ", SSOUserId " + Scalar(userDb, "SELECT SSOUserId FROM tbSlsUsers WHERE Id = 7")
                + " (signed-in user " + ssoId + "), SSOUserName " + Scalar(userDb, "SELECT SSOUserName FROM tbSlsUsers WHERE Id = 7"));
        }

        private static void AnswerDialogs()
        {
            // ToList copies the open forms first, because closing a form while enumerating would
            // change Application.OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form is LicenseRequestForm)
                {
                    Console.WriteLine("LicenseRequestForm: customer number 4711, Send");
                    // Controls[name] looks up a direct child control by its Name.
                    form.Controls["txtCustomerNumber"].Text = "4711";
                    form.AcceptButton.PerformClick();
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    // The dialog's text is read from its private msgbox_text field by reflection,
                    // then the dialog is closed as if OK were pressed.
                    Console.WriteLine("MessageBox: " + form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form) + " [OK]");
                    form.Close();
                }
            }
        }

        private static void Execute(string connectionString, string sql, params object[] values)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                var command = new SqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, null when there is no row, and DBNull when
        /// the column is SQL NULL.
        /// </summary>
        private static object Scalar(string connectionString, string sql)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }
    }
}
