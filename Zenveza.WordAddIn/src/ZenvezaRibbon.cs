/*
 * Runs the add-in's Word ribbon tab. On load it either hides the tab, when the beta period is over
 * or the licence agreement is not accepted, or it sets the tab label, subscribes to the add-in's
 * active-document events and refreshes the buttons. Each document or mode change calls UpdateUI
 * again, which shows the groups (the designer starts them hidden) and enables the editing buttons
 * only while the active document is editable. Click handlers work on
 * Globals.ThisAddIn.ActiveDocument and ActiveTemplateConfig, the state shared with the rest of the
 * add-in, mostly by opening modal dialogs and passing the results on to WordUtil, MiscUtil and
 * ZenvezaContext.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Zenveza.WordAddIn.Controls;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Word;
using Zenveza.Api;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Xml.Linq;
using System.Linq;

namespace Zenveza.WordAddIn
{
    public partial class ZenvezaRibbon
    {
        #region SETTINGS
        /// <summary>
        /// Besides gating the expiry check at load, this flag decides whether btnBeta is visible in
        /// UpdateUI.
        /// </summary>
        private readonly bool IN_BETA = false;  // Whether the add-in is in beta. Beta-add-ins stop after a fixed period.
        private readonly DateTime BETA_EXPIRES;// If the beta expires, then the Zenveza tab will stop showing.
        #endregion

        private void ZenvezaRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                // The expiry date only counts when IN_BETA is true. Either condition hides the tab
                // and returns before RegisterEventHandlers, so no document event reaches this
                // ribbon and UpdateUI never runs.
                if ((IN_BETA && DateTime.Now > BETA_EXPIRES) || !MiscUtil.IsEULAAccepted(false))
                {
                    this.tabZenveza.Visible = false;
                    return;
                }

                // InitializeUI sets the label once. UpdateUI runs here for the state at load, and
                // afterwards only from the two document events.
                InitializeUI();
                RegisterEventHandlers();
                UpdateUI();
            }
            catch (Exception ex)
            {
                // The error is shown and then rethrown, so the failure still reaches the caller
                // that raised Load.
                MiscUtil.ShowError("Failed to load ribbon: {0}", ex);
                throw;
            }
        }

        private void RegisterEventHandlers()
        {
            // Both events lead to the same full refresh of visibility and enabled state.
            Globals.ThisAddIn.ActiveDocumentChanged += AddIn_ActiveDocumentChanged;
            Globals.ThisAddIn.ActiveDocumentModeChanged += AddIn_ActiveDocumentModeChanged;
        }

        private void AddIn_ActiveDocumentModeChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void AddIn_ActiveDocumentChanged(object sender, System.EventArgs e)
        {
            UpdateUI();
        }

        #region Group 1 : Template IO
        private void btnSave_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // A failure while saving is shown, so the user knows the document is not saved.
                Globals.ThisAddIn.ActiveDocument.Save();
            }
            catch (Exception ex)
            {
                MiscUtil.ShowError(ex);
            }
        }

        private void btnClose_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Globals.ThisAddIn.ActiveDocument.Close();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // A COM failure during close is ignored without a message. Any other exception
                // type is not caught here.
                return;
            }
        }
        #endregion // Group 1

        #region Group: ControlXML

        private void btnInsertValueOf_Click(object sender, RibbonControlEventArgs e)
        {
            // The seven insert handlers differ only in the lanraVikControlType they pass.
            // InsertZenvezaControl gets the active document and template config and does all the
            // work, and UpdateUI enables these buttons only while the document is editable.
            WordUtil.InsertZenvezaControl(Globals.ThisAddIn.ActiveDocument, Globals.ThisAddIn.ActiveTemplateConfig, Zenveza.Api.lanraVikControlType.ValueOf);
        }

        private void btnInsertForEach_Click(object sender, RibbonControlEventArgs e)
        {
            WordUtil.InsertZenvezaControl(Globals.ThisAddIn.ActiveDocument, Globals.ThisAddIn.ActiveTemplateConfig, Zenveza.Api.lanraVikControlType.ForEach);
        }

        private void btnInsertIf_Click(object sender, RibbonControlEventArgs e)
        {
            WordUtil.InsertZenvezaControl(Globals.ThisAddIn.ActiveDocument, Globals.ThisAddIn.ActiveTemplateConfig, Zenveza.Api.lanraVikControlType.If);
        }

        private void btnInsertUseContext_Click(object sender, RibbonControlEventArgs e)
        {
            WordUtil.InsertZenvezaControl(Globals.ThisAddIn.ActiveDocument, Globals.ThisAddIn.ActiveTemplateConfig, Zenveza.Api.lanraVikControlType.UseContext);
        }

        private void btnInsertImageOf_Click(object sender, RibbonControlEventArgs e)
        {
            WordUtil.InsertZenvezaControl(Globals.ThisAddIn.ActiveDocument, Globals.ThisAddIn.ActiveTemplateConfig, Zenveza.Api.lanraVikControlType.ImageOf);
        }

        private void btnInsertBarcodeOf_Click(object sender, RibbonControlEventArgs e)
        {
            WordUtil.InsertZenvezaControl(Globals.ThisAddIn.ActiveDocument, Globals.ThisAddIn.ActiveTemplateConfig, Zenveza.Api.lanraVikControlType.BarcodeOf);
        }

        private void btnInsertImportTemplate_Click(object sender, RibbonControlEventArgs e)
        {
            WordUtil.InsertZenvezaControl(Globals.ThisAddIn.ActiveDocument, Globals.ThisAddIn.ActiveTemplateConfig, Zenveza.Api.lanraVikControlType.ImportTemplate);
        }

        #endregion // Group: ControlXML

        #region Group 3: Settings

        private void btnTemplateConfig_Click(object sender, RibbonControlEventArgs e)
        {
            // The dialog is seeded with the config's current culture and namespaces.
            var frm = new frmTemplateConfig()
            {
                Culture = Globals.ThisAddIn.ActiveTemplateConfig.Culture, Namespaces = Globals.ThisAddIn.ActiveTemplateConfig.Namespaces
            };
            // Values are written back only on OK, so a cancel leaves the template config
            // unchanged.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                Globals.ThisAddIn.ActiveTemplateConfig.Culture = frm.Culture;
                Globals.ThisAddIn.ActiveTemplateConfig.Namespaces = frm.Namespaces;
            }
        }
        private void btnDirectEdit_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                var frm = new frmCCEditor();

                // Create the document model for the main document part from the active document (as we need it on the main part)
                var xOpenXML = XElement.Parse(Globals.ThisAddIn.ActiveDocument.WordOpenXML);

                //Extract the flat package and open it as a WordprocessingDocument
                // The package is opened read-only and lives only inside this using block, so
                // the editor dialog must stay modal within it.
                using (Stream stream = FlatOPCManager.ConvertFlatOpcToPackage(xOpenXML))
                using (var docModel = WordprocessingDocument.Open(stream, false))
                {
                    // The editor reads the main part of a read-only snapshot of the document.
                    // Changes to the live Word document come from the content-control loop below.
                    frm.OpenXmlPart = docModel.MainDocumentPart;

                    // The editor is handed the config's ControlInfoSet, and the loop below reads
                    // ControlInfoSet again after the dialog closes.
                    frm.ControlInfoSet = Globals.ThisAddIn.ActiveTemplateConfig.ControlInfoSet;
                    frm.ShowDialog();

                    // Make sure the task pane pulls any changes back.
                    var tp = Globals.ThisAddIn.ActiveTaskPane != null ? (ZenvezaTaskPane)Globals.ThisAddIn.ActiveTaskPane.Control : null;
                    // ActiveTaskPane.Control is cast directly, so a pane hosting another control
                    // type throws into the outer catch. A hidden pane is not reactivated.
                    if (tp != null && tp.Visible)
                    {
                        tp.ReActivate();
                    }

                    // Update the content controls
                    try
                    {
                        // Each Word content control is matched by its ID against the
                        // ControlInfoSet entries. A control with no entry is left untouched.
                        foreach (Microsoft.Office.Interop.Word.ContentControl cc in Globals.ThisAddIn.ActiveDocument.ContentControls)
                        {
                            // Ids in ControlInfoSet must be unique: SingleOrDefault throws on a
                            // duplicate, and the catch below then reports it and ends the update
                            // for the remaining controls.
                            var info = Globals.ThisAddIn.ActiveTemplateConfig.ControlInfoSet.SingleOrDefault(c => c.Id == cc.ID);
                            if (info != null)
                            {
                                WordUtil.UpdateContentControl(cc, info);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MiscUtil.ShowError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch covers the XML parse, the package conversion, opening the package and
                // the dialog. Failures in the update loop are reported by the inner catch instead.
                MiscUtil.ShowError(ex);
            }
        }

        private void btnShowProperties_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.TryShowControlPanel();
        }

        #endregion // Group 3 : Settings

        #region Group 4 : Test

        private void btnValidate_Click(object sender, RibbonControlEventArgs e)
        {
        }

        private void btnTest_Click(object sender, RibbonControlEventArgs e)
        {
            // The active document is read once and used for both the config save and the test run.
            // With no document the click does nothing.
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.ActiveDocument;

            if (doc == null)
            {
                return;
            }

            // Defaults when nothing is stored: an empty data file name and password, and the
            // processing log on. The log is on only while the stored value is exactly "1".
            string dataFilename = MiscUtil.LoadSetting("Test_DataFilename", string.Empty);
            string password = MiscUtil.LoadSetting("Test_Password", string.Empty);
            bool showProcessingLog = MiscUtil.LoadSetting("Test_ShowProcessingLog", "1") == "1";
            DocumentFileFormat outputFormat = DocumentFileFormat.Unknown;
            // If the stored text does not parse, TryParse sets outputFormat to the enum's default
            // value rather than keeping the value assigned above.
            Enum.TryParse(MiscUtil.LoadSetting("Test_OutputFormat", DocumentFileFormat.Unknown.ToString()), out outputFormat);

            var frmTest = new frmTestTemplate()
            {
                DataFilename = dataFilename,
                ShowProcessingLog = showProcessingLog,
                OutputFormat = outputFormat,
                Password = password,
                RememberPassword = !string.IsNullOrWhiteSpace(password)
            };
            // Cancelling the dialog stores nothing and runs nothing.
            if (frmTest.ShowDialog() == DialogResult.OK)
            {
                dataFilename = frmTest.DataFilename;
                showProcessingLog = frmTest.ShowProcessingLog;
                outputFormat = frmTest.OutputFormat;
                password = frmTest.Password;

                // The password is kept only if Remember is ticked and it is not blank. Otherwise
                // an empty string overwrites it. This is stored before the checks below, so it
                // persists even if they stop the run.
                MiscUtil.SaveSetting("Test_Password", frmTest.RememberPassword && !string.IsNullOrWhiteSpace(password) ? password : string.Empty);

                var info = Api.License.Current;
                // Only Unknown passes a native-format-only licence. Any explicit output format is
                // rejected with a warning.
                if (outputFormat != DocumentFileFormat.Unknown && info.NativeFormatOnly)
                {
                    MiscUtil.ShowMessage(MessageBoxIcon.Warning, "Service license does not support this output format.");
                    return;
                }

                // The processing-log choice is stored only once the licence check has passed.
                MiscUtil.SaveSetting("Test_ShowProcessingLog", showProcessingLog ? "1" : "0");

                // A missing file stops the run before the data file name and output format are
                // stored, so a bad path is never remembered.
                if (File.Exists(dataFilename) == false)
                {
                    MessageBox.Show("Data-file does not exist.", "Generate Document", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Read the file
                string data = File.ReadAllText(dataFilename, System.Text.Encoding.UTF8);
                // The extension alone picks the input kind: "orders.XML" is passed as XML data,
                // while "orders.json" is passed as the other data argument.
                bool asXml = dataFilename.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);

                MiscUtil.SaveSetting("Test_DataFilename", dataFilename);
                MiscUtil.SaveSetting("Test_OutputFormat", outputFormat.ToString());

                (Globals.ThisAddIn.ActiveTaskPane?.Control as ZenvezaTaskPane)?.Save();
                // The task pane is saved first, then the template config is written into the
                // document, so the test run sees the current settings.
                Globals.ThisAddIn.SaveTemplateConfig(doc, Globals.ThisAddIn.ActiveTemplateConfig);
                // Exactly one of the two data arguments is non-null, chosen by asXml.
                ZenvezaContext.TestTemplate(Globals.ThisAddIn.Application, doc, asXml ? data : null, !asXml ? data : null, showProcessingLog, outputFormat, password);
            }
        }
        #endregion // Group 4

        #region Group 5 : Help

        #region Menu
        private void btnAbout_Click(object sender, RibbonControlEventArgs e)
        {
            var frm = new frmAbout();
            frm.ShowDialog();
        }

        private void btnDocumentation_Click(object sender, RibbonControlEventArgs e)
        {
            MiscUtil.OpenBrowser("https://www.zenveza.example/documentation", false);
        }

        private void btnLicense_Click(object sender, RibbonControlEventArgs e)
        {
            var frm = new frmApplyLicense();
            frm.ShowDialog();
        }

        private void btnQuickStart_Click(object sender, RibbonControlEventArgs e)
        {
            MiscUtil.OpenBrowser("https://www.zenveza.example/Support/Quickstart", false);
        }

        #endregion // Menu

        #endregion // Group 5 : Help

        #region HELPER Functions
        private void InitializeUI()
        {
            // The label is all capitals when WordUtil.Version() returns V2013 and mixed case for
            // any other result.
            this.tabZenveza.Label = (WordUtil.Version() == WordVersion.V2013 ? "ZENVEZA" : "Zenveza");
        }

        private void UpdateUI()
        {
            try
            {
                bool hasDocument = Globals.ThisAddIn.ActiveDocument != null;
                bool isEditable = Globals.ThisAddIn.IsActiveDocumentEditable;

                // The designer creates these four groups hidden, so they first appear on the first
                // refresh after a successful load.
                this.groupControlsXml.Visible = true;
                this.groupSettings.Visible = true;
                this.groupTemplateIO.Visible = true;
                this.groupTest.Visible = true;

                // Save needs an editable document, while Close only needs a document to exist.
                this.btnSave.Enabled = isEditable;
                this.btnClose.Enabled = hasDocument;

                this.btnInsertForEach.Enabled = isEditable;
                this.btnInsertIf.Enabled = isEditable;
                this.btnInsertImageOf.Enabled = isEditable;
                this.btnInsertImportTemplate.Enabled = isEditable;
                this.btnInsertUseContext.Enabled = isEditable;
                this.btnInsertValueOf.Enabled = isEditable;
                this.btnInsertBarcodeOf.Enabled = isEditable;

                this.btnTemplateConfig.Enabled = isEditable;
                this.btnDirectEdit.Enabled = isEditable;
                this.btnShowProperties.Enabled = isEditable;

                this.btnTest.Enabled = isEditable;
                this.btnValidate.Enabled = isEditable;

                // btnValidate is always hidden, even though its enabled state was set just above.
                this.btnBeta.Visible = IN_BETA;
                this.btnValidate.Visible = false;
            }
            catch (Exception exc)
            {
                // This runs from load and from both document events. The error is shown and then
                // rethrown to the caller of that event.
                MessageBox.Show("Failed to load!\n\n" + exc.ToString(), "Zenveza Word Add-In", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
        }

        #endregion // HELPER Functions
    }
}
