// Stands in for SQL Server: runs T-SQL batches on a SQLite file through Microsoft.Data.Sqlite and
// gives each column back as its declared SQL Server type. One Engine serves one client connection,
// with that connection's transaction (BEGIN, COMMIT, ROLLBACK).
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServer;

public sealed class SqlError : Exception
{
    public int Number { get; }
    public byte Class { get; }
    public SqlError(int number, string message, byte @class = 16) : base(message) { Number = number; Class = @class; }
}

public enum ColType { Int, BigInt, Bit, Float, DateTime, Guid, NVarChar, VarBinary }

/// <summary>The outcome of one statement: rows (Rows not null) or a count (-1: none).</summary>
public sealed class Result
{
    public string[] Names;
    public ColType[] Types;
    public List<object[]> Rows;
    public long Count = -1;
    public ushort Command;
}

public sealed class Engine : IDisposable
{
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
    const string Functions = "_tsql_functions";
    static readonly string[] DateFormats = { DateFormat, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd" };

    readonly SqliteConnection connection;
    SqliteTransaction transaction;
    int tranCount;

    public Engine(string file)
    {
        connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false, DefaultTimeout = 15 }.ToString());
        connection.Open();
        using var wal = connection.CreateCommand();
        wal.CommandText = "PRAGMA journal_mode=WAL";
        wal.ExecuteNonQuery();
        // The catalog views that SqlClient's GetSchema("DataTypes") reads (NHibernate asks for it
        // when it builds a session factory): there are no CLR or table types here.
        Query("CREATE TEMP VIEW sys_assemblies AS SELECT NULL AS name, NULL AS assembly_id LIMIT 0", "", "");
        Query("CREATE TEMP VIEW sys_assembly_types AS SELECT NULL AS assembly_id, NULL AS assembly_class, NULL AS is_nullable, NULL AS is_fixed_length, NULL AS max_length LIMIT 0", "", "");
        Query("CREATE TEMP VIEW sys_types AS SELECT NULL AS name, NULL AS is_nullable, NULL AS max_length, NULL AS is_table_type LIMIT 0", "", "");
        // ASSEMBLYPROPERTY gives null for any assembly and property, where SQL Server returns the
        // requested property of a registered assembly.
        connection.CreateFunction<string, string, object>("ASSEMBLYPROPERTY", (assembly, property) => null);
    }

    public void Dispose()
    {
        transaction?.Rollback();
        connection.Dispose();
    }

    /// <summary>Runs a script whose batches are separated by GO lines.</summary>
    public void RunScript(string script)
    {
        var batch = new List<string>();
        foreach (var line in script.Split('\n').Append("GO"))
        {
            if (!line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase)) { batch.Add(line); continue; }
            foreach (var _ in Execute(string.Join("\n", batch), new Dictionary<string, object>())) { }
            batch.Clear();
        }
    }

    /// <summary>The pooled client asked for a fresh session: an open transaction is rolled back.</summary>
    public void Reset()
    {
        transaction?.Rollback();
        transaction = null;
        tranCount = 0;
    }

    public void Begin() => tranCount++;

    public void Commit()
    {
        if (tranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--tranCount == 0 && transaction != null)
        {
            transaction.Commit();
            transaction = null;
        }
    }

    public void Rollback()
    {
        if (tranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        Reset();
    }

    /// <summary>
    /// Runs each statement of the batch in turn. Parameters are named with their @ and hold
    /// SQLite values (long, double, string, byte[] or DBNull).
    /// </summary>
    public IEnumerable<Result> Execute(string sql, IDictionary<string, object> parameters)
    {
        var statements = TSql.Statements(TSql.Tokenize(sql));
        Dictionary<string, TableFunction> functions = null;
        foreach (var statement in statements)
        {
            functions ??= LoadFunctions();
            yield return Run(statement, parameters, functions);
        }
    }

    Result Run(List<Tok> t, IDictionary<string, object> parameters, Dictionary<string, TableFunction> functions)
    {
        string first = t[0].Text.ToUpperInvariant();
        bool tranWord = t.Count == 1 || t[1].Is("TRAN") || t[1].Is("TRANSACTION") || t[1].Is("WORK");
        if (first == "BEGIN" && t.Count > 1 && (t[1].Is("TRAN") || t[1].Is("TRANSACTION"))) { Begin(); return new Result(); }
        if (first == "COMMIT" && tranWord) { Commit(); return new Result(); }
        if (first == "ROLLBACK" && tranWord) { Rollback(); return new Result(); }
        if (first == "CREATE" && t.Count > 2 && t[1].Is("FUNCTION"))
        {
            var f = TSql.ParseFunction(t);
            f = f with { Body = TSql.Rewrite(f.Body, n => functions.GetValueOrDefault(n)) };
            // The body must compile against the tables now: its parameters are tried as NULL.
            Query(TSql.Join(f.Body.Select(b => b.Kind == TokKind.Param ? new Tok(TokKind.Word, "NULL") : b)), "SELECT * FROM (", ") LIMIT 0");
            Query("CREATE TABLE IF NOT EXISTS " + Functions + " (Name TEXT PRIMARY KEY, Parameters TEXT, Body TEXT)", "", "");
            Query("INSERT INTO " + Functions + " VALUES ($name, $parameters, $body)", "", "",
                ("$name", f.Name), ("$parameters", string.Join(",", f.Parameters)), ("$body", TSql.Join(f.Body)));
            functions[f.Name] = f;
            return new Result();
        }

        t = TSql.Rewrite(t, n => functions.GetValueOrDefault(n));
        using var command = connection.CreateCommand();
        var names = parameters.Keys.ToList();
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].Kind != TokKind.Param) continue;
            string name = t[i].Text;
            int index = names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", 15);
            t[i] = new Tok(TokKind.Param, "@p" + index);
            if (!command.Parameters.Contains(t[i].Text)) command.Parameters.AddWithValue(t[i].Text, parameters[names[index]]);
        }
        command.CommandText = TSql.Join(t);
        ushort code = first switch { "SELECT" or "WITH" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
        // After BEGIN, only an INSERT, DELETE or UPDATE opens the SQLite transaction. Statements
        // run before it, DDL included, commit at once, and a later ROLLBACK does not undo them. In
        // SQL Server, every statement after BEGIN TRANSACTION is rolled back.
        if (tranCount > 0 && transaction == null && code > 0xC1)
            transaction = Sqlite(() => connection.BeginTransaction());
        command.Transaction = transaction;
        return Sqlite(() =>
        {
            using var reader = command.ExecuteReader();
            if (reader.FieldCount == 0)
                return new Result { Count = code > 0xC1 ? reader.RecordsAffected : -1, Command = code };
            return Read(reader, code);
        });
    }

    static Result Read(SqliteDataReader reader, ushort code)
    {
        int n = reader.FieldCount;
        var declared = new string[n];
        var rows = new List<object[]>();
        for (int i = 0; i < n; i++) declared[i] = reader.GetDataTypeName(i).Trim();
        while (reader.Read())
        {
            var row = new object[n];
            reader.GetValues(row);
            rows.Add(row);
        }
        var result = new Result { Names = new string[n], Types = new ColType[n], Rows = rows, Count = rows.Count, Command = code };
        for (int i = 0; i < n; i++)
        {
            // SQL Server leaves an expression without an alias unnamed.
            result.Names[i] = reader.GetName(i).Contains('(') ? "" : reader.GetName(i);
            result.Types[i] = TypeOf(declared[i], rows.Select(r => r[i]));
            foreach (var row in rows) row[i] = Convert(row[i], result.Types[i]);
        }
        return result;
    }

    /// <summary>The declared SQL Server type; an expression takes the type of its values.</summary>
    static ColType TypeOf(string declared, IEnumerable<object> values)
    {
        switch (declared?.ToLowerInvariant())
        {
            case null:
            case "integer" or "real" or "text" or "blob" when declared.ToUpperInvariant() == declared:
                object v = values.FirstOrDefault(x => x is not DBNull);
                return v switch
                {
                    long => values.All(x => x is not long l || (l >= int.MinValue && l <= int.MaxValue)) ? ColType.Int : ColType.BigInt,
                    double => ColType.Float,
                    string => ColType.NVarChar,
                    byte[] => ColType.VarBinary,
                    _ => ColType.Int,
                };
            // tinyint and smallint come back as int here, unlike SQL Server, which returns them as
            // their own narrower types.
            case "int" or "integer" or "smallint" or "tinyint": return ColType.Int;
            case "bigint": return ColType.BigInt;
            case "bit": return ColType.Bit;
            // decimal, numeric and money come back as float here, so they lose the exact decimal
            // values that SQL Server returns for them.
            case "float" or "real" or "decimal" or "numeric" or "money": return ColType.Float;
            case "datetime" or "datetime2" or "smalldatetime" or "date": return ColType.DateTime;
            case "uniqueidentifier": return ColType.Guid;
            case "varbinary" or "binary" or "image" or "blob": return ColType.VarBinary;
            default: return ColType.NVarChar;
        }
    }

    static object Convert(object value, ColType type)
    {
        if (value is DBNull) return null;
        try
        {
            switch (type)
            {
                case ColType.Int: return value is string s ? int.Parse(s, CultureInfo.InvariantCulture) : checked((int)System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
                case ColType.BigInt: return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case ColType.Bit: return value is long l ? l != 0 : bool.Parse((string)value);
                case ColType.Float: return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case ColType.DateTime: return DateTime.ParseExact((string)value, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                case ColType.Guid: return value is byte[] b ? new Guid(b) : Guid.Parse((string)value);
                case ColType.VarBinary: return (byte[])value;
                default: return value is byte[] ? throw new InvalidCastException() : System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
        {
            throw new SqlError(245, "Conversion failed when converting the value '" + value + "' to data type " + type.ToString().ToLowerInvariant() + ".");
        }
    }

    void Query(string sql, string before, string after, params (string, object)[] values)
    {
        using var command = connection.CreateCommand();
        command.CommandText = before + sql + after;
        command.Transaction = transaction;
        foreach (var (name, value) in values) command.Parameters.AddWithValue(name, value);
        Sqlite(() => command.ExecuteNonQuery());
    }

    Dictionary<string, TableFunction> LoadFunctions()
    {
        var functions = new Dictionary<string, TableFunction>(StringComparer.OrdinalIgnoreCase);
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "SELECT count(*) FROM sqlite_master WHERE name = $name";
        command.Parameters.AddWithValue("$name", Functions);
        if ((long)command.ExecuteScalar() == 0) return functions;
        command.CommandText = "SELECT Name, Parameters, Body FROM " + Functions;
        using var reader = command.ExecuteReader();
        while (reader.Read())
            functions[reader.GetString(0)] = new TableFunction(reader.GetString(0), reader.GetString(1).Split(','), TSql.Tokenize(reader.GetString(2)));
        return functions;
    }

    /// <summary>Runs a SQLite call and turns its errors into SQL Server's.</summary>
    static T Sqlite<T>(Func<T> call)
    {
        try
        {
            return call();
        }
        catch (SqliteException e)
        {
            string m = e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", "").Trim('\'', ' ', '.');
            string Tail(string prefix) => m.Substring(m.IndexOf(prefix, StringComparison.Ordinal) + prefix.Length).Trim();
            if (m.Contains("no such table:")) throw new SqlError(208, "Invalid object name '" + Tail("no such table:") + "'.");
            if (m.Contains("no such column:")) throw new SqlError(207, "Invalid column name '" + Tail("no such column:") + "'.");
            if (m.Contains("no such function:")) throw new SqlError(195, "'" + Tail("no such function:") + "' is not a recognized built-in function name.", 15);
            if (m.Contains("syntax error") || m.Contains("incomplete input")) throw new SqlError(102, "Incorrect syntax: " + m + ".", 15);
            // This duplicate-key error carries only SQLite's column list. SQL Server's message
            // names the constraint and the table and gives the duplicate key value.
            if (m.Contains("UNIQUE constraint failed")) throw new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key (" + Tail("failed:") + ").", 14);
            if (m.Contains("NOT NULL constraint failed")) throw new SqlError(515, "Cannot insert the value NULL into column '" + Tail("failed:") + "'; column does not allow nulls.");
            if (m.Contains("already exists")) throw new SqlError(2714, "There is already an object named " + m + ".");
            if (m.Contains("values for") || m.Contains("has ") && m.Contains("columns but")) throw new SqlError(213, "Column name or number of supplied values does not match table definition.");
            if (e.SqliteErrorCode is 5 or 6) throw new SqlError(1222, "Lock request time out period exceeded.");
            throw new SqlError(50000, m);
        }
        catch (InvalidOperationException e) when (e.Message.Contains("parameters"))
        {
            throw new SqlError(137, e.Message, 15);
        }
    }
}
