/*
 * Extends DMParty with role and option text; DMCaseFile holds these in its CaseParty lists.
 */
namespace Quanefen.Acta.DocumasterModels
{
    public class DMCaseParty : DMParty
    {
 
        public string CasePartyRole { get; set; }

        public string CasePartyOptions { get; set; }
    }
}
