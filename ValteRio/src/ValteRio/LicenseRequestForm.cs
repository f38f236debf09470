/*
 * A dialog asking for a customer number; CustomerNumber gives the typed text trimmed, possibly
 * empty.
 */
using System.Windows.Forms;

namespace ValteRio
{
    public partial class LicenseRequestForm : Form
    {
        public LicenseRequestForm()
        {
            InitializeComponent();
        }

        public string CustomerNumber
        {
            get { return txtCustomerNumber.Text.Trim(); }
        }
    }
}
