using System;
using System.Data.SqlClient;
using System.Linq;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using LabSakData.Entities;
using NHibernate;
using NHibernate.Linq;
using PritaVoDataLayer.Data;
using Xunit;

namespace Backend.Tests
{
    // The case database jobs through the SqlServer stand-in: SqlClient as DBUtils uses it.
    public class SqlServerTests
    {
        // Built the way UserManager.CreateSessionFactories builds its factories.
        private static ISessionFactory Factory<T>(Database db)
        {
            return Fluently.Configure()
                .Database(MsSqlConfiguration.MsSql2005.ConnectionString(db.ConnectionString).ShowSql())
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<T>())
                .BuildSessionFactory();
        }

        [Fact]
        public void UserMappingsSaveAndReadUsersLicencesSettingsAndParishes()
        {
            using (var db = new Database())
            using (var sf = Factory<SlsUsers>(db))
            {
                var ssoUser = Guid.NewGuid();
                var sent = new DateTime(2024, 3, 1, 12, 30, 15);
                using (var session = sf.OpenSession())
                using (var tran = session.BeginTransaction())
                {
                    session.Save(new SlsUsers { Id = 7, Name = "Kari", Password = "hash", WinLogon = true, SSOUserId = ssoUser, Created = sent });
                    session.Save(new OrganizationLicense { CustomerNumber = "1001", RequestSentDate = sent, LicenseRequestId = Guid.NewGuid() });
                    session.Save(new PritaVoDataLayer.Data.DocumasterSettings { CertificatePwd = "pwd", CertificateTimestamp = sent, Activate = true });
                    session.Save(new Parish { Name = "Sagene", Zip = "0458", City = "Oslo" });
                    session.Save(new Parish { Name = "Asker", Zip = "1383", City = "Asker" });
                    tran.Commit();
                }
                using (var session = sf.OpenSession())
                {
                    var user = session.Query<SlsUsers>().Where(x => x.Id == 7).FirstOrDefault();
                    Assert.Equal("Kari", user.Name);
                    Assert.True(user.WinLogon);
                    Assert.Equal(ssoUser, user.SSOUserId);
                    Assert.Equal(sent, user.Created);
                    Assert.Equal(user.Id, session.Query<SlsUsers>().Single(x => x.SSOUserId == ssoUser).Id);
                    var licence = session.Query<OrganizationLicense>().Select(o => o).FirstOrDefault();
                    Assert.Equal("1001", licence.CustomerNumber);
                    Assert.Equal(sent, licence.RequestSentDate);
                    Assert.Equal(Guid.Empty, licence.OrganizationSSOId);
                    var settings = session.Query<PritaVoDataLayer.Data.DocumasterSettings>().Select(s => s).FirstOrDefault();
                    Assert.Equal("pwd", settings.CertificatePwd);
                    Assert.Equal(sent, settings.CertificateTimestamp);
                    // SaveSetting's update: NHibernate checks the row count the server reports.
                    settings.CertificatePwd = "new";
                    session.SaveOrUpdate(settings);
                    session.Flush();
                    Assert.Equal("new", db.Scalar("SELECT CertificatePwd FROM DocumasterSettings WHERE Id = @p0", settings.Id));
                    var parishes = session.Query<Parish>().OrderBy(o => o.Name).ToList();
                    Assert.Equal(new[] { "Asker", "Sagene" }, parishes.Select(p => p.Name));
                    Assert.Equal(new[] { 2, 1 }, parishes.Select(p => p.Id));
                }
            }
        }

        [Fact]
        public void CaseMappingsSaveDocumentWithRecipientsAndCaseWithItsArchive()
        {
            using (var db = new Database())
            using (var sf = Factory<ArkivSak>(db))
            {
                int caseId, docId;
                using (var session = sf.OpenSession())
                using (var tran = session.BeginTransaction())
                {
                    var arkiv = new Arkiv { ArkivNavn = "Postjournal", DocumasterSerieId = 42 };
                    session.Save(arkiv);
                    caseId = (int)session.Save(new ArkivSak { AlisteId = arkiv, Saksnummer = "2024/00012", Saksdato = new DateTime(2024, 5, 2), SaksTittel = "Kirkegård", Status = "B", AntallDok = 1 });
                    var doc = new Dokument { AListeId = arkiv.Id, SakNr = "2024/00012", Navn = "Brev", DokType = "U", Dato = new DateTime(2024, 5, 3) };
                    doc.AddMottaker(new AvsMot { Navn = "Ola", Postnr = "0150", MainReceiver = true });
                    doc.AddMottaker(new AvsMot { Navn = "Kari", KopiMottaker = true });
                    docId = (int)session.Save(doc);
                    tran.Commit();
                }
                Assert.Equal(2, db.Scalar("SELECT COUNT(*) FROM tbAvsMot WHERE DokumentId = @p0", docId));
                // A case the archive has not seen yet has no DocumasterId, as CaseHelper looks for.
                db.Execute("UPDATE tbArkivSaker SET DocumasterId = NULL WHERE Id = @p0", caseId);
                using (var session = sf.OpenSession())
                using (var tran = session.BeginTransaction())
                {
                    var open = session.Query<ArkivSak>()
                        .Where(a => a.AlisteId.DocumasterSerieId > 0 && a.DocumasterId == null && a.AntallDok > 0)
                        .OrderByDescending(a => a.Saksdato).ThenBy(a => a.SaksTittel).ToList();
                    Assert.Equal(caseId, open.Single().ID);
                    Assert.Equal("Postjournal", open[0].AlisteId.ArkivNavn);
                    var doc = session.Query<Dokument>().Single(d => d.AListeId == open[0].AlisteId.Id && d.SakNr == open[0].Saksnummer);
                    Assert.Equal(new[] { "Kari", "Ola" }, doc.Mottakere.Select(m => m.Navn).OrderBy(n => n));
                    Assert.True(doc.Mottakere.Single(m => m.Navn == "Ola").MainReceiver);
                    tran.Rollback();
                }
            }
        }

        [Fact]
        public void RolledBackTransactionLeavesNoRow()
        {
            using (var db = new Database())
            {
                using (var connection = new SqlConnection(db.ConnectionString))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction())
                    {
                        var insert = new SqlCommand("INSERT INTO tbZip (Zip, City) VALUES (@Zip, @City)", connection, transaction);
                        insert.Parameters.AddWithValue("Zip", "0150");
                        insert.Parameters.AddWithValue("City", "Oslo");
                        Assert.Equal(1, insert.ExecuteNonQuery());
                        Assert.Equal(1, new SqlCommand("SELECT COUNT(*) FROM tbZip", connection, transaction).ExecuteScalar());
                        transaction.Rollback();
                    }
                }
                Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM tbZip"));
                Assert.Equal(1, db.Execute("INSERT INTO tbZip (Zip, City) VALUES (@p0, @p1)", "0150", "Oslo"));
                Assert.Equal("Oslo", db.Scalar("SELECT City FROM tbZip WHERE Zip = @p0", "0150"));
            }
        }
    }
}
