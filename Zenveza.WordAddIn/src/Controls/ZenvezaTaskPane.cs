using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.Properties;
using Zenveza.WordAddIn.PropertyPanels;

namespace Zenveza.WordAddIn.Controls
{
    /// <summary>
    /// The task pane: the name and property panel of the placeholder holding Word's selection,
    /// nothing outside one. Edits are written back when the selection moves on and on Save.
    /// </summary>
    public partial class ZenvezaTaskPane : UserControl
    {
        /// <summary>
        /// The document of the shown placeholder, which Save writes to.
        /// </summary>
        private Document _document;
        private string _id;
        private BasePropertyPanel _panel;

        public ZenvezaTaskPane()
        {
            InitializeComponent();

            this.lblName.Text = Resources.Label_Label;
            this.btnSave.Text = Resources.Button_Save_Label;

            Globals.ThisAddIn.Application.WindowSelectionChange += Application_WindowSelectionChange;
            ReActivate();
        }

        /// <summary>
        /// Writes the shown panel's values and name to the control info and the content control.
        /// A blank name or one in use by another placeholder is not taken.
        /// </summary>
        public void Save()
        {
            if (_panel == null)
            {
                return;
            }

            lanraVikControlInfo info = _panel.ControlInfo;
            string label = this.txtName.Text.Trim();
            if (label.Length > 0 && !Globals.ThisAddIn.ActiveTemplateConfig.ControlInfoSet.Exists(ci => ci.Id != info.Id && label.Equals(ci.Label, StringComparison.OrdinalIgnoreCase)))
            {
                info.Label = label;
            }

            this.txtName.Text = info.Label;
            WordUtil.UpdateContentControl(Globals.ThisAddIn, _document, info.Id, info);
        }

        /// <summary>
        /// Shows the placeholder holding the selection anew, dropping unsaved edits.
        /// </summary>
        public void ReActivate()
        {
            ContentControl cc = WordUtil.GetParentCC(Globals.ThisAddIn.ActiveSelection);
            lanraVikControlInfo info = cc != null ? Globals.ThisAddIn.ActiveTemplateConfig.ControlInfoSet.FirstOrDefault(ci => ci.Id == cc.ID) : null;

            this.pnlProperties.Controls.Clear();
            _panel?.Dispose();
            _panel = null;
            _document = null;
            this.lblTitle.Text = info != null ? info.ControlType.ToString() : "Select a placeholder to see its properties.";
            this.pnlDetails.Visible = info != null;
            if (info == null)
            {
                return;
            }

            _document = Globals.ThisAddIn.ActiveDocument;
            _id = info.Id;
            this.txtName.Text = info.Label;
            _panel = PropertyPanelFactory.CreatePropertyPanel(info.ControlType);
            _panel.ControlInfo = info;
            _panel.Dock = DockStyle.Fill;
            this.pnlProperties.Controls.Add(_panel);
        }

        private void Application_WindowSelectionChange(Selection sel)
        {
            try
            {
                // Moves within the shown placeholder change nothing.
                ContentControl cc = WordUtil.GetParentCC(sel);
                if (_panel != null && cc != null && cc.ID == _id && sel.Range.Document == _document)
                {
                    return;
                }

                try
                {
                    Save();
                }
                catch (ArgumentOutOfRangeException)
                {
                    // The placeholder was deleted meanwhile.
                }

                ReActivate();
            }
            catch (Exception ex)
            {
                MiscUtil.ShowError(ex);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                MiscUtil.ShowError(ex);
            }
        }
    }
}
