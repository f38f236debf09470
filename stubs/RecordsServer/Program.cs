// Stands in for the records server's REST API (dots/v1/*, noark5/v1/*) and its identity
// provider (idp/login), all at one base address, as RMSClient and NoarkClient call them.
//
//   RecordsServer --port N [--user name:password[:code,code...]]...
//
// Each --user may sign in at idp/login; the codes are the screening codes that user may read and
// grant. Every other route needs a bearer token from idp/login or dots/v1/create-token (401
// otherwise). State lives in memory while the program runs.
using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using RecordsServer;

int port = 0;
var users = new Dictionary<string, (string Password, Identity Identity)>();
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
    else if (args[i] == "--user" && i + 1 < args.Length)
    {
        string[] parts = args[++i].Split(':');
        if (parts.Length < 2) throw new ArgumentException("--user takes name:password[:codes]");
        var codes = parts.Length > 2 ? parts[2].Split(',', StringSplitOptions.RemoveEmptyEntries) : Array.Empty<string>();
        foreach (var code in codes)
            if (!Catalogue.ScreeningCodes.ContainsKey(code)) throw new ArgumentException("unknown screening code " + code);
        users[parts[0]] = (parts[1], new Identity
        {
            Name = parts[0], RealUserId = parts[0], EffectiveUserId = parts[0],
            AccessCodes = new HashSet<string>(codes), AccessCodesGrant = new HashSet<string>(codes),
        });
    }
    else throw new ArgumentException("unknown argument " + args[i]);
}
if (port == 0) throw new ArgumentException("--port N is required");

var server = new Server(users);
var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(IPAddress.Loopback, port);
    k.AllowSynchronousIO = true;
});
var app = builder.Build();
app.Run(context =>
{
    server.Handle(context);
    return Task.CompletedTask;
});
app.Start();
Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
app.WaitForShutdown();

public sealed class Server
{
    private readonly Dictionary<string, (string Password, Identity Identity)> users;
    private readonly Dictionary<string, Identity> tokens = new();
    private readonly Store store = new();

    public Server(Dictionary<string, (string Password, Identity Identity)> users)
    {
        this.users = users;
    }

    /// <summary>Requests are served one at a time, so each sees the store as the one before left it.</summary>
    public void Handle(HttpContext context)
    {
        lock (this) Serve(context);
    }

