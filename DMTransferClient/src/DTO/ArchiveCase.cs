using System;

namespace DMTransferClient.DTO
{
    /// <summary>
    /// A case that may be transferred, as CaseHelper.FetchCases lists it.
    /// </summary>
    public class ArchiveCase
    {
        public int Id { get; set; }
        public int AlisteId { get; set; }
        public string CaseNr { get; set; }
        public string CaseTitle { get; set; }
        public DateTime CaseDate { get; set; }
        public string CaseStatus { get; set; }
        public string ClassCode { get; set; }
        /// <summary>
        /// False when the case's class code has sub-classes, so the case can't be filed under it.
        /// </summary>
        public bool ValidClassCode { get; set; }
        public DateTime LastChangeDate { get; set; }
    }
}
