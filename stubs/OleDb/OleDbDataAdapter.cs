// Stands in for System.Data.OleDb.OleDbDataAdapter (SQLOLEDB.1 provider, not implemented in
// Mono): fills through System.Data.SqlClient's SqlDataAdapter. Only the members PdfQue calls.
using System.Data.SqlClient;

namespace System.Data.OleDb
{
    internal sealed class OleDbDataAdapter
    {
        private readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet)
        {
            using (var adapter = new SqlDataAdapter(selectCommand.CreateSqlCommand()))
            {
                return adapter.Fill(dataSet);
            }
        }
    }
}
