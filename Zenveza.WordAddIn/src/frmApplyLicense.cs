/*
 * Lets the user pick the free licence or a key, typed or loaded from a file, and applies it. It
 * stores the key under the "License" setting only when applying succeeds. The status label shows
 * the current licence description or the refusal message.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Applies the free licence or a licence key (typed or read from a file) and keeps what was
    /// applied for the next start.
    /// </summary>
    public partial class frmApplyLicense : Form
    {
        public frmApplyLicense()
        {
            InitializeComponent();

            lblStatus.Text = ZenvezaContext.GetLicenseDescription() ?? "No license applied.";
        }

        private void rdKey_CheckedChanged(object sender, EventArgs e)
        {
            txtKey.Enabled = btnLoadFile.Enabled = rdKey.Checked;
        }

        private void btnLoadFile_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The whole file replaces the key text; it is trimmed only when applied.
                    txtKey.Text = File.ReadAllText(dialog.FileName);
                }
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            string license = rdFree.Checked ? "FREE" : txtKey.Text.Trim();
            try
            {
                ZenvezaContext.ApplyLicense(license);
                MiscUtil.SaveSetting("License", license);
                lblStatus.Text = ZenvezaContext.GetLicenseDescription();
            }
            catch (Exception ex)
            {
                // Shows the inner exception's message when there is one, otherwise the exception's
                // own; the stored setting is left unchanged.
                lblStatus.Text = "The license was refused: " + (ex.InnerException ?? ex).Message;
            }
        }
    }
}
