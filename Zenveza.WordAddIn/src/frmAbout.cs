using System.Reflection;
using System.Windows.Forms;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Shows the add-in's name, version and the licence in force.
    /// </summary>
    public partial class frmAbout : Form
    {
        public frmAbout()
        {
            InitializeComponent();

            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
            lblLicense.Text = "License: " + (ZenvezaContext.GetLicenseDescription() ?? "none applied");
        }
    }
}
