// Stands in for the archive proxy (HTTP JSON, api/{customer}/...) that DocumasterIntegration's
// DocumasterWrapper talks to. It keeps real state in memory, per customer: customer settings, archive
// parts with their classification systems, classes with parent links, case files (by id and by the
// external id the client gives them) with their document registry entries and uploaded files, and case
// closing. It accepts only bearer tokens that the IdentityServer stand-in issued for the scope acta.api
// (asked through its introspection endpoint). Strict: an unknown route is 404, a missing or foreign token
// 401, a body that is not the model (unknown field, wrong type, missing value) 400; a reference to
// something the archive does not hold is a reply with HasError set.
// Usage: DocumasterProxy --port N --issuer IDENTITY_SERVER_URL
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quanefen.Acta.DocumasterModels;

if (args.Length != 4 || args[0] != "--port" || args[2] != "--issuer")
{
    Console.Error.WriteLine("usage: DocumasterProxy --port N --issuer IDENTITY_SERVER_URL");
    return 2;
}
string issuer = args[3].TrimEnd('/');
var customers = new Dictionary<Guid, Customer>();
var acceptedTokens = new ConcurrentDictionary<string, bool>();
var introspection = new HttpClient();
long lastId = 0;
string NewId() => Interlocked.Increment(ref lastId).ToString();
var strict = new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error };

Guid ARCHIVE = new("5E51F626-77BF-4EFB-886A-D8DE94EEA5DF"), ARCHIVEPART = new("B78722EB-30FC-401A-B0A4-A862C182F629"),
    CLASSIFICATIONSYSTEM = new("6241F7EF-D305-44CF-BB48-7265844FF510"), CLASS = new("AC7F35C9-7A29-449B-A8C0-724B597003FB"),
    CASEFILE = new("B7DE0513-69A2-4345-B114-BEBA4F5AB572"), DOCUMENTREGISTRYENTRY = new("A2A48861-02BB-4FAD-9032-3947FD28C844"),
    DOCUMENT = new("B09F8756-B019-4434-A4D3-8D9684FAC0B4"), DOCUMENTVERSION = new("6163B6F6-3CAF-40E7-BBE3-8E1C9F067509");

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls("http://127.0.0.1:" + args[1]);
var app = builder.Build();

app.Use(async (ctx, next) =>
{
    try
    {
        string auth = ctx.Request.Headers.Authorization;
        if (auth == null || !auth.StartsWith("Bearer ") || !await Accepted(auth.Substring(7)))
        {
            ctx.Response.StatusCode = 401;
            await ctx.Response.WriteAsync(auth == null ? "missing bearer token" : "token not accepted");
        }
        else
        {
            await next();
        }
    }
    catch (Exception ex) when (ex is BadBody || ex is JsonException)
    {
        ctx.Response.StatusCode = 400;
        await ctx.Response.WriteAsync("bad body: " + ex.Message);
    }
    Console.WriteLine(ctx.Request.Method + " " + ctx.Request.Path + ctx.Request.QueryString + " -> " + ctx.Response.StatusCode);
});

async Task<bool> Accepted(string token)
{
    if (acceptedTokens.ContainsKey(token)) return true;
    var reply = await introspection.PostAsync(issuer + "/connect/introspect", new FormUrlEncodedContent(new Dictionary<string, string> { ["token"] = token }));
    var answer = JObject.Parse(await reply.Content.ReadAsStringAsync());
    bool ok = reply.IsSuccessStatusCode && (bool)answer["active"] && ((string)answer["scope"]).Split(' ').Contains("acta.api");
    if (ok) acceptedTokens[token] = true;
    return ok;
}

async Task<JToken> JsonBody(HttpRequest request)
{
    if (request.ContentType == null || !request.ContentType.StartsWith("application/json")) throw new BadBody("expected application/json");
    using var reader = new StreamReader(request.Body);
    return JToken.Parse(await reader.ReadToEndAsync());
}

async Task<T> Body<T>(HttpRequest request) where T : class
{
    var token = await JsonBody(request);
    if (token.Type != JTokenType.Object) throw new BadBody("expected a " + typeof(T).Name + " object");
    return token.ToObject<T>(JsonSerializer.Create(strict));
}

