/*
 * Edits a barcode control's settings: a required query path through the embedded path panel, a
 * format from a fixed list, a default value, and optional left padding with one character up to a
 * length. LoadData copies the control info into the controls and SaveData writes them back, both
 * reached through the base class's ControlInfo property. UpdatePadLeftUI runs after loading and
 * whenever the format or padding checkbox changes, and forces fixed padding for EAN-13.
 */
using Zenveza.Api.ControlInfo;
using System;
using System.Windows.Forms;

namespace Zenveza.WordAddIn.PropertyPanels
{
    public class BarcodeOfPanel : BasePropertyPanel
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.ComboBox ddlFormat;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private _PathPanel pathPanel;
        private System.Windows.Forms.GroupBox grpFormat;
        private System.Windows.Forms.TextBox txtPadLeft;
        private System.Windows.Forms.CheckBox cbPadLeftEnabled;
        private System.Windows.Forms.Label lblDefaultValue;
        private System.Windows.Forms.TextBox txtDefaultValue;
        private System.Windows.Forms.NumericUpDown padLeftMaxLength;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;

        public BarcodeOfPanel() : base()
        {
            InitializeComponent();

            // The path panel reports its validation errors through this panel's error provider, so
            // the icons appear on this form.
            pathPanel.Required = true;
            pathPanel.ErrorProvider = errorProvider;

            lblFormat.Text = Properties.Resources.Label_Format;
        }

        internal BarcodeOfControlInfo BarcodeOfControlInfo
        {
            get { return (BarcodeOfControlInfo)_controlInfo; }
        }

        protected override void LoadData()
        {
            pathPanel.LoadFromControlInfo(BarcodeOfControlInfo);

            // Falls back to the first format, QR, when the stored Format matches no item,
            // including when it is null.
            ddlFormat.SelectedItem = ddlFormat.Items[0];
            for (int i = 0; i < ddlFormat.Items.Count; i++)
            {
                if ((string)ddlFormat.Items[i] == BarcodeOfControlInfo.Format)
                {
                    ddlFormat.SelectedIndex = i;
                }
            }

            txtDefaultValue.Text = BarcodeOfControlInfo.DefaultValue;

            // Padding counts as enabled only with both a non-empty character and a positive
            // length; a stored length of 0 means off.
            cbPadLeftEnabled.Checked = !string.IsNullOrEmpty(BarcodeOfControlInfo.PadLeftChar) && BarcodeOfControlInfo.PadLeftMaxLength > 0;
            txtPadLeft.Text = BarcodeOfControlInfo.PadLeftChar;
            // The spinner accepts only 2 to 12, so a length of 0 or less is shown as the minimum,
            // 2.
            padLeftMaxLength.Value = BarcodeOfControlInfo.PadLeftMaxLength > 0 ? BarcodeOfControlInfo.PadLeftMaxLength : padLeftMaxLength.Minimum;

            // Runs last so that EAN-13's forced padding overrides the values just loaded and the
            // enabled states match the checkbox.
            UpdatePadLeftUI();
        }

        protected override void SaveData()
        {
            pathPanel.SaveToControlInfo(BarcodeOfControlInfo);

            BarcodeOfControlInfo.Format = (string)ddlFormat.SelectedItem;
            BarcodeOfControlInfo.DefaultValue = txtDefaultValue.Text;

            BarcodeOfControlInfo.PadLeftChar = txtPadLeft.Text;
            // Disabled padding is saved as length 0 while the character is still written, which
            // matches the test LoadData uses.
            BarcodeOfControlInfo.PadLeftMaxLength = cbPadLeftEnabled.Checked ? Convert.ToInt32(padLeftMaxLength.Value) : 0;
        }

        public override string RichTextHelp
        {
            get { return Properties.Resources.Help_BarcodeOf; }
        }

        public override string Title
        {
            get { return Properties.Resources.Title_BarcodeOf; }
        }

        public override System.Drawing.Image Image
        {
            get { return WordUtil.GetImage(Globals.ThisAddIn.Application, Properties.Resources.Image_BarcodeOf, 32, 32); }
        }

        public override string HelpTopic
        {
            get
            {
                return Properties.Resources.HelpTopic_BarcodeOf;
            }
        }

