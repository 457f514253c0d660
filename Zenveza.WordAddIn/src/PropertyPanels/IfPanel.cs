/*
 * Edits an If control's condition with one embedded path editor. The editor loads from and saves
 * back to the panel's control info, cast to IfControlInfo. The base class decides when LoadData
 * and SaveData run.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.Properties;

namespace Zenveza.WordAddIn.PropertyPanels
{
    public class IfPanel : BasePropertyPanel
    {
        private IContainer components;
        private ErrorProvider errorProvider;
        private _PathPanel pathPanel;

        public IfPanel()
        {
            InitializeComponent();

            // This runs after InitializeComponent, which creates pathPanel and sets its label to
            // Query: and its ErrorProvider to null; these lines replace both of those values.
            pathPanel.QueryLabel = "Condition:";
            pathPanel.Required = true;
            pathPanel.ErrorProvider = errorProvider;
        }

        /// <summary>
        /// A direct cast, so a control info of any other type throws InvalidCastException.
        /// </summary>
        internal IfControlInfo IfControlInfo => ((IfControlInfo)_controlInfo);

        protected override void LoadData()
        {
            pathPanel.LoadFromControlInfo(IfControlInfo);
        }

        protected override void SaveData()
        {
            pathPanel.SaveToControlInfo(IfControlInfo);
        }

        public override string RichTextHelp => Resources.Help_If;

        public override string Title => Resources.Title_If;

        public override System.Drawing.Image Image => WordUtil.GetImage(Globals.ThisAddIn.Application, Resources.Image_If, 32, 32);

        public override string HelpTopic => Resources.HelpTopic_If;

        private void IfPanel_Validating(object sender, CancelEventArgs e)
        {
            MiscUtil.RegisterValidatingResult(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The error provider was created inside components, so disposing components also
                // releases it.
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
            this.pathPanel.Size = new System.Drawing.Size(333, 117);
            this.pathPanel.TabIndex = 101;
            // 
            // IfPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pathPanel);
            this.Name = "IfPanel";
            this.Size = new System.Drawing.Size(333, 116);
            this.Validating += new CancelEventHandler(this.IfPanel_Validating);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
