/*
 * A dialog listing LoginInfo accounts by AccountType; after OK, SelectedAccount gives the chosen
 * one.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace ValteRio
{
    public partial class ChooseAccountForm : Form
    {
        public ChooseAccountForm()
        {
            InitializeComponent();
        }

        public LoginInfo SelectedAccount
        {
            // Null when nothing is selected; this cast throws if the bound list holds anything
            // other than LoginInfo.
            get { return (LoginInfo)lstAccounts.SelectedItem; }
        }

        public void PopulateAccounts(List<LoginInfo> accounts)
        {
            lstAccounts.DisplayMember = "AccountType";
            lstAccounts.DataSource = accounts;
        }
    }
}
