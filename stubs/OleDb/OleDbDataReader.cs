// Stands in for System.Data.OleDb.OleDbDataReader (SQLOLEDB.1 provider, not implemented in
// Mono): reads from a System.Data.SqlClient.SqlDataReader. Only the members PdfQue calls.
using System.Data.SqlClient;

namespace System.Data.OleDb
{
    internal sealed class OleDbDataReader : IDisposable
    {
        private readonly SqlDataReader reader;

        internal OleDbDataReader(SqlDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        public long GetBytes(int ordinal, long dataIndex, byte[] buffer, int bufferIndex, int length)
        {
            return reader.GetBytes(ordinal, dataIndex, buffer, bufferIndex, length);
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
