// Stands in for the licence server: the licence-request service (TelsaLiaLicenseRequestService.svc at
// wsu.services.example) and the licensing service (Licensing.svc at id.identity.example) that
// ValteRio's UserManager calls over SOAP 1.1 (BasicHttpBinding, transport security). A licence
// server can't be had here, so this one always refuses: no licence is valid, every licence request
// stays pending, no certificate is issued and no user has an organisation licence.
// Usage: LicenseServer --port N --cert PEM --key PEM (the certificate names both hosts; README tells
// how the hosts are pointed at this machine and how Mono comes to trust the certificate).
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using LicenseServer;

string Arg(string name) { int i = Array.IndexOf(args, name); return i >= 0 && i + 1 < args.Length ? args[i + 1] : throw new ArgumentException("missing " + name); }
int port = int.Parse(Arg("--port"));
var certificate = X509Certificate2.CreateFromPemFile(Arg("--cert"), Arg("--key"));
certificate = X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l => l.UseHttps(certificate)));
var app = builder.Build();
var server = new LicenseServer.Soap();
var started = DateTime.Now;
// The organisation certificates were last changed when this server started; it never issues one.
var certificateTimestamp = new DateTime(started.Ticks - started.Ticks % TimeSpan.TicksPerSecond);
var requests = new ConcurrentDictionary<Guid, XElement>();

app.MapPost("/TelsaliaLicenseRequestService/TelsaLiaLicenseRequestService.svc", (HttpContext c) =>
    server.Handle(c, "wsu.services.example", "http://tempuri.org/", "ITelsaLiaLicenseRequestService", (op, p) =>
    {
        var contract = (XNamespace)"http://schemas.datacontract.org/2004/07/CustomerLicenseRequestService";
        switch (op)
        {
            case "RequestOrganizationLicense":
                var request = Soap.Required(p, "licReq");
                var id = Guid.NewGuid();
                requests[id] = request;
                Console.WriteLine("RequestOrganizationLicense " + (string)request.Element(contract + "CustomerNumber") + ": request " + id + " is pending");
                return Soap.Value(id);
            case "GetRequestStatus":
                var requestId = Soap.Guid(p, "requestId");
                requests.TryGetValue(requestId, out var known);
                Console.WriteLine("GetRequestStatus " + requestId + ": pending");
                return new XElement[] {
                    new XElement(contract + "CustomerInformation", (string)known?.Element(contract + "CustomerInformation") ?? ""),
                    new XElement(contract + "CustomerNumber", (string)known?.Element(contract + "CustomerNumber") ?? ""),
                    new XElement(contract + "OrganizationSSOId", Guid.Empty),
                    new XElement(contract + "RequestStatus", "rsPending"),
                    new XElement(contract + "RequestedDate", (string)known?.Element(contract + "RequestedDate") ?? Soap.Text(DateTime.MinValue)) };
            case "GetCertificateTimestamp":
                Console.WriteLine("GetCertificateTimestamp " + Soap.Guid(p, "OrgSSOId") + ": " + Soap.Text(certificateTimestamp));
                return Soap.Value(Soap.Text(certificateTimestamp));
            case "RequestCertificate":
                Console.WriteLine("RequestCertificate " + Soap.Guid(p, "OrgSSOId") + ": no certificate issued");
                return new XElement[] {
                    new XElement(contract + "Certificate", ""),
                    new XElement(contract + "CertificateKey", new XAttribute(Soap.Instance + "nil", true)),
                    new XElement(contract + "CertificateTimestamp", Soap.Text(DateTime.MinValue)),
                    new XElement(contract + "Filename", new XAttribute(Soap.Instance + "nil", true)) };
        }
        return null;
    }));

