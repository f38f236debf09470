/*
 * Holds one settings record of login credentials, an activation flag, a URL and certificate data,
 * which DocumasterSettingsMap maps for NHibernate.
 */
using System;

namespace PritaVoDataLayer.Data
{
    public class DocumasterSettings
    {
        public virtual Guid Id { get; set; }
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
        public virtual bool Activate { get; set; }
        public virtual string Url { get; set; }
        public virtual string CertificatePwd { get; set; }
        public virtual DateTime CertificateTimestamp { get; set; }
    }
}
