// Stands in for SQL Server: listens on 127.0.0.1 for TDS connections (Mono's and NHibernate's
// System.Data.SqlClient) and runs the T-SQL it receives on a SQLite database file.
// Usage: SqlServer --port N --db FILE --schema PATH
// A FILE that does not exist is created and the T-SQL script PATH is run into it; an existing
// FILE is used as it is.
using System.Net;
using System.Net.Sockets;

namespace SqlServer;

public static class Program
{
    public static int Main(string[] args)
    {
        int port = 0;
        string db = null, schema = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--db": db = args[i + 1]; break;
                case "--schema": schema = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
            }
        }
        if (port == 0 || db == null || (schema == null && !File.Exists(db)))
        {
            Console.Error.WriteLine("usage: SqlServer --port N --db FILE --schema PATH");
            return 2;
        }
        if (!File.Exists(db))
        {
            try
            {
                using var engine = new Engine(db);
                engine.RunScript(File.ReadAllText(schema));
            }
            catch (SqlError e)
            {
                Console.Error.WriteLine("schema " + schema + ": " + e.Message);
                foreach (var f in new[] { db, db + "-wal", db + "-shm" }) File.Delete(f);
                return 1;
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port + ", database " + Path.GetFullPath(db));
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, db).Run()) { IsBackground = true }.Start();
        }
    }
}
