/*
 * A user account entity that combines local login data, Windows logon settings and SSO identity
 * fields; SlsUsersMap maps every property here to tbSlsUsers.
 */
using System;

namespace PritaVoDataLayer.Data
{
    public class SlsUsers
    {
        /// <summary>
        /// NHibernate does not generate this key, because the map uses an assigned id, so callers
        /// must set a unique value before saving.
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// This date and the three below are nullable, so NULL columns load as null instead of
        /// failing.
        /// </summary>
        public virtual DateTime? Created { get; set; }

        public virtual DateTime? LastUpdate { get; set; }

        public virtual DateTime? LastLogin { get; set; }

        public virtual DateTime? PwdDate { get; set; }

        public virtual int Type { get; set; }

        public virtual string Name { get; set; }

        public virtual string Password { get; set; }

        public virtual string PwdHint { get; set; }

        public virtual int SecurityId { get; set; }

        public virtual string Comment { get; set; }

        public virtual bool WinLogon { get; set; }

        public virtual string WinUser { get; set; }

        public virtual Guid SSOUserId { get; set; }

        public virtual string SSOUserName { get; set; }

        public virtual string SSOPassword { get; set; }

        public virtual string SSOEMail { get; set; }

        public virtual string Fodselsnr { get; set; }
    }
}
