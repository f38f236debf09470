using System.IO;
using RMSClient.Api.RMS.Classes;
using RMSClient.Noark5.Entities;

namespace RMSClient.Noark5.Client
{
    /// <summary>
    /// Defines methods for writing to the Noark5 server.
    /// </summary>
    public interface Writer
    {
        /// <summary>
        /// Write a case file.
        /// </summary>
        /// <param name="seriesId">The id of the series where the case file 
        /// is to be created</param>
        /// <param name="klassId">The id of the class where the case file is
        /// to be tied to</param>
        /// <param name="caseFile">The case file to be created</param>
        void WriteCaseFile(ObjectId seriesId, ObjectId klassId, CaseFile caseFile);

        /// <summary>
        /// Write a folder.
        /// </summary>
        /// <param name="seriesId">The id of the series where the folder 
        /// is to be created</param>
        /// <param name="klassId">The id of the class where the folder is
        /// to be tied to</param>
        /// <param name="folder">The folder to be created</param>
        void WriteFolderInSeries(ObjectId seriesId, ObjectId klassId, Folder folder);

        /// <summary>
        /// Write a folder.
        /// </summary>
        /// <param name="seriesId">The id of the series where the folder 
        /// is to be created</param>
        /// <param name="folder">The folder to be created</param>
        void WriteFolderInSeries(ObjectId seriesId, Folder folder);

        /// <summary>
        /// Write a folder.
        /// </summary>
        /// <param name="parentFolderId">The id of the parent folder where the folder
        /// is to be created</param>
        /// <param name="folder">The folder to be created</param>
        void WriteFolderInFolder(ObjectId parentFolderId, Folder folder);

        /// <summary>
        /// Write a registry entry.
        /// </summary>
        /// <param name="caseFileId">The id of the case file where the registry entry
        /// is to be created</param>
        /// <param name="registryEntry">The registry entry</param>
        void WriteRegistryEntry(ObjectId caseFileId, RegistryEntry registryEntry);

        /// <summary>
        /// Write a basic record.
        /// </summary>
        /// <param name="fileId">The id of the case file or folder where 
        /// the basic record is to be created</param>
        /// <param name="basicRecord">The basic record to be created</param>
        void WriteBasicRecord(ObjectId fileId, BasicRecord basicRecord);

        /// <summary>
        /// Write a case party.
        /// </summary>
        /// <param name="caseFileId">The id of the case file where the case party is
        /// to be created</param>
        /// <param name="caseParty">The case party to be created</param>
        void WriteCaseParty(ObjectId caseFileId, CaseParty caseParty);

        /// <summary>
        /// Write a correspondence party.
        /// </summary>
        /// <param name="registryEntryId">The id of the registry entry where the case party
        /// is to be created</param>
        /// <param name="correspondenceParty">The correspondence party to be created</param>
        void WriteCorrespondenceParty(ObjectId registryEntryId, CorrespondenceParty correspondenceParty);

        /// <summary>
        /// Write a document.
        /// </summary>
        /// <param name="recordId">The id of the record where the document 
        /// is to be created</param>
        /// <param name="document">The document to be created</param>
        void WriteDocument(ObjectId recordId, Document document);

        /// <summary>
        /// Write a document version.
        /// </summary>
        /// <param name="documentId">The id of the document where document version 
        /// is to be created</param>
        /// <param name="documentVersion">The document version to be created</param>
        void WriteDocumentVersion(ObjectId documentId, DocumentVersion documentVersion);

        /// <summary>
        /// Send a document file to the server.
        /// </summary>
        /// <param name="inputStream">The input stream containing document to be uploaded</param>
        /// <param name="filename">The filename of the document file</param>
        /// <returns>The uploaded document parameter to be used when creating a document version</returns>
        UploadedDocument UploadDocument(Stream inputStream, string filename);

        /// <summary>
        /// Download a document.
        /// </summary>
        /// <param name="documentVersionId">The id of the document version to download</param>
        /// <param name="outputStream">The output stream where the document is to be downloaded</param>
        void DownloadDocument(ObjectId documentVersionId, Stream outputStream);

        /// <summary>
        /// Write a classification.
        /// </summary>
        /// <param name="classification">The classification to be created</param>
        void WriteClassification(Classification classification);

        /// <summary>
        /// Write a class in a classification.
        /// </summary>
        /// <param name="classificationId">The id of the classification where the class
        /// is to be created</param>
        /// <param name="noarkClass">The class to be created</param>
        void WriteClassInClassification(ObjectId classificationId, NoarkClass noarkClass);

        /// <summary>
        /// Write a class in a classification.
        /// </summary>
        /// <param name="classificationId">The id of the classification where the class
        /// is to be created</param>
        /// <param name="parentClassId">The id of the parent class where the class
        /// is to be created</param>
        /// <param name="noarkClass">The class to be created</param>
        void WriteClassInClassification(ObjectId classificationId, ObjectId parentClassId, NoarkClass noarkClass);

        /// <summary>
        /// Write a fonds.
        /// </summary>
        /// <param name="fonds">The fonds to be created</param>
        void WriteFonds(Fonds fonds);

        /// <summary>
        /// Write a series in a fonds.
        /// </summary>
        /// <param name="fondsId">The id of the fonds where the series is to be created</param>
        /// <param name="series">The series to be created</param>
        void WriteSeriesInFonds(ObjectId fondsId, Series series);

        /// <summary>
        /// Write a series in a fonds.
        /// </summary>
        /// <param name="fondsId">The id of the fonds where the series is to be created</param>
        /// <param name="klassificationId">The id of the classification where the series
        /// is to be created</param>
        /// <param name="series">The series to be created</param>
        void WriteSeriesInFonds(ObjectId fondsId, ObjectId klassificationId, Series series);


    }
}
