/*
 * A shell form whose browser, banner and image list callers drive directly.
 */
using System.Windows.Forms;

namespace ValteRio
{
    public partial class WebLoginForm : Form
    {
        public WebLoginForm()
        {
            InitializeComponent();
        }
    }
}
