/*
 * About dialog whose constructor fills the version label with the version of the assembly that
 * contains FormAbout.
 */
using System.Reflection;
using System.Windows.Forms;

namespace zalvitec
{
    public partial class FormAbout : Form
    {
        public FormAbout()
        {
            InitializeComponent();
            lblVersion.Text = "Version " + Assembly.GetAssembly(typeof(FormAbout)).GetName().Version;
        }
    }
}
