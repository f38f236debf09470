using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using CommonUtils;
using DocumasterIntegration;
using DocumasterIntegration.Helpers;
using Quanefen.Acta.DocumasterModels;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The identity server and archive proxy stand-ins, shared by the tests (each test is its own customer).</summary>
    public sealed class DocumasterHosts : IDisposable
    {
        public readonly StandIn Identity = new StandIn("IdentityServer", "--client", "labsak", "--secret", "hemmelig", "--scope", "acta.api");
        public readonly StandIn Proxy;

        public DocumasterHosts()
        {
            Proxy = new StandIn("DocumasterProxy", "--issuer", Identity.Url);
            Setting("IdentityServerUrl", Identity.Url);
            Setting("ServerClientId", "labsak");
            Setting("ServerClientSecret", "hemmelig");
        }

        // The calling program's appSettings, which TokenHelper reads from the config file.
        public static void Setting(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
        }

        // Calls a proxy route as a client of the archive would, with the server token.
        public T Post<T>(Guid customer, string route, object body)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(Proxy.Url) })
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TokenHelper.GetServerAuthHeader("acta.api"));
                HttpResponseMessage response = client.PostAsJsonAsync("api/" + customer + "/" + route, body).Result;
                response.EnsureSuccessStatusCode();
                return response.Content.ReadAsAsync<T>().Result;
            }
        }

        // What the archive holds already: an archive part with its classification system. Returns the part's id.
        public long Archive(Guid customer, string title)
        {
            var system = new DMKlassificationSystem { Title = "Arkivnøkkel" };
            var archive = new DMArchive { Title = "Arkiv" };
            archive.ArchiveParts.Add(new DMArchivePart { Title = title, PrimaryKlassificationSystem = system });
            var transfer = new DMArchiveTransfer { Archive = archive };
            transfer.KlassificationSystems.Add(system);
            var result = Post<DMServiceResponseList<DMDocumasterResult>>(customer, "ArchiveDM/TransferArchive", transfer);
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

        public DocumasterIntegrationTests(DocumasterHosts hosts)
        {
            this.hosts = hosts;
        }

        private DocumasterWrapper Wrapper(string connectionString = "", string docPath = "")
        {
            return new DocumasterWrapper(connectionString, "", "", "", docPath, new Notifier(), customer, hosts.Proxy.Url);
        }

        [Fact]
        public void SaveSettingsReturnsTheCustomerWhenTheProxyTakesThem()
        {
            var wrapper = Wrapper();

            Assert.Equal(customer, wrapper.SaveSettings(true, "https://arkiv.example:8083/", "bruker", "passord", Guid.NewGuid(), "", "").Result);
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

            Assert.Equal(new[] { first, second }, all.Select(s => s.Id));
            Assert.Equal(new[] { "Saksarkiv", "Møtearkiv" }, all.Select(s => s.Title));
            Assert.Equal(second, named.Single().Id);
        }

        [Fact]
        public void TheServerTokenIsRefusedForAnotherClient()
        {
            DocumasterHosts.Setting("ServerClientSecret", "feil");
            try
            {
                Assert.ThrowsAny<Exception>(() => Wrapper());
            }
            finally
            {
                DocumasterHosts.Setting("ServerClientSecret", "hemmelig");
            }
        }
    }
}
