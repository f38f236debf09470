/*
 * Static ADO.NET helpers that each build a SqlConnection from the caller's connection string, open
 * it, and run one SqlCommand. The command is plain text or a stored procedure, with the caller's
 * parameters attached. Results come back as a reader, a typed scalar, an affected-row count, a
 * DataTable or a DataSet. All but GetReaderFromSql dispose the connection before returning. Each
 * SqlParameter is added to the command's collection, so a caller must pass new parameter instances
 * per call: one still held by an earlier command's collection makes Add throw.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DocumasterIntegration
{
    public static class DBUtils
    {
        /// <summary>
        /// The connection is returned unopened, so callers must open and dispose it themselves.
        /// </summary>
        public static SqlConnection GetConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        /// <summary>
        /// The connection stays open after return, and the returned reader is its only owner. The
        /// caller must dispose the reader, or the connection leaks.
        /// </summary>
        public static IDataReader GetReaderFromSql(string connectionString, string sql, bool isStoredProc, params SqlParameter[] parameters)
        {
            SqlConnection connection = GetConnection(connectionString);

            connection.Open();
            SqlCommand cmd = new SqlCommand(sql, connection);
            if (isStoredProc)
            {
                cmd.CommandType = CommandType.StoredProcedure;
            }

            foreach (SqlParameter par in parameters)
            {
                cmd.Parameters.Add(par);
            }

            try
            {
                // CloseConnection makes closing the reader also close the connection.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // No reader owns the connection when the command fails.
                cmd.Dispose();
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Runs a stored procedure and returns its RETURN value rather than any selected data,
        /// because the ExecuteScalar result is discarded.
        /// </summary>
        public static T GetScalarFromFunction<T>(string connectionString, string function, params SqlParameter[] parameters)
        {
            T retval = default(T);
            using (SqlConnection conn = GetConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = conn;
                    command.CommandText = function;
                    command.CommandType = CommandType.StoredProcedure;

                    foreach (SqlParameter par in parameters)
                    {
                        command.Parameters.Add(par);
                    }

                    // The return-value slot is typed UniqueIdentifier and named retVal, so the
                    // caller's parameters must not use that name.
                    command.Parameters.Add("retVal", SqlDbType.UniqueIdentifier);
                    command.Parameters["retVal"].Direction = ParameterDirection.ReturnValue;

                    command.ExecuteScalar();
                    object res = command.Parameters["retVal"].Value;
                    if (res != DBNull.Value)
                    {
                        // This is an unboxing cast, so T must match the boxed type exactly, for
                        // example Guid, or an InvalidCastException is thrown. A NULL return leaves
                        // default(T).
                        retval = (T)res;
                    }
                }
                conn.Close();
            }
            return retval;
        }

        /// <summary>
        /// Returns the first column of the first row, converted to T.
        /// </summary>
        public static T GetScalarFromSql<T>(string connectionString, string sql, bool isStoredProc, params SqlParameter[] parameters)
        {
            T retval = default(T);
            using (SqlConnection conn = GetConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = conn;
                    sqlCommand.CommandText = sql;
                    if (isStoredProc)
                    {
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                    }

                    foreach (SqlParameter par in parameters)
                    {
                        sqlCommand.Parameters.Add(par);
                    }

                    object res = sqlCommand.ExecuteScalar();

                    // ExecuteScalar gives null when there are no rows and DBNull for a SQL NULL,
                    // and both yield default(T). For example, T = int over an empty result returns
                    // 0.
                    if (res != null && res != DBNull.Value)
                    {
                        // The unboxing must match exactly: COUNT(*) yields an int, so calling with
                        // T = long throws InvalidCastException.
                        retval = (T)res;
                    }
                }
                conn.Close();
            }
            return retval;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery.
        /// </summary>
        public static int Execute(string connectionString, string sql, bool isStoredProc, params SqlParameter[] parameters)
        {
            int retval = 0;
            using (SqlConnection conn = GetConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = conn;
                    sqlCommand.CommandText = sql;
                    if (isStoredProc)
                    {
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                    }

                    foreach (SqlParameter par in parameters)
                    {
                        sqlCommand.Parameters.Add(par);
                    }

                    // The count is -1 for statements that report no rows, such as a SELECT or a
                    // procedure using SET NOCOUNT ON.
                    retval = sqlCommand.ExecuteNonQuery();
                }
                conn.Close();
            }
            return retval;
        }

        /// <summary>
        /// Buffers the first result set into memory. On success it returns an empty table rather
        /// than null when no rows come back.
        /// </summary>
        public static DataTable GetDataTableFromSql(string connectionString, string sql, bool isStoredProc, params SqlParameter[] parameters)
        {
            DataTable retval = null;
            using (SqlConnection conn = GetConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = conn;
                    sqlCommand.CommandText = sql;
                    if (isStoredProc)
                    {
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                    }

                    foreach (SqlParameter par in parameters)
                    {
                        sqlCommand.Parameters.Add(par);
                    }

                    using (var adap = new SqlDataAdapter(sqlCommand))
                    {
                        retval = new DataTable();
                        // Because the connection is already open, Fill leaves it open, and the
                        // using block closes it.
                        adap.Fill(retval);
                    }
                }
                conn.Close();
            }
            return retval;
        }

        /// <summary>
        /// This overload defaults to ReadCommitted isolation.
        /// </summary>
        public static DataSet GetDataSetFromSql(string connectionString, string sql, bool isStoredProc, params SqlParameter[] parameters)
        {
            return GetDataSetFromSql(connectionString, sql, isStoredProc, IsolationLevel.ReadCommitted, parameters);
        }
        /// <summary>
        /// The read runs inside an explicit transaction so the chosen isolation level applies to
        /// every statement of the batch. Each result set becomes its own table, named Table, Table1
        /// and so on.
        /// </summary>
        public static DataSet GetDataSetFromSql(string connectionString, string sql, bool isStoredProc, IsolationLevel isolationLevel, params SqlParameter[] parameters)
        {
            DataSet retval = null;
            using (SqlConnection conn = GetConnection(connectionString))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction(isolationLevel))
                {
                    using (SqlCommand sqlCommand = new SqlCommand())
                    {
                        sqlCommand.Connection = conn;
                        // SqlClient requires a command on a connection with a pending local
                        // transaction to be enlisted in it; otherwise execution throws
                        // InvalidOperationException.
                        sqlCommand.Transaction = tran;
                        sqlCommand.CommandText = sql;
                        if (isStoredProc)
                        {
                            sqlCommand.CommandType = CommandType.StoredProcedure;
                        }

                        foreach (SqlParameter par in parameters)
                        {
                            sqlCommand.Parameters.Add(par);
                        }

                        using (var adap = new SqlDataAdapter(sqlCommand))
                        {

                            retval = new DataSet();
                            adap.Fill(retval);
                        }
                        // The commit comes only after Fill completes. If Fill throws, the
                        // transaction is disposed uncommitted and is rolled back.
                        tran.Commit();
                    }
                }
                conn.Close();
            }
            return retval;
        }
    }
}
