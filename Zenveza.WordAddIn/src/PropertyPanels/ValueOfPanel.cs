/*
 * Edits a ValueOf info: the nested path panel holds the query, the combo box picks one of the
 * fixed format types, and the text box holds a format string only for types whose name ends in
 * "Custom". LoadData copies the info into the controls and SaveData copies them back. The
 * Validating handler requires a format string whenever a custom type is chosen.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.Properties;

namespace Zenveza.WordAddIn.PropertyPanels
{
    /// <summary>
    /// Property panel for a value: the query, the format type and, for the *Custom types, the .NET
    /// format string.
    /// </summary>
    public class ValueOfPanel : BasePropertyPanel
    {
        private IContainer components;
        private ErrorProvider errorProvider;
        private _PathPanel pathPanel;
        private Label lblFormat;
        private ComboBox ddlFormatType;
        private Label lblCustomFormatString;
        private TextBox txtFormatString;

        public ValueOfPanel()
        {
            InitializeComponent();

            pathPanel.Required = true;
            // The path panel marks its errors through this panel's error provider, so query errors
            // show beside the format-string error.
            pathPanel.ErrorProvider = errorProvider;

            lblFormat.Text = Resources.Label_Format;
            lblCustomFormatString.Text = Resources.Label_CustomFormatString;
        }

        internal ValueOfControlInfo ValueOfControlInfo => ((ValueOfControlInfo)_controlInfo);

        /// <summary>
        /// Ordinal suffix test: "NumericCustom" and "DateTimeCustom" match, while "Numeric2" and
        /// "DateTime" do not.
        /// </summary>
        private bool IsCustomFormat => ((string)ddlFormatType.SelectedItem).EndsWith("Custom", StringComparison.Ordinal);

        protected override void LoadData()
        {
            pathPanel.LoadFromControlInfo(ValueOfControlInfo);

            // An unknown or missing format type shows as the first item, "Text".
            int index = ddlFormatType.Items.IndexOf(ValueOfControlInfo.FormatType ?? string.Empty);
            ddlFormatType.SelectedIndex = index >= 0 ? index : 0;
            txtFormatString.Text = ValueOfControlInfo.FormatString;
            // Set after the index so the box matches the loaded type; the SelectedIndexChanged
            // handler keeps it in step afterwards.
            txtFormatString.Enabled = IsCustomFormat;
        }

        protected override void SaveData()
        {
            pathPanel.SaveToControlInfo(ValueOfControlInfo);

            ValueOfControlInfo.FormatType = (string)ddlFormatType.SelectedItem;
            // Only the custom types use a format string.
            ValueOfControlInfo.FormatString = IsCustomFormat ? txtFormatString.Text : null;
        }

        public override string RichTextHelp => Resources.Help_ValueOf;

        public override string Title => Resources.Title_ValueOf;

        public override System.Drawing.Image Image => WordUtil.GetImage(Globals.ThisAddIn.Application, Resources.Image_ValueOf, 32, 32);

        public override string HelpTopic => Resources.HelpTopic_ValueOf;

        private void ddlFormatType_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtFormatString.Enabled = IsCustomFormat;
        }

        private void ValueOfPanel_Validating(object sender, CancelEventArgs e)
        {
            // The old mark is cleared first, so switching to a non-custom type removes a stale
            // "required" error.
            MiscUtil.CleanControlError(errorProvider, txtFormatString);

            if (IsCustomFormat)
            {
                e.Cancel = MiscUtil.ValidateRequired(errorProvider, txtFormatString, "Format string is required");
            }

            // Runs on both paths, so the outcome is registered even when no check was made.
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
            this.lblFormat = new Label();
            this.ddlFormatType = new ComboBox();
            this.lblCustomFormatString = new Label();
            this.txtFormatString = new TextBox();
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
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Location = new System.Drawing.Point(3, 125);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(50, 13);
            this.lblFormat.TabIndex = 102;
            this.lblFormat.Text = "lblFormat";
            // 
            // ddlFormatType
            // 
            this.ddlFormatType.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ddlFormatType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ddlFormatType.FormattingEnabled = true;
            this.ddlFormatType.Items.AddRange(new object[] {
            "Text",
            "Numeric0",
            "Numeric1",
            "Numeric2",
            "Numeric3",
            "Numeric4",
            "NumericCustom",
            "DateTime",
            "DateTimeShort",
            "DateTimeLong",
            "DateTimeCustom"});
            this.ddlFormatType.Location = new System.Drawing.Point(6, 143);
            this.ddlFormatType.Name = "ddlFormatType";
            this.ddlFormatType.Size = new System.Drawing.Size(284, 21);
            this.ddlFormatType.TabIndex = 103;
            this.ddlFormatType.SelectedIndexChanged += new EventHandler(this.ddlFormatType_SelectedIndexChanged);
            // 
            // lblCustomFormatString
            // 
            this.lblCustomFormatString.AutoSize = true;
            this.lblCustomFormatString.Location = new System.Drawing.Point(3, 175);
            this.lblCustomFormatString.Name = "lblCustomFormatString";
            this.lblCustomFormatString.Size = new System.Drawing.Size(110, 13);
            this.lblCustomFormatString.TabIndex = 104;
            this.lblCustomFormatString.Text = "lblCustomFormatString";
            // 
            // txtFormatString
            // 
            this.txtFormatString.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtFormatString.Location = new System.Drawing.Point(6, 193);
            this.txtFormatString.Name = "txtFormatString";
            this.txtFormatString.Size = new System.Drawing.Size(284, 20);
            this.txtFormatString.TabIndex = 105;
            // 
            // ValueOfPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pathPanel);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.ddlFormatType);
            this.Controls.Add(this.lblCustomFormatString);
            this.Controls.Add(this.txtFormatString);
            this.Name = "ValueOfPanel";
            this.Size = new System.Drawing.Size(297, 225);
            this.Validating += new CancelEventHandler(this.ValueOfPanel_Validating);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
