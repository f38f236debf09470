/*
 * Works through a per-user PDF queue in the table tblPdfQue, sending each document to a PDF
 * conversion service and storing the returned PDF as a new numbered version in tbPdfDocuments. A
 * row waits at QueStatus 0 and is set to 1 before conversion. It is then deleted on success, or
 * put back to 0 with RetryTimes raised by one after a failure or a locked file. ProcessQue and
 * ProcessFile convert ungrouped rows read from disk or from tbDokumenter, while
 * ProcessGroupedDocsForMerging sends all rows that share a non-empty GroupId as one email merge
 * job. Every call uses the single OleDbConnection opened in the constructor. After each completed
 * ProcessQue pass, CheckActiveRecords releases rows stuck at status 1 and deletes rows older than
 * a day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using log4net;
using Microsoft.Win32;
using LabsakPdfClient.PdfService;

namespace LabsakPdfClient
{
    public class PdfQue
    {
        /// <summary>
        /// The logger is keyed on Program, so entries written here carry Program's logger name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

		/// <summary>
		/// Opened in the constructor. ProcessFile, ProcessGroupedDocsForMerging and ProcessQue
		/// reopen it when its State is Closed. LoadQue, ClearQue and the private helpers use it as
		/// it stands.
		/// </summary>
		private OleDbConnection _LabSakConnection;
		/// <summary>
		/// Prefix for stored file names. ProcessQue appends the name by plain concatenation, while
		/// ProcessGroupedDocsForMerging uses Path.Combine.
		/// </summary>
		private String _DocumentPath = "";
        /// <summary>
        /// Filters the rows that are selected, cleaned up and cleared. ProcessQue overwrites it
        /// from the LastLogin registry value on every pass.
        /// </summary>
        private Int32 _UserId;
        /// <summary>
        /// True when the connection string names the SQLOLEDB.1 provider, in any letter case.
        /// </summary>
        private Boolean m_bIsSql;
        /// <summary>
        /// True only while ProcessQue is running. ProcessFile does nothing while it is set, and a
        /// second ProcessQue call returns at once.
        /// </summary>
        private Boolean IsProcessing;

		public PdfQue(String ConnectionString, Int32 UserId, String DocumentPath)
		{
			try
			{
				// If the string itself is rejected, the field stays null. If Open fails, the
				// connection exists but stays closed. Either failure is only logged.
				_LabSakConnection = new OleDbConnection(ConnectionString);
                _LabSakConnection.Open();
				// These assignments come after Open, so a failed Open leaves _DocumentPath and
				// _UserId at their initial values.
				_DocumentPath = DocumentPath;
                _UserId = UserId;
                m_bIsSql = ConnectionString.ToUpper().Contains("SQLOLEDB.1");
            }
            catch (Exception e)
			{
				log.Error(e.Message, e);
			}
		}

        private void RemoveFromQue(Guid QueId)
        {
            try
            {
                // OleDb binds the ? markers by position, so the parameter name below has no
                // effect.
                OleDbCommand command = new OleDbCommand("DELETE FROM tblPdfQue WHERE Pk_QueId = ?", _LabSakConnection);
                command.Parameters.AddWithValue("@QueId", QueId);
                command.ExecuteNonQuery();
            }
            catch(Exception e)
            {
                log.Error(e.Message);
                // Rethrown after logging, so each caller's own catch decides what happens to the
                // rest of its batch.
                throw;
            }
        }
		//process one file from file monitor
		public void ProcessFile(String Filename)
		{
			try
			{
                // While ProcessQue runs, the call is dropped and not remembered. The row stays at
                // 0 for a later ProcessQue pass if it belongs to the current user.
                if (!IsProcessing)
                {
                    log.Debug("Starting processing file: "+Filename);
                    if (_LabSakConnection.State == ConnectionState.Closed)
                    {
                        _LabSakConnection.Open();
                    }
                    // Matches on the bare file name with no user filter and takes at most one
                    // waiting, ungrouped row.
                    OleDbCommand rowComm = new OleDbCommand("SELECT TOP 1 * FROM tblPdfQue WHERE Questatus = 0 and GroupId = ? and Filename = ?", _LabSakConnection);
                    rowComm.Parameters.AddWithValue("@GroupId", Guid.Empty);
                    rowComm.Parameters.AddWithValue("@Filename", Path.GetFileName(Filename));
                    DataSet ds = new DataSet();
                    OleDbDataAdapter adap = new OleDbDataAdapter(rowComm);
                    adap.Fill(ds);
                    // No match is normal, for example a file event for a document that was never
                    // queued, and nothing is done.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The row is claimed before any further work. From here on, every handled
                        // outcome either deletes it or returns it to 0.
                        Guid QueId = (Guid)ds.Tables[0].Rows[0]["PK_QueId"];
                        // first update the document as in process
                        OleDbCommand cmd = new OleDbCommand("UPDATE tblPdfQue SET QueStatus = 1 WHERE PK_QueId = ?", _LabSakConnection);
                        cmd.Parameters.AddWithValue("@QueId", QueId);
                        cmd.ExecuteNonQuery();
                        // A DBNull in any of these columns makes its cast throw. The row is then
                        // left at status 1 until CheckActiveRecords releases it.
                        Int32 DocId = (Int32)ds.Tables[0].Rows[0]["DocId"];
                        Int32 AlisteId = (Int32)ds.Tables[0].Rows[0]["AlisteId"];
                        String AKode = (String)ds.Tables[0].Rows[0]["AKode"];
                        String DocName = (String)ds.Tables[0].Rows[0]["DocName"];
                        Int32 UserId = (Int32)ds.Tables[0].Rows[0]["AddedByUser"];
                        Int32 RetryTimes = (Int32)ds.Tables[0].Rows[0]["RetryTimes"];

                        // still not done with the file???
                        if (!IsFileLocked(new FileInfo(Filename)))
                        {
                            // The full path given by the caller is converted. The row's Filename
                            // column serves only to find the row.
                            if (CreatePdf(Filename, DocId, AlisteId, AKode, DocName, UserId))
                            {
                                // Success, including an unchanged checksum, deletes the row. A
                                // failed conversion puts it back to waiting with RetryTimes one
                                // higher.
                                RemoveFromQue(QueId);
                            }
                            else
                            {
                                //conversion failed 
                                UpdateStatusAndRetryInfo(QueId, RetryTimes);
                            }
                        }
                        else
                        {
                            //had file lock, do not treat as error, pdf created by document may not have finished saving the file
                            UpdateStatusAndRetryInfo(QueId, RetryTimes);
                        }
                    }
                }
            }
            catch (Exception e)
			{
				// Failures here are logged only at Debug level, so they do not show at higher log
				// thresholds.
				log.Debug(e.Message);
			}
        }

        /// <summary>
        /// Lists every row the current user added, whatever its status or group. It has no try
        /// block, so query and cast errors reach the caller.
        /// </summary>
        public List<QueData> LoadQue()
        {
            List<QueData> list = new List<QueData>();
            OleDbCommand rowComm = new OleDbCommand("SELECT DocId,Filename,DateAdded FROM tblPdfQue WHERE AddedByUser = "+_UserId.ToString(), _LabSakConnection);
            rowComm.Parameters.AddWithValue("@GroupId", Guid.Empty);
            DataSet ds = new DataSet();
            OleDbDataAdapter adap = new OleDbDataAdapter(rowComm);
            adap.Fill(ds);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                QueData data = new QueData();
                data.Filename = (String)row["Filename"];
                data.DocId = (Int32)row["DocId"];
                data.DateAdded = (DateTime)row["DateAdded"];
                list.Add(data);
            }
            return list;
        }

        public void ProcessGroupedDocsForMerging()
        {
            try
            {
                if (_LabSakConnection.State == ConnectionState.Closed)
                {
                    _LabSakConnection.Open();
                }
                // Sorting by GroupId and then ItemIndex gives each group's rows in merge order.
                // ToLookup keeps that order inside each grouping. The rows are not set to status 1
                // first.
                OleDbCommand rowComm = new OleDbCommand("SELECT * FROM tblPdfQue WHERE Questatus = 0 and GroupId <> ? and AddedByUser = "+_UserId.ToString() + " Order by GroupId,ItemIndex", _LabSakConnection);
                rowComm.Parameters.AddWithValue("@GroupId", Guid.Empty);
                DataSet ds = new DataSet();
                OleDbDataAdapter adap = new OleDbDataAdapter(rowComm);
                adap.Fill(ds);
                //group by groupid
                var lookup = ds.Tables[0].AsEnumerable().ToLookup(x => x.Field<Guid>("GroupId"));
                foreach (var group in lookup)
                {
                    log.Debug("Found docs to merge in que, doc count: " + group.Count().ToString());
                    List<RemoteFileInfo> fileInfos = new List<RemoteFileInfo>();
                    Boolean DocInDatabase = false;
                    String sendtoemail = "";
                    foreach (var row in group)
                    {
                        // Both values are overwritten for each row, so the group's last row
                        // decides the source and the address for the whole group.
                        DocInDatabase = (Boolean)row["DocInDatabase"];
                        // A DBNull SendToEmail makes this cast throw, which ends the whole call in
                        // the outer catch and skips any remaining groups.
                        sendtoemail = (string)row["SendToEmail"];

                        RemoteFileInfo info = new RemoteFileInfo();
                        // Path.Combine inserts a separator when needed, so grouped file names
                        // resolve whether or not _DocumentPath ends in one.
                        String filename = Path.Combine(_DocumentPath, (string)row["Filename"]);
                        info.FileName = filename;
                        info.DocId = (int)row["DocId"];
                        info.FileExtension = Path.GetExtension(info.FileName);
                        fileInfos.Add(info);
                    }
                    if(sendtoemail != "")
                    {
                        //service client
                        // A group whose order fails keeps its rows and is ordered again on the
                        // next call, until the day-old cleanup drops them.
                        if (!OrderPdfByEmail(sendtoemail, "Innkalling", fileInfos.ToArray(), DocInDatabase))
                            continue;
                    }
                    // The rows are deleted once the email is ordered, or at once when the group
                    // has no address.
                    foreach (var row in group)
                    {
                        // If a delete fails, it throws out of the loop. Rows of this group that
                        // are already deleted stay deleted, and the remaining groups are not
                        // handled on this call.
                        RemoveFromQue((Guid)row["Pk_QueId"]);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("ProcessGroupedDocsForMerging: "+e.Message);
            }

        }

        public void ProcessQue()
        {
            try
            {
                if (!IsProcessing)
                {
                    // The flag is set inside the try and cleared in finally, so an exception in a
                    // pass does not block later calls.
                    IsProcessing = true;
                    try
                    {
                        log.Debug("Start process que");
                        // The user is read again on every pass. A missing key keeps the previous
                        // id.
                        RegistryKey key = Registry.CurrentUser;
                        key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Login Manager\\Settings");
                        if (key != null)
                        {
                            // An empty or non-numeric LastLogin makes Int32.Parse throw. Finally
                            // clears the flag, and the outer catch logs the error.
                            _UserId = Int32.Parse((String)key.GetValue("LastLogin", ""));
                        }
                        log.Debug("User Id = " + _UserId.ToString());
                        if (_LabSakConnection.State == ConnectionState.Closed)
                        {
                            _LabSakConnection.Open();
                        }
                        // Only ungrouped waiting rows of this user are selected. Rows with a
                        // GroupId are left to ProcessGroupedDocsForMerging.
                        OleDbCommand rowComm = new OleDbCommand("SELECT * FROM tblPdfQue WHERE Questatus = 0 and GroupId = ? and AddedByUser = "+_UserId.ToString(), _LabSakConnection);
                        rowComm.Parameters.AddWithValue("@GroupId", Guid.Empty);
                        DataSet ds = new DataSet();
                        OleDbDataAdapter adap = new OleDbDataAdapter(rowComm);
                        adap.Fill(ds);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // An exception on any row, such as a failing delete, abandons the
                            // remaining rows and skips CheckActiveRecords for this pass.
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                Guid QueId = (Guid)row["PK_QueId"];
                                // first update the document as in process
                                OleDbCommand cmd = new OleDbCommand("UPDATE tblPdfQue SET QueStatus = 1 WHERE PK_QueId = ?", _LabSakConnection);
                                cmd.Parameters.AddWithValue("@QueId", QueId);
                                cmd.ExecuteNonQuery();
                                Int32 DocId = (Int32)row["DocId"];
                                Int32 AlisteId = (Int32)row["AlisteId"];
                                String AKode = (String)row["AKode"];
                                String DocName = (String)row["DocName"];
                                Int32 UserId = (Int32)row["AddedByUser"];
                                Int32 RetryTimes = (Int32)row["RetryTimes"];
                                // DocInDatabase picks the source: the bytes are read from
                                // tbDokumenter, or the file is read under _DocumentPath.
                                if ((Boolean)row["DocInDatabase"])
                                {
                                    // file is in database, get it there
                                    Byte[] filedata = GetDocData(DocId);
                                    if(filedata != null)
                                    {
                                        if (CreatePdf(filedata, (String)row["Filename"], DocId, AlisteId, AKode, DocName, UserId))
                                        {
                                            RemoveFromQue(QueId);
                                        }
                                        else
                                        {
                                            //conversion failed 
                                            UpdateStatusAndRetryInfo(QueId, RetryTimes);
                                        }
                                    }
                                    else
                                    {
                                        // GetDocData returns null on any read failure. Such a row
                                        // is deleted rather than retried.
                                        RemoveFromQue(QueId);
                                    }

                                }
                                else
                                {
                                    // file is not in database, check file
                                    String Filename = _DocumentPath + (String)row["Filename"];

                                    // still not done with the file???
                                    if (!IsFileLocked(new FileInfo(Filename)))
                                    {
                                        // The path is _DocumentPath and the stored name joined by
                                        // plain concatenation, so _DocumentPath must already end
                                        // in a separator.
                                        if (CreatePdf(Filename, DocId, AlisteId, AKode, DocName, UserId))
                                        {
                                            RemoveFromQue(QueId);
                                        }
                                        else
                                        {
                                            //conversion failed 
                                            UpdateStatusAndRetryInfo(QueId, RetryTimes);
                                        }
                                    }
                                    else
                                    {
                                        //had file lock, do not treat as error, pdf created by document may not have finished saving the file
                                        UpdateStatusAndRetryInfo(QueId, RetryTimes);
                                    }
                                }
                            }
                        }
                        // Reached only when every row above was handled without an exception.
                        CheckActiveRecords();
                    }
                    finally
                    {
                        IsProcessing = false;
                    }
                }

            }
            catch (Exception e)
            {
                log.Error("ProcessQue= " + e.Message);
            }
        }

        private Byte[] GetDocData(Int32 docId)
        {
            try
            {
                OleDbCommand byteComm = new OleDbCommand("SELECT DocData FROM tbDokumenter WHERE Id = ?", _LabSakConnection);
                byteComm.Parameters.AddWithValue("@DocId", docId);
                using (OleDbDataReader reader = byteComm.ExecuteReader())
                {
                    // The result of Read is not checked, so an Id with no row makes GetBytes
                    // throw, and the catch returns null.
                    reader.Read();
                    // GetBytes with a null buffer returns the field's total length, which sizes
                    // the array. The second call then copies the whole value from offset 0.
                    Byte[] data = new Byte[reader.GetBytes(0, 0, null, 0, Int32.MaxValue)];
                    reader.GetBytes(0, 0, data, 0, data.Length);
                    return data;
                }
            }
            catch(Exception e)
            {
                log.Error("GetDocData: " + e.Message);
                return null;
            }
        }

        private void CheckActiveRecords()
        {
            try
            {
                //Find records that was set for processing and sort by status date, remove those that has been processed for more than 30 minutes
                OleDbCommand rowComm = new OleDbCommand("SELECT * FROM tblPdfQue WHERE Questatus = 1 and AddedByUser = "+_UserId.ToString(), _LabSakConnection);
                DataSet ds1 = new DataSet();
                OleDbDataAdapter adap = new OleDbDataAdapter(rowComm);
                adap.Fill(ds1);
                if (ds1.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds1.Tables[0].Rows)
                    {
                        // A row at status 1 is put back to waiting, with RetryTimes one higher,
                        // once LastProcessed is over 30 minutes old. For example, a row stamped
                        // 10:00 is reset by a check after 10:30.
                        if (row["LastProcessed"]!=System.DBNull.Value)
                        {
                            DateTime LastProcessed = (DateTime)row["LastProcessed"];
                            var Value = LastProcessed.AddMinutes(30);
                            //more than 30 minutes since last processing attempt, set to error status
                            if (Value.CompareTo(DateTime.Now) < 0)
                            {
                                UpdateStatusAndRetryInfo((Guid)row["PK_QueId"], (Int32)row["RetryTimes"]);
                            }
                        }
                        else
                        {
                            // A row with no LastProcessed is released on the first check, however
                            // recently it was claimed.
                            UpdateStatusAndRetryInfo((Guid)row["PK_QueId"], (Int32)row["RetryTimes"]);
                        }
                    }
                }
                //remove records that has been waiting for more than 24 hours
                rowComm = new OleDbCommand("SELECT * FROM tblPdfQue WHERE AddedByUser = "+_UserId.ToString()+" AND DateAdded < ?", _LabSakConnection);
                // The cutoff is now minus one day, sent as formatted text. Every row of this user
                // added before it is deleted, whatever its status or group.
                rowComm.Parameters.AddWithValue("DateValue", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
                DataSet ds = new DataSet();
                adap = new OleDbDataAdapter(rowComm);
                adap.Fill(ds);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        RemoveFromQue((Guid)row["PK_QueId"]);
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("CheckActiveRecords " + e.Message);
            }
        }

        private void UpdateStatusAndRetryInfo(Guid QueId, Int32 RetryTimes)
        {
            try
            {
                // Only the local copy is raised; the database gets the new value below. For
                // example, RetryTimes 2 is stored as 3.
                RetryTimes++;
                OleDbCommand cmd = new OleDbCommand("UPDATE tblPdfQue SET QueStatus = 0, RetryTimes = ?, LastProcessed = ? WHERE Pk_QueId = ?", _LabSakConnection);
                cmd.Parameters.AddWithValue("@RetryTimes", RetryTimes);
                // LastProcessed is stamped with local time, which is the value CheckActiveRecords
                // later compares against DateTime.Now.
                cmd.Parameters.AddWithValue("@LastProcessed", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                cmd.Parameters.AddWithValue("@QueId", QueId);
                // Failures are only logged. The row may then stay at status 1 until
                // CheckActiveRecords picks it up.
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                log.Error("UpdateStatusAndRetryInfo "+e.Message);
            }
        }

        protected virtual Boolean IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // Opening with FileShare.None fails while any other handle is open on the file.
                // The stream is closed at once when the open succeeds.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException) 
            {
                //the file is unavailable 
                log.Info("File is locked: " + file.FullName);
                // Any IOException counts as locked, including FileNotFoundException for a missing
                // file. Other exception types are not caught here.
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            // If we could open the file then it is not locked
            return false;
        }

        private Boolean FileHasChanged(Int32 DocId,Byte[] filedata,out string filechecksum)
        {
            filechecksum = "";
            // The checksum of the newest stored PDF version. A document with no version yet
            // compares against an empty stored checksum.
            string checksum = GetCurrentCheckSum(DocId);
            // The checksum reads its own MemoryStream, so the upload stream in CreatePdf still
            // starts at position 0.
            String NewChecksum = FileChecksum.GenerateChecksum(new MemoryStream(filedata));
            // The new checksum goes back to CreatePdf, which stores it with the new PDF version.
            filechecksum = NewChecksum;
            return checksum != NewChecksum;
        }

        private Boolean FileHasChanged(Int32 DocId, FileStream fs, out string filechecksum)
        {
            filechecksum = "";
            string checksum = GetCurrentCheckSum(DocId);
            // The checksum reads the caller's stream, so CreatePdf resets fs.Position to 0 before
            // uploading it.
            String NewChecksum = FileChecksum.GenerateChecksum(fs);
            filechecksum = NewChecksum;
            return checksum != NewChecksum;
        }

		public void ClearQue()
		{
			try
            {
                // Deletes every row of the current user, whether waiting, in process or grouped.
                // Failures are only logged.
                String sql = "DELETE FROM tblPdfQue WHERE AddedByUser=?";
                OleDbCommand IdCom = new OleDbCommand(sql, _LabSakConnection);
				IdCom.Parameters.AddWithValue("AddedByUser", _UserId);
                IdCom.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				log.Error(e.Message);
			}
		}

        /// <summary>
        /// Converts a document held in memory and returns true once the PDF version row is
        /// written, or at once for an unchanged checksum. An empty OrderId means the service failed
        /// to convert. Exceptions, including those WritePdfToDatabase rethrows, are logged at Debug
        /// and give false.
        /// </summary>
        public Boolean CreatePdf(Byte[] Filedata, String Filename, Int32 DocId, Int32 AlisteId, String AKode, String DocumentName, Int32 UserId)
        {
            Boolean retVal = false;
            try
            {
                IPdfService proxy1 = new PdfServiceClient();
                PdfMergeJob Job = new PdfMergeJob();
                string NewChecksum;
                RemoteFileInfo FileInfo = new RemoteFileInfo();
                FileInfo.FileName = Filename;
                FileInfo.Length = Filedata.Length;
                FileInfo.FileByteStream = new MemoryStream(Filedata);
                FileInfo.FileExtension = Path.GetExtension(Filename);
                log.Info("Filelength: " + Filedata.Length.ToString());
                // When the checksum is unchanged, the service is not called. The caller then
                // deletes the queue row with no new version written.
                if (FileHasChanged(DocId, Filedata, out NewChecksum))
                {
                    OrderResponse response = proxy1.OrderPdfConversion(FileInfo);
                    if(response.OrderId != Guid.Empty)
                    {
                        log.Info("PdfLength: " + response.PdfDocument.Length.ToString());
                        retVal = WritePdfToDatabase(response.PdfDocument, DocId, AlisteId, DocumentName, UserId, NewChecksum);
                        log.Info("Opprettet pdf - " + DocumentName);
                    }
                    else
                    {
                        log.Info("Feil i konvertering til pdf: " + response.OrderMessage);
                    }
                }
                else
                {
                    retVal = true; //no new file to create pdf for 
                }
            }
            catch (Exception e)
            {
                log.Debug(e.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Each file is uploaded on its own and referred to by the name the service returns. A file
        /// whose returned name is empty is left out of the job, and no job is sent when nothing was
        /// uploaded. Returns true when the service took the order: a reply with an order id, or
        /// "alt ok".
        /// </summary>
        public Boolean OrderPdfByEmail(String EmailTo,String Filename,RemoteFileInfo[] filestomerge,Boolean DocInDatabase)
        {
            Boolean retVal = false;
            try
            {
                IPdfService proxy1 = new PdfServiceClient();
                List<RemoteSimpleFileInfo> listFiles = new List<RemoteSimpleFileInfo>();
                PdfMergeJob Job = new PdfMergeJob();
                Job.SendEmail = true;
                Job.Email = EmailTo;
                Job.FileFriendlyName = Filename;
                foreach (var startinfo in filestomerge)
                {
                    // One flag covers every file in the array. For database files, FileName is
                    // only sent to the service and never opened.
                    if (DocInDatabase)
                    {
                        Byte[] filedata = GetDocData(startinfo.DocId);
                        if (filedata != null)
                        {
                            // The bytes are attached to the caller's RemoteFileInfo, so the array
                            // passed in is changed.
                            startinfo.FileByteStream = new MemoryStream(filedata);
                            RemoteSimpleFileInfo1 logFile = proxy1.UploadMergeFile(startinfo);
                            if (logFile.FileName != "")
                            {
                                listFiles.Add(new RemoteSimpleFileInfo { FileName = logFile.FileName });
                            }
                        }
                    }
                    else
                    {
                        if (File.Exists(startinfo.FileName))
                        {
                            // The stream is disposed when this block ends, after UploadMergeFile
                            // has returned.
                            using (FileStream fs = new FileStream(startinfo.FileName, FileMode.Open, FileAccess.Read))
                            {
                                startinfo.FileByteStream = fs;
                                RemoteSimpleFileInfo1 logFile = proxy1.UploadMergeFile(startinfo);
                                if (logFile.FileName != "")
                                {
                                    RemoteSimpleFileInfo nfo = new RemoteSimpleFileInfo { FileName = logFile.FileName };
                                    listFiles.Add(nfo);
                                }
                            }
                        }
                        else
                        {
                            // A missing file is logged and left out, and the job goes ahead with
                            // the files that were uploaded.
                            log.Error("OrderpdfByEmail- File does not exist: "+startinfo.FileName);
                        }
                    }
                }

                Job.Fileinfos = listFiles.ToArray();
                if (listFiles.Count > 0)
                {
                    OrderResponse response = proxy1.OrderPdfConversions(Job);
                    if(response.OrderId != Guid.Empty || response.OrderMessage=="alt ok") //"alt ok" is returned if the file to convert already is a pdf and only did a simple merge, and that has been logged already
                    {
                        //nothing else to log
                        retVal = true;
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("OrderPdfByEmail " + e.Message);
                retVal = false;
            }
            return retVal;
        }
        
		public Boolean CreatePdf(String Filename, Int32 DocId, Int32 AlisteId, String AKode,String DocumentName,Int32 UserId)
		{
            Boolean retVal = false;
            try
            {
                //Check if file has changed before processing
                IPdfService proxy1 = new PdfServiceClient();
                RemoteFileInfo FileInfo = new RemoteFileInfo();
                using (FileStream fs = new FileStream(Filename, FileMode.Open, FileAccess.Read))
                {
                    // Only the bare file name is sent, while Length comes from the file on the
                    // full path.
                    FileInfo finfo = new FileInfo(Filename);
                    FileInfo.FileName = Path.GetFileName(Filename);
                    FileInfo.Length = finfo.Length;
                    FileInfo.FileByteStream = fs;
                    FileInfo.FileExtension = Path.GetExtension(Filename);
                    log.Info("Filelength: " + fs.Length.ToString());
                    string NewChecksum;
                    if (FileHasChanged(DocId, fs, out NewChecksum))
                    {
                        fs.Position = 0; //important, need to be at the beginning
                        OrderResponse response = proxy1.OrderPdfConversion(FileInfo);
                        if (response.OrderId != Guid.Empty)
                        {
                            log.Info("PdfLength: " + response.PdfDocument.Length.ToString());
                            retVal = WritePdfToDatabase(response.PdfDocument, DocId, AlisteId, DocumentName, UserId, NewChecksum);
                            // Unlike the byte-array overload, success is logged only when the
                            // insert reports true.
                            if (retVal)
                            {
                                log.Info("Opprettet pdf - " + DocumentName);
                            }
                        }
                        else
                        {
                            log.Info("Feil i konvertering til pdf: " + response.OrderMessage);
                        }
                    }
                    else
                    {
                        retVal = true; //no new file to create pdf for 
                    }
                }
            }
            catch (Exception e)
            {
                // A missing or unreadable file throws from the FileStream constructor and ends
                // here as false, so the caller retries the row.
                log.Debug(e.Message);
            }
            return retVal;
        }

        private Int32 GetCurrentVersion(Int32 DocId)
		{
			Int32 CurrentVersion = 0;
			OleDbCommand VersionComm = new OleDbCommand("SELECT MAX(Version) FROM tbPdfDocuments WHERE DocId = ?", _LabSakConnection);
			VersionComm.Parameters.AddWithValue("@DocId", DocId);
			Object VersionObject = VersionComm.ExecuteScalar();
			// MAX over no rows gives NULL, so a document without PDFs reports version 0.
			if (VersionObject != null && VersionObject != System.DBNull.Value)
				CurrentVersion = (Int32)VersionObject;
			return CurrentVersion;
		}

        private String GetCurrentCheckSum(Int32 DocId)
        {
            String CheckSum = "";
            // The Checksum of the highest Version is used. No row, or a NULL checksum, leaves the
            // empty default.
            OleDbCommand VersionComm = new OleDbCommand("SELECT TOP 1 Checksum FROM tbPdfDocuments WHERE DocId = ? ORDER BY Version Desc", _LabSakConnection);
            VersionComm.Parameters.AddWithValue("@DocId", DocId);
            Object VersionObject = VersionComm.ExecuteScalar();
            if (VersionObject != null && VersionObject != System.DBNull.Value)
                CheckSum = (String)VersionObject;
            return CheckSum;
        }

        private Boolean WritePdfToDatabase(Byte[] pdfdoc, Int32 DocId, Int32 AlisteId, String DocumentName, Int32 UserId, String checksum)
        {
            Boolean retVal = false;
            try
            {
                Int32 CurrentVersion = GetCurrentVersion(DocId);
                // The new version is the current maximum plus one. For example, versions 1 and 2
                // give 3, and a first PDF gets 1.
                CurrentVersion++;
                //Write new PDF
                String sql = "INSERT INTO tbPdfDocuments (PK_PdfId,DocId,AlisteId,Version,DocName,DocData,CreatedUserId, CreatedDateTime,Checksum) VALUES(?,?,?,?,?,?,?,?,?)";
                OleDbCommand cmd = new OleDbCommand(sql, _LabSakConnection);
                // Parameters are added in the exact order of the column list, because OleDb binds
                // the ? markers by position.
                cmd.Parameters.AddWithValue("@Pk_PdfId", Guid.NewGuid());
                cmd.Parameters.AddWithValue("@DocId", DocId);
                cmd.Parameters.AddWithValue("@AlisteId", AlisteId);
                cmd.Parameters.AddWithValue("@Version", CurrentVersion);
                cmd.Parameters.AddWithValue("@DocName", DocumentName);
                cmd.Parameters.AddWithValue("@DocData", pdfdoc);
                cmd.Parameters.AddWithValue("@CreatedUserId", UserId);
                // CreatedDateTime is passed as a DateTime, while LastProcessed and the cleanup
                // cutoff are passed as formatted text.
                cmd.Parameters.AddWithValue("@CreatedDateTime", DateTime.Now);
                cmd.Parameters.AddWithValue("@Checksum", checksum);
                cmd.ExecuteNonQuery();
                retVal = true;
            }
            catch(Exception e)
            {
                log.Error(e.Message,e);
                // Because of the rethrow, the method either returns true or throws.
                throw;
            }
            return retVal;
        }

    }
}