        private void ddlFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdatePadLeftUI();
        }

        private void cbPadLeftEnabled_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdatePadLeftUI();
        }

        private void UpdatePadLeftUI()
        {
            // EAN-13 always gets padding with '0' to length 12; setting Checked raises
            // CheckedChanged, which re-enters this method once and stops there because the box is
            // already checked.
            if ((string)ddlFormat.SelectedItem == "EAN-13")
            {
                cbPadLeftEnabled.Checked = true;

                padLeftMaxLength.Value = 12;
                txtPadLeft.Text = "0";
            }

            padLeftMaxLength.Enabled = cbPadLeftEnabled.Checked;
            txtPadLeft.Enabled = cbPadLeftEnabled.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((this.components != null))
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblFormat = new System.Windows.Forms.Label();
            this.ddlFormat = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.pathPanel = new PropertyPanels._PathPanel();
            this.grpFormat = new System.Windows.Forms.GroupBox();
            this.padLeftMaxLength = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPadLeft = new System.Windows.Forms.TextBox();
            this.cbPadLeftEnabled = new System.Windows.Forms.CheckBox();
            this.lblDefaultValue = new System.Windows.Forms.Label();
            this.txtDefaultValue = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.grpFormat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.padLeftMaxLength)).BeginInit();
            this.SuspendLayout();
            // 
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Location = new System.Drawing.Point(14, 22);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(49, 13);
            this.lblFormat.TabIndex = 3;
            this.lblFormat.Text = "lblFormat";
            // 
            // ddlFormat
            // 
            this.ddlFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlFormat.FormattingEnabled = true;
            this.ddlFormat.Items.AddRange(new object[] {
            "QR",
            "CODE-128",
            "CODE-39",
            "EAN-13",
            "ITF",
            "AZTEC"});
            this.ddlFormat.Location = new System.Drawing.Point(17, 45);
            this.ddlFormat.MinimumSize = new System.Drawing.Size(179, 0);
            this.ddlFormat.Name = "ddlFormat";
            this.ddlFormat.Size = new System.Drawing.Size(191, 21);
            this.ddlFormat.TabIndex = 101;
            this.ddlFormat.SelectedIndexChanged += new System.EventHandler(this.ddlFormat_SelectedIndexChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // pathPanel
            // 
            this.pathPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pathPanel.ErrorProvider = null;
            this.pathPanel.Location = new System.Drawing.Point(0, 0);
            this.pathPanel.Name = "pathPanel";
            this.pathPanel.Path = null;
            this.pathPanel.QueryLabel = "Query:";
            this.pathPanel.Required = true;
            this.pathPanel.SimplePath = false;
            this.pathPanel.Size = new System.Drawing.Size(278, 108);
            this.pathPanel.TabIndex = 103;
            // 
            // grpFormat
            // 
            this.grpFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpFormat.Controls.Add(this.padLeftMaxLength);
            this.grpFormat.Controls.Add(this.label2);
            this.grpFormat.Controls.Add(this.label1);
            this.grpFormat.Controls.Add(this.txtPadLeft);
            this.grpFormat.Controls.Add(this.cbPadLeftEnabled);
            this.grpFormat.Controls.Add(this.lblDefaultValue);
            this.grpFormat.Controls.Add(this.txtDefaultValue);
            this.grpFormat.Controls.Add(this.ddlFormat);
            this.grpFormat.Controls.Add(this.lblFormat);
            this.grpFormat.Location = new System.Drawing.Point(0, 115);
            this.grpFormat.Margin = new System.Windows.Forms.Padding(0);
            this.grpFormat.Name = "grpFormat";
            this.grpFormat.Padding = new System.Windows.Forms.Padding(0);
            this.grpFormat.Size = new System.Drawing.Size(278, 246);
            this.grpFormat.TabIndex = 104;
            this.grpFormat.TabStop = false;
            this.grpFormat.Text = "Formatting";
            // 
            // padLeftMaxLength
            // 
            this.padLeftMaxLength.Location = new System.Drawing.Point(81, 198);
            this.padLeftMaxLength.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.padLeftMaxLength.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.padLeftMaxLength.Name = "padLeftMaxLength";
            this.padLeftMaxLength.Size = new System.Drawing.Size(65, 20);
            this.padLeftMaxLength.TabIndex = 109;
            this.padLeftMaxLength.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(34, 200);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 107;
            this.label2.Text = "Length:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 170);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 106;
            this.label1.Text = "Char:";
            // 
            // txtPadLeft
            // 
            this.txtPadLeft.Location = new System.Drawing.Point(81, 167);
            this.txtPadLeft.MaxLength = 1;
            this.txtPadLeft.Name = "txtPadLeft";
            this.txtPadLeft.Size = new System.Drawing.Size(29, 20);
            this.txtPadLeft.TabIndex = 105;
            // 
            // cbPadLeftEnabled
            // 
            this.cbPadLeftEnabled.AutoSize = true;
            this.cbPadLeftEnabled.Location = new System.Drawing.Point(17, 145);
            this.cbPadLeftEnabled.Name = "cbPadLeftEnabled";
            this.cbPadLeftEnabled.Size = new System.Drawing.Size(62, 17);
            this.cbPadLeftEnabled.TabIndex = 104;
            this.cbPadLeftEnabled.Text = "Pad left";
            this.cbPadLeftEnabled.UseVisualStyleBackColor = true;
            this.cbPadLeftEnabled.CheckedChanged += new System.EventHandler(this.cbPadLeftEnabled_CheckedChanged);
            // 
            // lblDefaultValue
            // 
            this.lblDefaultValue.AutoSize = true;
            this.lblDefaultValue.Location = new System.Drawing.Point(14, 83);
            this.lblDefaultValue.Name = "lblDefaultValue";
            this.lblDefaultValue.Size = new System.Drawing.Size(73, 13);
            this.lblDefaultValue.TabIndex = 102;
            this.lblDefaultValue.Text = "Default value:";
            // 
            // txtDefaultValue
            // 
            this.txtDefaultValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDefaultValue.Location = new System.Drawing.Point(17, 105);
            this.txtDefaultValue.Name = "txtDefaultValue";
            this.txtDefaultValue.Size = new System.Drawing.Size(243, 20);
            this.txtDefaultValue.TabIndex = 103;
            // 
            // BarcodeOfPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpFormat);
            this.Controls.Add(this.pathPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BarcodeOfPanel";
            this.Size = new System.Drawing.Size(281, 371);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.grpFormat.ResumeLayout(false);
            this.grpFormat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.padLeftMaxLength)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
