/*
 * Dialog that collects the settings for a test build: the data file, the output format, whether to
 * show the processing log, and the result's password. The caller sets the properties, shows the
 * dialog, and reads them back after it closes with Generate (OK) or Cancel. Each property reads or
 * writes its designer control directly, so it always reflects what is on screen at that moment.
 */
using System;
using System.Windows.Forms;
using Zenveza.Api;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Asks for the data file, output format and password of a test build.
    /// </summary>
    public partial class frmTestTemplate : Form
    {
        public frmTestTemplate()
        {
            InitializeComponent();
        }

        public string DataFilename
        {
            // The getter trims the text, so a name typed with spaces around it still names the
            // file. The setter stores the value as given.
            get { return txtDataFilename.Text.Trim(); }
            set { txtDataFilename.Text = value; }
        }

        public bool ShowProcessingLog
        {
            get { return cbShowProcessingLog.Checked; }
            set { cbShowProcessingLog.Checked = value; }
        }

        /// <summary>
        /// A format the list does not offer (e.g. the stored Unknown) shows as DOCX.
        /// </summary>
        public DocumentFileFormat OutputFormat
        {
            // Both accessors work through the item text, so the list items must match the
            // DocumentFileFormat member names exactly. For example, the item at index 1 is the
            // text PDF, which Enum.Parse turns into the member of that name.
            get { return (DocumentFileFormat)Enum.Parse(typeof(DocumentFileFormat), (string)ddlOutputFormat.SelectedItem); }
            set { ddlOutputFormat.SelectedIndex = Math.Max(0, ddlOutputFormat.Items.IndexOf(value.ToString())); }
        }

        public string Password
        {
            // Unlike DataFilename, this value is not trimmed, so leading and trailing spaces count
            // as part of the password.
            get { return txtPassword.Text; }
            set { txtPassword.Text = value; }
        }

        public bool RememberPassword
        {
            get { return cbRememberPassword.Checked; }
            set { cbRememberPassword.Checked = value; }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current name. If the user cancels, the text box keeps its
            // text.
            using (var dialog = new OpenFileDialog { Filter = "Data files (*.xml;*.json)|*.xml;*.json", FileName = DataFilename })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    DataFilename = dialog.FileName;
                }
            }
        }
    }
}
