/*
 * Maps SlsUsers to tbSlsUsers one column per property, without schema actions and with an
 * identifier that the application supplies.
 */
using FluentNHibernate.Mapping;
using PritaVoDataLayer.Data;

namespace PritaVoDataLayer.Mapping
{
    public class SlsUsersMap : ClassMap<SlsUsers>
    {
        public SlsUsersMap()
        {
            SchemaAction.None();
            Table("tbSlsUsers");
            // Assigned means NHibernate never generates the key, so the caller sets Id and must
            // keep it unique before calling Save.
            Id(x => x.Id).GeneratedBy.Assigned();
            // Created through PwdDate map to nullable columns, which match the DateTime?
            // properties.
            Map(x => x.Created);
            Map(x => x.LastUpdate);
            Map(x => x.LastLogin);
            Map(x => x.PwdDate);
            Map(x => x.Type);
            Map(x => x.Name);
            Map(x => x.Password);
            Map(x => x.PwdHint);
            Map(x => x.SecurityId);
            Map(x => x.Comment);
            Map(x => x.WinLogon);
            Map(x => x.WinUser);
            Map(x => x.SSOUserId);
            Map(x => x.SSOUserName);
            Map(x => x.SSOPassword);
            Map(x => x.SSOEMail);
            Map(x => x.Fodselsnr);
        }
    }
}
