// Stands in for SQL Server: one client connection. Pre-login (no encryption), a SQL login, SQL
// batches, RPC calls of sp_executesql with typed parameters, and the transaction manager requests
// behind SqlTransaction (begin, commit, rollback).
using System.Globalization;
using System.Net.Sockets;

namespace SqlServer;

public sealed class Session
{
    readonly TcpClient client;
    readonly string file;
    Stream stream;
    Engine engine;
    int packetSize = 4096;
    long transactionId;

    public Session(TcpClient client, string file)
    {
        this.client = client;
        this.file = file;
    }

    public void Run()
    {
        try
        {
            using (client)
            {
                stream = client.GetStream();
                while (Read() is var (type, status, data) && Handle(type, status, data)) { }
            }
        }
        catch (IOException)
        {
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
        finally
        {
            engine?.Dispose();
        }
    }

    (byte, byte, byte[])? Read()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0;
        bool first = true;
        while (true)
        {
            if (!Fill(header)) return null;
            if (first) { type = header[0]; status = header[1]; first = false; }
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!Fill(body)) return null;
            message.Write(body);
            if ((header[1] & 1) != 0) return (type, status, message.ToArray());
        }
    }

    bool Fill(byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
        return true;
    }

    bool Handle(byte type, byte status, byte[] data)
    {
        var w = new TdsWriter();
        if (type == 0x12) PreLogin(w);
        else if (type == 0x10) { if (!Login(w, new TdsReader(data))) { w.Send(stream, 4, packetSize); return false; } }
        else if (engine == null) return false;
        else
        {
            // The reset flag only rolls back the open transaction here. SQL Server's connection
            // reset also drops temporary tables and restores session settings.
            if ((status & 0x08) != 0) engine.Reset();
            var r = new TdsReader(data);
            try
            {
                switch (type)
                {
                    case 0x01:
                        r.SkipHeaders();
                        Sql(w, r.Unicode((data.Length - r.Position) / 2), new Dictionary<string, object>(), false, false);
                        break;
                    case 0x03: Rpc(w, r); break;
                    case 0x0E: Transaction(w, r); break;
                    case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                    default: return false;
                }
            }
            catch (SqlError e)
            {
                w = new TdsWriter();
                w.Error(e.Number, e.Class, e.Message);
                w.Done(0xFD, 0x02, 0, 0);
            }
        }
        w.Send(stream, 4, packetSize);
        return true;
    }

    static void PreLogin(TdsWriter w)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off).
        var options = new (byte, byte[])[] { (0, new byte[] { 11, 0, 0x08, 0x34, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[4]), (4, new byte[] { 0 }) };
        int offset = options.Length * 5 + 1;
        foreach (var (token, value) in options)
        {
            w.U8(token);
            w.U8((byte)(offset >> 8)); w.U8((byte)offset);
            w.U8(0); w.U8((byte)value.Length);
            offset += value.Length;
        }
        w.U8(0xFF);
        foreach (var (_, value) in options) w.Bytes(value);
    }

    bool Login(TdsWriter w, TdsReader r)
    {
        r.U32();
        uint version = r.U32();
        int requested = r.I32();
        string Field(int at)
        {
            r.Position = at;
            int offset = r.U16(), length = r.U16();
            r.Position = offset;
            return r.Unicode(length);
        }
        string user = Field(40), database = Field(68);
        // Any non-empty user name logs in and the password is never read, where SQL Server checks
        // the credentials. Only the TDS version and the user name can make the login fail.
        if (version < 0x72000000 || user.Length == 0)
        {
            w.Error(18456, 14, "Login failed for user '" + user + "'.");
            w.Done(0xFD, 0x02, 0, 0);
            return false;
        }
        engine = new Engine(file);
        if (requested >= 512 && requested <= 32767) packetSize = requested;
        // Any database name is accepted, even one that does not exist, and every name runs on the
        // same SQLite file, unlike SQL Server, which keeps separate databases.
        if (database.Length == 0) database = "master";
        w.EnvChange(1, database, "master");
        w.CollationChange();
        w.EnvChange(2, "us_english", "");
        w.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
        w.Token(0xAD, t =>
        {
            t.U8(1);
            t.Bytes(new byte[] { 0x74, 0, 0, 4 });
            t.BVarChar("Microsoft SQL Server");
            t.Bytes(new byte[] { 11, 0, 0x08, 0x34 });
        });
        w.Done(0xFD, 0, 0, 0);
        return true;
    }

    /// <summary>Runs a batch; inside an RPC its statements end in DONEINPROC, the call in DONEPROC.</summary>
    void Sql(TdsWriter w, string sql, IDictionary<string, object> parameters, bool procedure, bool more)
    {
        byte done = procedure ? (byte)0xFF : (byte)0xFD;
        Result pending = null;
        void Flush(ushort status)
        {
            if (pending == null) return;
            w.Done(done, (ushort)(status | (pending.Count >= 0 ? 0x10 : 0)), pending.Command, pending.Count);
            pending = null;
        }
        try
        {
            foreach (var result in engine.Execute(sql, parameters))
            {
                Flush(0x01);
                if (result.Rows != null) w.Rows(result);
                pending = result;
            }
        }
        catch (SqlError e)
        {
            Flush(0x01);
            w.Error(e.Number, e.Class, e.Message);
            if (procedure) { w.U8(0x79); w.I32(-6); }
            w.Done(procedure ? (byte)0xFE : (byte)0xFD, (ushort)(0x02 | (more ? 1 : 0)), 0, 0);
            return;
        }
        if (!procedure)
        {
            if (pending == null) w.Done(0xFD, (ushort)(more ? 1 : 0), 0, 0);
            Flush((ushort)(more ? 1 : 0));
            return;
        }
        Flush(0x01);
        w.U8(0x79);
        w.I32(0);
        w.Done(0xFE, (ushort)(more ? 1 : 0), 0, 0);
    }

    void Rpc(TdsWriter w, TdsReader r)
    {
        r.SkipHeaders();
        while (!r.End)
        {
            ushort length = r.U16();
            // Only sp_executesql is run, whether it is called by name or by its procedure id. Any
            // other procedure gets error 2812, where SQL Server would run it.
            string procedure = length == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "(procedure id)") : r.Unicode(length);
            r.U16();
            var arguments = new List<(string Name, object Value)>();
            while (!r.End && r.Peek() is not (0x80 or 0xFF or 0xFE))
            {
                string name = r.BVarChar();
                byte flags = r.U8();
                object value = r.Value();
                // A parameter whose value was never set comes as "default": not supplied.
                if ((flags & 0x02) == 0) arguments.Add((name, value));
            }
            bool more = !r.End;
            if (more) r.U8();
            if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && arguments.Count > 0 && arguments[0].Value is string sql)
            {
                IDictionary<string, object> parameters;
                try
                {
                    parameters = Parameters(arguments);
                }
                catch (SqlError e)
                {
                    w.Error(e.Number, e.Class, e.Message);
                    w.Done(0xFE, (ushort)(0x02 | (more ? 1 : 0)), 0, 0);
                    continue;
                }
                Sql(w, sql, parameters, true, more);
            }
            else
            {
                w.Error(2812, 16, "Could not find stored procedure '" + procedure + "'.");
                w.Done(0xFE, (ushort)(0x02 | (more ? 1 : 0)), 0, 0);
            }
        }
    }

    /// <summary>The values of sp_executesql, checked against its @params declaration.</summary>
    static IDictionary<string, object> Parameters(List<(string Name, object Value)> arguments)
    {
        var declared = new List<string>();
        if (arguments.Count > 1 && arguments[1].Value is string declaration)
            foreach (var part in TSql.Split(TSql.Tokenize(declaration)))
            {
                if (part.Count < 2 || part[0].Kind != TokKind.Param) throw new SqlError(102, "Incorrect syntax near '" + TSql.Join(part) + "'.", 15);
                declared.Add(part[0].Text);
            }
        var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        if (arguments.Count - 2 > declared.Count) throw new SqlError(8144, "Procedure or function sp_executesql has too many arguments specified.");
        for (int i = 2; i < arguments.Count; i++)
        {
            string name = arguments[i].Name.Length > 0 ? arguments[i].Name : declared[i - 2];
            if (!declared.Contains(name, StringComparer.OrdinalIgnoreCase)) throw new SqlError(8145, name + " is not a parameter for procedure sp_executesql.");
            values[name] = arguments[i].Value switch
            {
                null => DBNull.Value,
                bool b => b ? 1L : 0L,
                int n => (long)n,
                decimal d => (double)d,
                DateTime t => t.ToString(Engine.DateFormat, CultureInfo.InvariantCulture),
                Guid g => g.ToString("D").ToUpperInvariant(),
                var v => v,
            };
        }
        foreach (var name in declared)
            if (!values.ContainsKey(name))
                throw new SqlError(8178, "The parameterized query '(" + (string)arguments[1].Value + ")' expects the parameter '" + name + "', which was not supplied.");
        return values;
    }

    /// <summary>Transaction manager request: begin (5), commit (7), rollback (8).</summary>
    void Transaction(TdsWriter w, TdsReader r)
    {
        r.SkipHeaders();
        ushort request = r.U16();
        byte[] descriptor = BitConverter.GetBytes(transactionId);
        switch (request)
        {
            case 5:
                engine.Begin();
                w.EnvChange(8, BitConverter.GetBytes(++transactionId), Array.Empty<byte>());
                break;
            case 7:
                engine.Commit();
                w.EnvChange(9, Array.Empty<byte>(), descriptor);
                break;
            case 8:
                engine.Rollback();
                w.EnvChange(10, Array.Empty<byte>(), descriptor);
                break;
            default:
                // Other transaction manager requests, such as save points, are refused here,
                // though SQL Server supports them.
                throw new SqlError(40000, "Transaction request " + request + " is not known here.");
        }
        w.Done(0xFD, 0, 0, 0);
    }
}