    private void Serve(HttpContext context)
    {
        var rq = context.Request;
        string route = rq.Path.Value.Trim('/');
        int status;
        string type;
        byte[] body;
        try
        {
            (status, type, body) = Route(rq, route);
        }
        catch (Fault f)
        {
            Console.Error.WriteLine(rq.Method + " /" + route + ": " + f.Status + " " + f.Message);
            (status, type, body) = (f.Status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(f.Message));
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(rq.Method + " /" + route + ": " + e);
            (status, type, body) = (500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.Message));
        }
        Reply(context, status, type, body);
    }

    private static void Reply(HttpContext context, int status, string type, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength = body.Length;
        context.Response.Body.Write(body);
    }

    private static readonly Dictionary<string, string> Methods = new()
    {
        ["idp/login"] = "POST", ["dots/v1/ping"] = "GET", ["dots/v1/check-token"] = "GET", ["dots/v1/create-token"] = "PUT",
        ["dots/v1/push"] = "POST", ["dots/v1/search"] = "POST", ["dots/v1/get-entity-types"] = "GET",
        ["dots/v1/get-screening-info"] = "GET", ["dots/v1/get-related-objects"] = "POST", ["dots/v1/upload"] = "POST",
        ["dots/v1/download"] = "GET", ["noark5/v1/screen"] = "POST", ["noark5/v1/unscreen"] = "POST",
        ["noark5/v1/close"] = "POST", ["noark5/v1/extract"] = "POST",
    };

    private static readonly Dictionary<string, string[]> QueryParameters = new()
    {
        ["dots/v1/get-screening-info"] = new[] { "id", "type", "all" }, ["dots/v1/download"] = new[] { "id" },
    };

    private (int, string, byte[]) Route(HttpRequest rq, string route)
    {
        if (!Methods.TryGetValue(route, out var method)) throw new Fault(404, "unknown route /" + route);
        if (rq.Method != method) throw new Fault(405, "/" + route + " takes " + method);
        var allowed = QueryParameters.GetValueOrDefault(route, Array.Empty<string>());
        foreach (string key in rq.Query.Keys)
            if (!allowed.Contains(key) || rq.Query[key].Count != 1) throw new Fault(400, "unknown parameter " + key + " on /" + route);

        if (route == "idp/login") return Text(Issue(Login(rq)));
        var who = Caller(rq);
        switch (route)
        {
            case "dots/v1/ping":
                return Text("pong");
            case "dots/v1/check-token":
                return Text("true");
            case "dots/v1/create-token":
            {
                var body = Body(rq, "roles", "accessCodes", "accessCodesGrant", "realUserId", "effectiveUserId", "name");
                var identity = new Identity
                {
                    Name = Json.Str(body, "name"), RealUserId = Json.OptStr(body, "realUserId"), EffectiveUserId = Json.OptStr(body, "effectiveUserId"),
                    Roles = Json.Set(body, "roles"), AccessCodes = Json.Set(body, "accessCodes"), AccessCodesGrant = Json.Set(body, "accessCodesGrant"),
                };
                var unknown = identity.AccessCodes.Concat(identity.AccessCodesGrant).FirstOrDefault(c => !Catalogue.ScreeningCodes.ContainsKey(c));
                if (unknown != null) throw new Fault(400, "unknown screening code " + unknown);
                return Text(Issue(identity));
            }
            case "dots/v1/push":
                return Reply(new { mapped = store.Push(Body(rq, "actions").TryGetProperty("actions", out var actions) ? actions : default, who) });
            case "dots/v1/search":
            {
                var body = Body(rq, "type", "start", "pageSize", "query", "aliases", "params", "sortOrder");
                return Page(Query.Search(store, body, who), body, who);
            }
            case "dots/v1/get-related-objects":
            {
                var body = Body(rq, "id", "type", "refField", "relatedType", "start", "pageSize");
                return Page(Query.Related(store, body), body, who);
            }
            case "dots/v1/get-entity-types":
                return Reply(new { entities = Catalogue.Types.Select(t => t.Name) });
            case "dots/v1/get-screening-info":
                return ScreeningInfo(rq, who);
            case "dots/v1/upload":
                return Upload(rq);
            case "dots/v1/download":
            {
                string id = Param(rq, "id") ?? throw new Fault(400, "missing id");
                if (!store.Files.TryGetValue(id, out var file)) throw new Fault(404, "no file with id " + id);
                return (200, "application/octet-stream", file.Data);
            }
            case "noark5/v1/screen":
            {
                var body = Body(rq, "id", "type", "code", "recursive");
                store.Screen(store.Get(Json.Long(body, "id"), Json.Str(body, "type")), Json.Str(body, "code"), Json.Flag(body, "recursive") == true, who);
                return Text("true");
            }
            case "noark5/v1/unscreen":
            {
                var body = Body(rq, "id", "type", "recursive");
                store.Unscreen(store.Get(Json.Long(body, "id"), Json.Str(body, "type")), Json.Flag(body, "recursive") == true, who);
                return Text("true");
            }
            case "noark5/v1/close":
            {
                var body = Body(rq, "id", "type", "code", "recursive");
                store.Close(store.Get(Json.Long(body, "id"), Json.Str(body, "type")), Json.Flag(body, "recursive") == true, Json.OptStr(body, "code"));
                return Text("true");
            }
            default: // noark5/v1/extract
            {
                var body = Body(rq, "includedObjects", "asynchronous", "includeDocuments", "includeInitialRevisions", "includeArchiveFormats",
                    "includeProductionFormats", "inboundSeparation", "outboundSeparation", "deliveringAuthorityName", "contactPersonName", "producerName", "comment");
                byte[] zip = Extract.Build(store, body, who);
                if (Json.Flag(body, "asynchronous") != true) return (200, "application/zip", zip);
                // An asynchronous extract is kept as a file; its id is the answer, and dots/v1/download fetches it.
                string id = Guid.NewGuid().ToString("N");
                store.Files[id] = ("extract-" + id + ".zip", zip);
                return Text(id);
            }
        }
    }

    private Identity Login(HttpRequest rq)
    {
        string header = Param(rq.Headers, "Authorization");
        if (header == null || !header.StartsWith("Basic ")) throw new Fault(401, "basic credentials required");
        string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
        int colon = pair.IndexOf(':');
        if (colon < 0 || !users.TryGetValue(pair.Substring(0, colon), out var user) || user.Password != pair.Substring(colon + 1))
            throw new Fault(401, "wrong user name or password");
        return user.Identity;
    }

    private string Issue(Identity identity)
    {
        string token = Convert.ToHexString(Guid.NewGuid().ToByteArray()) + Convert.ToHexString(Guid.NewGuid().ToByteArray());
        tokens[token] = identity;
        return token;
    }

    private Identity Caller(HttpRequest rq)
    {
        string header = Param(rq.Headers, "Authorization");
        if (header != null && header.StartsWith("Bearer ") && tokens.TryGetValue(header.Substring(7), out var identity)) return identity;
        throw new Fault(401, "a valid bearer token is required");
    }

    private static JsonElement Body(HttpRequest rq, params string[] members)
    {
        if (rq.ContentType == null || !rq.ContentType.StartsWith("application/json")) throw new Fault(400, "expected a JSON body");
        JsonElement body;
        try
        {
            using var doc = JsonDocument.Parse(rq.Body);
            body = doc.RootElement.Clone();
        }
        catch (JsonException e)
        {
            throw new Fault(400, "bad JSON: " + e.Message);
        }
        Json.Check(body, members);
        return body;
    }

    private (int, string, byte[]) Page(List<Obj> hits, JsonElement body, Identity who)
    {
        long start = Json.Long(body, "start"), size = Json.Long(body, "pageSize");
        if (start < 0 || size < 1) throw new Fault(400, "start must be 0 or more and pageSize 1 or more");
        var page = hits.Skip((int)Math.Min(start, int.MaxValue)).Take((int)Math.Min(size, int.MaxValue)).ToList();
        return Reply(new { hasMore = start + page.Count < hits.Count, results = page.Select(o => store.Result(o, who)), total = hits.Count });
    }

    /// <summary>Codes with their descriptions: all of them, or those the caller may grant; unscreen tells whether the caller may lift screening (of the given object).</summary>
    private (int, string, byte[]) ScreeningInfo(HttpRequest rq, Identity who)
    {
        string all = Param(rq, "all"), id = Param(rq, "id"), type = Param(rq, "type");
        if (all != null && all != "true") throw new Fault(400, "all takes true");
        if ((id == null) != (type == null)) throw new Fault(400, "id and type go together");
        bool unscreen = who.AccessCodesGrant.Count > 0;
        if (id != null)
        {
            if (!long.TryParse(id, out var n)) throw new Fault(400, "id must be a whole number");
            var o = store.Get(n, Catalogue.Get(type).Name);
            unscreen = o.ScreeningCode != null && who.CanGrant(o.ScreeningCode);
        }
        var screen = Catalogue.ScreeningCodes.Where(c => all != null || who.CanGrant(c.Key))
            .ToDictionary(c => c.Key, c => new Dictionary<string, string> { ["description"] = c.Value });
        return Reply(new { screen, unscreen });
    }

    /// <summary>The body is the file; its name comes from Content-Disposition's filename*=utf-8''...</summary>
    private (int, string, byte[]) Upload(HttpRequest rq)
    {
        if (rq.ContentType != "application/octet-stream") throw new Fault(400, "expected application/octet-stream");
        string disposition = Param(rq.Headers, "Content-Disposition") ?? throw new Fault(400, "missing Content-Disposition");
        const string marker = "filename*=utf-8''";
        int at = disposition.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
        string name = at < 0 ? "" : Uri.UnescapeDataString(disposition.Substring(at + marker.Length).Split(';')[0].Trim());
        if (name.Length == 0) throw new Fault(400, "the upload has no file name");
        using var data = new MemoryStream();
        rq.Body.CopyTo(data);
        string docId = Guid.NewGuid().ToString("N");
        store.Files[docId] = (name, data.ToArray());
        var result = new { @object = new Dictionary<string, object> { ["docId"] = docId, ["fileName"] = name, ["size"] = data.Length }, refs = new Dictionary<string, long>() };
        return Reply(new { hasMore = false, results = new[] { result }, total = 1 });
    }

    private static string Param(HttpRequest rq, string name) => rq.Query[name].FirstOrDefault();

    private static string Param(IHeaderDictionary headers, string name) => headers[name].FirstOrDefault();

    private static (int, string, byte[]) Text(string text) => (200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));

    private static (int, string, byte[]) Reply(object value) => (200, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(value));
}
