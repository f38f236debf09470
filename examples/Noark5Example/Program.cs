// Example: the caller's part of NoarkClient. Writes a small archive to the records server, finds
// the objects back, downloads the uploaded file and lists keywords and screening codes.
//
//   mono Noark5Example.exe http://127.0.0.1:8085/ arkivar hemmelig
using System;
using System.IO;
using System.Linq;
using System.Text;
using RMSClient.Api.RMS.Classes;
using RMSClient.Client.Http;
using RMSClient.Noark5.Client;
using RMSClient.Noark5.Entities;

namespace Noark5Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // A wrong argument count exits with code 2 before any request is made.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Noark5Example <records server address> <user> <password>");
                return 2;
            }
            // The records server address is passed for both constructor arguments.
            var rms = new HttpClientRMSN5(args[0], args[0]);
            // The client logs in before NoarkClient wraps it, so every call below runs with this
            // token.
            rms.ServiceLogin().Login(args[1], args[2]);
            var noark = new NoarkClient(rms);

            // Parents are written before children: the series call takes fonds.Id and
            // classification.Id, and the case file takes series.Id and klass.Id.
            var fonds = new Fonds("Arkiv for Eksempel sokn", new FondsCreator("974000001", "Eksempel sokn"));
            noark.WriteFonds(fonds);
            var classification = new Classification("Ordningsprinsipp for saksarkivet");
            var klass = new NoarkClass("100", "Gravferd");
            classification.AddClass(klass);
            noark.WriteClassification(classification);
            var series = new Series("Saksarkiv 2024");
            noark.WriteSeriesInFonds(fonds.Id, classification.Id, series);

            byte[] content = Encoding.UTF8.GetBytes("Søknad om festing av gravstad.");
            // The file is uploaded before the case file is built, because the document version
            // refers to the upload.
            UploadedDocument uploaded = noark.UploadDocument(new MemoryStream(content), "soknad.txt");

            var caseFile = new CaseFile("Festing av gravstad", "Kyrkjekontoret");
            caseFile.AddExternalId(new ExternalId("LabSak", "2024/17"));
            caseFile.AddKeyword(new Keyword("gravstad"));
            var entry = new RegistryEntry("Søknad om festing", RecordType.IncomingDocument);
            entry.AddExternalId(new ExternalId("LabSak", "2024/17-1"));
            entry.AddCorrespondenceParty(new CorrespondenceParty("Kari Nordmann", CorrespondencePartyType.Sender));
            var document = new Document("Søknad", DocumentLink.MainDocument);
            var version = new DocumentVersion(VariantFormat.Production, uploaded);
            document.AddDocumentVersion(version);
            entry.AddDocument(document);
            caseFile.AddRegistryEntry(entry);
            // The case file, with its registry entry, document and version, is built in memory and
            // sent in this one call.
            noark.WriteCaseFile(series.Id, klass.Id, caseFile);

            Show("fonds", noark.FindFondsWithId(fonds.Id));
            // The arguments are an offset and a page size; Single throws unless exactly one fonds
            // has this creator id.
            Show("fonds by creator", noark.FindFondsWithFondsCreatorId(0, 10, "974000001").Single());
            Show("series", noark.FindSeriesWithId(series.Id));
            Show("class", noark.FindClassesInClassification(0, 10, classification.Id).Single());
            Show("case file", noark.FindCaseFileWithId(caseFile.Id));
            // The lookup uses the same system name and value given to AddExternalId above.
            Show("case file by external id", noark.FindCaseFileWithExternalId("LabSak", "2024/17"));
            Show("registry entry by external id", noark.FindRegistryEntryWithExternalId("LabSak", "2024/17-1"));
            Show("document", noark.FindDocumentsInRecord(0, 10, entry.Id).Single());
            Show("document version", noark.FindDocumentVersionsInDocument(0, 10, document.Id).Single());

            var downloaded = new MemoryStream();
            // DownloadDocument writes the file into the stream, which is then compared byte for
            // byte with the uploaded text.
            noark.DownloadDocument(version.Id, downloaded);
            Console.WriteLine("downloaded {0} bytes, equal to the uploaded file: {1}",
                downloaded.Length, downloaded.ToArray().SequenceEqual(content));

            Console.WriteLine("keywords: " + string.Join(", ", noark.FindKeywords()));
            Console.WriteLine("screening codes: " + string.Join(", ", noark.FindAllScreeningCodes()
                .Select(code => code.Key + " (" + code.Value["description"] + ")")));
            return 0;
        }

        private static void Show(string what, SearchResults.Result result)
        {
            // Prints the object's type and id, then every field except "id", which GetId already
            // shows, followed by its references.
            Console.WriteLine("{0}: {1} {2}; {3}", what, result.Meta.Type, result.GetId(),
                string.Join(", ", result.Object.Where(f => f.Key != "id").Select(f => f.Key + "=" + f.Value)
                    .Concat(result.Refs.Select(r => r.Key + "=" + r.Value))));
        }
    }
}
