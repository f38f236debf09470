/*
 * Connection settings for Documaster: the URL, user name, password, certificate password and an
 * on/off flag, kept in one entity.
 */
using System;

namespace LabSakData.Entities
{
    public class DocumasterSettings
    {
        /// <summary>
        /// DocumasterSettingsMap uses an assigned generator, so the caller must set this Guid
        /// before saving.
        /// </summary>
        public virtual Guid Id { get; set; }
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
        public virtual bool Activate { get; set; }
        public virtual string Url { get; set; }
        public virtual string CertificatePwd { get; set; }
    }
}
