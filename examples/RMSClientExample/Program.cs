/*
 * Calls each RMSClient service once against one records server and prints what comes back. Most
 * calls use one logged-in client. A second client logs in to create and check tokens, so spoiling
 * its token leaves the first client working. Locally made ObjectIds serve as temporary ids in a
 * push and are then used, directly or through AsLong, in later pushes, searches and N5 calls. The
 * steps therefore depend on their order: creation comes before update, search, upload, screening,
 * closing and extraction.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RMSClient.Api.RMS.Classes;
using RMSClient.Client.Http;

namespace RMSClientExample
{
    /// <summary>
    /// The caller's part of RMSClient: one HttpClientRMSN5 against a records server (and its identity
    /// provider at the same address), each service called once with what comes back printed.
    /// Usage: mono RMSClientExample.exe http://127.0.0.1:8085/ user password
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: RMSClientExample <records server address> <user> <password>");
                return 2;
            }
            // The same address serves as both records server and identity provider.
            var client = new HttpClientRMSN5(args[0], args[0]);

            Console.WriteLine("login: token " + client.ServiceLogin().Login(args[1], args[2]));
            Console.WriteLine("ping: " + client.ServicePing().Ping());

            // A token for another identity, made with this user's token on a second client.
            var service = new HttpClientRMSN5(args[0], args[0]);
            // Same credentials on a second client, whose token is replaced below without touching
            // the first client.
            service.ServiceLogin().Login(args[1], args[2]);
            string token = service.ServiceCreateToken().Name("Kari Saksbehandler").RealUserId("kari").EffectiveUserId("kari")
                .Role("saksbehandler").AccessCode("13").AccessCodeGrant("13").CreateToken();
            Console.WriteLine("create token: " + token + ", check: " + service.ServiceCheckToken().IsTokenValid());
            // An unknown token makes the next check run with a token the server never issued.
            service.AuthToken = "no-such-token";
            Console.WriteLine("check a bad token: " + service.ServiceCheckToken().IsTokenValid());

            Console.WriteLine("entity types: " + string.Join(", ", client.ServiceGetEntityTypes().GetEntityTypes().Entities));
            // All() lists every screening code; the call without it lists only the codes this user
            // can grant.
            Console.WriteLine("screening codes, all: " + string.Join(", ", client.ServiceGetScreeningInfo().All().GetScreeningInfo().Screen
                .Select(c => c.Key + " (" + c.Value["description"] + ")")));
            Console.WriteLine("screening codes this user can grant: " + string.Join(", ", client.ServiceGetScreeningInfo().GetScreeningInfo().Screen.Keys));

            // Push: one batch with temporary ids, which the push replaces by the server's ids.
            ObjectId fonds = new ObjectId(), creator = new ObjectId(), series = new ObjectId(), archive = new ObjectId(),
                system = new ObjectId(), klass = new ObjectId(), caseFile = new ObjectId();
            // References inside the batch point at ObjectIds created earlier in it, for example
            // the fonds creator's refFonds. The second series has no classification system.
            client.ServicePush()
                .Create(fonds, "Fonds").Set("title", "Kirkelig fellesråd").Set("fondsStatus", "O")
                .Create(creator, "FondsCreator").Set("refFonds", fonds).Set("fondsCreatorId", "974123456").Set("fondsCreatorName", "Fellesrådet")
                .Create(system, "KlassificationSystem").Set("title", "Arkivnøkkel")
                .Create(klass, "Klass").Set("refKlassificationSystem", system).Set("classId", "061").Set("title", "Gravferd")
                .Create(series, "Series").Set("refFonds", fonds).Set("refKlassificationSystem", system).Set("title", "Saksarkiv 2024")
                .Create(archive, "Series").Set("refFonds", fonds).Set("title", "Bortsatt arkiv")
                .Create(caseFile, "CaseFile").Set("refSeries", series).Set("refKlass", klass).Set("title", "Gravferd Ola Nordmann")
                .Set("caseDate", new DateTime(2024, 3, 1)).Set("caseStatus", "B")
                .Push();
            Console.WriteLine("push create: fonds " + fonds + ", series " + series + ", class " + klass + ", case file " + caseFile);

            // Three ids for three registry entries, all added to one push below so they go in one
            // request.
            var entries = Enumerable.Range(1, 3).Select(i => new ObjectId()).ToList();
            var push = client.ServicePush();
            for (int i = 0; i < entries.Count; i++)
            {
                // The first entry is incoming ("I") and the other two outgoing ("U").
                push.Create(entries[i], "RegistryEntry").Set("refFile", caseFile).Set("title", "Brev " + (i + 1)).Set("recordType", i == 0 ? "I" : "U");
            }
            push.Push();
            Console.WriteLine("push create registry entries: " + string.Join(", ", entries));

            var note = new ObjectId();
            client.ServicePush().Create(note, "Note").Set("refFile", caseFile).Set("noteText", "Midlertidig").Set("noteType", "MER").Push();
            // One batch updates the case file, moves it from the first series to the second,
            // screens then unscreens the first entry, and deletes the note pushed just before.
            client.ServicePush()
                .Update(caseFile, "CaseFile").Set("officialTitle", "Gravferd").Set("administrativeUnit", "Kirkevergen")
                .Move(caseFile, "CaseFile", "refSeries", series.AsLong(), archive.AsLong())
                .Screen(entries[0], "RegistryEntry", "13")
                .Unscreen(entries[0], "RegistryEntry")
                .Delete(note, "Note")
                .Push();
            // Results[0] throws if no case file matches; refSeries printed below should now be the
            // second series.
            var moved = client.ServiceSearch().Type("CaseFile").Query("id=@id").Parameter("@id", caseFile).Search(0, 1).Results[0];
            Console.WriteLine("push update, move, screen, unscreen, delete: case file \"" + moved.Object["officialTitle"] + "\" now in series "
                + moved.GetRefId("refSeries") + "; notes left: " + client.ServiceSearch().Type("Note").Search(0, 10).Total);

            // Search through an alias of a reference field, with parameters, sort order and paging.
            var page = client.ServiceSearch().Type("RegistryEntry")
                .Alias("refFile", "file")
                .Query("file.id=@caseFile && recordType=@type")
                .Parameter("@caseFile", caseFile).Parameter("@type", "U")
                .SortOrder("title", Search.SortOrderEnum.desc)
                .Search(0, 1);
            Console.WriteLine("search: " + page.Total + " outgoing entries, first \"" + page.Results[0].Object["title"] + "\", more: " + page.HasMore);

            // Objects whose refFile points at the case file, here the three registry entries.
            var related = client.ServiceGetRelatedObjects().Id(caseFile.AsLong()).Type("CaseFile").RefField("refFile").RelatedType("RegistryEntry")
                .GetRelatedObjects(0, 10);
            Console.WriteLine("related objects: " + string.Join(", ", related.Results.Select(r => r.Object["title"])));

            // Upload a file, tie it to a document version, and download it back.
            byte[] letter = System.Text.Encoding.UTF8.GetBytes("Takk for brevet. Med vennlig hilsen kirkevergen.");
            // The name holds a non-ASCII letter; the first result's object gives the docId and
            // fileName used below.
            var uploaded = client.ServiceUpload().Upload(new MemoryStream(letter), "svarbrev å.txt").Results[0].Object;
            ObjectId document = new ObjectId(), version = new ObjectId();
            // The description is tied to the second entry, and the object refers to the upload
            // through its docId.
            client.ServicePush()
                .Create(document, "DocumentDescription").Set("refRecord", entries[1]).Set("title", "Svarbrev").Set("associatedWithRecordAs", "H")
                .Create(version, "DocumentObject").Set("refDocumentDescription", document).Set("referenceDocumentFile", uploaded["docId"])
                .Set("variantFormat", "A").Set("format", "txt")
                .Push();
            var downloaded = new MemoryStream();
            client.ServiceDownload().Download(uploaded["docId"].ToString(), downloaded);
            Console.WriteLine("upload: " + uploaded["fileName"] + " as " + uploaded["docId"] + "; download: " + downloaded.Length + " bytes, same: "
                + downloaded.ToArray().SequenceEqual(letter));

            // N5 screen, unscreen and close.
            Console.WriteLine("N5 screen: " + client.ServiceN5Screen().Id(caseFile.AsLong()).Type("CaseFile").Code("14").Recursive(true).Screen());
            Console.WriteLine("N5 screening info of the case file: unscreen allowed " + client.ServiceGetScreeningInfo().Id(caseFile.AsLong()).Type("CaseFile").GetScreeningInfo().Unscreen);
            Console.WriteLine("N5 unscreen: " + client.ServiceN5Unscreen().Id(caseFile.AsLong()).Type("CaseFile").Recursive(true).Unscreen());
            Console.WriteLine("N5 close: " + client.ServiceN5Close().Id(caseFile.AsLong()).Type("CaseFile").Recursive(true).Close());
            var closed = client.ServiceSearch().Type("CaseFile").Query("id=@id").Parameter("@id", caseFile).Search(0, 1).Results[0];
            // Writable counts the fields the client may still change on the closed case file.
            Console.WriteLine("closed case file: status " + closed.Object["caseStatus"] + ", writable fields " + closed.Meta.Writable.Count);

            // N5 extract of the fonds, with its documents: to a stream, and asynchronously (an id to download).
            var extract = new MemoryStream();
            client.ServiceN5Extract().IncludeObject("Fonds", fonds.AsLong()).IncludeDocuments(true).InboundSeparationSkarpt()
                .DeliveringAuthorityName("Kirkelig fellesråd").ProducerName("RMSClientExample").ExtractSynchronous(extract);
            using (var zip = new ZipArchive(extract))
            {
                Console.WriteLine("N5 extract: " + string.Join(", ", zip.Entries.Select(e => e.FullName + " (" + e.Length + " bytes)")));
                string xml = new StreamReader(zip.GetEntry("arkivstruktur.xml").Open()).ReadToEnd();
                // Splitting on "<object " gives one more piece than there are matches, so three
                // pieces mean two objects.
                Console.WriteLine("  objects in arkivstruktur.xml: " + (xml.Split(new[] { "<object " }, StringSplitOptions.None).Length - 1));
            }
            // The asynchronous extract returns an id, which the download service then fetches like
            // an uploaded file.
            string extractId = client.ServiceN5Extract().IncludeObject("CaseFile", caseFile.AsLong()).ExtractAsynchronous();
            var later = new MemoryStream();
            client.ServiceDownload().Download(extractId, later);
            Console.WriteLine("N5 extract asynchronous: id " + extractId + ", downloaded " + later.Length + " bytes");
            return 0;
        }
    }
}
