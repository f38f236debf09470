// Stands in for System.Data.OleDb.OleDbConnection with the SQLOLEDB.1 provider (SQL Server over
// OLE DB), which Mono does not implement: the connection is handed on to System.Data.SqlClient.
// Compiled into LabsakPdfClient only when the build is not on Windows; only the members PdfQue calls.
using System.Data.Common;
using System.Data.SqlClient;

namespace System.Data.OleDb
{
    internal sealed class OleDbConnection : IDisposable
    {
        internal SqlConnection SqlConnection { get; private set; }

        /// <summary>
        /// Takes the OLE DB form (Provider=SQLOLEDB.1;Data Source=...;Initial Catalog=...;User Id=...;Pwd=...)
        /// and drops the provider, which SqlClient does not know. Any other provider is refused.
        /// </summary>
        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object provider;
            if (!builder.TryGetValue("Provider", out provider) || !provider.ToString().ToUpperInvariant().StartsWith("SQLOLEDB"))
            {
                throw new NotSupportedException("Only the SQLOLEDB provider is handed on to SqlClient: " + provider);
            }
            builder.Remove("Provider");
            SqlConnection = new SqlConnection(builder.ConnectionString);
        }

        public ConnectionState State
        {
            get { return SqlConnection.State; }
        }

        public void Open()
        {
            SqlConnection.Open();
        }

        public void Close()
        {
            SqlConnection.Close();
        }

        public void Dispose()
        {
            SqlConnection.Dispose();
        }
    }
}
