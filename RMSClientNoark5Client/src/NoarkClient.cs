using RMSClient.Api.WebServices.Api;
using RMSClient.Api.RMS.Classes;
using System;
using RMSClient.Noark5.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace RMSClient.Noark5.Client
{
    /// <summary>
    /// The client to use to communicate with the Noark 5 web service
    /// </summary>
    public class NoarkClient : Searcher, Writer
    {
        /// <summary>
        /// Gets the underlying IClientRMSN5 used when communicating with the Noark 5 Web Service..
        /// </summary>
        public IClientRMSN5 Client { get; private set; }

        /// <summary>
        /// Initializes a new instance of the NoarkClient class with the specified client.
        /// </summary>
        /// <param name="client">The IClientRMSN5 to use when communicating with the Web Service.</param>
        public NoarkClient(IClientRMSN5 client)
        {
            Client = client;
        }

        /// <summary>
        /// Writes a CaseFile. If a CaseFile with the same id is already present in Noark 5, it will be updated.
        /// </summary>
        /// <param name="seriesId">The id of the Series this CaseFile will be created in.</param>
        /// <param name="klassId">The id of the Class this CaseFile will be classified in.</param>
        /// <param name="caseFile">The CaseFile to write.</param>
        public void WriteCaseFile(ObjectId seriesId, ObjectId klassId, CaseFile caseFile)
        {
            IPushService push = Client.ServicePush();

            // The reference, title and unit values are set first and the caller's extra Fields are
            // added after, so an entry in Fields with the same key is applied last. Screenings,
            // external ids, parties, records, notes and keywords are queued on the same push and
            // point back to this CaseFile through caseFile.Id.
            IPushServiceCreateUpdate state = push.Create(caseFile.Id, "CaseFile")
                .Set("refSeries", seriesId)
                .Set("refKlass", klassId)
                .Set("title", caseFile.Title)
                .Set("administrativeUnit", caseFile.AdministrativeUnit);

            AddFieldsToRequest(caseFile.Fields, state);
            AddScreening(push, caseFile.ScreeningCode, "CaseFile", caseFile.Id);
            AddExternalIds(push, caseFile.ExternalIds, "refFile", caseFile.Id);
            // Case parties point to the CaseFile through "refCaseFile", not "refFile" like the
            // other children here.
            AddCaseParties(push, caseFile.CaseParties, "refCaseFile", caseFile.Id);
            AddBasicRecords(push, caseFile.BasicRecords , "refFile", caseFile.Id);
            AddRegistryEntries(push, caseFile.RegistryEntries, "refFile", caseFile.Id);
            AddNotes(push, caseFile.Notes, "refFile", caseFile.Id);
            AddKeywords(push, caseFile.Keywords, "refFile", caseFile.Id);

            // Everything queued on this push above goes out in this single Push call at the end.
            // Each Write method gets its own push service from Client.ServicePush(), so separate
            // calls never share queued objects.
            push.Push();
        }

        /// <summary>
        /// Writes a Folder inside a Series. If a Folder with the same id is already present in Noark 5, it will be updated.
        /// </summary>
        /// <param name="seriesId">The id of the Series to write the Folder in.</param>
        /// <param name="folder">The Folder to write to Noark 5.</param>
        /// <param name="klassId">The id of the Class the Folder will be classified in.</param>
        public void WriteFolderInSeries(ObjectId seriesId, ObjectId klassId, Folder folder)
        {
            IPushService push = Client.ServicePush();

            IPushServiceCreateUpdate state = push.Create(folder.Id, "Folder")
                .Set("refSeries", seriesId)
                .Set("title", folder.Title);

            // A null klassId leaves "refKlass" unset instead of sending null; the two-argument
            // overload relies on this.
            if (klassId != null)
            {
                state.Set("refKlass", klassId);
            }

            AddObjectsToFolder(push, state, folder);

            push.Push();
        }

        /// <summary>
        /// Writes a Folder in a Series. If a Folder with the same id is already present in Noark 5, it will be updated.
        /// </summary>
        /// <param name="seriesId">The id of the Series the Folder will be written inside.</param>
        /// <param name="folder">The Folder to write.</param>
        public void WriteFolderInSeries(ObjectId seriesId, Folder folder)
        {
            // Passes a null class id so "refKlass" is left out.
            WriteFolderInSeries(seriesId, null, folder);
        }

        /// <summary>
        /// Writes a Folder inside another Folder. If a Folder with the same id is already present in Noark 5, it will be updated.
        /// </summary>
        /// <param name="parentFolderId">The id of the Folder the new Folder will be written inside.</param>
        /// <param name="folder">The new Folder to write.</param>
        public void WriteFolderInFolder(ObjectId parentFolderId, Folder folder)
        {
            IPushService push = Client.ServicePush();

            // A nested Folder is linked only through "refParent"; no Series or class reference is
            // set here.
            IPushServiceCreateUpdate state = push.Create(folder.Id, "Folder")
                .Set("refParent", parentFolderId)
                .Set("title", folder.Title);

            AddObjectsToFolder(push, state, folder);

            push.Push();
        }

        /// <summary>
        /// Writes a RegistryEntry to Noark 5. If a RegistryEntry with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="caseFileId">The id of the CaseFile the RegistryEntry will be written in.</param>
        /// <param name="registryEntry">The RegistryEntry to write.</param>
        public void WriteRegistryEntry(ObjectId caseFileId, RegistryEntry registryEntry)
        {
            IPushService push = Client.ServicePush();

            AddRegistryEntry(push, registryEntry, "refFile", caseFileId);

            push.Push();
        }

        /// <summary>
        /// Writes a BasicRecord to Noark 5. If a BasicRecord with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="fileId">The id of the File the BasicRecord will be written inside (either a CaseFile or Folder).</param>
        /// <param name="basicRecord">The BasicRecord to write.</param>
        public void WriteBasicRecord(ObjectId fileId, BasicRecord basicRecord)
        {
            IPushService push = Client.ServicePush();

            AddBasicRecord(push, basicRecord, "refFile", fileId);

            push.Push();
        }

        /// <summary>
        /// Writes a CaseParty to Noark 5. If a CaseParty with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="caseFileId">The id of the CaseFile the CaseParty will be written with.</param>
        /// <param name="caseParty">The CaseParty to write.</param>
        public void WriteCaseParty(ObjectId caseFileId, CaseParty caseParty)
        {
            IPushService push = Client.ServicePush();

            // A single party is wrapped in a one-item list to reuse AddCaseParties; "refCaseFile"
            // matches what WriteCaseFile uses.
            AddCaseParties(push, new List<CaseParty>() { caseParty }.AsReadOnly(), "refCaseFile", caseFileId);

            push.Push();
        }

        /// <summary>
        /// Writes a CorrespondenceParty to Noark 5. If a CorrespondenceParty with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="registryEntryId">The id of the RegistryEntry the CorrespondenceParty will be written with.</param>
        /// <param name="correspondenceParty">The CorrespondenceParty to write.</param>
        public void WriteCorrespondenceParty(ObjectId registryEntryId, CorrespondenceParty correspondenceParty)
        {
            IPushService push = Client.ServicePush();

            // Wrapped in a one-item list to reuse the helper; the party points to the
            // RegistryEntry through "refRegistryEntry".
            AddCorrespondenceParties(push, new List<CorrespondenceParty>() { correspondenceParty }.AsReadOnly(), "refRegistryEntry", registryEntryId);

            push.Push();
        }

        /// <summary>
        /// Writes a Document to Noark 5. If a Document with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="recordId">The id of the record (BasicRecord or RegistryEntry) the Document will be written with.</param>
        /// <param name="document">The Document to write.</param>
        public void WriteDocument(ObjectId recordId, Document document)
        {
            IPushService push = Client.ServicePush();

            // The document's own versions are queued with it on the same push.
            AddDocuments(push, new List<Document>() { document }.AsReadOnly(), "refRecord", recordId);

            push.Push();
        }

        /// <summary>
        /// Writes a DocumentVersion to Noark 5. If a DocumentVersion with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="documentId">The id of the Document the DocumentVersion will be written with.</param>
        /// <param name="documentVersion">The DocumentVersion to write.</param>
        public void WriteDocumentVersion(ObjectId documentId, DocumentVersion documentVersion)
        {
            IPushService push = Client.ServicePush();

            // The version's UploadedDocument must already come from UploadDocument, since its
            // DocId is sent as the file reference.
            AddDocumentObjects(push, new List<DocumentVersion>() { documentVersion }.AsReadOnly(), "refDocumentDescription", documentId);

            push.Push();
        }

        /// <summary>
        /// Uploads a file to Noark 5 in preparation of attaching it to a DocumentVersion.
        /// </summary>
        /// <param name="inputStream">The Stream to upload to Noark 5.</param>
        /// <param name="filename">The name of the file, including file extension.</param>
        /// <returns>An UploadedDocument containing information about the file uploaded.</returns>
        public UploadedDocument UploadDocument(Stream inputStream, string filename)
        {
            // Doing the Upload:
            SearchResults.Result result = Client.ServiceUpload().Upload(inputStream, filename).Results[0];

            // Create response for Client
            return new UploadedDocument(result.Object["docId"].ToString(), result.Object["fileName"].ToString());
        }

        /// <summary>
        /// Downloads a DocumentVersion object from Noark 5.
        /// </summary>
        /// <param name="documentVersionId">The id of the DocumentVersion to download.</param>
        /// <param name="outputStream">The Steam to write the response to.</param>
        public void DownloadDocument(ObjectId documentVersionId, Stream outputStream)
        {
            // The Find call returns null when no DocumentObject has this id, and the dereference
            // then throws a NullReferenceException. The value read here is the same
            // "referenceDocumentFile" that AddDocumentObjects stores from UploadedDocument.DocId,
            // so a version can only be downloaded if it was written with an uploaded document.
            string DocId = FindDocumentVersionWithId(documentVersionId).Object["referenceDocumentFile"].ToString();

            // Only the uploaded file's id is needed to download; the DocumentVersion id is used
            // solely to look up that file id.
            Client.ServiceDownload().Download(DocId, outputStream);
        }

        /// <summary>
        /// Writes a Classification to Noark 5. If the Classification with the same id is already presenty on the server, it will be updated.
        /// </summary>
        /// <param name="classification">The Classification to write.</param>
        public void WriteClassification(Classification classification)
        {
            IPushService push = Client.ServicePush();

            IPushServiceCreateUpdate state = push.Create(classification.Id, "KlassificationSystem")
                .Set("title", classification.Title);

            AddFieldsToRequest(classification.Fields, state);

            // Classes are written with no parent, and their children are written recursively on
            // the same push.
            AddClasses(push, classification.Classes, classification.Id);

            push.Push();
        }

        /// <summary>
        /// Writes a class in a classification in Noark 5. If a class with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="classificationId">The id of the classification the class is contained in.</param>
        /// <param name="noarkClass">The class to write.</param>        
        public void WriteClassInClassification(ObjectId classificationId, NoarkClass noarkClass)
        {
            IPushService push = Client.ServicePush();

            AddClasses(push, new List<NoarkClass>() { noarkClass }.AsReadOnly(), classificationId);

            push.Push();
        }

        /// <summary>
        /// Writes a sub-class of a class in a classification in Noark 5. If a class with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="classificationId">The id of the classification the parent class is contained in.</param>
        /// <param name="parentClassId">The id of the parent class.</param>
        /// <param name="noarkClass">The class to write.</param>
        public void WriteClassInClassification(ObjectId classificationId, ObjectId parentClassId, NoarkClass noarkClass)
        {
            IPushService push = Client.ServicePush();

            AddClasses(push, new List<NoarkClass>() { noarkClass }.AsReadOnly(), classificationId, parentClassId);

            push.Push();
        }

        /// <summary>
        /// Writes a Fonds to Noark 5. If a Fonds with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="fonds">The Fonds to write.</param>
        public void WriteFonds(Fonds fonds)
        {
            IPushService push = Client.ServicePush();

            IPushServiceCreateUpdate state = push.Create(fonds.Id, "Fonds")
                .Set("title", fonds.Title);

            AddFieldsToRequest(fonds.Fields, state);

            // The state variable is reassigned here to the FondsCreator request, so the Fonds' own
            // fields must already be added above; anything set on state after this line goes to
            // the creator, not the Fonds.
            state = state.Create(fonds.Creator.Id, "FondsCreator")
                .Set("refFonds", fonds.Id)
                .Set("fondsCreatorId", fonds.Creator.FondsCreatorId)
                .Set("fondsCreatorName", fonds.Creator.Name);

            // These are the creator's extra fields; they are set after the fixed creator values,
            // so a field with the same key is applied last.
            AddFieldsToRequest(fonds.Creator.Fields, state);

            push.Push();
        }

        /// <summary>
        /// Writes a series in a Fonds to Noark 5. If a Series with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="fondsId">The Id of the Fonds to write the Series in.</param>
        /// <param name="series">The Series to write.</param>
        public void WriteSeriesInFonds(ObjectId fondsId, Series series)
        {
            // Passes a null classification id so "refKlassificationSystem" is left out.
            WriteSeriesInFonds(fondsId, null, series);
        }

        /// <summary>
        /// Writes a series in a Fonds to Noark 5. If a Series with the same id is already present on the server, it will be updated.
        /// </summary>
        /// <param name="fondsId">The Id of the Fonds to write the Series in.</param>
        /// <param name="classificationId">The Id of the Classification to use for this Series.</param>
        /// <param name="series">The Series to write.</param>
        public void WriteSeriesInFonds(ObjectId fondsId, ObjectId classificationId, Series series)
        {
            IPushService push = Client.ServicePush();

            IPushServiceCreateUpdate state = push.Create(series.Id, "Series")
                .Set("title", series.Title)
                .Set("refFonds", fondsId);

            // A null classificationId leaves "refKlassificationSystem" unset; the two-argument
            // overload passes null.
            if (classificationId != null)
            {
                state.Set("refKlassificationSystem", classificationId);
            }

            AddFieldsToRequest(series.Fields, state);

            push.Push();
        }

        /// <summary>
        /// Find all available screening codes on the server.
        /// </summary>
        /// <returns>A Dictionary with the key being the screening code (the name of the screening code) and the 
        /// value is another dictionary with information about the screening code as key/value. There is always a
        /// 'description' key, and the value is a description of what this code is used for.</returns>
        public Dictionary<string, Dictionary<string, string>> FindAllScreeningCodes()
        {
            // All() asks for every screening code on the server; without it, as in
            // FindScreeningCodesUserCanGrant, only the codes this user can grant are returned.
            return Client.ServiceGetScreeningInfo().All().GetScreeningInfo().Screen;
        }

        /// <summary>
        /// Finds the available screening codes the currently authenticated user is allowed to grant.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> FindScreeningCodesUserCanGrant()
        {
            // The same call as FindAllScreeningCodes but without All(), which limits the result to
            // the codes this user can grant.
            return Client.ServiceGetScreeningInfo()
                .GetScreeningInfo().Screen;
        }

        /// <summary>
        /// Finds all available keywords.
        /// </summary>
        /// <returns>The available keywords.</returns>
        public List<string> FindKeywords()
        {
            // Keywords are read in pages of 50 until the server reports no more. For example, with
            // 120 keywords the searches run at offsets 0, 50 and 100, and the third page has
            // HasMore false.
            int offset = 0;
            int limit = 50;

            var keywords = new List<string>();
            SearchResults result;

            do
            {
                result = Client.ServiceSearch()
                    .Type("ListValue")
                    .Query("listName=@keyword")
                    .Parameter("@keyword", "Keyword.keyword")
                    .Search(offset, limit);

                foreach(SearchResults.Result res in result.Results)
                {
                    keywords.Add(res.Object["value"].ToString());
                }

                // The offset advances by the page size, not by the number of results returned, so
                // it relies on each page before the last being full.
                offset += limit;
            } while (result.HasMore);
            
            return keywords;
        }

        /// <summary>
        /// Finds a CaseFile with a specific external id.
        /// </summary>
        /// <param name="system">The external id system.</param>
        /// <param name="eid">The external id value.</param>
        /// <returns>The search result for the CaseFile, or null if not found.</returns>
        public SearchResults.Result FindCaseFileWithExternalId(string system, string eid)
        {
            return FindObjectByEID(eid, system, "CaseFile");
        }

        /// <summary>
        /// Finds a Folder with a specific external id.
        /// </summary>
        /// <param name="system">The external id system.</param>
        /// <param name="eid">The external id value.</param>
        /// <returns>The search result for the Folder, or null if not found.</returns>
        public SearchResults.Result FindFolderWithExternalId(string system, string eid)
        {
            return FindObjectByEID(eid, system, "Folder");
        }

        /// <summary>
        /// Finds a RegistryEntry with a specific external id.
        /// </summary>
        /// <param name="system">The external id system.</param>
        /// <param name="eid">The external id value.</param>
        /// <returns>The search result for the RegistryEntry, or null if not found.</returns>
        public SearchResults.Result FindRegistryEntryWithExternalId(string system, string eid)
        {
            return FindObjectByEID(eid, system, "RegistryEntry");
        }

        /// <summary>
        /// Finds all RegistryEntries in a CaseFile.
        /// </summary>
        /// <param name="offset">The seach offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="caseFileId">The id of the CaseFile to search.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindRegistryEntriesInCase(int offset, int limit, ObjectId caseFileId)
        {
            // Paged by the caller; an offset past the end gives an empty list, not null.
            return Client.ServiceSearch()
                .Type("RegistryEntry")
                .Alias("refFile", "file")
                .Query("file.id=@caseFileId")
                .Parameter("@caseFileId", caseFileId)
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds a BasicRecord with a specific external id.
        /// </summary>
        /// <param name="system">The external id system.</param>
        /// <param name="eid">The external id value.</param>
        /// <returns>The search result for the BasicRecord, or null if not found.</returns>
        public SearchResults.Result FindBasicRecordWithExternalId(string system, string eid)
        {
            return FindObjectByEID(eid, system, "BasicRecord");
        }

        /// <summary>
        /// Finds a Document with a specific external id.
        /// </summary>
        /// <param name="system">The external id system.</param>
        /// <param name="eid">The external id value.</param>
        /// <returns>The search result for the Document, or null if not found.</returns>
        public SearchResults.Result FindDocumentWithExternalId(string system, string eid)
        {
            // Documents are stored under the server type "DocumentDescription".
            return FindObjectByEID(eid, system, "DocumentDescription");
        }

        /// <summary>
        /// Finds a Document with a specific id.
        /// </summary>
        /// <param name="id">The internal id.</param>
        /// <returns>The search result for the Document, or null if not found.</returns>
        public SearchResults.Result FindDocumentWithId(ObjectId id)
        {
            return FindObjectById(id, "DocumentDescription");
        }

        /// <summary>
        /// Finds a DocumentVersion with a specific id.
        /// </summary>
        /// <param name="id">The internal id.</param>
        /// <returns>The search result for the DocumentVersion, or null if not found.</returns>
        public SearchResults.Result FindDocumentVersionWithId(ObjectId id)
        {
            // DocumentVersions are stored under the server type "DocumentObject".
            return FindObjectById(id, "DocumentObject");
        }

        /// <summary>
        /// Finds all DocumentVersions in a Document.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="documentId">The id of the Document to search.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindDocumentVersionsInDocument(int offset, int limit, ObjectId documentId)
        {
            return Client.ServiceSearch()
                .Type("DocumentObject")
                .Alias("refDocumentDescription", "dd")
                .Query("dd.id=@ddId")
                .Parameter("@ddId", documentId)
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds all Documents in a RegistryEntry.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="recordId">The id of the RegistryEntry to search.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindDocumentsInRecord(int offset, int limit, ObjectId recordId)
        {
            return Client.ServiceSearch()
               .Type("DocumentDescription")
               .Alias("refRecord", "record")
               .Query("record.id=@recordId")
               .Parameter("@recordId", recordId)
               .Search(offset, limit)
               .Results;
        }

        /// <summary>
        /// Finds a CaseFile with a specific id.
        /// </summary>
        /// <param name="id">The internal id.</param>
        /// <returns>The search result for the CaseFile, or null if not found.</returns>
        public SearchResults.Result FindCaseFileWithId(ObjectId id)
        {
            return FindObjectById(id, "CaseFile");
        }

        /// <summary>
        /// Finds a Folder with a specific id.
        /// </summary>
        /// <param name="id">The internal id.</param>
        /// <returns>The search result for the Folder, or null if not found.</returns>
        public SearchResults.Result FindFolderWithId(ObjectId id)
        {
            return FindObjectById(id, "Folder");
        }

        /// <summary>
        /// Finds a RegistryEntry with a specific id.
        /// </summary>
        /// <param name="id">The internal id.</param>
        /// <returns>The search result for the RegistryEntry, or null if not found.</returns>
        public SearchResults.Result FindRegistryEntryWithId(ObjectId id)
        {
            return FindObjectById(id, "RegistryEntry");
        }

        /// <summary>
        /// Finds a BasicRecord with a specific id.
        /// </summary>
        /// <param name="id">The internal id.</param>
        /// <returns>The search result for the BasicRecord, or null if not found.</returns>
        public SearchResults.Result FindBasicRecordWithId(ObjectId id)
        {
            return FindObjectById(id, "BasicRecord");
        }

        /// <summary>
        /// Finds all BasicRecords in a File (CaseFile or Folder).
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="fileId">The id of the File (CaseFile or Folder) to search.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindBasicRecordsInFile(int offset, int limit, ObjectId fileId)
        {
            return Client.ServiceSearch()
                .Type("BasicRecord")
                .Alias("refFile", "file")
                .Query("file.id=@fileId")
                .Parameter("@fileId", fileId)
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds a class with a specific id.
        /// </summary>
        /// <param name="classId">The id of the class to find.</param>
        /// <returns>The search result for the class, or null if not found.</returns>
        public SearchResults.Result FindClassWithId(ObjectId classId)
        {
            return FindObjectById(classId, "Klass");
        }

        /// <summary>
        /// Finds a classification with a specific id.
        /// </summary>
        /// <param name="classificationId">The id of the classification to find.</param>
        /// <returns>The search result for the classification, or null if not found.</returns>
        public SearchResults.Result FindClassificationWithId(ObjectId classificationId)
        {
            return FindObjectById(classificationId, "KlassificationSystem");
        }

        /// <summary>
        /// Finds all classifications in the Noark 5 service.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindClassifications(int offset, int limit)
        {
            return Client.ServiceSearch()
                .Type("KlassificationSystem")
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds all classes in a classification.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="classificationId">The id of the classification.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindClassesInClassification(int offset, int limit, ObjectId classificationId)
        {
            return Client.ServiceSearch()
                .Type("Klass")
                .Alias("refKlassificationSystem", "ks")
                .Query("ks.id=@ksId")
                .Parameter("@ksId", classificationId)
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds all child classes of a parent class.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="parentClassId">The id of the parent class.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindChildClassesOfClass(int offset, int limit, ObjectId parentClassId)
        {
            return Client.ServiceSearch()
                .Type("Klass")
                .Alias("refParent", "parent")
                .Query("parent.id=@id")
                .Parameter("@id", parentClassId)
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds a Fonds with a specific id.
        /// </summary>
        /// <param name="fondsId">The id of the Fonds.</param>
        /// <returns>The search result for the Fonds, or null if not found.</returns>
        public SearchResults.Result FindFondsWithId(ObjectId fondsId)
        {
            return FindObjectById(fondsId, "Fonds");
        }

        /// <summary>
        /// Finds a Fonds with a specific FondsCreator id.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="fondsCreatorId">The FondsCreator id to search.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindFondsWithFondsCreatorId(int offset, int limit, string fondsCreatorId)
        {
            return Client.ServiceSearch()
                .Type("Fonds")
                .Alias("refFondsCreator", "creator")
                .Query("creator.fondsCreatorId=@creatorId")
                .Parameter("@creatorId", fondsCreatorId)
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds all Fonds.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindFonds(int offset, int limit)
        {
            return Client.ServiceSearch()
                .Type("Fonds")
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds a Series with a specific id.
        /// </summary>
        /// <param name="seriesId">The id of the Series.</param>
        /// <returns>The search result for the Series, or null if not found.</returns>
        public SearchResults.Result FindSeriesWithId(ObjectId seriesId)
        {
            return FindObjectById(seriesId, "Series");
        }

        /// <summary>
        /// Finds Series with a specific title.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="title">The title to search for.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindSeriesWithTitle(int offset, int limit, string title)
        {
            // The title is wrapped in '%' wildcards for a contains match with the "%=" operator,
            // so "tax" is sent as "%tax%". Any '%' already in the title is passed through as
            // typed.
            return Client.ServiceSearch()
                .Type("Series")
                .Query("title%=@title")
                .Parameter("@title", "%" + title + "%")
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// Finds all root classes (classes that are not classified inside another class) in a Series.
        /// </summary>
        /// <param name="offset">The search offset.</param>
        /// <param name="limit">The search limit.</param>
        /// <param name="seriesId">The id of the Series.</param>
        /// <returns>The search results. May be empty if no results were found.</returns>
        public List<SearchResults.Result> FindClassesInSeries(int offset, int limit, ObjectId seriesId)
        {
            // The query joins each Klass to its classification system's Series and keeps only rows
            // where the "refParent" alias has a null id. The "@null" parameter is bound to null
            // so the comparison is made against null.
            return Client.ServiceSearch()
                .Type("Klass")
                .Alias("refKlassificationSystem", "ks")
                .Alias("ks.refSeries", "series")
                .Alias("refParent", "parentClass")
                .Query("series.id=@seriesId && parentClass.id=@null")
                .Parameter("@seriesId", seriesId)
                .Parameter("@null", null)
                .Search(offset, limit)
                .Results;
        }

        /// <summary>
        /// The parameter order here is (eid, system), the reverse of the public FindXWithExternalId
        /// methods, so callers must swap them. Only the first match is fetched with Search(0, 1);
        /// if several objects share the same system and external id, which one is returned depends
        /// on the server's ordering.
        /// </summary>
        private SearchResults.Result FindObjectByEID(string eid, string system, string type)
        {
            var results = Client.ServiceSearch()
                                .Type(type)
                                .Alias("refExtId", "eid")
                                .Query("eid.system=@system && eid.extId=@extId")
                                .Parameter("@system", system)
                                .Parameter("@extId", eid)
                                .Search(0, 1)
                                .Results;

            // An empty result gives null rather than an exception; every FindXWithExternalId
            // method passes this null straight on.
            if (results.Count == 0)
            {
                return null;
            }
            return results[0];
        }

        /// <summary>
        /// Fetches at most one result. The type name must match the server's type, for example
        /// "DocumentObject" for a DocumentVersion and "Klass" for a class.
        /// </summary>
        private SearchResults.Result FindObjectById(ObjectId id, string type)
        {
            var results = Client.ServiceSearch()
                                .Type(type)
                                .Query("id=@id")
                                .Parameter("@id", id)
                                .Search(0, 1)
                                .Results;
            // null means no object of this type has the id; callers such as DownloadDocument
            // dereference the result without checking.
            if (results.Count == 0)
            {
                return null;
            }
            return results[0];
        }

        /// <summary>
        /// Each entry is sent with its key as the field name, after the fixed values set by the
        /// caller, so an entry can replace a fixed value with the same key.
        /// </summary>
        private static void AddFieldsToRequest(Dictionary<string, object> fields, IPushServiceCreateUpdate request)
        {
            // fields is enumerated directly, so a null Fields collection throws here.
            foreach (var field in fields)
            {
                request.Set(field.Key, field.Value);
            }
        }

        private static void AddExternalIds(IPushService push, ReadOnlyCollection<ExternalId> externalIds, string refFieldName, ObjectId targetId)
        {
            foreach (var externalId in externalIds)
            {
                push.Create(externalId.Id, "ExtId")
                    .Set(refFieldName, targetId)
                    .Set("system", externalId.SystemName)
                    .Set("extId", externalId.ExtId);
            }
        }

        private static void AddBasicRecords(IPushService push, ReadOnlyCollection<BasicRecord> records, string refFieldName, ObjectId targetId)
        {
            foreach (var basicRecord in records)
            {
                AddBasicRecord(push, basicRecord, refFieldName, targetId);
            }
        }

        private static void AddRegistryEntries(IPushService push, ReadOnlyCollection<RegistryEntry> registryEntries, string refFieldName, ObjectId targetId)
        {
            foreach (var registryEntry in registryEntries)
            {
                AddRegistryEntry(push, registryEntry, refFieldName, targetId);
            }
        }

        /// <summary>
        /// BasicRecord children (external ids, documents, notes, keywords) point back to it through
        /// "refRecord", while the record itself points to its file through refFieldName.
        /// </summary>
        private static void AddBasicRecord(IPushService push, BasicRecord basicRecord, string refFieldName, ObjectId targetId)
        {
            var request = push.Create(basicRecord.Id, "BasicRecord")
                .Set(refFieldName, targetId)
                .Set("title", basicRecord.Title);

            AddFieldsToRequest(basicRecord.Fields, request);
            AddScreening(push, basicRecord.ScreeningCode, "BasicRecord", basicRecord.Id);
            AddExternalIds(push, basicRecord.ExternalIds, "refRecord", basicRecord.Id);
            AddDocuments(push, basicRecord.Documents, "refRecord", basicRecord.Id);
            AddNotes(push, basicRecord.Notes, "refRecord", basicRecord.Id);
            AddKeywords(push, basicRecord.Keywords, "refRecord", basicRecord.Id);
        }

        /// <summary>
        /// Like AddBasicRecord, but also sends "recordType" and queues correspondence parties,
        /// which use "refRegistryEntry" instead of "refRecord".
        /// </summary>
        private static void AddRegistryEntry(IPushService push, RegistryEntry registryEntry, string refFieldName, ObjectId targetId)
        {
            var request = push.Create(registryEntry.Id, "RegistryEntry")
                .Set(refFieldName, targetId)
                .Set("title", registryEntry.Title)
                .Set("recordType", registryEntry.Type.Value);

            AddFieldsToRequest(registryEntry.Fields, request);
            AddScreening(push, registryEntry.ScreeningCode, "RegistryEntry", registryEntry.Id);
            AddExternalIds(push, registryEntry.ExternalIds, "refRecord", registryEntry.Id);
            AddCorrespondenceParties(push, registryEntry.CorrespondenceParties, "refRegistryEntry", registryEntry.Id);
            AddDocuments(push, registryEntry.Documents, "refRecord", registryEntry.Id);
            AddNotes(push, registryEntry.Notes, "refRecord", registryEntry.Id);
            AddKeywords(push, registryEntry.Keywords, "refRecord", registryEntry.Id);
        }

        private static void AddCorrespondenceParties(IPushService push, ReadOnlyCollection<CorrespondenceParty> correspondenceParties, string refFieldName, ObjectId targetId)
        {
            foreach (var correspondenceParty in correspondenceParties)
            {
                var request = push.Create(correspondenceParty.Id, "CorrespondenceParty")
                    .Set(refFieldName, targetId)
                    .Set("name", correspondenceParty.Name)
                    .Set("correspondencePartyType", correspondenceParty.Type.Value);

                AddFieldsToRequest(correspondenceParty.Fields, request);
                AddScreening(push, correspondenceParty.ScreeningCode, "CorrespondenceParty", correspondenceParty.Id);
            }
        }

        /// <summary>
        /// Versions under each document are linked through "refDocumentDescription", the same name
        /// used by WriteDocumentVersion.
        /// </summary>
        private static void AddDocuments(IPushService push, ReadOnlyCollection<Document> documents, string refFieldName, ObjectId targetId)
        {
            foreach (var document in documents)
            {
                var request = push.Create(document.Id, "DocumentDescription")
                    .Set(refFieldName, targetId)
                    .Set("title", document.Title)
                    .Set("associatedWithRecordAs", document.Type.Value);

                AddFieldsToRequest(document.Fields, request);
                AddScreening(push, document.ScreeningCode, "DocumentDescription", document.Id);
                AddExternalIds(push, document.ExternalIds, "refDocumentDescription", document.Id);
                AddNotes(push, document.Notes, "refDocumentDescription", document.Id);
                AddDocumentObjects(push, document.DocumentVersions, "refDocumentDescription", document.Id);
            }
        }

        private static void AddDocumentObjects(IPushService push, ReadOnlyCollection<DocumentVersion> docObjects, string refFieldName, ObjectId targetId)
        {
            foreach (var docObject in docObjects)
            {
                // A DocumentVersion needs a file uploaded first with UploadDocument; its DocId
                // becomes "referenceDocumentFile". The "format" value comes from the uploaded file
                // name's extension, for example "letter.pdf" gives "pdf" and a name without a
                // period gives an empty format.
                var request = push.Create(docObject.Id, "DocumentObject")
                    .Set(refFieldName, targetId)
                    .Set("referenceDocumentFile", docObject.UploadedDocument.DocId)
                    .Set("variantFormat", docObject.VariantFormat.Value)
                    .Set("format", GetExtension(docObject.UploadedDocument.FileName));

                AddFieldsToRequest(docObject.Fields, request);
                AddScreening(push, docObject.ScreeningCode, "DocumentObject", docObject.Id);
            }
        }

        /// <summary>
        /// Finds the extension of a file name.
        /// </summary>
        /// <param name="filename">The file name to find the extension of.</param>
        /// <returns>The extension of the file (without period).</returns>
        public static string GetExtension(string filename)
        {
            // Returns an empty string for null, empty or period-free names. Only the text after
            // the last period is kept: "report.final.pdf" gives "pdf", "archive." gives "", and
            // ".gitignore" gives "gitignore".
            string extension = "";
            if (!string.IsNullOrEmpty(filename) && filename.Contains("."))
            {
                extension = filename.Substring(filename.LastIndexOf('.') + 1);
            }

            return extension;
        }

        /// <summary>
        /// The role is sent as it is given, not through a .Value like the typed fields of the other
        /// objects.
        /// </summary>
        private static void AddCaseParties(IPushService push, ReadOnlyCollection<CaseParty> caseParties, string refFieldName, ObjectId targetId)
        {
            foreach (var caseParty in caseParties)
            {
                var request = push.Create(caseParty.Id, "CaseParty")
                    .Set(refFieldName, targetId)
                    .Set("casePartyRole", caseParty.Role)
                    .Set("name", caseParty.Name);

                AddFieldsToRequest(caseParty.Fields, request);
                AddScreening(push, caseParty.ScreeningCode, "CaseParty", caseParty.Id);
            }
        }

        /// <summary>
        /// A null or empty code queues no screening, so objects without a ScreeningCode are written
        /// unscreened.
        /// </summary>
        private static void AddScreening(IPushService push, string screeningCode, string type, ObjectId targetId)
        {
            if (!string.IsNullOrEmpty(screeningCode))
            {
                push.Screen(targetId, type, screeningCode);
            }
        }

        private static void AddKeywords(IPushService push, ReadOnlyCollection<Keyword> keywords, string refFieldName, ObjectId targetId)
        {
            foreach (var keyword in keywords)
            {
                // Keywords carry no extra Fields; only the value, the reference and an optional
                // screening are sent.
                push.Create(keyword.Id, "Keyword")
                    .Set("keyword", keyword.Value)
                    .Set(refFieldName, targetId);
                AddScreening(push, keyword.ScreeningCode, "Keyword", keyword.Id);
            }
        }

        private static void AddNotes(IPushService push, ReadOnlyCollection<Note> notes, string refFieldName, ObjectId targetId)
        {
            foreach (var note in notes)
            {
                // Notes send text, type and the reference, then the caller's extra fields, so a
                // field named "noteText" or "noteType" is applied last.
                var request = push.Create(note.Id, "Note")
                    .Set("noteText", note.Text)
                    .Set("noteType", note.Type.Value)
                    .Set(refFieldName, targetId);
                AddFieldsToRequest(note.Fields, request);
                AddScreening(push, note.ScreeningCode, "Note", note.Id);
            }
        }

        /// <summary>
        /// Shared by both folder writers. The caller has already created the Folder request in
        /// state with its parent reference and title; this adds the rest and then recurses into
        /// sub-folders to any depth.
        /// </summary>
        private void AddObjectsToFolder(IPushService push, IPushServiceCreateUpdate state, Folder folder)
        {
            AddFieldsToRequest(folder.Fields, state);
            AddScreening(push, folder.ScreeningCode, "Folder", folder.Id);
            AddExternalIds(push, folder.ExternalIds, "refFile", folder.Id);
            AddBasicRecords(push, folder.BasicRecords, "refFile", folder.Id);
            AddNotes(push, folder.Notes, "refFile", folder.Id);
            AddKeywords(push, folder.Keywords, "refFile", folder.Id);

            // Sub-folders are linked only by "refParent" to this folder, never by "refSeries" or
            // "refKlass", whichever method wrote the top folder. All levels go on the same push,
            // so the whole tree is sent in one Push.
            foreach (var child in folder.SubFolders)
            {
                var childState = push.Create(child.Id, "Folder")
                    .Set("refParent", folder.Id)
                    .Set("title", child.Title);
                AddObjectsToFolder(push, childState, child);
            }
        }

        /// <summary>
        /// Recurses through ChildClasses. Every class at every depth gets the same classification
        /// id, while "refParent" is the id of the class directly above it.
        /// </summary>
        private void AddClasses(IPushService push, ReadOnlyCollection<NoarkClass> classes, ObjectId classificationId, ObjectId parentClassId = null)
        {
            foreach (var cl in classes)
            {
                var state = push.Create(cl.Id, "Klass")
                    .Set("title", cl.Title)
                    .Set("classId", cl.ClassId)
                    .Set("refKlassificationSystem", classificationId);
                // Top-level classes get a parent only when one is passed; in WriteClassification
                // and the two-argument WriteClassInClassification it is null, so those classes
                // have no "refParent".
                if (parentClassId != null)
                {
                    state.Set("refParent", parentClassId);
                }
                AddFieldsToRequest(cl.Fields, state);
                // Children are added with this class's id as parent, so the next level always sets
                // "refParent".
                AddClasses(push, cl.ChildClasses, classificationId, cl.Id);
            }
        }
    }
}
