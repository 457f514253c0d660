using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Edits the template's culture and namespaces (prefix and URI pairs); the caller reads them
    /// back after OK.
    /// </summary>
    public partial class frmTemplateConfig : Form
    {
        public frmTemplateConfig()
        {
            InitializeComponent();

            this.ddlCulture.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => c.Name).OrderBy(n => n).ToArray());
        }

        /// <summary>
        /// Blank means the culture of the thread that builds the document.
        /// </summary>
        public string Culture
        {
            get { return string.IsNullOrWhiteSpace(ddlCulture.Text) ? null : ddlCulture.Text.Trim(); }
            set { ddlCulture.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Rows without a prefix are left out; a repeated prefix keeps its last URI.
        /// </summary>
        public Dictionary<string, string> Namespaces
        {
            get
            {
                var namespaces = new Dictionary<string, string>();
                foreach (DataGridViewRow row in gridNamespaces.Rows)
                {
                    string prefix = ((string)row.Cells[0].Value ?? string.Empty).Trim();
                    if (!row.IsNewRow && prefix.Length > 0)
                    {
                        namespaces[prefix] = ((string)row.Cells[1].Value ?? string.Empty).Trim();
                    }
                }

                return namespaces;
            }
            set
            {
                gridNamespaces.Rows.Clear();
                foreach (var ns in value ?? new Dictionary<string, string>())
                {
                    gridNamespaces.Rows.Add(ns.Key, ns.Value);
                }
            }
        }

        /// <summary>
        /// OK with an unknown culture name keeps the dialog open.
        /// </summary>
        private void frmTemplateConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (DialogResult == DialogResult.OK && Culture != null)
                {
                    CultureInfo.GetCultureInfo(Culture);
                }
            }
            catch (CultureNotFoundException)
            {
                MiscUtil.ShowError("'{0}' is not a known culture.", Culture);
                e.Cancel = true;
            }
        }
    }
}
