/*
 * Pushes archives, classification classes, case files and document registry entries to a remote
 * records archive through an HTTP proxy, and writes the resulting ids and transfer times back to
 * local SQL tables. Each upload first looks up the archive part for a series id to get its primary
 * classification system. It then makes sure the case's class chain exists remotely (HandleClasses,
 * CreateClass), builds and posts the case file (MakeCaseFile), and builds and posts the document
 * entry with its files as multipart form data (MakeDocumentRegistryEntry,
 * TransferDocumentRegistryEntry). MakeCaseFile and MakeDocumentRegistryEntry assign DocumasterId
 * on the passed ArkivSak and Dokument, so they must run before SetCaseTransferred and
 * SetDocumentTransfered, which store those ids. Every request shares one HttpClient and puts the
 * customer id into its path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using Quanefen.Acta.DocumasterModels;
using CommonUtils;
using DocumasterIntegration.Helpers;
using LabSakData.Entities;
using log4net;
using Newtonsoft.Json;

namespace DocumasterIntegration
{
	/// <summary>
	/// One instance is bound to one customer and one proxy base address. It holds an HttpClient
	/// whose bearer header is set once in the constructor, so all calls on the instance share that
	/// token.
	/// </summary>
	public class DocumasterWrapper
	{
		/// <summary>
		/// Entity-type ids compared against the Type of entities in transfer responses; within this
		/// class only the archive-part id is compared, in CreateAndSetupNewArchive.
		/// </summary>
		public static readonly Guid DOCUMASTER_ENTITY_ARCHIVE_GUID = new Guid("5E51F626-77BF-4EFB-886A-D8DE94EEA5DF");
		public static readonly Guid DOCUMASTER_ENTITY_ARCHIVEPART_GUID = new Guid("B78722EB-30FC-401A-B0A4-A862C182F629");
		public static readonly Guid DOCUMASTER_ENTITY_CLASSIFICATIONSYSTEM_GUID = new Guid("6241F7EF-D305-44CF-BB48-7265844FF510");
		public static readonly Guid DOCUMASTER_ENTITY_CLASSIFICATIONKLASS_GUID = new Guid("AC7F35C9-7A29-449B-A8C0-724B597003FB");
		public static readonly Guid DOCUMASTER_ENTITY_CASEFILE_GUID = new Guid("B7DE0513-69A2-4345-B114-BEBA4F5AB572");
		public static readonly Guid DOCUMASTER_ENTITY_CASEPARTY_GUID = new Guid("FA3EC884-16AE-4DE6-A84D-73B37F1A6CF3");
		public static readonly Guid DOCUMASTER_ENTITY_DOCUMENTREGISTRYENTRY_GUID = new Guid("A2A48861-02BB-4FAD-9032-3947FD28C844");
		public static readonly Guid DOCUMASTER_ENTITY_DOCUMENT_GUID = new Guid("B09F8756-B019-4434-A4D3-8D9684FAC0B4");
		public static readonly Guid DOCUMASTER_ENTITY_DOCUMENTVERSION_GUID = new Guid("6163B6F6-3CAF-40E7-BBE3-8E1C9F067509");
		public static readonly Guid DOCUMASTER_ENTITY_KEYWORD_GUID = new Guid("B6C7C957-E46D-457C-9B56-BDC413F6F08E");
		public static readonly Guid DOCUMASTER_ENTITY_CORRESPONDENCEPARTY_GUID = new Guid("A51AA9AF-9230-45F7-A69A-913DF736D223");
		public static readonly Guid DOCUMASTER_ENTITY_NOTE_GUID = new Guid("BC5A29B5-A16F-43E4-A199-D7475EECCE28");
		/// <summary>
		/// Shared by every request; the relative paths "api/{customer}/..." used below resolve
		/// against its BaseAddress.
		/// </summary>
		private HttpClient _httpclient;
		private string _BaseUrl = "";
		/// <summary>
		/// Folder that MakeDocumentRegistryEntry combines with each document's file name;
		/// TransferDocumentRegistryEntry reads the file from that path.
		/// </summary>
		private string _DocPath;
		private const string externalSystemId = "TelsaLiaSak";
		private string _ConnectionString;
		/// <summary>
		/// Inserted as a path segment into every request URL, and sent as SsoId when settings are
		/// saved.
		/// </summary>
		private Guid _CustomerId;
		private Notifier _notifier;
		private readonly ILog _log = LogManager.GetLogger(typeof (DocumasterWrapper));

		
		/// <summary>
		/// The Uri constructor throws if baseDMProxyUrl is not an absolute URI, so a bad proxy
		/// address fails here, before any request.
		/// </summary>
		public DocumasterWrapper( string connectionstring,string documasterUser, string documasterPwd, string documasterUrl, string docPath, Notifier notifier,Guid customerId,string baseDMProxyUrl )
		{
			_httpclient = new HttpClient();
			_httpclient.BaseAddress = new Uri(baseDMProxyUrl);
			_ConnectionString = connectionstring;
			_notifier = notifier;
			_BaseUrl = baseDMProxyUrl;
		
			_DocPath = docPath;
			_CustomerId = customerId;
			
			// The token is fetched once for the "acta.api" scope and reused for every request this
			// instance makes.
			string token = TokenHelper.GetServerAuthHeader("acta.api");
			_httpclient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
		}

		private static readonly Options opt = new Options();

		

		/// <summary>
		/// Sends one transfer holding an archive with a single archive part and a new
		/// classification system. It returns the id the service gave the archive part, or 0 when
		/// the status is not a success, the part is missing from the response, or any exception
		/// occurs.
		/// </summary>
		public async Task<long> CreateAndSetupNewArchive(int AlisteId, string archiveName, int createdByUserId, string createdByName, string classificationTitle)
		{
			try
			{
				long createdarchiveId = 0;


				// The same object is both the transfer's classification system and the part's
				// primary system, so the service receives the two as one linked entity.
				DMKlassificationSystem classificationSystem = new DMKlassificationSystem()
				{
					Title = classificationTitle,

					CreatedBy = createdByName,

				};

				DMArchiveTransfer transferArchive = new DMArchiveTransfer();

				DMArchivePart archivePart = new DMArchivePart()
				{
					KlassificationSystemLink = new DMKlassificationLinkToArchivePart(),
					CreatedBy = createdByName,
					Title = archiveName,
					PrimaryKlassificationSystem = classificationSystem
				};


				DMArchive archive = new DMArchive()
				{
					Title = archiveName,
					CreatedBy = createdByName,
					CreatedByUserId = createdByUserId.ToString(),
				};

				archive.ArchiveParts.Add(archivePart);

				transferArchive.KlassificationSystems.Add(classificationSystem);
				transferArchive.Archive = archive;

				// A non-success status skips the parsing below, and the method returns 0 without
				// raising an error.
				HttpResponseMessage Message = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/ArchiveDM/TransferArchive", transferArchive);

				if (Message.IsSuccessStatusCode)
				{
					DMServiceResponseList<DMDocumasterResult> documr = await Message.Content.ReadAsAsync<DMServiceResponseList<DMDocumasterResult>>();

					// The archive part entity in the response carries the new id. It is parsed as
					// a long, and 0 means nothing was created.
					DMDocumasterResult tarchivePart =  documr.Entities.Where(x => x.Type == DOCUMASTER_ENTITY_ARCHIVEPART_GUID).FirstOrDefault();

					// Int64.Parse throws on a non-numeric id; the catch below turns that into a
					// message box, a log entry and a return of 0.
					if (tarchivePart != null)
						createdarchiveId = Int64.Parse(tarchivePart.DocumasterId);
				}

				return createdarchiveId;
			}
			catch (Exception ex)
			{
				// The message box is shown before logging, so the error is logged only after the
				// user dismisses the dialog.
				MessageBox.Show(ex.Message);
				_log.Error(ex.Message, ex);

				return 0;
			}
		}

		private string UrlToIdpUrl(string url) {
			if (string.IsNullOrEmpty(url)) {
				return "";
			}

			int portIndex = url.IndexOf(":8083");

			if (portIndex > -1) {
				return url.Substring(0, portIndex) + "/idp/oauth2";
			}

			return "";
		}



		/// <summary>
		/// Posts the customer's connection settings to the proxy. It returns the customer id when
		/// the status code is a success and Guid.Empty otherwise; the response body is not read.
		/// </summary>
		public async Task<Guid> SaveSettings(bool activateDM, string dmUrl, string dmUsername, string dmPwd,  Guid dmUserId,string idpUrl,string externalSystem) 
		{
			Guid result = Guid.Empty;

			// With no explicit identity-provider URL it is derived from dmUrl, and it can still
			// end up "" if dmUrl lacks ":8083".
			if (string.IsNullOrEmpty(idpUrl)) {
				idpUrl = UrlToIdpUrl(dmUrl);
			}

			if (string.IsNullOrEmpty(externalSystem)) {
				externalSystem = "Labsak";
			}
			DMCustomerSettings settings = new DMCustomerSettings()
			{
				DocumasterUrl = dmUrl,
				IsActive = activateDM,
				Password = dmPwd,
				SsoId = _CustomerId,
				UserId = dmUserId,
				UserName = dmUsername,
				ExternalSystem = externalSystem,
				IdpServerUrl = idpUrl
				
				
			};

			HttpResponseMessage saveResponse = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/Customer/SaveDocumasterSettings", settings);

			if (saveResponse.IsSuccessStatusCode)
			{
				result =  _CustomerId;
			}
			

			return result;
		}

		/// <summary>
		/// Stores the remote id and the local time on the document row. SQL errors are not caught
		/// here and propagate to the caller.
		/// </summary>
		private void SetDocumentTransfered(int DokId,Guid DocumasterId)
		{

			DBUtils.Execute(_ConnectionString, "UPDATE tbDokumenter SET DocumasterId=@DocumasterId,TransferDateDocumaster=@TransferDate WHERE Id =@Id", false,
					new SqlParameter("DocumasterId", DocumasterId), new SqlParameter("TransferDate", DateTime.Now), new SqlParameter("Id", DokId));
		}

		/// <summary>
		/// Marks the case row as transferred with its remote id and the local time. Unlike
		/// SetDocumentTransfered, SQL errors are only logged, so callers carry on as if the update
		/// succeeded.
		/// </summary>
		private void SetCaseTransferred(int CaseId, Guid DocumasterId)
		{
			try
			{
				DBUtils.Execute(_ConnectionString, "UPDATE tbArkivsaker SET DocumasterId=@DocumasterId,DocumasterTransferDate=@TransferDate,DocumasterArchiveStatus=@DMArchiveStatus WHERE Id =@Id", false,
						new SqlParameter("DocumasterId", DocumasterId), new SqlParameter("TransferDate", DateTime.Now), new SqlParameter("DMArchiveStatus", "dmCaseTransferred"), new SqlParameter("Id", CaseId));

				_log.Info("Set case transfer:" + CaseId.ToString() + " " + DocumasterId.ToString());
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message);
			}
		}
		
		
		/// <summary>
		/// Returns every archive part as a series with a numeric id. A non-success status gives an
		/// empty list, HasError throws, and a non-numeric DocumasterId makes Int64.Parse throw.
		/// </summary>
		public async Task<List<DocumasterSerie>> GetSeries()
		{
			List<DocumasterSerie> result = new List<DocumasterSerie>();

			
			// The empty string is sent as the JSON body because this endpoint takes no filter.
			HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/ArchiveDM/GetAllArchiveParts", "");

			if (response.IsSuccessStatusCode)
			{
				DMServiceResponseList<DMArchivePart> parts = await response.Content.ReadAsAsync<DMServiceResponseList<DMArchivePart>>();

				if (parts.HasError)
				{
					throw new Exception("error in fetching archive parts");
				}

				foreach (DMArchivePart part in parts.Entities)
				{
					DocumasterSerie serie = new DocumasterSerie()
					{
						Id = Int64.Parse(part.DocumasterId),
						Title = part.Title
					};

					result.Add(serie);
				}
			}


			return result;
		}

		/// <summary>
		/// Same mapping as GetSeries, filtered by name on the server. This method does not check
		/// HasError before reading Entities.
		/// </summary>
		public async Task<List<DocumasterSerie>> GetSeriesByName(string name)
		{
			List<DocumasterSerie> result = new List<DocumasterSerie>();

			HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/ArchiveDM/GetArchivePartsByName", name);

			if (response.IsSuccessStatusCode)
			{
				DMServiceResponseList<DMArchivePart> parts = await response.Content.ReadAsAsync<DMServiceResponseList<DMArchivePart>>();

				foreach (DMArchivePart part in parts.Entities)
				{
					DocumasterSerie serie = new DocumasterSerie()
					{
						Id = Int64.Parse(part.DocumasterId),
						Title = part.Title
					};

					result.Add(serie);
				}
			}


			return result;
		}

		/// <summary>
		/// Returns the archive part for a series, or null when the status is not a success or the
		/// response carries no value. The id is posted as a JSON number here, while the upload
		/// methods post it as a string.
		/// </summary>
		private async Task<DMArchivePart> GetSeriesById(long serieId)
		{
			DMArchivePart result = null;

			
			HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/ArchiveDM/GetArchivePartByDocumasterId", serieId);

			if (response.IsSuccessStatusCode)
			{
				DMServiceResponse<DMArchivePart> tempParts = await response.Content.ReadAsAsync<DMServiceResponse<DMArchivePart>>();
				
					result =  tempParts.ResponseValue;
			}


			return result;
		}

		/// <summary>
		/// Makes sure the class identified by classId and all its parent classes exist in the given
		/// classification system, and returns the code of the last class processed. Rows are
		/// handled in KKode order, and each row's class becomes the parent of the next, so that
		/// order must run from the root down. For example, rows "1", "10", "101" give
		/// CreateClass(0,"1") → a, CreateClass(a,"10") → b, CreateClass(b,"101") → c, and the
		/// method returns "101". With no rows it returns "".
		/// </summary>
		private async Task<string> HandleClasses(string classId, int AlisteId, long classificationSystem)
		{

			DataSet ds = DBUtils.GetDataSetFromSql(_ConnectionString, @"SELECT tbArkivkoder.KKode, tbArkivkoder.Navn FROM  dbo.ClassWithParentClasses(@ClassId,@ListeId) AS ClassWithParentClasses_1 INNER JOIN
                         tbArkivkoder ON ClassWithParentClasses_1.ClassId = tbArkivkoder.KKode where AListeId = @ListeId ORDER BY Kkode",
				false, new SqlParameter("ClassId", classId), new SqlParameter("ListeId", AlisteId));


			List<DMKlass> exsistingClasses = new List<DMKlass>();

			// Existing classes are fetched once. A non-success status leaves the list empty, so
			// every class in the chain is posted as new.
			HttpResponseMessage response = await _httpclient.GetAsync("api/" + _CustomerId.ToString() + "/ClassificationDM/GetClassesByClassificationSystemId?classificationSystemId=" + classificationSystem.ToString() );


			if (response.IsSuccessStatusCode)
			{
				DMServiceResponseList<DMKlass> serviceResponse = await response.Content.ReadAsAsync<DMServiceResponseList<DMKlass>>();


				exsistingClasses.AddRange(serviceResponse.Entities);
			}

			long parent = 0;

			string classKode = "";

			foreach (DataRow row in ds.Tables[0].Rows)
			{
				classKode = (string)row["KKode"];

				parent = await CreateClass(parent, (string)row["KKode"], (string)row["Navn"], exsistingClasses, classificationSystem);
				// CreateClass returns 0 when a transfer failed, so the chain stops here instead of
				// attaching the next class to a missing parent.
				if (parent == 0)
					throw new Exception("class creation failed");
			}

			return classKode;
		}

		/// <summary>
		/// Looks for an existing class by ClassCode alone; the first match wins and its id is
		/// returned without checking its parent. Otherwise it posts a new class under parentId and
		/// returns the new id, or 0 on a non-success status or HasError. Exceptions are logged and
		/// rethrown.
		/// </summary>
		private async Task<long> CreateClass(long parentId, string ClassCode, string ClassTitle, List<DMKlass> exsistingClasses, long classificationId)
		{
			long result = 0;
			try
			{
				bool exsists = false;
				long docId = 0;

				foreach (DMKlass exsisting in exsistingClasses)
				{
					if (exsisting.ClassCode == ClassCode)
					{
						exsists = true;
						docId = long.Parse(exsisting.DocumasterId);

						break;
					}
				}
				if (!exsists)
				{
					long classId = 0;


					HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/ClassificationDM/TransferClassificationClass",
						new DMKlass
						{
							ClassCode = ClassCode,
							Title = ClassTitle,
							ParentClassDocumasterId = parentId > 0 ? parentId.ToString() : null,
							ClassificationSystem = new DMKlassificationSystem
							{
								DocumasterId = classificationId.ToString(),
								CreatedDateTime = DateTime.Now
							}
						});


					if (response.IsSuccessStatusCode)
					{
						DMServiceResponseList<DMKlass> entities = await response.Content.ReadAsAsync<DMServiceResponseList<DMKlass>>();

						if (!entities.HasError)
							classId = Int64.Parse(entities.Entities[0].DocumasterId);
					}


					result = classId;
				}
				else
					result = docId;
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);
				throw;
			}

			return result;
		}



		/// <summary>
		/// Transfers a meeting notice or minutes document under a synthetic case whose id is
		/// remoteId, then records the transfer in DocumasterTransfersForMeeting. It returns true
		/// only when the document entry was transferred. All exceptions are logged and shown
		/// through the notifier, and the method returns false instead of rethrowing.
		/// </summary>
		public async Task<bool> UploadMeetingDoc(bool transferIdExistsInDb, Guid remoteId, string classId, int aListeId, int meetingId, DateTime saksDato, string utvalgNavn, Dokument doc, string administrativeUnit, long serieId)
		{
			bool result = false;


			try
			{
				// An empty screening code makes both MakeCaseFile and MakeDocumentRegistryEntry
				// leave out the screening code.
				string screeningCode = "";


				DMArchivePart archivePart = await GetSeriesById(serieId );

				if (archivePart == null)
				{
					throw new Exception("Kunne ikke overføre møtebok, arkiv ikke koblet til Documaster");
				}

				DMKlassificationSystem systemRef = archivePart.PrimaryKlassificationSystem;

				// Passing this non-null object to MakeCaseFile makes it keep aSak.DocumasterId, so
				// the case file id stays remoteId instead of a fresh GUID.
				DMCaseFile newCaseFile = new DMCaseFile()
				{
					ArchivePart = new DMArchivePart()
					{
						DocumasterId = serieId.ToString()
					}
				};

				// The case number "<year>/99999" gives MakeCaseFile the sequence number "99999".
				// Status "B" maps to its name through GetCaseStatusName.
				ArkivSak aSak = new ArkivSak()
				{
					AlisteId = new Arkiv() { Id = aListeId },
					SaksTittel = string.Format("Innkalling og Møtebok {0} - {1}", saksDato.ToShortDateString(), utvalgNavn),
					Saksnummer =  DateTime.Now.Year.ToString() + "/99999",
					Status = "B",
					Saksansvarlig = "Admin",
					Saksdato = saksDato,
					SaksAnsvId = 3,
					DocumasterId = remoteId,
				};

				// If the archive part has no primary classification system, or its id is not
				// numeric, the exception lands in the catch below and the method returns false.
				string classCode =	await HandleClasses(classId, aListeId, long.Parse(systemRef.DocumasterId));
				DMCaseFile caseFile = MakeCaseFile(aSak, administrativeUnit, newCaseFile, screeningCode, serieId,classCode);

				HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/CaseFileDM/TransferCaseFile", caseFile);

				// The outcome of the case transfer does not gate the next step: on a non-success
				// status or HasError, the document entry is still sent below.
				if (response.IsSuccessStatusCode)
				{

					DMServiceResponseList<DMDocumasterResult> caseTransfer = await response.Content.ReadAsAsync<DMServiceResponseList<DMDocumasterResult>>();

					if (!caseTransfer.HasError)
					{
						SetCaseTransferred(aSak.ID, aSak.DocumasterId);
					}

					
				}

				// Lag innkalling dok reg entry
				DMDocumentRegistryEntry docRegEntry = MakeDocumentRegistryEntry(doc, administrativeUnit, screeningCode, aSak.DocumasterId);

				bool transferDocresult = false;

				if (docRegEntry != null)
				{
					transferDocresult = await TransferDocumentRegistryEntry(docRegEntry);
				}

				// Minutes go into Motebok_Id and any other type into Innkalling_Id, with 0 in the
				// other column for a new record. An existing record has only the column for this
				// document type updated.
				if (transferDocresult)
				{
					if (doc.BrowseType == (int)DocBrowseType.dtMøtebok) //møtebok
					{
						if (transferIdExistsInDb)
						{
							UpdateTransferedMeetingDocId(remoteId, doc.ID, doc.BrowseType);
						}
						else
						{
							InsertTransferRecord(remoteId, meetingId, utvalgNavn, 0, doc.ID, aListeId);
						}
					}
					else
					{
						if (transferIdExistsInDb)
						{
							UpdateTransferedMeetingDocId(remoteId, doc.ID, doc.BrowseType);
						}
						else
						{
							InsertTransferRecord(remoteId, meetingId, utvalgNavn, doc.ID, 0, aListeId);
						}
					}

					_log.Info("Overført innkalling/møtebok: "+ aSak.SaksTittel);

					result = true;
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);

				_notifier.ShowInfo("Feil i overføring til documaster: " + ex.Message, AlertType.Error);
			}

			return result;
		}
		/// <summary>
		/// Closes a Documaster casefile
		/// </summary>
		/// <param name="documasterId"> Id of the casefile</param>  
		/// <param name="caseCloseDate"> Closing date. If caseCloseDate = null, the function will take the current date as the closing date</param>
		public async Task<bool> CloseCaseFile(Guid documasterId, DateTime? caseCloseDate)
		{
			bool result = false;

			DMCaseFile caseFile = new DMCaseFile()
			{
				CaseStatus = new DMKodeValue
				{
					Code = "A",
					Name = "Avsluttet"
				},
				Id = documasterId
			};

			if (caseCloseDate == null)
				caseFile.CaseCloseDate = DateTime.Now;
			else
				caseFile.CaseCloseDate = caseCloseDate;

			HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/CaseFileDM/CloseCaseFile", caseFile);

			if (response.IsSuccessStatusCode)
			{
				DMServiceResponseList<DMDocumasterResult> caseTransfer = await response.Content.ReadAsAsync<DMServiceResponseList<DMDocumasterResult>>();

				result = !caseTransfer.HasError;

			}
			return result;
		}

		/// <summary>
		/// Callers pass the document id in exactly one of innkalling_Id and møtebok_Id and 0 in the
		/// other.
		/// </summary>
		private void InsertTransferRecord(Guid remoteId, int meetingId, string utvalg, int innkalling_Id, int møtebok_Id, int aListeId)
		{
			DBUtils.Execute(_ConnectionString, "INSERT INTO DocumasterTransfersForMeeting (RemoteId,DateTransferred,MeetingId,Utvalg,Innkalling_Id,Motebok_Id,AlisteId) " +
					"VALUES (@RemoteId,@DateTransferred,@MeetingId,@Utvalg,@Innkalling_Id,@Møtebok_Id,@AlisteId)", false, new SqlParameter("@RemoteId", remoteId),
				   new SqlParameter("DateTransferred", DateTime.Now), new SqlParameter("MeetingId", meetingId), new SqlParameter("Utvalg", utvalg), new SqlParameter("Innkalling_Id", innkalling_Id),
				   new SqlParameter("Møtebok_Id", møtebok_Id), new SqlParameter("AlisteId", aListeId));

		}

		/// <summary>
		/// Only notice and minutes types update a column; any other doctype leaves the table
		/// unchanged.
		/// </summary>
		private void UpdateTransferedMeetingDocId(Guid remoteId, int docId, int doctype)
		{
			if (doctype == (int)DocBrowseType.dtInnkalling) //innkalling
			{
				DBUtils.Execute(_ConnectionString, "UPDATE DocumasterTransfersForMeeting Set Innkalling_Id =@InnkallingId WHERE RemoteId = @RemoteId", false, new SqlParameter("InnkallingId", docId), new SqlParameter("RemoteId", remoteId));
			}
			else if (doctype == (int)DocBrowseType.dtMøtebok) //møtebok
			{
				DBUtils.Execute(_ConnectionString, "UPDATE DocumasterTransfersForMeeting Set Motebok_Id =@MøtebokId WHERE RemoteId = @RemoteId", false, new SqlParameter("MøtebokId", docId), new SqlParameter("RemoteId", remoteId));
			}
		}

		/// <summary>
		/// Blocking wrapper around UploadArchiveCaseAsync. Task.Run moves the async work onto a
		/// pool thread, so its continuations do not need the caller's synchronization context,
		/// which keeps a UI-thread caller from deadlocking while it blocks. Any exception from the
		/// async method becomes false.
		/// </summary>
		public bool UploadArchiveCase(ArkivSak aSak, string admUnit, long serieId)
		{
			bool result = false;

			try
			{
				Task.Run(async () =>
				{
					result = (await UploadArchiveCaseAsync(aSak, admUnit, serieId));
				}).GetAwaiter().GetResult();


				return result;
			}
			catch (Exception)
			{
				return false;
			}

		}

		/// <summary>
		/// Uploads only the case file. It returns true on a clean transfer and false on a
		/// non-success HTTP status. It throws when the service reports an error or any step fails,
		/// after logging and notifying.
		/// </summary>
		private async Task<bool> UploadArchiveCaseAsync(ArkivSak aSak, string admUnit, long serieId)
		{

			_notifier.ShowInfo(string.Format("Starter overføring av arkivsak: {0} til Documaster", aSak.SaksTittel),AlertType.Info);
	

			bool result = false;

			try
			{
				// A fresh id gives GetCaseFileByExternalId something to look up. If no case is
				// found, MakeCaseFile replaces this id with another new GUID.
				if (aSak.DocumasterId == Guid.Empty)
				{
					aSak.DocumasterId = Guid.NewGuid();
				}

				HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/ArchiveDM/GetArchivePartByDocumasterId", serieId.ToString());

				
				DMKlassificationSystem classificationSystem = null;

				if (response.IsSuccessStatusCode)
				{
					DMServiceResponse<DMArchivePart> tempParts = await response.Content.ReadAsAsync<DMServiceResponse<DMArchivePart>>();

					if (tempParts.ResponseValue != null)
					{
						classificationSystem = tempParts.ResponseValue.PrimaryKlassificationSystem;
					}
				}

				string screeningCode = aSak.Hjemmel;


				DMCaseFile caseFile = null;


				HttpResponseMessage exsistingCaseFileResponse = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/CaseFileDM/GetCaseFileByExternalId", aSak.DocumasterId.ToString());


				if (exsistingCaseFileResponse.IsSuccessStatusCode)
				{
					DMServiceResponse<DMCaseFile> tempFile = await exsistingCaseFileResponse.Content.ReadAsAsync<DMServiceResponse<DMCaseFile>>();

					if (tempFile!=null && tempFile.ResponseValue != null)
					{
						caseFile = tempFile.ResponseValue;
					}
				}

				// classificationSystem stays null when the archive-part lookup failed;
				// dereferencing it then throws, and the catch below handles it.
				string classCode = await HandleClasses(aSak.ArkivNøkkel, aSak.AlisteId.Id,long.Parse(classificationSystem.DocumasterId));


				// caseFile is the existing remote case or null. Non-null keeps aSak.DocumasterId
				// as the case id (an update); null gives a new id (a create).
				DMCaseFile caseToUpload = MakeCaseFile(aSak, admUnit, caseFile, screeningCode, serieId,classCode);

				HttpResponseMessage archiveResponse = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/CaseFileDM/TransferCaseFile", caseToUpload);

				if (archiveResponse.IsSuccessStatusCode)
				{
					DMServiceResponseList<DMDocumasterResult> caseTransfer = await archiveResponse.Content.ReadAsAsync<DMServiceResponseList<DMDocumasterResult>>();

					if (!caseTransfer.HasError)
					{
						SetCaseTransferred(aSak.ID, aSak.DocumasterId);

						_notifier.ShowInfo(string.Format("Overført arkivsak: {0} til Documaster", aSak.SaksTittel), AlertType.Info);

						result = true;
					}
					else
					{
						throw new Exception("Error in UploadArchiveCase: " + caseTransfer.ErrorMessage);
					}
						
				}


			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);
				_notifier.ShowInfo("Feil i overføring til documaster: " + ex.Message, AlertType.Error);

				throw;
			}

			return result;
		}

		private static string GetScreeningCodeMatch(string Hjemmel, Dictionary<string, Dictionary<string, string>> screeningCodes)
		{
			string result = "";

			if (Hjemmel != "")
			{
				foreach (KeyValuePair<string, Dictionary<string, string>> part in screeningCodes)
				{
					foreach (KeyValuePair<string, string> sub in part.Value)
					{
						if (sub.Value.ToLower() == Hjemmel.ToLower())
						{
							result = part.Key; 
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Uploads one document and creates its case first when the case does not exist remotely.
		/// It returns true when the document entry was transferred. Errors are logged, shown
		/// through the notifier and rethrown.
		/// </summary>
		public async Task<bool> UploadToDocumaster(ArkivSak aSak, LabSakData.Entities.Dokument doc, string admUnit, long serieId)
		{
			bool result = false;

			
			try
			{
				if (aSak.DocumasterId == Guid.Empty)
				{
					aSak.DocumasterId = Guid.NewGuid();
				}

				HttpResponseMessage response = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/ArchiveDM/GetArchivePartByDocumasterId", serieId.ToString());

				DMKlassificationSystem classificationSystem = null;

				if (response.IsSuccessStatusCode)
				{
					DMServiceResponse<DMArchivePart> tempParts = await response.Content.ReadAsAsync<DMServiceResponse<DMArchivePart>>();

					if (tempParts.ResponseValue != null)
					{
						classificationSystem = tempParts.ResponseValue.PrimaryKlassificationSystem;
					}
				}

				string screeningCode = aSak.Hjemmel;


				DMCaseFile existingCaseFile = null;


				HttpResponseMessage exsistingCaseFileResponse = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/CaseFileDM/GetCaseFileByExternalId", aSak.DocumasterId.ToString() );

				if (exsistingCaseFileResponse.IsSuccessStatusCode)
				{
					DMServiceResponse<DMCaseFile> tempFile = await exsistingCaseFileResponse.Content.ReadAsAsync<DMServiceResponse<DMCaseFile>>();

					if(tempFile!=null)
					{
						// A response whose ResponseValue is null still leaves existingCaseFile
						// null, so the case is treated as new.
						existingCaseFile = tempFile.ResponseValue; //A case file with this id was found, we need to update it, not create it

					}
				}

				bool transferDocresult = false;

				// New case: classes, then the case file, then the document. MakeCaseFile assigns
				// aSak a new DocumasterId, and the registry entry below reads it afterwards, so
				// this order links the document to the new case.
				if (existingCaseFile == null) 
				{
					string classCode = await HandleClasses(aSak.ArkivNøkkel, aSak.AlisteId.Id, long.Parse(classificationSystem.DocumasterId));


					DMCaseFile caseFile1 = MakeCaseFile(aSak, admUnit, existingCaseFile, screeningCode, serieId,classCode);

					HttpResponseMessage response1 = await _httpclient.PostAsJsonAsync("api/" + _CustomerId.ToString() + "/CaseFileDM/TransferCaseFile", caseFile1);

					// A non-success status on the case transfer does not stop the method; only a
					// reported HasError throws.
					if (response1.IsSuccessStatusCode)
					{
						DMServiceResponseList<DMDocumasterResult> caseTransfer = await response1.Content.ReadAsAsync<DMServiceResponseList<DMDocumasterResult>>();

						if (!caseTransfer.HasError)
						{
							SetCaseTransferred(aSak.ID, aSak.DocumasterId);
						}
						else
						{
							throw new Exception("error occured in transferring case file: " + caseTransfer.ErrorMessage);
						}
					}

					string docScreeningCode = doc.Hjemmel;

					DMDocumentRegistryEntry docRegEntry1 = MakeDocumentRegistryEntry(doc, admUnit, docScreeningCode, aSak.DocumasterId);

					if (docRegEntry1 != null)
					{
						transferDocresult = await TransferDocumentRegistryEntry(docRegEntry1);
					}
					if (transferDocresult)
					{
						// doc.DocumasterId was set by MakeDocumentRegistryEntry, so this
						// write-back must come after that call.
						SetDocumentTransfered(doc.ID, doc.DocumasterId);
						result = true;

						_notifier.ShowInfo(string.Format("Overført arkivsak: {0} og dokument: {1} til Documaster", aSak.SaksTittel,doc.Navn), AlertType.Info);
					}
				}
				else
				{
					string docScreeningCode = doc.Hjemmel;

					DMDocumentRegistryEntry docRegEntry = MakeDocumentRegistryEntry(doc, admUnit, docScreeningCode, aSak.DocumasterId);

					// MakeDocumentRegistryEntry either returns an entry or throws, so the entry is
					// not null here.
					transferDocresult = await TransferDocumentRegistryEntry(docRegEntry);

					if (transferDocresult)
					{
						SetDocumentTransfered(doc.ID, doc.DocumasterId);
						result = true;

						_notifier.ShowInfo(string.Format("Overført dokument: {1} til Documaster", aSak.SaksTittel,  doc.Navn), AlertType.Info);
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);

				_notifier.ShowInfo("Feil i overføring til documaster: " + ex.Message, AlertType.Error);

				throw;
			}

			return result;
		}

		/// <summary>
		/// Sends the entry as multipart form data: a JSON part named "documentRegistryEntry", then
		/// one attachment per version of the first document object, each named by the version Id
		/// and given the first version's FileName. Each file is read whole into memory, and a
		/// missing file throws. It returns true or throws: a non-2xx status throws from
		/// EnsureSuccessStatusCode, and HasError throws with the service message.
		/// </summary>
		private async Task<bool> TransferDocumentRegistryEntry(DMDocumentRegistryEntry docRegEntry)
		{
			try
			{

				bool result = false;


				// Disposing the multipart content also disposes the file parts added to it.
				using (MultipartFormDataContent content = new MultipartFormDataContent())
				{
					content.Add(new StringContent(JsonConvert.SerializeObject(docRegEntry)), "documentRegistryEntry");

					// An entry without document objects is sent as metadata only.
					if (docRegEntry.DocumentObjects.Count > 0)
					{
						foreach (DMDocumentVersion version in docRegEntry.DocumentObjects[0].DocumentVersions)
						{
							var stream = new ByteArrayContent(File.ReadAllBytes(version.FilePath));
							stream.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment")
							{
								FileName = docRegEntry.DocumentObjects[0].DocumentVersions[0].FileName,
								Name = version.Id.ToString()
							};

							content.Add(stream);
						}
					}

					HttpResponseMessage httpResult = await _httpclient.PostAsync("api/" + _CustomerId.ToString() + "/DocumentDM/TransferDocumentRegistryEntry", content);

					httpResult.EnsureSuccessStatusCode();

					DMServiceResponseList<DMDocumasterResult>  saveResult =	JsonConvert.DeserializeObject<DMServiceResponseList<DMDocumasterResult>>(await httpResult.Content.ReadAsStringAsync());
					if (!saveResult.HasError)
					{
						result = true;
					}
					else
					{
						throw new Exception("Error in TransferDocumentRegistryEntry: " + saveResult.ErrorMessage);
					}

				}
				

				return result;
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);
				throw;
			}
		}

		

		/// <summary>
		/// Builds the case file from aSak and writes the chosen id back to aSak.DocumasterId. When
		/// exCaseFile is non-null the existing aSak id is kept; otherwise a new GUID is used, so
		/// callers that read aSak.DocumasterId afterwards see the new id.
		/// </summary>
		private DMCaseFile MakeCaseFile(ArkivSak aSak, string AdmUnit, DMCaseFile exCaseFile, string screeningCode,long serieId , string classCode)
		{
			DMCaseFile caseFile = new DMCaseFile();

			try
			{
				Guid docId;
				if (exCaseFile != null)
				{
					docId = aSak.DocumasterId;
				}
				else
				{
					docId = Guid.NewGuid();
				}

				aSak.DocumasterId = docId;

				caseFile.Id = docId;
				// An empty code sends no screening code; any other value is sent as both code and
				// name with a newly generated key.
				if (screeningCode != "")
				{
					caseFile.SelectedScreeningCode = new DMScreeningCode
					{
						PK_ScreeningCodeId = Guid.NewGuid(),
						Screeningcode = screeningCode,
						Description = "",
						Name = screeningCode
					};
				}

				caseFile.CaseTitle = aSak.SaksTittel;
				caseFile.CaseDescription = aSak.TilleggsInfo;
				caseFile.CaseDate = aSak.Saksdato;
				// The sequence number is the text after the first "/" with leading zeros removed:
				// "17/00042" gives "42". Without a "/", IndexOf gives -1, so the whole string is
				// used ("0042" gives "42"), and an all-zero value gives "".
				caseFile.CaseSequenceNumber = aSak.Saksnummer.Substring(aSak.Saksnummer.IndexOf("/") + 1).TrimStart('0');
				// The year comes from the case date, not from the prefix of the case number.
				caseFile.CaseYear = aSak.Saksdato.Year;
				caseFile.CaseStatus = new DMKodeValue { Code = aSak.Status, Name = GetCaseStatusName(aSak.Status) };
				// The responsible user id is "labsak" followed by the numeric SaksAnsvId, for
				// example 3 gives "labsak3".
				caseFile.CaseResponsibleUserId = "labsak" + aSak.SaksAnsvId;
				caseFile.CaseResponsible = aSak.Saksansvarlig;
				caseFile.CreatedDateTime = aSak.Saksdato;
				caseFile.ArchivePart = new DMArchivePart()
				{
					DocumasterId = serieId.ToString()
				};

				caseFile.AdministrativeUnit = AdmUnit;
				caseFile.Klass = new DMKlass { ClassCode = classCode };

				if (!string.IsNullOrWhiteSpace(aSak.SecondaryKey))
				{
					caseFile.Keywords.Add(new DMKeyword { KeyWord = "Sekundærkode: " + aSak.SecondaryKey });
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);
				throw;
			}

			return caseFile;
		}

		/// <summary>
		/// Looks up the city only for four-character postal codes; any other length gives "". Pnr
		/// must not be null.
		/// </summary>
		private string GetCity(string Pnr)
		{
			string result = "";

			if (Pnr.Length == 4)
			{
				result = DBUtils.GetScalarFromSql<string>(_ConnectionString, "SELECT City FROM tbZip where Zip = @Zip", false, new SqlParameter("Zip", Pnr));
			}


			return result;
		}


		/// <summary>
		/// Builds the registry entry for doc under the case parentCaseFileId. It writes back
		/// doc.DocumasterId (a new GUID when empty) and, for sender-type records, replaces an empty
		/// sender name on doc. Every exception is logged and rethrown, so the method returns an
		/// entry or throws.
		/// </summary>
		private DMDocumentRegistryEntry MakeDocumentRegistryEntry(LabSakData.Entities.Dokument doc, string admUnit, string screeningCode, Guid parentCaseFileId )
		{
			DMDocumentRegistryEntry docRegEntry = null;
			try
			{
				RecordType dt = GetRecordType(doc);
				Guid docId = doc.DocumasterId;
				if (docId == Guid.Empty)
				{
					docId = Guid.NewGuid();
				}

				doc.DocumasterId = docId;

				docRegEntry = new DMDocumentRegistryEntry
				{
					CaseFile = new DMCaseFile
					{
						Id = parentCaseFileId
					},
					Title = doc.Navn,
					Id = docId,
					Description = doc.Beskrivelse
				};

				if (doc.JournalDato.HasValue)
				{
					docRegEntry.RecordDate = doc.JournalDato.Value;
				}

				if (doc.Dato.HasValue)
				{
					docRegEntry.DocumentDate = doc.Dato.Value;
				}
				docRegEntry.RecordStatus = new DMKodeValue { Name = GetRecordStatusName(doc.Status), Code = doc.Status };
				// The number is the part of DokLøpeNr before the first "/" without leading zeros:
				// "0007/19" gives 7. With no "/", Substring(0, -1) throws, and an all-zero part
				// gives "", which Int32.Parse rejects.
				docRegEntry.RecordSequenzeNumber = Int32.Parse(doc.DokLøpeNr.Substring(0, doc.DokLøpeNr.IndexOf("/")).TrimStart('0'));
				// A document without Dato takes the year of RegDato, or else the current year.
				docRegEntry.RecordYear = (doc.Dato ?? doc.RegDato ?? DateTime.Now).Year;
				docRegEntry.RecordResponsible = doc.SaksBehandler;
				// The user id is "labsak" followed by the SaksBehandler value, in the same way as
				// the case's responsible user id.
				docRegEntry.RecordResponsibleUserId = "labsak" + doc.SaksBehandler;
				docRegEntry.RecordType = new DMKodeValue { Code = doc.DokType, Name = GetRecordTypeName(doc.DokType) };
				// The creation time falls back to the document date when no registration date is
				// stored, and to now without either.
				docRegEntry.CreatedDateTime = doc.RegDato ?? doc.Dato ?? DateTime.Now;
				if (!string.IsNullOrEmpty(screeningCode))
				{
					docRegEntry.SelectedScreeningCode = new DMScreeningCode
					{
						PK_ScreeningCodeId = Guid.NewGuid(),
						Screeningcode = screeningCode,
						Name = screeningCode
					};
				}
				if (!string.IsNullOrWhiteSpace(doc.NøkkelOrd1))
				{
					docRegEntry.Keywords.Add(new DMKeyword { KeyWord = doc.NøkkelOrd1 });
				}

				if (!string.IsNullOrWhiteSpace(doc.NøkkelOrd2))
				{
					docRegEntry.Keywords.Add(new DMKeyword { KeyWord = doc.NøkkelOrd2 });
				}


				// correspondence parties
				if (dt == RecordType.INCOMING || dt == RecordType.INTERNAL_DOC_NO_FOLLOW_UP) //inngående eller INTERNT NO
				{
					// Incoming and internal no-follow-up records get one sender party built from
					// the A_ fields, with the city looked up from the postal code. An empty name
					// is replaced with a placeholder and written back to doc.
					if (doc.A_Navn == "")
					{
						doc.A_Navn = "Ikke oppgitt";
					}

					DMCorrespondenceParty correspondenceParty = new DMCorrespondenceParty
					{
						CorrespondencePartyType = new DMKodeValue
						{
							Code = "EA",
							Name = "Avsender"
						},
						MailingAddress = doc.A_Adresse, 
						Name = doc.A_Navn, 
						PostalCode = doc.A_Postnummer, 
						City = GetCity(doc.A_Postnummer), 
						EmailAddress = doc.A_Email, 
						PhoneNumber = doc.A_Telefon
					};

					docRegEntry.CorrespondenceParties.Add(correspondenceParty);
				}
				else if (dt == RecordType.OUTGOING || dt == RecordType.NONE) // utgående eller NONE
				{
					// Notices and minutes get one internal party named after the administrative
					// unit, with empty contact fields.
					if (doc.BrowseType == (int)DocBrowseType.dtInnkalling || doc.BrowseType == (int)DocBrowseType.dtMøtebok) //innkalling eller møtebok
					{

						DMCorrespondenceParty correspondenceParty = new DMCorrespondenceParty
						{
							CorrespondencePartyType = new DMKodeValue
							{
								Code = "EI",
								Name = "Internal"
							},
							Name = admUnit,
							MailingAddress = "",
							PostalCode = "",
							City = "",
							EmailAddress ="",
							PhoneNumber = ""
						};

						docRegEntry.CorrespondenceParties.Add(correspondenceParty);
					}
					else
					{
						// Other outgoing documents need at least one recipient and get one
						// recipient party per entry in Mottakere, in list order.
						if (doc.Mottakere.Count == 0) {
							throw new Exception("Dokumentet må ha minst en mottaker for å kunne overføres");
						}

						foreach (AvsMot mot in doc.Mottakere)
						{
							DMCorrespondenceParty correspondenceParty = new DMCorrespondenceParty
							{
								CorrespondencePartyType = new DMKodeValue
								{
									Code = "EM",
									Name = "Mottaker"
								},
								Name = mot.Navn,
								MailingAddress = mot.Postadresse,
								PostalCode = mot.Postnr,
								City = mot.Poststed,
								EmailAddress = mot.Epost,
								PhoneNumber = mot.Telefon
							};

							docRegEntry.CorrespondenceParties.Add(correspondenceParty);
						}
					}
				}
				else if (dt == RecordType.CASE_PRESENTATION) //saksfremstilling
				{
					// A case presentation gets one internal party named after the administrative
					// unit; its contact fields are left unset.
					DMCorrespondenceParty correspondenceParty = new DMCorrespondenceParty
					{
						CorrespondencePartyType = new DMKodeValue
						{
							Code = "EI",
							Description = "",
							Name = "Internal"
						},
						Name = admUnit
					};

					docRegEntry.CorrespondenceParties.Add(correspondenceParty);
				}

				// Documents
				if (doc.Filnavn != "")
				{
					// A non-empty file name gives one main document (number 1) with a single
					// archive-format version 1. TransferDocumentRegistryEntry later uploads the
					// file from FilePath.
					DMDocumentObject docObject = new DMDocumentObject
					{
						LinkedRecordAs = new DMKodeValue
						{
							Code = "H",
							Name = "Hoveddokument"
						},
						DocumentNumber = 1,
						Title = doc.Filnavn,
						DocumentVersions =
							new List<DMDocumentVersion>()
					};

					docObject.DocumentVersions.Add(new DMDocumentVersion
					{
						FileName = doc.Filnavn,
						FilePath = Path.Combine(_DocPath, doc.Filnavn),
						Extension = Path.GetExtension(doc.Filnavn),
						VersionNumber = 1,
						VarientFormat = new DMKodeValue { Code = "A", Name = "Arkivformat" }
					});

					var documents = new List<DMDocumentObject>();
					documents.Add(docObject);
					docRegEntry.DocumentObjects = documents;

				}
			}
			catch (Exception ex)
			{
				_log.Error(ex.Message, ex);
				throw;
			}

			return docRegEntry;
		}

		/// <summary>
		/// Maps the document type code to a record type, case-sensitively, unlike the name lookups
		/// below, which upper-case their input. "I", "N" and "S" get their own types; "U", "X" and
		/// any other value, including lowercase codes, give OUTGOING.
		/// </summary>
		private static RecordType GetRecordType(LabSakData.Entities.Dokument doc)
		{
			RecordType result = RecordType.OUTGOING;

			if (doc.DokType == "I")
			{
				result = RecordType.INCOMING;
			}
			else if (doc.DokType == "U" || doc.DokType == "X")
			{
				result = RecordType.OUTGOING;
			}
			else if (doc.DokType == "N")
			{
				result = RecordType.INTERNAL_DOC_NO_FOLLOW_UP;
			}
			else if (doc.DokType == "S")
			{
				result = RecordType.CASE_PRESENTATION;
			}

			return result;
		}

		/// <summary>
		/// Returns the display name for I, U, S or N in any letter case, and "" for any other code,
		/// including "X". A null code throws.
		/// </summary>
		private string GetRecordTypeName(string recordType)
		{
			string result = "";

			switch (recordType.ToUpper())
			{
				case "I":
					result = "Inngående";
					break;
				case "U":
					result = "Utgående";
					break;
				case "S":
					result = "Saksframstilling";
					break;
				case "N":
					result = "Internt";
					break;
			}

			return result;
		}

		/// <summary>
		/// Returns the status name for K, J or F in any letter case, and "" otherwise. A null
		/// status throws.
		/// </summary>
		private string GetRecordStatusName(string recordStatus)
		{
			string result = "";

			switch (recordStatus.ToUpper())
			{
				case "K":
					result = "Konsept";
					break;
				case "J":
					result = "Journalført";
					break;
				case "F":
					result = "Ferdig";
					break;
			}

			return result;
		}

		
		/// <summary>
		/// Returns the name for case status A, B or R in any letter case, and "" otherwise.
		/// MakeCaseFile sends that name with the code.
		/// </summary>
		private string GetCaseStatusName(string caseStatus)
		{
			string result = "";

			switch (caseStatus.ToUpper())
			{
				case "A":
					result = "Avsluttet";
					break;
				case "B":
					result = "Under behandling";
					break;
				case "R":
					result = "Reservert";
					break;
			}



			return result;
		}
	}
}
