// Stands in for the identity server's token endpoint (a sign-in service), which DocumasterIntegration's
// TokenHelper asks for the server's own token. It issues tokens by client credentials to the one client
// it is started with, for the scopes it is started with, and answers token introspection, through which
// the DocumasterProxy stand-in accepts only tokens issued here.
// Usage: IdentityServer --port N --client ID --secret SECRET --scope "SCOPE [SCOPE...]"
using System.Collections.Concurrent;
using System.Security.Cryptography;

var options = new Dictionary<string, string>();
for (int i = 0; i + 1 < args.Length; i += 2) options[args[i]] = args[i + 1];
foreach (var name in new[] { "--port", "--client", "--secret", "--scope" })
{
    if (!options.ContainsKey(name)) { Console.Error.WriteLine("missing argument " + name); return 2; }
}
if (options.Count != 4 || args.Length != 8) { Console.Error.WriteLine("usage: --port N --client ID --secret SECRET --scope SCOPES"); return 2; }
string clientId = options["--client"], secret = options["--secret"];
var allowedScopes = options["--scope"].Split(' ', StringSplitOptions.RemoveEmptyEntries);
var issued = new ConcurrentDictionary<string, (string Client, string Scope, DateTime Expires)>();

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls("http://127.0.0.1:" + options["--port"]);
var app = builder.Build();

IResult Error(string error, int status = 400) => Results.Json(new Dictionary<string, string> { ["error"] = error }, statusCode: status);

app.MapPost("/connect/token", async (HttpContext ctx) =>
{
    if (!ctx.Request.HasFormContentType) return Error("invalid_request");
    var form = await ctx.Request.ReadFormAsync();
    if (form["grant_type"] != "client_credentials") return Error("unsupported_grant_type");
    if (form["client_id"] != clientId || form["client_secret"] != secret) return Error("invalid_client", 401);
    var scopes = form["scope"].ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (scopes.Length == 0 || scopes.Any(s => !allowedScopes.Contains(s))) return Error("invalid_scope");
    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    issued[token] = (clientId, string.Join(' ', scopes), DateTime.UtcNow.AddHours(1));
    Console.WriteLine("issued token to " + clientId + " for " + string.Join(' ', scopes));
    return Results.Json(new Dictionary<string, object> { ["access_token"] = token, ["token_type"] = "Bearer", ["expires_in"] = 3600, ["scope"] = string.Join(' ', scopes) });
});

app.MapPost("/connect/introspect", async (HttpContext ctx) =>
{
    if (!ctx.Request.HasFormContentType) return Error("invalid_request");
    var form = await ctx.Request.ReadFormAsync();
    if (string.IsNullOrEmpty(form["token"])) return Error("invalid_request");
    if (!issued.TryGetValue(form["token"].ToString(), out var t) || t.Expires < DateTime.UtcNow)
        return Results.Json(new Dictionary<string, object> { ["active"] = false });
    return Results.Json(new Dictionary<string, object> { ["active"] = true, ["client_id"] = t.Client, ["scope"] = t.Scope });
});

app.MapFallback((HttpContext ctx) => Results.Text("unknown route: " + ctx.Request.Method + " " + ctx.Request.Path, statusCode: 404));

await app.StartAsync();
Console.WriteLine("listening on http://127.0.0.1:" + options["--port"] + "/");
await app.WaitForShutdownAsync();
return 0;
