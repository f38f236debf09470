/*
 * Links a login to a local user. Callers set LoginInfo and fill the combo with FillUsersCombo. OK
 * passes the whole form to UserManager.MapUser and keeps its answer in MappingStatus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PritaVoDataLayer.Data;

namespace ValteRio
{
    public partial class WinLoginForm : Form
    {
        public WinLoginForm()
        {
            InitializeComponent();
        }

        public LoginInfo LoginInfo { get; set; }

        public bool MappingStatus { get; set; }

        public void FillUsersCombo(List<SlsUsers> users)
        {
            cmbSlsUsers.DisplayMember = "Name";
            // With Id as ValueMember, SelectedValue is the chosen user's Id, and the OK handler
            // reads it to tell whether a user was chosen.
            cmbSlsUsers.ValueMember = "Id";
            cmbSlsUsers.DataSource = users;
        }

        /// <summary>
        /// With no user chosen, the click does nothing. On success the dialog closes with OK; on
        /// failure it stays open and shows the error, so the user can try again.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (cmbSlsUsers.SelectedValue == null)
                return;
            MappingStatus = new UserManager().MapUser(this);
            if (MappingStatus)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                lblStatus.Text = "Feil passord for valgt bruker";
            }
        }
    }
}
