/*
 * Each Database instance is a private, throwaway case database for one test, reached by SqlClient
 * over the SqlServer server process that StandIn starts. Every Execute or Scalar call opens a new
 * connection and closes it again, so each statement stands alone and no transaction spans two
 * calls.
 */
using System;
using System.Data.SqlClient;
using System.IO;

namespace Backend.Tests
{
    /// <summary>
    /// A fresh case database: starts the SqlServer stand-in on a new temporary file loaded with
    /// database/schema.sql, and stops it and removes the file when disposed. Values given to
    /// Execute and Scalar are bound as @p0, @p1, ...
    /// </summary>
    public sealed class Database : IDisposable
    {
        private readonly StandIn server;
        private readonly string file;

        public int Port { get { return server.Port; } }

        public string ConnectionString
        {
            // The server is reached by TCP on its own port, which puts the port after a comma in
            // the data source. The catalog and login must match what the server accepts.
            get { return "Data Source=127.0.0.1," + Port + ";Initial Catalog=LabSak;User ID=sa;Password=sa"; }
        }

        public Database()
        {
            file = Path.Combine(Path.GetTempPath(), "labsak-" + Guid.NewGuid().ToString("N") + ".db");
            string schema = Path.Combine(StandIn.RepositoryRoot, "database", "schema.sql");
            // The paths are wrapped in quotes so the arguments hold together even when the temp
            // folder path contains spaces.
            server = new StandIn("SqlServer", "--db", "\"" + file + "\"", "--schema", "\"" + schema + "\"");
        }

        public int Execute(string sql, params object[] values)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = Command(connection, sql, values))
            {
                // The return value is the number of rows affected, as ExecuteNonQuery reports it.
                return command.ExecuteNonQuery();
            }
        }

        public object Scalar(string sql, params object[] values)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = Command(connection, sql, values))
            {
                // Gives back the first column of the first row, null when there are no rows, or
                // DBNull when the stored value is NULL. The tests compare against both.
                return command.ExecuteScalar();
            }
        }

        private static SqlCommand Command(SqlConnection connection, string sql, object[] values)
        {
            // Opening the connection here means both callers receive a command that is ready to
            // run, and their using blocks close the connection again.
            connection.Open();
            var command = new SqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return command;
        }

        public void Dispose()
        {
            // Pooled connections to this server are cleared first, so none of them point at a
            // server process that is about to stop.
            SqlConnection.ClearAllPools();
            server.Dispose();
            // The -wal and -shm paths are deleted along with the main file when present, so the
            // temp folder keeps no leftovers from the run.
            foreach (var path in new[] { file, file + "-wal", file + "-shm" })
                if (File.Exists(path)) File.Delete(path);
        }
    }
}