void Require(bool condition, string what) { if (!condition) throw new BadBody(what + " is missing or wrong"); }
bool Blank(string s) => string.IsNullOrWhiteSpace(s);
IResult Reply(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");
IResult Refuse<T>(string message) => Reply(new DMServiceResponseList<T> { HasError = true, ErrorMessage = message });
DMDocumasterResult Result(Guid id, string documasterId, Guid type, string status = "Created") =>
    new() { Id = id, DocumasterId = documasterId, Type = type, Status = status };
Customer Of(Guid id) => customers.TryGetValue(id, out var c) ? c : customers[id] = new Customer();

app.MapPost("/api/{customer:guid:length(36)}/Customer/SaveDocumasterSettings", async (Guid customer, HttpRequest request) =>
{
    var settings = await Body<DMCustomerSettings>(request);
    Require(settings.SsoId == customer, "SsoId (the customer of the route)");
    Require(Uri.IsWellFormedUriString(settings.DocumasterUrl, UriKind.Absolute), "DocumasterUrl");
    Require(!Blank(settings.UserName), "UserName");
    lock (customers) Of(customer).Settings = settings;
    Console.WriteLine("settings of " + customer + ": url " + settings.DocumasterUrl + ", user " + settings.UserName + ", active " + settings.IsActive
        + ", idp " + settings.IdpServerUrl + ", system " + settings.ExternalSystem);
    return Reply(new DMServiceResponse<bool>(true));
});

app.MapPost("/api/{customer:guid:length(36)}/ArchiveDM/TransferArchive", async (Guid customer, HttpRequest request) =>
{
    var transfer = await Body<DMArchiveTransfer>(request);
    Require(transfer.Archive != null && !Blank(transfer.Archive.Title), "Archive.Title");
    Require(transfer.Archive.ArchiveParts.Count > 0, "Archive.ArchiveParts");
    var systems = transfer.KlassificationSystems.ToDictionary(s => s.Id);
    Require(systems.Values.All(s => !Blank(s.Title)), "KlassificationSystems.Title");
    Require(transfer.Archive.ArchiveParts.All(p => !Blank(p.Title) && p.PrimaryKlassificationSystem != null && systems.ContainsKey(p.PrimaryKlassificationSystem.Id)),
        "ArchivePart.Title or its PrimaryKlassificationSystem (one of KlassificationSystems)");
    var results = new List<DMDocumasterResult>();
    lock (customers)
    {
        var c = Of(customer);
        transfer.Archive.DocumasterId = NewId();
        results.Add(Result(transfer.Archive.Id, transfer.Archive.DocumasterId, ARCHIVE));
        foreach (var system in systems.Values)
        {
            system.DocumasterId = NewId();
            c.Systems[system.DocumasterId] = system;
            results.Add(Result(system.Id, system.DocumasterId, CLASSIFICATIONSYSTEM));
        }
        foreach (var part in transfer.Archive.ArchiveParts)
        {
            part.DocumasterId = NewId();
            part.ArchiveId = transfer.Archive.DocumasterId;
            part.PrimaryKlassificationSystem = systems[part.PrimaryKlassificationSystem.Id];
            c.Parts[part.DocumasterId] = part;
            results.Add(Result(part.Id, part.DocumasterId, ARCHIVEPART));
            Console.WriteLine("archive part " + part.DocumasterId + " '" + part.Title + "' with classification system " + part.PrimaryKlassificationSystem.DocumasterId);
        }
    }
    return Reply(new DMServiceResponseList<DMDocumasterResult>(results));
});

app.MapPost("/api/{customer:guid:length(36)}/ArchiveDM/GetAllArchiveParts", async (Guid customer, HttpRequest request) =>
{
    Require((await JsonBody(request)).Type == JTokenType.String, "the body (a JSON string)");
    lock (customers) return Reply(new DMServiceResponseList<DMArchivePart>(Of(customer).Parts.Values.ToList()));
});

app.MapPost("/api/{customer:guid:length(36)}/ArchiveDM/GetArchivePartsByName", async (Guid customer, HttpRequest request) =>
{
    var name = await JsonBody(request);
    Require(name.Type == JTokenType.String && !Blank((string)name), "the name (a JSON string)");
    lock (customers)
        return Reply(new DMServiceResponseList<DMArchivePart>(Of(customer).Parts.Values.Where(p => string.Equals(p.Title, (string)name, StringComparison.OrdinalIgnoreCase)).ToList()));
});

app.MapPost("/api/{customer:guid:length(36)}/ArchiveDM/GetArchivePartByDocumasterId", async (Guid customer, HttpRequest request) =>
{
    var id = await JsonBody(request);
    Require((id.Type == JTokenType.Integer || id.Type == JTokenType.String) && long.TryParse((string)id, out _), "the archive part id (a number)");
    lock (customers)
    {
        if (Of(customer).Parts.TryGetValue((string)id, out var part)) return Reply(new DMServiceResponse<DMArchivePart>(part));
        return Reply(new DMServiceResponse<DMArchivePart>(null) { HasError = true, ErrorMessage = "no archive part " + id });
    }
});

app.MapGet("/api/{customer:guid:length(36)}/ClassificationDM/GetClassesByClassificationSystemId", (Guid customer, string classificationSystemId) =>
{
    Require(long.TryParse(classificationSystemId, out _), "classificationSystemId");
    lock (customers)
    {
        var c = Of(customer);
        if (!c.Systems.ContainsKey(classificationSystemId)) return Refuse<DMKlass>("no classification system " + classificationSystemId);
        return Reply(new DMServiceResponseList<DMKlass>(c.Classes.Where(k => k.ClassificationSystem.DocumasterId == classificationSystemId).ToList()));
    }
});

app.MapPost("/api/{customer:guid:length(36)}/ClassificationDM/TransferClassificationClass", async (Guid customer, HttpRequest request) =>
{
    var klass = await Body<DMKlass>(request);
    Require(!Blank(klass.ClassCode) && !Blank(klass.Title), "ClassCode and Title");
    Require(klass.ClassificationSystem != null && long.TryParse(klass.ClassificationSystem.DocumasterId, out _), "ClassificationSystem.DocumasterId");
    Require(klass.ParentClassDocumasterId == null || long.TryParse(klass.ParentClassDocumasterId, out _), "ParentClassDocumasterId");
    string system = klass.ClassificationSystem.DocumasterId;
    lock (customers)
    {
        var c = Of(customer);
        if (!c.Systems.ContainsKey(system)) return Refuse<DMKlass>("no classification system " + system);
        var inSystem = c.Classes.Where(k => k.ClassificationSystem.DocumasterId == system).ToList();
        if (klass.ParentClassDocumasterId != null && !inSystem.Any(k => k.DocumasterId == klass.ParentClassDocumasterId))
            return Refuse<DMKlass>("no parent class " + klass.ParentClassDocumasterId + " in classification system " + system);
        if (inSystem.Any(k => k.ClassCode == klass.ClassCode)) return Refuse<DMKlass>("class " + klass.ClassCode + " exists in classification system " + system);
        klass.DocumasterId = NewId();
        klass.ClassificationSystem = new DMKlassificationSystem { Id = c.Systems[system].Id, DocumasterId = system, Title = c.Systems[system].Title };
        c.Classes.Add(klass);
        Console.WriteLine("class " + klass.DocumasterId + " '" + klass.ClassCode + " " + klass.Title + "' under " + (klass.ParentClassDocumasterId ?? "the root") + " in system " + system);
        return Reply(new DMServiceResponseList<DMKlass>(new List<DMKlass> { klass }));
    }
});

app.MapPost("/api/{customer:guid:length(36)}/CaseFileDM/TransferCaseFile", async (Guid customer, HttpRequest request) =>
{
    var caseFile = await Body<DMCaseFile>(request);
    Require(caseFile.Id != Guid.Empty, "Id");
    Require(!Blank(caseFile.CaseTitle) && !Blank(caseFile.CaseSequenceNumber) && caseFile.CaseYear > 0, "CaseTitle, CaseSequenceNumber and CaseYear");
    Require(caseFile.CaseStatus != null && !Blank(caseFile.CaseStatus.Code), "CaseStatus");
    Require(caseFile.ArchivePart != null && caseFile.Klass != null && !Blank(caseFile.Klass.ClassCode), "ArchivePart and Klass.ClassCode");
    lock (customers)
    {
        var c = Of(customer);
        if (!c.Parts.TryGetValue(caseFile.ArchivePart.DocumasterId ?? "", out var part)) return Refuse<DMDocumasterResult>("no archive part " + caseFile.ArchivePart.DocumasterId);
        var klass = c.Classes.FirstOrDefault(k => k.ClassificationSystem.DocumasterId == part.PrimaryKlassificationSystem.DocumasterId && k.ClassCode == caseFile.Klass.ClassCode);
        if (klass == null) return Refuse<DMDocumasterResult>("no class " + caseFile.Klass.ClassCode + " in the classification system of archive part " + part.DocumasterId);
        bool exists = c.CaseFiles.TryGetValue(caseFile.Id, out var old);
        caseFile.DocumasterId = exists ? old.DocumasterId : NewId();
        if (exists) caseFile.DocumentRegistryEntries = old.DocumentRegistryEntries;
        caseFile.ArchivePart = new DMArchivePart { Id = part.Id, DocumasterId = part.DocumasterId, Title = part.Title };
        caseFile.Klass = new DMKlass { Id = klass.Id, DocumasterId = klass.DocumasterId, ClassCode = klass.ClassCode, Title = klass.Title };
        c.CaseFiles[caseFile.Id] = caseFile;
        Console.WriteLine("case file " + caseFile.DocumasterId + " (" + caseFile.Id + ") " + caseFile.CaseYear + "/" + caseFile.CaseSequenceNumber + " '" + caseFile.CaseTitle
            + "' class " + klass.ClassCode + " status " + caseFile.CaseStatus.Code + (exists ? " updated" : " created"));
        return Reply(new DMServiceResponseList<DMDocumasterResult>(new List<DMDocumasterResult> { Result(caseFile.Id, caseFile.DocumasterId, CASEFILE, exists ? "Updated" : "Created") }));
    }
});

app.MapPost("/api/{customer:guid:length(36)}/CaseFileDM/GetCaseFileByExternalId", async (Guid customer, HttpRequest request) =>
{
    var id = await JsonBody(request);
    Require(id.Type == JTokenType.String && Guid.TryParse((string)id, out _), "the external id (a Guid string)");
    lock (customers)
        return Reply(new DMServiceResponse<DMCaseFile>(Of(customer).CaseFiles.GetValueOrDefault(Guid.Parse((string)id))));
});

app.MapPost("/api/{customer:guid:length(36)}/CaseFileDM/CloseCaseFile", async (Guid customer, HttpRequest request) =>
{
    var closing = await Body<DMCaseFile>(request);
    Require(closing.Id != Guid.Empty && closing.CaseCloseDate != null, "Id and CaseCloseDate");
    Require(closing.CaseStatus != null && closing.CaseStatus.Code == "A", "CaseStatus (A)");
    lock (customers)
    {
        if (!Of(customer).CaseFiles.TryGetValue(closing.Id, out var caseFile)) return Refuse<DMDocumasterResult>("no case file " + closing.Id);
        if (caseFile.CaseCloseDate != null) return Refuse<DMDocumasterResult>("case file " + closing.Id + " is closed already");
        caseFile.CaseStatus = closing.CaseStatus;
        caseFile.CaseCloseDate = closing.CaseCloseDate;
        Console.WriteLine("case file " + caseFile.DocumasterId + " (" + caseFile.Id + ") closed " + caseFile.CaseCloseDate);
        return Reply(new DMServiceResponseList<DMDocumasterResult>(new List<DMDocumasterResult> { Result(caseFile.Id, caseFile.DocumasterId, CASEFILE, "Closed") }));
    }
});

app.MapPost("/api/{customer:guid:length(36)}/DocumentDM/TransferDocumentRegistryEntry", async (Guid customer, HttpRequest request) =>
{
    Require(request.ContentType != null && request.ContentType.StartsWith("multipart/form-data"), "the body (multipart/form-data)");
    string boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(request.ContentType).Boundary).Value;
    var reader = new MultipartReader(boundary, request.Body);
    string json = null;
    var files = new Dictionary<string, byte[]>();
    for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
    {
        Require(ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var disposition), "Content-Disposition of a part");
        string name = HeaderUtilities.RemoveQuotes(disposition.Name).Value;
        using var bytes = new MemoryStream();
        await section.Body.CopyToAsync(bytes);
        if (name == "documentRegistryEntry" && json == null && !disposition.FileName.HasValue) json = System.Text.Encoding.UTF8.GetString(bytes.ToArray());
        else if (Guid.TryParse(name, out _) && disposition.FileName.HasValue && !files.ContainsKey(name)) files[name] = bytes.ToArray();
        else throw new BadBody("unexpected part '" + name + "'");
    }
    Require(json != null, "the documentRegistryEntry part");
    var entry = JsonConvert.DeserializeObject<DMDocumentRegistryEntry>(json, strict);
    Require(entry != null && entry.Id != Guid.Empty && entry.CaseFile != null && entry.CaseFile.Id != Guid.Empty, "Id and CaseFile.Id");
    Require(!Blank(entry.Title) && entry.RecordYear > 0 && entry.RecordSequenzeNumber > 0, "Title, RecordYear and RecordSequenzeNumber");
    Require(entry.RecordType != null && !Blank(entry.RecordType.Code) && entry.RecordStatus != null && !Blank(entry.RecordStatus.Code), "RecordType and RecordStatus");
    Require(entry.CorrespondenceParties.Count > 0 && entry.CorrespondenceParties.All(p => !Blank(p.Name) && p.CorrespondencePartyType != null && !Blank(p.CorrespondencePartyType.Code)),
        "CorrespondenceParties (each with Name and CorrespondencePartyType)");
    var versions = entry.DocumentObjects.SelectMany(d => d.DocumentVersions).ToList();
    Require(versions.All(v => !Blank(v.FileName) && files.ContainsKey(v.Id.ToString())), "the file of each document version");
    Require(files.Count == versions.Count, "the parts (one file for each document version)");
    lock (customers)
    {
        var c = Of(customer);
        if (!c.CaseFiles.TryGetValue(entry.CaseFile.Id, out var caseFile)) return Refuse<DMDocumasterResult>("no case file " + entry.CaseFile.Id);
        var old = caseFile.DocumentRegistryEntries.FirstOrDefault(e => e.Id == entry.Id);
        entry.DocumasterId = old?.DocumasterId ?? NewId();
        entry.CaseFile = null;
        var results = new List<DMDocumasterResult> { Result(entry.Id, entry.DocumasterId, DOCUMENTREGISTRYENTRY, old == null ? "Created" : "Updated") };
        foreach (var document in entry.DocumentObjects)
        {
            document.DocumasterId = NewId();
            results.Add(Result(document.Id, document.DocumasterId, DOCUMENT));
            foreach (var version in document.DocumentVersions)
            {
                byte[] file = files[version.Id.ToString()];
                c.Files[version.Id] = file;
                version.DocumasterId = version.DocumasterFileId = NewId();
                version.FileSize = file.Length;
                version.Checksum = Convert.ToHexString(SHA256.HashData(file));
                version.ChecksumAlgorithem = "SHA-256";
                version.FilePath = null;
                results.Add(Result(version.Id, version.DocumasterId, DOCUMENTVERSION));
            }
        }
        if (old != null) caseFile.DocumentRegistryEntries.Remove(old);
        caseFile.DocumentRegistryEntries.Add(entry);
        Console.WriteLine("registry entry " + entry.DocumasterId + " (" + entry.Id + ") " + entry.RecordYear + "/" + entry.RecordSequenzeNumber + " '" + entry.Title + "' type "
            + entry.RecordType.Code + " in case file " + caseFile.DocumasterId + ", parties " + string.Join(", ", entry.CorrespondenceParties.Select(p => p.CorrespondencePartyType.Code + " " + p.Name))
            + ", files " + string.Join(", ", versions.Select(v => v.FileName + " (" + v.FileSize + " bytes)")));
        return Reply(new DMServiceResponseList<DMDocumasterResult>(results));
    }
});

app.MapFallback((HttpContext ctx) => Results.Text("unknown route: " + ctx.Request.Method + " " + ctx.Request.Path, statusCode: 404));

await app.StartAsync();
Console.WriteLine("listening on http://127.0.0.1:" + args[1] + "/");
await app.WaitForShutdownAsync();
return 0;

class Customer
{
    public DMCustomerSettings Settings;
    public Dictionary<string, DMArchivePart> Parts = new();
    public Dictionary<string, DMKlassificationSystem> Systems = new();
    public List<DMKlass> Classes = new();
    public Dictionary<Guid, DMCaseFile> CaseFiles = new();
    public Dictionary<Guid, byte[]> Files = new();
}

class BadBody : Exception
{
    public BadBody(string message) : base(message) { }
}
