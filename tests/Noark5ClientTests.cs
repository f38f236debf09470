/*
 * Exercises NoarkClient end to end against the records server that RecordsServerFixture shares
 * across the class, logged in as the account holding screening codes 13 and 14. Each test writes
 * its own fonds, series, classifications, folders, case files and documents with NoarkClient's
 * Write methods. It then reads them back with the Find methods or with a raw search on the
 * underlying client, comparing references as long ids. Every test adds objects to the same server,
 * so titles and external ids are made unique and list searches are checked with Contains rather
 * than equality. Where a test must see which calls NoarkClient made, Login wraps the HTTP client
 * in Recorder, which logs each call, including calls on the objects those calls return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using CommonClient.Exceptions;
using RMSClient.Api.RMS.Classes;
using RMSClient.Api.WebServices.Api;
using RMSClient.Client.Http;
using RMSClient.Noark5.Client;
using RMSClient.Noark5.Entities;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// xUnit hands the shared fixture to the constructor, and each test instance logs in again on a
    /// new client.
    /// </summary>
    public class Noark5ClientTests : IClassFixture<RecordsServerFixture>
    {
        private readonly NoarkClient noark;
        private readonly string url;

        public Noark5ClientTests(RecordsServerFixture fixture)
        {
            url = fixture.Server.Url;
            noark = Login("arkivar", "hemmelig");
        }

        /// <summary>
        /// Logs in on a new HTTP client whose token serves every later call. With a log list, the
        /// NoarkClient gets a Recorder proxy for IClientRMSN5 instead of the client itself, so both
        /// kinds of client use the same login.
        /// </summary>
        private NoarkClient Login(string user, string password, List<string> log = null)
        {
            var rms = new HttpClientRMSN5(url, url);
            rms.ServiceLogin().Login(user, password);
            return new NoarkClient(log == null ? rms : (IClientRMSN5)new Recorder(typeof(IClientRMSN5), rms, log).GetTransparentProxy());
        }

        // Passes every call on to the real client and notes "Method:first text argument", so a test sees what NoarkClient sent.
        private sealed class Recorder : RealProxy
        {
            private readonly object target;
            private readonly List<string> log;

            public Recorder(Type type, object target, List<string> log) : base(type)
            {
                this.target = target;
                this.log = log;
            }

            /// <summary>
            /// Logs the method name and the first string argument, or nothing after the colon when
            /// there is none. A parameterless Push logs "Push:", and Set with a field name logs
            /// "Set:refFonds". The call then runs on the real target with the same arguments.
            /// </summary>
            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                var method = (MethodInfo)call.MethodBase;
                log.Add(method.Name + ":" + call.Args.OfType<string>().FirstOrDefault());
                object result = method.Invoke(target, call.Args);
                // Results typed as interfaces, such as the builder that ServicePush returns, are
                // wrapped again so chained calls on them are logged too.
                if (result != null && method.ReturnType.IsInterface) result = new Recorder(method.ReturnType, result, log).GetTransparentProxy();
                // Only the return value is carried back; the out-argument list is null.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private static string Unique(string text)
        {
            // Appends the 32 hex digits of a new Guid, so objects from repeated runs and from
            // other tests on the shared server do not share a title or id.
            return text + " " + Guid.NewGuid().ToString("N");
        }

        private List<SearchResults.Result> Children(string type, string refField, ObjectId parent)
        {
            // Raw search for objects of a type whose reference field equals the parent id,
            // returning at most the first 100 hits.
            return noark.Client.ServiceSearch().Type(type).Query(refField + "=@p").Parameter("@p", parent).Search(0, 100).Results;
        }

        /// <summary>
        /// Writes a new fonds with its creator and a series in it, tied to the classification when
        /// one is given; null leaves the series without one.
        /// </summary>
        private Series NewSeries(ObjectId classificationId = null)
        {
            var fonds = new Fonds(Unique("Arkiv"), new FondsCreator(Unique("creator"), "Sokn"));
            noark.WriteFonds(fonds);
            var series = new Series(Unique("Serie"));
            noark.WriteSeriesInFonds(fonds.Id, classificationId, series);
            return series;
        }

        [Fact]
        public void WritesFondsWithCreatorAndSeriesAndFindsThem()
        {
            // The creator id is unique, so the search by it must find exactly this fonds.
            string creatorId = Unique("974");
            var fonds = new Fonds(Unique("Arkiv"), new FondsCreator(creatorId, "Eksempel sokn"));
            noark.WriteFonds(fonds);
            var classification = new Classification(Unique("Ordning"));
            noark.WriteClassification(classification);
            var classified = new Series(Unique("Serie med ordning"));
            noark.WriteSeriesInFonds(fonds.Id, classification.Id, classified);
            var plain = new Series(Unique("Serie uten ordning"));
            // The overload without a classification id.
            noark.WriteSeriesInFonds(fonds.Id, plain);

            Assert.Equal(fonds.Title, noark.FindFondsWithId(fonds.Id).Object["title"]);
            Assert.Equal(fonds.Id.AsLong(), noark.FindFondsWithFondsCreatorId(0, 10, creatorId).Single().GetId().AsLong());
            // Fonds from other tests are listed too, hence Contains.
            Assert.Contains(noark.FindFonds(0, 1000), r => r.GetId().AsLong() == fonds.Id.AsLong());
            var found = noark.FindSeriesWithId(classified.Id);
            // Refs hold ids as longs, so they are compared with AsLong().
            Assert.Equal(fonds.Id.AsLong(), found.Refs["refFonds"]);
            Assert.Equal(classification.Id.AsLong(), found.Refs["refKlassificationSystem"]);
            // Substring(5) drops "Serie" and searches for " uten ordning" plus the Guid. Single()
            // shows the title search matches part of a title and that the Guid makes the hit
            // unique.
            Assert.Equal(plain.Id.AsLong(), noark.FindSeriesWithTitle(0, 10, plain.Title.Substring(5)).Single().GetId().AsLong());
        }

        [Fact]
        public void WritesClassificationWithClassesAndSubClassesAndFindsThem()
        {
            var classification = new Classification(Unique("Ordning"));
            // Builds the tree 100, 110, 111 in memory; WriteClassification writes the nested
            // classes in one call.
            var top = new NoarkClass("100", "Ledelse");
            var child = new NoarkClass("110", "Råd");
            var grandChild = new NoarkClass("111", "Møte");
            child.AddChildClass(grandChild);
            top.AddChildClass(child);
            classification.AddClass(top);
            noark.WriteClassification(classification);
            var second = new NoarkClass("200", "Gravferd");
            // A second root class is added later, and then 210 goes under it by the parent's id.
            noark.WriteClassInClassification(classification.Id, second);
            var under = new NoarkClass("210", "Festing");
            noark.WriteClassInClassification(classification.Id, second.Id, under);
            var series = NewSeries(classification.Id);

            Assert.Equal(classification.Title, noark.FindClassificationWithId(classification.Id).Object["title"]);
            Assert.Contains(noark.FindClassifications(0, 1000), r => r.GetId().AsLong() == classification.Id.AsLong());
            // All five classes are found in the classification, both the nested ones and those
            // added later.
            Assert.Equal(5, noark.FindClassesInClassification(0, 10, classification.Id).Count);
            var found = noark.FindChildClassesOfClass(0, 10, child.Id).Single();
            Assert.Equal("111", found.Object["classId"]);
            Assert.Equal(classification.Id.AsLong(), found.Refs["refKlassificationSystem"]);
            // A root class has no refParent key at all, not an empty one.
            Assert.False(noark.FindClassWithId(top.Id).Refs.ContainsKey("refParent"));
            Assert.Equal(second.Id.AsLong(), noark.FindClassWithId(under.Id).Refs["refParent"]);
            // The root classes of the series' classification.
            Assert.Equal(new[] { top.Id.AsLong(), second.Id.AsLong() },
                noark.FindClassesInSeries(0, 10, series.Id).Select(r => r.GetId().AsLong()).OrderBy(id => id));
        }

        [Fact]
        public void WritesFoldersInSeriesAndInFoldersWithSubFoldersAndFindsThem()
        {
            var classification = new Classification(Unique("Ordning"));
            var klass = new NoarkClass("300", "Eigedom");
            classification.AddClass(klass);
            noark.WriteClassification(classification);
            var series = NewSeries(classification.Id);
            // One folder carrying an external id, a note, a keyword, a basic record and two levels
            // of subfolders, written in one call together with its class.
            var folder = new Folder("Kyrkjebygg");
            string eid = Unique("mappe");
            folder.AddExternalId(new ExternalId("LabSak", eid));
            folder.AddNote(new Note("Sjå òg teikningar", NoteType.Note));
            folder.AddKeyword(new Keyword("bygg"));
            folder.AddBasicRecord(new BasicRecord("Takstrapport"));
            var sub = new Folder("Tak");
            var subSub = new Folder("Skifer");
            sub.AddSubFolder(subSub);
            folder.AddSubFolder(sub);
            noark.WriteFolderInSeries(series.Id, klass.Id, folder);
            var plain = new Folder("Diverse");
            // The overload without a class.
            noark.WriteFolderInSeries(series.Id, plain);
            var inner = new Folder("Orgel");
            // A folder written under an existing folder by its id.
            noark.WriteFolderInFolder(folder.Id, inner);

            var found = noark.FindFolderWithId(folder.Id);
            Assert.Equal(series.Id.AsLong(), found.Refs["refSeries"]);
            Assert.Equal(klass.Id.AsLong(), found.Refs["refKlass"]);
            Assert.Equal(folder.Id.AsLong(), noark.FindFolderWithExternalId("LabSak", eid).GetId().AsLong());
            Assert.Equal("Takstrapport", noark.FindBasicRecordsInFile(0, 10, folder.Id).Single().Object["title"]);
            // Keywords are read with a raw search on refFile.
            Assert.Equal("bygg", Children("Keyword", "refFile", folder.Id).Single().Object["keyword"]);
            var deepest = noark.FindFolderWithId(subSub.Id);
            // A subfolder's only reference is to its parent, with no refSeries or refKlass.
            Assert.Equal(new[] { "refParent" }, deepest.Refs.Keys);
            Assert.Equal(sub.Id.AsLong(), deepest.Refs["refParent"]);
            Assert.Equal(folder.Id.AsLong(), noark.FindFolderWithId(inner.Id).Refs["refParent"]);
        }

        [Fact]
        public void WritesCaseFileWithItsChildrenInOnePushWithTheirReferences()
        {
            var series = NewSeries();
            // Code 13 is one of the codes this account holds.
            var caseFile = new CaseFile("Festing av gravstad", "Kyrkjekontoret") { ScreeningCode = "13" };
            string eid = Unique("sak");
            caseFile.AddExternalId(new ExternalId("LabSak", eid));
            caseFile.AddCaseParty(new CaseParty("Ola Nordmann", "Søkjar"));
            caseFile.AddNote(new Note("Ring søkjar", NoteType.InternalNote));
            caseFile.AddKeyword(new Keyword("gravstad"));
            var record = new BasicRecord("Kart");
            record.AddKeyword(new Keyword("kart"));
            caseFile.AddBasicRecord(record);
            var entry = new RegistryEntry("Søknad", RecordType.IncomingDocument);
            string entryEid = Unique("jp");
            entry.AddExternalId(new ExternalId("LabSak", entryEid));
            entry.AddCorrespondenceParty(new CorrespondenceParty("Kari Nordmann", CorrespondencePartyType.Sender));
            entry.AddNote(new Note("Motteke på e-post", NoteType.Note));
            caseFile.AddRegistryEntry(entry);
            var log = new List<string>();

            // Written through a recorded client, so the log shows what NoarkClient sent.
            Login("arkivar", "hemmelig", log).WriteCaseFile(series.Id, null, caseFile);

            // The whole tree goes to the server in exactly one push.
            Assert.Equal(1, log.Count(l => l == "Push:"));
            var found = noark.FindCaseFileWithId(caseFile.Id);
            Assert.Equal("Kyrkjekontoret", found.Object["administrativeUnit"]);
            Assert.Equal(series.Id.AsLong(), found.Refs["refSeries"]);
            // The screened case file lists its screened fields.
            Assert.NotEmpty(found.Meta.Screened);
            Assert.Equal(caseFile.Id.AsLong(), noark.FindCaseFileWithExternalId("LabSak", eid).GetId().AsLong());
            Assert.Equal(entry.Id.AsLong(), noark.FindRegistryEntriesInCase(0, 10, caseFile.Id).Single().GetId().AsLong());
            // IncomingDocument is stored as "I".
            Assert.Equal("I", noark.FindRegistryEntryWithExternalId("LabSak", entryEid).Object["recordType"]);
            Assert.Equal(record.Id.AsLong(), noark.FindBasicRecordsInFile(0, 10, caseFile.Id).Single().GetId().AsLong());
            Assert.Equal("Søkjar", Children("CaseParty", "refCaseFile", caseFile.Id).Single().Object["casePartyRole"]);
            // Sender is stored as "EA" and InternalNote below as "IMER".
            Assert.Equal("EA", Children("CorrespondenceParty", "refRegistryEntry", entry.Id).Single().Object["correspondencePartyType"]);
            Assert.Equal("IMER", Children("Note", "refFile", caseFile.Id).Single().Object["noteType"]);
            // Notes and keywords under records point through refRecord, while those on the case
            // file use refFile.
            Assert.Single(Children("Note", "refRecord", entry.Id));
            Assert.Single(Children("Keyword", "refRecord", record.Id));

            var renamed = new CaseFile("Festing av gravstad, endra", "Kyrkjekontoret");
            // Giving a new object the existing id makes the next write update that case file.
            renamed.Id.Value = caseFile.Id.Value;
            noark.WriteCaseFile(series.Id, null, renamed);
            Assert.Equal("Festing av gravstad, endra", noark.FindCaseFileWithId(caseFile.Id).Object["title"]);
        }

        [Fact]
        public void WritesRecordsPartiesDocumentsAndVersionsOneByOneAndFindsThem()
        {
            var series = NewSeries();
            var caseFile = new CaseFile("Kyrkjeval", "Sokneråd");
            // Unlike the push test, each child here is written by its own call once its parent
            // exists.
            noark.WriteCaseFile(series.Id, null, caseFile);
            var entry = new RegistryEntry("Valoppgjer", RecordType.OutgoingDocument);
            noark.WriteRegistryEntry(caseFile.Id, entry);
            var record = new BasicRecord("Stemmesetlar");
            noark.WriteBasicRecord(caseFile.Id, record);
            noark.WriteCaseParty(caseFile.Id, new CaseParty("Valstyret", "Part"));
            noark.WriteCorrespondenceParty(entry.Id, new CorrespondenceParty("Bispedømet", CorrespondencePartyType.Recipient));
            var document = new Document("Protokoll", DocumentLink.Attachment);
            string eid = Unique("dok");
            document.AddExternalId(new ExternalId("LabSak", eid));
            noark.WriteDocument(record.Id, document);
            // UploadDocument's result goes into the version; the format read back is "pdf", taken
            // from the file name.
            var version = new DocumentVersion(VariantFormat.Archive, noark.UploadDocument(new MemoryStream(new byte[] { 1, 2, 3 }), "protokoll.pdf"));
            noark.WriteDocumentVersion(document.Id, version);

            // OutgoingDocument is stored as "U", Attachment as "V" and VariantFormat.Archive as
            // "A".
            Assert.Equal("U", noark.FindRegistryEntryWithId(entry.Id).Object["recordType"]);
            Assert.Equal(caseFile.Id.AsLong(), noark.FindBasicRecordWithId(record.Id).Refs["refFile"]);
            Assert.Single(Children("CaseParty", "refCaseFile", caseFile.Id));
            Assert.Single(Children("CorrespondenceParty", "refRegistryEntry", entry.Id));
            Assert.Equal("V", noark.FindDocumentWithId(document.Id).Object["associatedWithRecordAs"]);
            Assert.Equal(document.Id.AsLong(), noark.FindDocumentWithExternalId("LabSak", eid).GetId().AsLong());
            Assert.Equal(document.Id.AsLong(), noark.FindDocumentsInRecord(0, 10, record.Id).Single().GetId().AsLong());
            var found = noark.FindDocumentVersionWithId(version.Id);
            Assert.Equal("A", found.Object["variantFormat"]);
            Assert.Equal("pdf", found.Object["format"]);
            Assert.Equal(version.Id.AsLong(), noark.FindDocumentVersionsInDocument(0, 10, document.Id).Single().GetId().AsLong());
        }

        [Fact]
        public void UploadsADocumentAndDownloadsItsVersionBack()
        {
            var series = NewSeries();
            var caseFile = new CaseFile("Konsert", "Kyrkjekontoret");
            var record = new BasicRecord("Avtale");
            var document = new Document("Avtale", DocumentLink.MainDocument);
            byte[] content = Encoding.UTF8.GetBytes("Avtale om konsert i kyrkja, æøå.");
            // The version is built from the upload but only attached in memory to the document,
            // record and case file; WriteCaseFile writes them all.
            var version = new DocumentVersion(VariantFormat.Production, noark.UploadDocument(new MemoryStream(content), "avtale.txt"));
            document.AddDocumentVersion(version);
            record.AddDocument(document);
            caseFile.AddBasicRecord(record);
            noark.WriteCaseFile(series.Id, null, caseFile);

            var downloaded = new MemoryStream();
            noark.DownloadDocument(version.Id, downloaded);

            // The bytes, including non-ASCII UTF-8, come back unchanged.
            Assert.Equal(content, downloaded.ToArray());
        }

        [Fact]
        public void ListsAllKeywordsPageByPage()
        {
            var caseFile = new CaseFile("Mange stikkord", "Kyrkjekontoret");
            // 120 unique keywords on one case file.
            var written = Enumerable.Range(0, 120).Select(i => Unique("stikkord" + i)).ToList();
            foreach (var keyword in written) caseFile.AddKeyword(new Keyword(keyword));
            noark.WriteCaseFile(NewSeries().Id, null, caseFile);

            var keywords = noark.FindKeywords();

            // No keyword appears twice across pages, and every written one is present; keywords
            // from other tests may also be listed.
            Assert.Equal(keywords.Count, keywords.Distinct().Count());
            Assert.Empty(written.Except(keywords));
        }

        [Fact]
        public void ListsAllScreeningCodesAndThoseTheUserCanGrant()
        {
            // The server knows the codes 13, 14, 15 and P. The fixture gives this account 13 and
            // 14, which are exactly the ones it can grant.
            Assert.Equal(new[] { "13", "14", "15", "P" }, noark.FindAllScreeningCodes().Keys.OrderBy(k => k));
            Assert.Equal(new[] { "13", "14" }, noark.FindScreeningCodesUserCanGrant().Keys.OrderBy(k => k));
        }

        [Fact]
        public void RefusedChildLeavesTheWholeCaseFileUnwrittenAndMissingObjectsAreNull()
        {
            var caseFile = new CaseFile("Avvist", "Kyrkjekontoret");
            string eid = Unique("avvist");
            caseFile.AddExternalId(new ExternalId("LabSak", eid));
            // Code 99 is not among the server's codes, so the write is refused.
            caseFile.AddKeyword(new Keyword("avvist") { ScreeningCode = "99" });

            Assert.ThrowsAny<ServiceException>(() => noark.WriteCaseFile(NewSeries().Id, null, caseFile));

            // Nothing of the case file was written, not even the parts without the bad keyword.
            Assert.Null(noark.FindCaseFileWithExternalId("LabSak", eid));
            // The Find methods return null for an id no object has, rather than throwing;
            // long.MaxValue serves as such an id.
            Assert.Null(noark.FindCaseFileWithId(new ObjectId(long.MaxValue)));
            Assert.Null(noark.FindDocumentVersionWithId(new ObjectId(long.MaxValue)));
        }

        [Fact]
        public void LeavesOutClassAndClassificationReferencesWhenNoIdIsGiven()
        {
            var log = new List<string>();
            // Only calls made through recorded appear in the log; the fonds is written on the
            // plain client.
            var recorded = Login("arkivar", "hemmelig", log);
            var fonds = new Fonds(Unique("Arkiv"), new FondsCreator(Unique("creator"), "Sokn"));
            noark.WriteFonds(fonds);
            var series = new Series(Unique("Serie"));

            recorded.WriteSeriesInFonds(fonds.Id, series);
            recorded.WriteFolderInSeries(series.Id, new Folder("Mappe"));

            // Each Set is logged with its field name, so classification and class ids left out
            // show up as missing Set entries.
            Assert.Contains("Set:refFonds", log);
            Assert.Contains("Set:refSeries", log);
            Assert.DoesNotContain("Set:refKlassificationSystem", log);
            Assert.DoesNotContain("Set:refKlass", log);
        }

        [Fact]
        public void GetExtensionKeepsTheTextAfterTheLastPeriod()
        {
            // Only the text after the last period counts, so "rapport.endeleg.pdf" gives "pdf"; a
            // name with no period, or null, gives an empty string.
            Assert.Equal("pdf", NoarkClient.GetExtension("rapport.endeleg.pdf"));
            Assert.Equal("", NoarkClient.GetExtension("README"));
            Assert.Equal("", NoarkClient.GetExtension(null));
        }
    }
}
