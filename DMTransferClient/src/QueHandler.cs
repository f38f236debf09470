using System;
using System.Linq;
using DMTransferClient.DTO;
using DocumasterIntegration;
using LabSakData.Entities;
using NHibernate;

namespace DMTransferClient
{
    /// <summary>
    /// Sends documents and closes case files in the archive through DocumasterWrapper, running its
    /// async calls synchronously through AsyncHelper.
    /// </summary>
    public class QueHandler
    {
        private ISessionFactory _sf;
        private DocumasterWrapper _wrapper;
        private string _administrativeUnit;

        public QueHandler(ISessionFactory sf, DocumasterWrapper wrapper, string administrativeUnit)
        {
            _sf = sf;
            _wrapper = wrapper;
            _administrativeUnit = administrativeUnit;
        }

        /// <summary>
        /// Sends the document to the series, with its case when the archive doesn't hold the case yet.
        /// The case is the one of the same archive list with the document's case number.
        /// </summary>
        public void ProcessDocument(Document document)
        {
            using (ISession session = _sf.OpenSession())
            {
                Dokument doc = session.Get<Dokument>(document.DokId);
                ArkivSak aSak = session.Query<ArkivSak>().Single(a => a.AlisteId.Id == document.AlisteId && a.Saksnummer == doc.SakNr);

                AsyncHelper.RunSync(() => _wrapper.UploadToDocumaster(aSak, doc, _administrativeUnit, document.DocumasterSerieId));
            }
        }

        /// <summary>
        /// Closes the case's case file in the archive, as of its closing date (or now, when it has none).
        /// </summary>
        public void CloseCasefile(ArkivSak aSak)
        {
            if (!AsyncHelper.RunSync(() => _wrapper.CloseCaseFile(aSak.DocumasterId, aSak.CaseClosedDate)))
            {
                throw new Exception("Kunne ikke avslutte saken " + aSak.Saksnummer + " i arkivet");
            }
        }
    }
}
