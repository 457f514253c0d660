/*
 * Edits an ImportTemplate control info with a single text box. LoadData copies the stored template
 * into the box, and SaveData copies the text back unchanged. The panel's Validating handler runs
 * the required-field check and registers the outcome with MiscUtil.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.Properties;

namespace Zenveza.WordAddIn.PropertyPanels
{
    /// <summary>
    /// Panel for importing a template. It holds a single required text box whose value is stored
    /// and loaded as typed.
    /// </summary>
    public class ImportTemplatePanel : BasePropertyPanel
    {
        private IContainer components;
        private Label lblTemplate;
        private TextBox txtTemplate;
        /// <summary>
        /// Shows the required-field error next to txtTemplate, and is disposed through components.
        /// </summary>
        private ErrorProvider errorProvider;
        private Label label1;

        public ImportTemplatePanel()
        {
            InitializeComponent();
        }

        internal ImportTemplateControlInfo ImportTemplateControlInfo => ((ImportTemplateControlInfo)_controlInfo);

        protected override void LoadData()
        {
            // A null Template shows as an empty box, since TextBox turns a null Text into an empty
            // string.
            txtTemplate.Text = ImportTemplateControlInfo.Template;
        }

        protected override void SaveData()
        {
            // The text is saved without trimming.
            ImportTemplateControlInfo.Template = txtTemplate.Text;
        }

        public override string RichTextHelp => Resources.Help_ImportTemplate;

        public override string Title => Resources.Title_ImportTemplate;

        public override System.Drawing.Image Image => WordUtil.GetImage(Globals.ThisAddIn.Application, Resources.Image_ImportTemplate, 32, 32);

        public override string HelpTopic => Resources.HelpTopic_ImportTemplate;

        /// <summary>
        /// InitializeComponent wires this to the panel's own Validating event, so it runs when
        /// focus leaves the whole panel, and a true e.Cancel keeps focus there.
        /// </summary>
        private void ImportTemplatePanel_Validating(object sender, CancelEventArgs e)
        {
            // e.Cancel is set from this check before the result is registered, so registration
            // sees the outcome of the required-field check.
            e.Cancel = MiscUtil.ValidateRequired(errorProvider, txtTemplate, "Template is required");

            MiscUtil.RegisterValidatingResult(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// label1's long text comes from the panel's resource file through the
        /// ComponentResourceManager.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportTemplatePanel));
            this.lblTemplate = new Label();
            this.txtTemplate = new TextBox();
            this.errorProvider = new ErrorProvider(this.components);
            this.label1 = new Label();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTemplate
            // 
            this.lblTemplate.AutoSize = true;
            this.lblTemplate.Location = new System.Drawing.Point(3, 5);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Size = new System.Drawing.Size(54, 13);
            this.lblTemplate.TabIndex = 6;
            this.lblTemplate.Text = "Template:";
            // 
            // txtTemplate
            // 
            this.txtTemplate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtTemplate.Location = new System.Drawing.Point(3, 26);
            this.txtTemplate.Name = "txtTemplate";
            this.txtTemplate.Size = new System.Drawing.Size(195, 20);
            this.txtTemplate.TabIndex = 100;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.label1.Location = new System.Drawing.Point(5, 60);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(204, 114);
            this.label1.TabIndex = 101;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // ImportTemplatePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTemplate);
            this.Controls.Add(this.txtTemplate);
            this.Name = "ImportTemplatePanel";
            this.Size = new System.Drawing.Size(224, 208);
            this.Validating += new CancelEventHandler(this.ImportTemplatePanel_Validating);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
