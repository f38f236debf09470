// Stands in for the PDF conversion WCF service (IPdfService) that LabsakPdfClient calls through
// its generated PdfServiceClient: SOAP 1.1 over HTTP (basicHttpBinding, text encoding) with the
// message contracts the client sends, on 127.0.0.1.
//
//   dotnet PdfService.dll --port N --mail FOLDER
//
// OrderPdfConversion  RemoteFileInfo (headers DocId, FileExtension, FileName, Length; body
//                     FileByteStream) -> OrderResponse with the PDF, or an empty OrderId and a
//                     message when the file can't be converted.
// UploadMergeFile     RemoteFileInfo -> RemoteSimpleFileInfo: the name the upload is kept under
//                     (empty for an empty file).
// OrderPdfConversions PdfMergeJob -> OrderResponse: converts and merges the uploaded files in the
//                     given order and, with SendEmail, "sends" the PDF by writing it and the
//                     address to the mail folder. The message is "alt ok" when every file already
//                     was a PDF and only a merge was done.
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace PdfService
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";
        private static readonly XNamespace Contract = "http://schemas.datacontract.org/2004/07/PdfService";
        private const string ActionPrefix = "http://tempuri.org/IPdfService/";

        private static string mailFolder;
        private static readonly Dictionary<string, (byte[] Data, string Extension)> uploads = new Dictionary<string, (byte[], string)>();

        public static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--mail": mailFolder = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown argument " + args[i]); return 2;
                }
            }
            if (port == 0 || mailFolder == null)
            {
                Console.Error.WriteLine("usage: PdfService --port N --mail FOLDER");
                return 2;
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/PdfService, mail folder " + Path.GetFullPath(mailFolder));
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string action = (request.Headers["SOAPAction"] ?? "").Trim('"');
            if (request.HttpMethod != "POST" || request.Url.AbsolutePath != "/PdfService")
            {
                Reply(context, 404, null);
                return;
            }
            XElement reply;
            try
            {
                XDocument envelope = XDocument.Load(request.InputStream);
                XElement header = envelope.Root.Element(Soap + "Header");
                XElement body = envelope.Root.Element(Soap + "Body")?.Elements().SingleOrDefault()
                    ?? throw new FormatException("the SOAP body holds no message");
                Console.WriteLine(action.Replace(ActionPrefix, ""));
                switch (action)
                {
                    case ActionPrefix + "OrderPdfConversion": reply = OrderPdfConversion(header, body); break;
                    case ActionPrefix + "UploadMergeFile": reply = UploadMergeFile(header, body); break;
                    case ActionPrefix + "OrderPdfConversions": reply = OrderPdfConversions(body); break;
                    default: throw new FormatException("unknown action '" + action + "'");
                }
            }
            catch (Exception e)
            {
                // A wrong message is the client's fault, anything else the service's.
                bool client = e is FormatException || e is System.Xml.XmlException;
                Console.Error.WriteLine("fault: " + (client ? e.Message : e.ToString()));
                Reply(context, 500, new XElement(Soap + "Fault",
                    new XElement("faultcode", client ? "s:Client" : "s:Server"),
                    new XElement("faultstring", e.Message)));
                return;
            }
            Reply(context, 200, reply);
        }

        private static void Reply(HttpListenerContext context, int status, XElement body)
        {
            context.Response.StatusCode = status;
            if (body != null)
            {
                var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body));
                byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }

        /// <summary>The streamed RemoteFileInfo message: its four headers and the file bytes.</summary>
        private static (string FileName, string Extension, byte[] Data) ReadRemoteFileInfo(XElement header, XElement body)
        {
            Expect(body, "RemoteFileInfo", "FileByteStream");
            string[] names = { "DocId", "FileExtension", "FileName", "Length" };
            XElement[] headers = header?.Elements().ToArray() ?? new XElement[0];
            foreach (XElement h in headers)
            {
                if (h.Name.Namespace != Tempuri || !names.Contains(h.Name.LocalName))
                    throw new FormatException("unknown header " + h.Name);
            }
            string Header(string name) => headers.FirstOrDefault(h => h.Name.LocalName == name)?.Value
                ?? throw new FormatException("header " + name + " is missing");
            int.Parse(Header("DocId"));
            long.Parse(Header("Length"));
            string fileName = Header("FileName");
            string extension = Header("FileExtension");
            return (fileName, extension, Convert.FromBase64String(body.Element(Tempuri + "FileByteStream").Value));
        }

        /// <summary>Strict: the message must be the named wrapper holding exactly the named parts.</summary>
        private static void Expect(XElement message, string wrapper, params string[] parts)
        {
            if (message.Name != Tempuri + wrapper)
                throw new FormatException("expected message " + wrapper + ", got " + message.Name);
            string[] found = message.Elements().Select(e => e.Name == Tempuri + e.Name.LocalName ? e.Name.LocalName : e.Name.ToString()).ToArray();
            if (!found.SequenceEqual(parts))
                throw new FormatException(wrapper + " holds [" + string.Join(",", found) + "], expected [" + string.Join(",", parts) + "]");
        }

        private static XElement OrderResponse(Guid orderId, string message, byte[] pdf)
        {
            return new XElement(Tempuri + "OrderResponse",
                new XElement(Tempuri + "OrderId", orderId),
                new XElement(Tempuri + "OrderMessage", message),
                new XElement(Tempuri + "PdfDocument", pdf == null ? "" : Convert.ToBase64String(pdf)));
        }

        private static XElement OrderPdfConversion(XElement header, XElement body)
        {
            var file = ReadRemoteFileInfo(header, body);
            try
            {
                byte[] pdf = Converter.ToPdf(file.Data, file.Extension, out bool _);
                Console.WriteLine("  converted " + file.FileName + " (" + file.Data.Length + " bytes) to a PDF of " + pdf.Length + " bytes");
                return OrderResponse(Guid.NewGuid(), "ok", pdf);
            }
            catch (NotSupportedException e)
            {
                Console.WriteLine("  " + e.Message);
                return OrderResponse(Guid.Empty, e.Message, null);
            }
        }

        private static XElement UploadMergeFile(XElement header, XElement body)
        {
            var file = ReadRemoteFileInfo(header, body);
            string name = "";
            if (file.Data.Length > 0)
            {
                name = Guid.NewGuid().ToString("N") + file.Extension;
                uploads[name] = (file.Data, file.Extension);
            }
            Console.WriteLine("  kept " + file.FileName + " as '" + name + "'");
            return new XElement(Tempuri + "RemoteSimpleFileInfo", new XElement(Tempuri + "FileName", name));
        }

        private static XElement OrderPdfConversions(XElement body)
        {
            Expect(body, "PdfMergeJob", "Email", "FileFriendlyName", "Fileinfos", "SendEmail");
            string email = body.Element(Tempuri + "Email").Value;
            string friendlyName = body.Element(Tempuri + "FileFriendlyName").Value;
            bool sendEmail = bool.Parse(body.Element(Tempuri + "SendEmail").Value);
            var names = new List<string>();
            foreach (XElement info in body.Element(Tempuri + "Fileinfos").Elements())
            {
                if (info.Name != Contract + "RemoteSimpleFileInfo")
                    throw new FormatException("unknown element " + info.Name + " in Fileinfos");
                string name = info.Element(Contract + "FileName")?.Value;
                if (name == null || !uploads.ContainsKey(name))
                    throw new FormatException("no uploaded file named '" + name + "'");
                names.Add(name);
            }
            if (names.Count == 0)
                throw new FormatException("the job names no files");
            if (sendEmail && !email.Contains('@'))
                return OrderResponse(Guid.Empty, "Ugyldig e-postadresse: " + email, null);

            var pdfs = new List<byte[]>();
            bool converted = false;
            try
            {
                foreach (string name in names)
                {
                    pdfs.Add(Converter.ToPdf(uploads[name].Data, uploads[name].Extension, out bool wasPdf));
                    converted |= !wasPdf;
                }
            }
            catch (NotSupportedException e)
            {
                Console.WriteLine("  " + e.Message);
                return OrderResponse(Guid.Empty, e.Message, null);
            }
            foreach (string name in names) uploads.Remove(name);
            byte[] merged = Converter.Merge(pdfs);
            Guid orderId = Guid.NewGuid();
            if (sendEmail)
            {
                // The "e-mail": the merged PDF and a text file with the address beside it.
                Directory.CreateDirectory(mailFolder);
                string stem = Path.Combine(mailFolder, orderId.ToString());
                File.WriteAllBytes(stem + ".pdf", merged);
                File.WriteAllText(stem + ".txt", "Til: " + email + "\nEmne: " + friendlyName + "\nVedlegg: " + friendlyName + ".pdf\n");
                Console.WriteLine("  sent " + names.Count + " file(s) merged to " + email + " as " + stem + ".pdf");
            }
            return OrderResponse(orderId, converted ? "Konvertert og flettet " + names.Count + " filer" : "alt ok", merged);
        }
    }
}
