/*
 * Edits a UseContext control with one embedded, required path editor. The editor reads from and
 * writes back to the panel's control info, cast to UseContextControlInfo. The base class decides
 * when LoadData and SaveData run.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.Properties;

namespace Zenveza.WordAddIn.PropertyPanels
{
    public class UseContextPanel : BasePropertyPanel
    {
        private IContainer components;
        private ErrorProvider errorProvider;
        private _PathPanel pathPanel;

        public UseContextPanel()
        {
            InitializeComponent();

            // This is set after InitializeComponent, which leaves pathPanel's ErrorProvider null;
            // unlike in the If panel, the designer's Query: label is kept.
            pathPanel.Required = true;
            pathPanel.ErrorProvider = errorProvider;
        }

        /// <summary>
        /// Throws InvalidCastException if the control info is any other type.
        /// </summary>
        internal UseContextControlInfo UseContextControlInfo => ((UseContextControlInfo)_controlInfo);

        protected override void LoadData()
        {
            pathPanel.LoadFromControlInfo(UseContextControlInfo);
        }

        protected override void SaveData()
        {
            pathPanel.SaveToControlInfo(UseContextControlInfo);
        }

        public override string RichTextHelp => Resources.Help_UseContext;

        public override string Title => Resources.Title_UseContext;

        public override System.Drawing.Image Image => WordUtil.GetImage(Globals.ThisAddIn.Application, Resources.Image_UseContext, 32, 32);

        public override string HelpTopic => Resources.HelpTopic_UseContext;
        
        private void UseContextPanel_Validating(object sender, CancelEventArgs e)
        {
            // Forwards both arguments unchanged to MiscUtil.RegisterValidatingResult; nothing in
            // this method sets e.Cancel.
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

        private void InitializeComponent()
        {
            this.components = new Container();
            this.errorProvider = new ErrorProvider(this.components);
            this.pathPanel = new _PathPanel();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // pathPanel
            // 
            this.pathPanel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.pathPanel.ErrorProvider = null;
            this.pathPanel.Location = new System.Drawing.Point(0, 0);
            this.pathPanel.Name = "pathPanel";
            this.pathPanel.Path = null;
            this.pathPanel.QueryLabel = "Query:";
            this.pathPanel.Required = true;
            this.pathPanel.SimplePath = false;
            this.pathPanel.Size = new System.Drawing.Size(297, 117);
            this.pathPanel.TabIndex = 101;
            // 
            // UseContextPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pathPanel);
            this.Name = "UseContextPanel";
            this.Size = new System.Drawing.Size(297, 117);
            this.Validating += new CancelEventHandler(this.UseContextPanel_Validating);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
