using System.Collections.Generic;
using RMSClient.Api.RMS.Classes;
using static RMSClient.Api.RMS.Classes.SearchResults;

namespace RMSClient.Noark5.Client
{
    /// <summary>
    /// Defines methods for searching the Noark5 server.
    /// </summary>
    public interface Searcher
    {
        /// <summary>
        /// Finding all the screening codes with descriptions.
        /// </summary>
        /// <returns>The screening codes</returns>
        Dictionary<string, Dictionary<string, string>> FindAllScreeningCodes();

        /// <summary>
        /// Find screening codes for the authenticated user.
        /// </summary>
        /// <returns>The screening codes</returns>
        Dictionary<string, Dictionary<string, string>> FindScreeningCodesUserCanGrant();

        /// <summary>
        /// Find all keywords.
        /// </summary>
        List<string> FindKeywords();

        /// <summary>
        /// Find a case file with external id.
        /// </summary>
        /// <param name="system">The name of the external system,
        /// see http://www.arkivverket.no/standarder/noark5/utekatalog/noark5_utekatalog.asp
        /// for list of possible values</param>
        /// <param name="eid">The id of the case file valid for the external system</param>
        Result FindCaseFileWithExternalId(string system, string eid);

        /// <summary>
        /// Find a case file with id.
        /// </summary>
        /// <param name="id">The id of the case file</param>
        Result FindCaseFileWithId(ObjectId id);

        /// <summary>
        /// Find a folder with external id.
        /// </summary>
        /// <param name="system">The name of the external system,
        /// see http://www.arkivverket.no/standarder/noark5/utekatalog/noark5_utekatalog.asp
        /// for list of possible values</param>
        /// <param name="eid">The id of the folder valid for the external system</param>
        Result FindFolderWithExternalId(string system, string eid);

        /// <summary>
        /// Find a folder with id.
        /// </summary>
        /// <param name="id">The id of the folder</param>
        Result FindFolderWithId(ObjectId id);

        /// <summary>
        /// Find a registry entry with external id.
        /// </summary>
        /// <param name="system">The name of the external system,
        /// see http://www.arkivverket.no/standarder/noark5/utekatalog/noark5_utekatalog.asp
        /// for list of possible values</param>
        /// <param name="eid">The id of the registry entry valid for the external system</param>
        Result FindRegistryEntryWithExternalId(string system, string eid);

        /// <summary>
        /// Find a registry entry with id.
        /// </summary>
        /// <param name="id">The id of the registry entry</param>
        Result FindRegistryEntryWithId(ObjectId id);

        /// <summary>
        /// Find registry entries in a case file.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="caseFileId">The id of the case file</param>
        List<Result> FindRegistryEntriesInCase(int offset, int limit, ObjectId caseFileId);

        /// <summary>
        /// Find a basic record with external id.
        /// </summary>
        /// <param name="system">The name of the external system,
        /// see http://www.arkivverket.no/standarder/noark5/utekatalog/noark5_utekatalog.asp
        /// for list of possible values</param>
        /// <param name="eid">The id of the basic record valid for the external system</param>
        Result FindBasicRecordWithExternalId(string system, string eid);

        /// <summary>
        /// Find a basic record with id.
        /// </summary>
        /// <param name="id">The id of the basic record</param>
        Result FindBasicRecordWithId(ObjectId id);

        /// <summary>
        /// Find basic records in a registry entry.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="fileId">The id of the case file or folder</param>
        List<Result> FindBasicRecordsInFile(int offset, int limit, ObjectId fileId);

        /// <summary>
        /// Find a document with external id.
        /// </summary>
        /// <param name="system">The name of the external system,
        /// see http://www.arkivverket.no/standarder/noark5/utekatalog/noark5_utekatalog.asp
        /// for list of possible values</param>
        /// <param name="eid">The id of the document valid for the external system</param>
        Result FindDocumentWithExternalId(string system, string eid);

        /// <summary>
        /// Find a document with id.
        /// </summary>
        /// <param name="id">The id of the document.</param>
        Result FindDocumentWithId(ObjectId id);

        /// <summary>
        /// Find a document version with id.
        /// </summary>
        /// <param name="id">The id of the document version.</param>
        Result FindDocumentVersionWithId(ObjectId id);

        /// <summary>
        /// Find document versions in a document.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="documentId">The id of the document</param>
        List<Result> FindDocumentVersionsInDocument(int offset, int limit, ObjectId documentId);

        /// <summary>
        /// Find documents in a record.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="recordId">The id of the record</param>
        List<Result> FindDocumentsInRecord(int offset, int limit, ObjectId recordId);

        /// <summary>
        /// Find a series with id.
        /// </summary>
        /// <param name="seriesId">The id of the series</param>
        Result FindSeriesWithId(ObjectId seriesId);

        /// <summary>
        /// Find a series with title.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="title">The title of the series</param>
        List<Result> FindSeriesWithTitle(int offset, int limit, string title);

        /// <summary>
        /// Find classes in a series.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="seriesId">The id of the series</param>
        List<Result> FindClassesInSeries(int offset, int limit, ObjectId seriesId);

        /// <summary>
        /// Find a class with id.
        /// </summary>
        /// <param name="classId">The id of the class</param>
        Result FindClassWithId(ObjectId classId);

        /// <summary>
        /// Find a classification with id.
        /// </summary>
        /// <param name="classificationId">The id of the classification</param>
        Result FindClassificationWithId(ObjectId classificationId);

        /// <summary>
        /// Find all classifications.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        List<Result> FindClassifications(int offset, int limit);

        /// <summary>
        /// Find classes in a classification.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="classificationId">The id of the classification</param>
        List<Result> FindClassesInClassification(int offset, int limit, ObjectId classificationId);

        /// <summary>
        /// Find child classes.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="parentClassId">The id of the parent class</param>
        List<Result> FindChildClassesOfClass(int offset, int limit, ObjectId parentClassId);

        /// <summary>
        /// Find a fonds with id.
        /// </summary>
        /// <param name="fondsId">The id of the fonds</param>
        Result FindFondsWithId(ObjectId fondsId);

        /// <summary>
        /// Find fons with creator id.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        /// <param name="fondsCreatorId">The id of the fons creator as specified in 
        /// https://biblioteket.riksarkivet.no/utekatalog/fonds.htm</param>
        List<Result> FindFondsWithFondsCreatorId(int offset, int limit, string fondsCreatorId);

        /// <summary>
        /// Find all fondses.
        /// </summary>
        /// <param name="offset">Offset of the result, ie. the number of results to skip
        /// before the first result that will be returned</param>
        /// <param name="limit">The maximum number of results to return, ie. the number
        /// of results the result counted from the offset</param>
        List<Result> FindFonds(int offset, int limit);
    }
}
