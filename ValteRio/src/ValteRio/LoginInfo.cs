using System;
using System.Runtime.InteropServices;

namespace ValteRio
{
    /// <summary>
    /// AutoDual has COM generate a dual interface from the public properties, so COM clients can
    /// bind late through IDispatch or early through the vtable. Early-bound clients depend on
    /// member order, so adding, removing or reordering properties changes that layout, while the
    /// Guid keeps the class identifier fixed.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("6BF18FC2-842A-48CD-8F33-75D55368A8E9")]
    public class LoginInfo
    {
        public string SSOId { get; set; }
        public string AccessToken { get; set; }

        public string SSOUserName { get; set; }

        public string SSOPassword { get; set; }

        public string SSOEMail { get; set; }

        public string Fodselsnr { get; set; }

        public int Type { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Password { get; set; }

        public string PwdHint { get; set; }

        public int SecurityId { get; set; }

        public string Comment { get; set; }

        public bool WinLogon { get; set; }

        public string WinUser { get; set; }

        public string OrgSSOId { get; set; }

        public string AccountType { get; set; }

        /// <summary>
        /// Nothing in this class ties Haslicense to Licenses; callers set each one independently.
        /// </summary>
        public bool Haslicense { get; set; }

        public string Licenses { get; set; }

    }
}
