/*
 * Init must run first, because it loads the static state that every other method reads. Call sends
 * a GET, or a POST with a JSON body, to the proxy under api/{customer}/ and blocks until the reply
 * arrives. SetUpArchive goes through Call. Sql and Print go straight to the case database, with
 * values bound by position.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using DocumasterIntegration;
using DocumasterIntegration.Helpers;
using Quanefen.Acta.DocumasterModels;

namespace DocumasterExample
{
    /// <summary>
    /// The case database and the archive proxy as DocumasterExample and DMTransferExample reach them
    /// from their settings (LabSakConnectionString, CustomerId, DMProxyUrl), for putting in rows and
    /// printing what each holds.
    /// </summary>
    public static class ExampleHosts
    {
        /// <summary>
        /// Null until Init runs, so calling Call or SetUpArchive before Init throws
        /// NullReferenceException.
        /// </summary>
        private static HttpClient proxy;

        public static string ConnectionString { get; private set; }

        public static Guid Customer { get; private set; }

        public static void Init(NameValueCollection settings)
        {
            ConnectionString = settings["LabSakConnectionString"];
            // Throws if CustomerId is missing or is not a Guid.
            Customer = new Guid(settings["CustomerId"]);
            proxy = new HttpClient { BaseAddress = new Uri(settings["DMProxyUrl"]) };
            // The bearer token is fetched once here and is then sent on every request.
            proxy.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", TokenHelper.GetServerAuthHeader("acta.api"));
        }

        public static T Call<T>(string route, object body = null)
        {
            // For example, the route ArchiveDM/TransferArchive becomes api/{customer
            // guid}/ArchiveDM/TransferArchive, relative to DMProxyUrl.
            string url = "api/" + Customer + "/" + route;
            // A null body chooses GET and any other body chooses POST as JSON, so a POST always
            // carries a body. Result blocks the calling thread.
            HttpResponseMessage response = (body == null ? proxy.GetAsync(url) : proxy.PostAsJsonAsync(url, body)).Result;
            // A non-success status throws HttpRequestException here, before the body is read.
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsAsync<T>().Result;
        }

        /// <summary>
        /// The archive part as the archive holds it: the request CreateAndSetupNewArchive sends (that
        /// method names WPF's MessageBox, so it can't run under Mono).
        /// </summary>
        public static void SetUpArchive(string title, string classificationTitle)
        {
            var system = new DMKlassificationSystem { Title = classificationTitle, CreatedBy = "Admin" };
            var archive = new DMArchive { Title = title, CreatedBy = "Admin" };
            archive.ArchiveParts.Add(new DMArchivePart { Title = title, CreatedBy = "Admin", PrimaryKlassificationSystem = system, KlassificationSystemLink = new DMKlassificationLinkToArchivePart() });
            var transfer = new DMArchiveTransfer { Archive = archive };
            transfer.KlassificationSystems.Add(system);
            Call<DMServiceResponseList<DMDocumasterResult>>("ArchiveDM/TransferArchive", transfer);
        }

        public static int Sql(string sql, params object[] values)
        {
            // Values become parameters p0, p1 and so on by position, and null is sent as DBNull.
            // For example, Sql("UPDATE T SET A=@p0 WHERE Id=@p1", 5, id) binds 5 to p0 and id to
            // p1.
            return DBUtils.Execute(ConnectionString, sql, false, values.Select((v, i) => new SqlParameter("p" + i, v ?? DBNull.Value)).ToArray());
        }

        public static void Print(string sql, params object[] values)
        {
            DataTable table = DBUtils.GetDataTableFromSql(ConnectionString, sql, false, values.Select((v, i) => new SqlParameter("p" + i, v)).ToArray());
            // Each row prints indented, as column name and value pairs joined by commas, e.g. "
            // Id 7, Title Foo".
            foreach (DataRow row in table.Rows)
                Console.WriteLine("  " + string.Join(", ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + " " + row[c])));
        }
    }
}
