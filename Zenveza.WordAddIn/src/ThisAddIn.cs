using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Tools;
using Zenveza.Api;
using Zenveza.WordAddIn.Controls;
using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;

namespace Zenveza.WordAddIn
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// The namespace of the template config's custom XML part (TemplateConfig.ToXml).
        /// </summary>
        private const string ConfigNamespace = "urn:lanraVik.zenveza.com";

        private readonly Dictionary<Word.Document, TemplateConfig> _templateConfigs = new Dictionary<Word.Document, TemplateConfig>();
        private readonly Dictionary<Word.Document, CustomTaskPane> _taskPanes = new Dictionary<Word.Document, CustomTaskPane>();
        private bool _wasEditable;

        /// <summary>
        /// Raised when Word creates, opens, activates or closes a document.
        /// </summary>
        public event EventHandler ActiveDocumentChanged;

        /// <summary>
        /// Raised when the active document becomes editable or stops being so.
        /// </summary>
        public event EventHandler ActiveDocumentModeChanged;

        /// <summary>
        /// The document Word shows, or null when none is open.
        /// </summary>
        public Word.Document ActiveDocument => Application.Documents.Count > 0 ? Application.ActiveDocument : null;

        public Word.Selection ActiveSelection => ActiveDocument != null ? Application.Selection : null;

        public bool IsActiveDocumentEditable => WordUtil.IsDocumentEditable(ActiveDocument);

        /// <summary>
        /// The active document's template config: read from its config part on first use, new when it has none.
        /// </summary>
        public TemplateConfig ActiveTemplateConfig
        {
            get
            {
                var doc = ActiveDocument;
                if (doc == null)
                {
                    return null;
                }

                if (!_templateConfigs.TryGetValue(doc, out var config))
                {
                    var part = doc.CustomXMLParts.SelectByNamespace(ConfigNamespace).Cast<Office.CustomXMLPart>().FirstOrDefault();
                    config = part != null ? TemplateConfig.FromXml(XElement.Parse(part.XML)) : new TemplateConfig();
                    _templateConfigs[doc] = config;
                }

                return config;
            }
        }

        /// <summary>
        /// The active document's task pane, or null when it has none.
        /// </summary>
        public CustomTaskPane ActiveTaskPane => ActiveDocument != null && _taskPanes.TryGetValue(ActiveDocument, out var pane) ? pane : null;

        /// <summary>
        /// Writes the config as the document's one config part, replacing the old one.
        /// </summary>
        public void SaveTemplateConfig(Word.Document doc, TemplateConfig config)
        {
            foreach (Office.CustomXMLPart part in doc.CustomXMLParts.SelectByNamespace(ConfigNamespace))
            {
                part.Delete();
            }

            doc.CustomXMLParts.Add(config.ToXml().ToString());
        }

        /// <summary>
        /// Shows the active document's task pane, made on first use.
        /// </summary>
        public void TryShowControlPanel()
        {
            var doc = ActiveDocument;
            if (doc == null)
            {
                return;
            }

            var pane = ActiveTaskPane;
            if (pane == null)
            {
                pane = CustomTaskPanes.Add(new ZenvezaTaskPane(), "Zenveza", doc.ActiveWindow);
                _taskPanes[doc] = pane;
            }

            pane.Visible = true;
        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            // The licence last applied through the licence dialog, else FREE when none was or it is refused now.
            try
            {
                ZenvezaContext.ApplyLicense(MiscUtil.LoadSetting("License", "FREE"));
            }
            catch (Exception)
            {
                ZenvezaContext.ApplyLicense("FREE");
            }

            MiscUtil.IsEULAAccepted(true);

            _wasEditable = IsActiveDocumentEditable;
            Application.DocumentChange += Application_DocumentChange;
            Application.DocumentBeforeSave += Application_DocumentBeforeSave;
            Application.DocumentBeforeClose += Application_DocumentBeforeClose;
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        private void Application_DocumentChange()
        {
            ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);

            if (_wasEditable != IsActiveDocumentEditable)
            {
                _wasEditable = !_wasEditable;
                ActiveDocumentModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Application_DocumentBeforeSave(Word.Document Doc, ref bool SaveAsUI, ref bool Cancel)
        {
            if (_templateConfigs.TryGetValue(Doc, out var config))
            {
                SaveTemplateConfig(Doc, config);
            }
        }

        private void Application_DocumentBeforeClose(Word.Document Doc, ref bool Cancel)
        {
            if (_taskPanes.TryGetValue(Doc, out var pane))
            {
                CustomTaskPanes.Remove(pane);
                _taskPanes.Remove(Doc);
            }

            _templateConfigs.Remove(Doc);
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
    }
}
