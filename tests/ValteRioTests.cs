/*
 * Tests UserManager's licence check, certificate refresh and settings storage, and WinLoginForm's
 * mapping of a sign-in to a local account, against a Database object and a licence server process
 * shared by the class. xUnit builds a new instance for each test, so every test gets its own
 * Database and UserManager, with the manager initialised on that database's connection string. A
 * 50 ms WinForms timer plays the user. It closes message boxes, recording their text in messages,
 * and either fills in and accepts the licence request form or cancels it, depending on
 * customerNumber. Most tests end by asserting that messages is empty, so any message box raised
 * fails them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NHibernate.Linq;
using PritaVoDataLayer.Data;
using ValteRio;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The licence stand-in on the port of UserManager's fixed URLs (443), whose host names
    /// stubs/LicenseServer/setup.sh points at this machine; one for the class, as Mono keeps its
    /// HTTPS connections open between calls.
    /// </summary>
    public sealed class LicenseServerFixture : IDisposable
    {
        public readonly StandIn Server;

        public LicenseServerFixture()
        {
            // The port is fixed at 443 because the manager's URLs are fixed. The certificate and
            // key paths are passed through to the server process. StandIn blocks until the process
            // prints "listening", or throws after 60 seconds.
            Server = new StandIn(443, "LicenseServer", "--cert", "/usr/local/share/ca-certificates/licenseserver.crt", "--key", "/etc/ssl/private/licenseserver.key");
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// As a class fixture, LicenseServerFixture is created once before the first test here and
    /// disposed after the last one.
    /// </summary>
    public sealed class ValteRioTests : IClassFixture<LicenseServerFixture>, IDisposable
    {
        // "hemmelig" hashed for user 7 the way the desktop program stores it.
        private const string HashedPassword = "pb|vkqqq";

        private readonly Database db = new Database();
        private readonly UserManager manager = new UserManager();
        /// <summary>
        /// This is a WinForms timer, so Tick runs on the UI thread's message loop. That loop keeps
        /// pumping while a modal dialog is open, which lets the handler answer dialogs while
        /// CheckLicense waits on them.
        /// </summary>
        private readonly Timer dialogs = new Timer { Interval = 50 };
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// Null makes the timer cancel the licence request form; any other value is typed into it
        /// and accepted.
        /// </summary>
        private string customerNumber;

        public ValteRioTests(LicenseServerFixture licenseServer)
        {
            // Under Mono a WCF call made on a thread whose SynchronizationContext is WinForms' own can
            // wait for its reply until it times out; UserManager sets a plain one, and forms keep it.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            manager.Init(db.ConnectionString, db.ConnectionString);
            // The host's part: close each message box (keeping its text) and answer the licence request form.
            dialogs.Tick += (s, e) =>
            {
                // The open forms are copied to a list first, because closing a form inside the
                // loop removes it from Application.OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The message box is recognised by its type name, and its text is read from
                    // the non-public instance field msgbox_text. If a form so named lacks that
                    // field, GetField returns null and the tick throws.
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                        form.Close();
                    }
                    else if (form is LicenseRequestForm)
                    {
                        form.Controls["txtCustomerNumber"].Text = customerNumber ?? "";
                        (customerNumber != null ? form.AcceptButton : form.CancelButton).PerformClick();
                    }
                }
            };
            dialogs.Start();
        }

        public void Dispose()
        {
            dialogs.Dispose();
            // This restores the process-wide default that the constructor switched off.
            WindowsFormsSynchronizationContext.AutoInstall = true;
            db.Dispose();
        }

        [Fact]
        public void CheckLicenseBeforeInitIsRefused()
        {
            // Assert.Throws matches the exact type, so this passes only if System.Exception itself
            // is thrown, not a subclass.
            Assert.Throws<Exception>(() => new UserManager().CheckLicense());
        }

        [Fact]
        public void CheckLicenseWithoutLicenceRowAndNobodySignedInSendsNoRequest()
        {
            Assert.Equal(0, manager.CheckLicense());

            // With no licence row and no LoginInfo, nothing is inserted.
            Assert.Equal(0L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM tbOrganizationLicense")));
            Assert.Empty(messages);
        }

        /// <summary>
        /// "4711" is accepted in the form and gives status 1; null cancels the form and gives 0.
        /// </summary>
        [Theory]
        [InlineData("4711", 1)]
        [InlineData(null, 0)]
        public void CheckLicenseOfASignedInUserSendsTheRequestTheFormConfirms(string number, int status)
        {
            db.Execute("INSERT INTO tbLamParish (Id, Name, Zip) VALUES (1, 'Nordre sokn', '1234')");
            manager._LoginInfo = new LoginInfo { AccessToken = "token" };
            customerNumber = number;

            Assert.Equal(status, manager.CheckLicense());

            // "as string" turns both a missing row and a DBNull column into null, matching the
            // cancelled case.
            Assert.Equal(number, db.Scalar("SELECT CustomerNumber FROM tbOrganizationLicense") as string);
            Assert.Empty(messages);
            if (number != null)
                Assert.Equal(2, manager.CheckLicense()); // the request the stand-in got stays pending
        }

        [Fact]
        public void CheckLicenseOfAnOrganisationAsksTheLicensingServiceWhichRefuses()
        {
            var orgSSOId = Guid.NewGuid();
            // The @p0 to @p3 parameters are bound in order from the arguments that follow.
            db.Execute("INSERT INTO tbOrganizationLicense (Id, CustomerNumber, RequestSentDate, LicenseRequestId, OrganizationSSOId) VALUES (@p0, '4711', @p1, @p2, @p3)",
                Guid.NewGuid(), DateTime.Now, Guid.NewGuid(), orgSSOId);
            manager._LoginInfo = new LoginInfo { AccessToken = "token" };

            Assert.Equal(2, manager.CheckLicense());

            // The check copies the organisation id from the licence row into the login info before
            // asking the service.
            Assert.Equal(orgSSOId.ToString(), manager._LoginInfo.OrgSSOId);
            Assert.False(manager.HasOrgLicense(orgSSOId));
            Assert.Empty(messages);
        }

        [Theory]
        [InlineData(-1, false)]
        [InlineData(1, true)]
        public void ProcessCertificateRefreshesTheFileOnlyWhenTheServersTimestampIsNewer(int days, bool kept)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "client.p12");
            manager.ProcessCertificate(file, Guid.NewGuid().ToString());
            // The first call runs with no settings row at all.
            Assert.False(File.Exists(file)); // no certificate issued, nothing saved
            Assert.Equal(0L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM DocumasterSettings")));

            // With -1 the stored timestamp is yesterday, so the server's is newer and the file is
            // gone afterwards; with +1 it is tomorrow, and the file stays.
            manager.SaveSetting("pwd", DateTime.Now.AddDays(days));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "certificate");
            manager.ProcessCertificate(file, Guid.NewGuid().ToString());

            Assert.Equal(kept, File.Exists(file));
            // The stored password is unchanged in both cases.
            Assert.Equal("pwd", db.Scalar("SELECT CertificatePwd FROM DocumasterSettings"));
            Assert.Empty(messages);
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void SaveSettingKeepsOneSettingsRow()
        {
            manager.SaveSetting("first", new DateTime(2020, 1, 1));
            manager.SaveSetting("second", new DateTime(2021, 2, 3));

            // The two saves leave a single row, and the second save's values replace the first's.
            Assert.Equal(1L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM DocumasterSettings")));
            Assert.Equal("second", db.Scalar("SELECT CertificatePwd FROM DocumasterSettings"));
            Assert.Equal(new DateTime(2021, 2, 3), db.Scalar("SELECT CertificateTimestamp FROM DocumasterSettings"));
        }

        /// <summary>
        /// The stored hash is of "hemmelig". Surrounding spaces and letter case still map, while
        /// one changed letter or an empty password does not.
        /// </summary>
        [Theory]
        [InlineData(" Hemmelig ", true)]
        [InlineData("hemmelik", false)]
        [InlineData("", false)]
        public void MapUserMapsTheLocalAccountOnlyWhenThePasswordHashMatches(string password, bool mapped)
        {
            // SSOUserId set to Guid.Empty marks user 7 as not yet mapped to any sign-in.
            db.Execute("INSERT INTO tbSlsUsers (Id, Type, Name, Password, SecurityId, WinLogon, SSOUserId, SSOEMail) VALUES (7, 2, 'Kari', @p0, 2, 0, @p1, 'kari@menighet.example')", HashedPassword, Guid.Empty);
            var ssoId = Guid.NewGuid();
            using (var form = new WinLoginForm { LoginInfo = new LoginInfo { SSOId = ssoId.ToString(), SSOUserName = "kari" } })
            {
                // sf is the static session factory that Init set up.
                using (var session = UserManager.sf.OpenSession())
                    form.FillUsersCombo(session.Query<SlsUsers>().OrderBy(u => u.Name).ToList());
                form.Show();
                form.cmbSlsUsers.SelectedValue = 7;
                form.txtLpwd.Text = password;
                form.AcceptButton.PerformClick();

                Assert.Equal(mapped, form.MappingStatus);
                // ssoId is boxed to object so both branches have the same type.
                Assert.Equal(mapped ? (object)ssoId : Guid.Empty, db.Scalar("SELECT SSOUserId FROM tbSlsUsers WHERE Id = 7"));
                // Id and SSOEMail come from the local account only when it was mapped.
                Assert.Equal(mapped ? 7 : 0, form.LoginInfo.Id);
                Assert.Equal(mapped ? "kari@menighet.example" : null, form.LoginInfo.SSOEMail);
            }
            Assert.Empty(messages);
        }
    }
}
