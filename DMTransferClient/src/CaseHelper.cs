/*
 * Loads archive cases from the LabSak database and closes them through the queue handler.
 * FetchCases combines two reads. One is an NHibernate query of unsent cases that have documents.
 * The other is a raw SQL read of cases whose ArkivNøkkel appears in the far column of
 * tbArkivkoder. Cases missing from the second set are marked as having a valid class code.
 * CloseCase sets each matching document to status "J" and queues it for processing. For a case
 * with status "A" and an empty DocumasterId, it also queues closing the case file.
 */
using System;
using DocumasterIntegration;
using LabSakData.Entities;
using NHibernate;
using NHibernate.Linq;
using DMTransferClient.DTO;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace DMTransferClient
{
    public class CaseHelper
    {
        private ISessionFactory _sf;
        private QueHandler _qh;
        private SqlConnection _labsakConnection;
        private Settings _LabSakSettings;

        public CaseHelper(ISessionFactory sf, QueHandler qh, SqlConnection con, Settings labsakSettings)
        {
            _sf = sf;
            _qh = qh;
            _labsakConnection = con;
            _LabSakSettings = labsakSettings;
        }

        /// <summary>
        /// An arkivId of 0 covers every archive list. Any other value limits both reads to that
        /// AListeId.
        /// </summary>
        public List<ArchiveCase> FetchCases(int arkivId)
        {
            List<ArchiveCase> cases = new List<ArchiveCase>();
            Dictionary<int, ArchiveCase> casesInvalidClasscode = FetchCasesInvalidClassId(arkivId);
            List<ArchiveCase> allCases = FetchAllCases(arkivId);
            cases.AddRange(allCases);  // Alle caser
            // A case whose Id is absent from the dictionary gets ValidClassCode true, and one
            // present keeps its initial value. For example, if Id 5 is in the dictionary and Id 7
            // is not, only case 7 is set to true.
            foreach (ArchiveCase archiveCase in cases)
            {
                if (!casesInvalidClasscode.ContainsKey(archiveCase.Id))
                {
                    archiveCase.ValidClassCode = true;
                }
            }
            return cases;
        }

        private Dictionary<int, ArchiveCase> FetchCasesInvalidClassId(int arkivId)
        {
            Dictionary<int, ArchiveCase> cases = new Dictionary<int, ArchiveCase>();
            IDataReader dr;
            // Both queries keep only cases whose archive list has a DocumasterSerieId above zero,
            // with a null DocumasterSerieId treated as 0.
            if (arkivId == 0)
            {
                string SQL = "SELECT tbArkivSaker.Id,tbArkivSaker.AListeId,tbArkivSaker.ArkivNøkkel from tbArkivSaker INNER JOIN tbArkivListe on tbArkivsaker.AlisteId = tbArkivliste.Id "
                                + " WHERE ISNULL(tbArkivListe.DocumasterSerieId,0) > 0 AND ArkivNøkkel in (select far from tbArkivkoder) order by alisteId,SaksDato";
                dr = DBUtils.GetReaderFromSql(_LabSakSettings.LabSakConnectionString, SQL, false);
            }
            else
            {
                string SQL = "SELECT tbArkivSaker.Id,tbArkivSaker.AListeId,tbArkivSaker.ArkivNøkkel from tbArkivSaker INNER JOIN tbArkivListe on tbArkivsaker.AlisteId = tbArkivliste.Id "
                                + " WHERE ISNULL(tbArkivListe.DocumasterSerieId,0) > 0 AND ArkivNøkkel in (select far from tbArkivkoder) AND AListeId=@arkivId order by alisteId,SaksDato";
                dr = DBUtils.GetReaderFromSql(_LabSakSettings.LabSakConnectionString, SQL, false, new SqlParameter("arkivId", arkivId));
            }

            // The casts require non-null Id, AListeId and ArkivNøkkel columns. Dictionary.Add
            // throws ArgumentException if an Id repeats.
            while (dr.Read())
            {
                ArchiveCase c = new ArchiveCase();
                c.Id = (int)dr[0];
                c.AlisteId = (int)dr[1];
                c.ClassCode = (string)dr[2];
                cases.Add(c.Id, c);
            }
            dr.Close();
            return cases;
        }
        private List<ArchiveCase> FetchAllCases(int arkivId)
        {
            List<ArchiveCase> cases = new List<ArchiveCase>();
            // The transaction is never committed. It only wraps the read.
            using (ISession session = _sf.OpenSession())
            using (ITransaction transaction = session.BeginTransaction())
            {
                IOrderedQueryable<ArkivSak> result;
                if (arkivId == 0)
                {
                    // The query keeps unsent cases (null DocumasterId) with at least one document,
                    // newest case date first and then by title.
                    result = session.Query<ArkivSak>()
                        .Where(a => a.AlisteId.DocumasterSerieId > 0 && a.DocumasterId == null && a.AntallDok > 0)
                        .OrderByDescending(a => a.Saksdato)
                        .ThenBy(a => a.SaksTittel);
                }
                else
                {
                    result = session.Query<ArkivSak>()
                        .Where(a => a.AlisteId.DocumasterSerieId > 0 && a.DocumasterId == null && a.AlisteId.Id == arkivId && a.AntallDok > 0)
                        .OrderByDescending(a => a.Saksdato)
                        .ThenBy(a => a.SaksTittel);
                };
                foreach (ArkivSak aCase in result)
                {
                    ArchiveCase c = new ArchiveCase();
                    c.Id = aCase.ID;
                    c.CaseTitle = aCase.SaksTittel;
                    c.CaseDate = aCase.Saksdato;
                    c.ClassCode = aCase.ArkivNøkkel;
                    // A null LastChangeDate leaves the ArchiveCase field at its initial value.
                    if (aCase.LastChangeDate != null) c.LastChangeDate = (DateTime)aCase.LastChangeDate;
                    c.AlisteId = aCase.AlisteId.Id;
                    c.CaseStatus = aCase.Status;
                    c.CaseNr = aCase.Saksnummer;
                    cases.Add(c);
                }
            }
            return cases;
        }

        /// <summary>
        /// Returns a default LabSakResult when nothing fails. On an exception it returns ResultCode
        /// -1.
        /// </summary>
        public LabSakResult CloseCase(int AlisteId, int SakId, long SerieId)
        {
            ArkivSak aCase;

            var newResult = new LabSakResult();

            bool drop = false;
            // With SerieId 0 nothing is read or queued.
            if (SerieId == 0) return newResult;
            try
            {
                using (ISession session = _sf.OpenSession())
                using (ITransaction transaction = session.BeginTransaction())
                {

                    aCase = session.Get<ArkivSak>(SakId);
                    // A status "A" case with a non-empty DocumasterId is left untouched. With an
                    // empty DocumasterId it is flagged to be closed after its documents are
                    // queued.
                    if (aCase != null && aCase.Status == "A")
                    {
                        if (aCase.DocumasterId != Guid.Empty)
                        {
                            return newResult;
                        }
                        else
                        {
                            drop = true;
                        }
                    }

                    if (aCase != null)
                    {
                        // Documents are matched on the passed AlisteId and the case number, not on
                        // SakId.
                        var documents = session.Query<Dokument>().Where(d => d.AListeId == AlisteId && d.SakNr == aCase.Saksnummer);
                        foreach (var d in documents)
                        {
                            // The status update runs through DBUtils on the connection string
                            // rather than through this session, so the rollback below does not
                            // cover it.
                            DBUtils.Execute(_LabSakSettings.LabSakConnectionString, "UPDATE tbDokumenter SET Status =@Status WHERE Id = @Id", false,
                                new SqlParameter("Status", "J"),
                                new SqlParameter("Id", d.ID));
                            _qh.ProcessDocument(new Document() { AlisteId = d.AListeId, DokId = d.ID, DocumasterSerieId = SerieId });
                        }
                        if (drop)
                        {
                            // Clearing the session detaches the cached case, so Get reloads it
                            // from the database before it is handed to CloseCasefile.
                            session.Clear();
                            ArkivSak ntk = session.Get<ArkivSak>(SakId);
                            _qh.CloseCasefile(ntk);
                        }
                        // The session itself made no changes, so rolling back just ends the
                        // transaction without committing.
                        transaction.Rollback();
                    }
                }
            }
            catch (Exception e)
            {
                newResult.ResultCode = -1;
                // The inner message is appended with no separator, so "A" and "B" give "AB".
                var message = e.Message;
                if(e.InnerException != null)
                {
                    message += e.InnerException.Message;
                }

                newResult.ResultMessage = message;
            }
            return newResult;
        }
    }
}