app.MapPost("/licensing/Licensing.svc", (HttpContext c) =>
    server.Handle(c, "id.identity.example", "http://licensing.example/UserLicensing/12/01/", "ILicensing", (op, p) =>
    {
        switch (op)
        {
            case "HasValidLicenseForAny":
                Console.WriteLine("HasValidLicenseForAny " + Soap.Guid(p, "ssoid") + " " + string.Join(",", Soap.Strings(p, "licensePaths")) + ": no");
                return Soap.Value(false);
            case "UserHasOrganizationLicense":
                Console.WriteLine("UserHasOrganizationLicense " + Soap.Guid(p, "orgSSOId") + " " + Soap.Guid(p, "userSSOId") + " " + (string)Soap.Required(p, "licensePath") + ": no");
                return Soap.Value(false);
            case "GetAllValidLicenses":
                Console.WriteLine("GetAllValidLicenses " + Soap.Guid(p, "ssoid") + ": none");
                return new XElement[0];
        }
        return null;
    }));

app.MapFallback((HttpContext c) =>
{
    Console.WriteLine("refused " + c.Request.Method + " " + c.Request.Host + c.Request.Path + ": no such service");
    c.Response.StatusCode = 404;
    return c.Response.WriteAsync("no such service: " + c.Request.Path);
});
await app.StartAsync();
Console.WriteLine("listening on https://127.0.0.1:" + port + "/ (wsu.services.example, id.identity.example)");
await app.WaitForShutdownAsync();

namespace LicenseServer
{
    /// <summary>Reads a SOAP 1.1 request of one operation and writes its response or a fault.</summary>
    public class Soap
    {
        public static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Instance = "http://www.w3.org/2001/XMLSchema-instance";
        public static readonly XNamespace Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";

        /// <summary>answer(operation, request element) gives the result's content, or null for an operation it doesn't serve.</summary>
        public async Task Handle(HttpContext c, string host, string ns, string contract, Func<string, XElement, object> answer)
        {
            XNamespace n = ns;
            string action = c.Request.Headers["SOAPAction"].ToString().Trim('"');
            string op = action.StartsWith(ns + contract + "/") ? action.Substring(ns.Length + contract.Length + 1) : "";
            try
            {
                if (!string.Equals(c.Request.Host.Host, host, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("this service answers at " + host + ", not " + c.Request.Host.Host);
                if (!c.Request.ContentType?.StartsWith("text/xml") ?? true)
                    throw new InvalidOperationException("content type " + c.Request.ContentType + " is not SOAP 1.1");
                var body = XDocument.Parse(await new StreamReader(c.Request.Body, Encoding.UTF8).ReadToEndAsync()).Root.Element(Envelope + "Body")
                    ?? throw new InvalidOperationException("no SOAP body");
                var request = body.Elements().Single();
                if (request.Name != n + op)
                    throw new InvalidOperationException("action " + action + " does not fit the body " + request.Name);
                object content = answer(op, request) ?? throw new InvalidOperationException("unknown action " + action);
                var result = new XElement(n + op + "Result", new XAttribute(XNamespace.Xmlns + "i", Instance), content);
                await Write(c, 200, new XElement(n + op + "Response", result));
            }
            catch (Exception e)
            {
                Console.WriteLine("refused " + (op == "" ? action : op) + ": " + e.Message);
                await Write(c, 500, new XElement(Envelope + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", e.Message)));
            }
        }

        private static Task Write(HttpContext c, int status, XElement content)
        {
            c.Response.StatusCode = status;
            c.Response.ContentType = "text/xml; charset=utf-8";
            var envelope = new XElement(Envelope + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Envelope), new XElement(Envelope + "Body", content));
            return c.Response.WriteAsync(envelope.ToString(SaveOptions.DisableFormatting));
        }

        public static XElement Required(XElement request, string name)
        {
            return request.Element(request.Name.Namespace + name) ?? throw new InvalidOperationException("missing parameter " + name);
        }

        public static Guid Guid(XElement request, string name) { return System.Guid.Parse((string)Required(request, name)); }

        public static string[] Strings(XElement request, string name) { return Required(request, name).Elements(Arrays + "string").Select(s => (string)s).ToArray(); }

        public static string Value(object value) { return value is bool b ? (b ? "true" : "false") : value.ToString(); }

        public static string Text(DateTime value) { return value.ToString("yyyy-MM-ddTHH:mm:ss"); }
    }
}
