// Stands in for System.Data.OleDb.OleDbCommand, OleDbParameterCollection and OleDbParameter
// (SQLOLEDB.1 provider, not implemented in Mono): the command runs through System.Data.SqlClient.
// As in OLE DB, each ? marker is bound by position to the parameter added in that place; the
// parameter names are ignored, and a parameter with no marker is bound to nothing. Only the
// members PdfQue calls.
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace System.Data.OleDb
{
    internal sealed class OleDbCommand
    {
        private readonly string commandText;
        private readonly OleDbConnection connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            this.commandText = cmdText;
            this.connection = connection;
            Parameters = new OleDbParameterCollection();
        }

        public OleDbParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return CreateSqlCommand().ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return CreateSqlCommand().ExecuteScalar();
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(CreateSqlCommand().ExecuteReader());
        }

        /// <summary>
        /// The ? markers outside quoted text and [names] become @p0, @p1 ... in order, and the
        /// parameters are given those names in the order they were added.
        /// </summary>
        internal SqlCommand CreateSqlCommand()
        {
            var sql = new StringBuilder();
            int markers = 0;
            char quote = '\0';
            foreach (char c in commandText)
            {
                if (quote != '\0')
                {
                    if (c == quote) quote = '\0';
                    sql.Append(c);
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                    sql.Append(c);
                }
                else if (c == '[')
                {
                    quote = ']';
                    sql.Append(c);
                }
                else if (c == '?')
                {
                    sql.Append("@p").Append(markers++);
                }
                else
                {
                    sql.Append(c);
                }
            }
            if (markers > Parameters.Count)
            {
                throw new InvalidOperationException("No value given for one or more required parameters.");
            }
            var command = new SqlCommand(sql.ToString(), connection.SqlConnection);
            for (int i = 0; i < markers; i++)
            {
                command.Parameters.AddWithValue("@p" + i, Parameters[i].Value ?? DBNull.Value);
            }
            return command;
        }
    }

    internal sealed class OleDbParameterCollection
    {
        private readonly List<OleDbParameter> parameters = new List<OleDbParameter>();

        public int Count
        {
            get { return parameters.Count; }
        }

        public OleDbParameter this[int index]
        {
            get { return parameters[index]; }
        }

        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            var parameter = new OleDbParameter { ParameterName = parameterName, Value = value };
            parameters.Add(parameter);
            return parameter;
        }
    }

    internal sealed class OleDbParameter
    {
        public string ParameterName { get; set; }

        public object Value { get; set; }
    }
}
