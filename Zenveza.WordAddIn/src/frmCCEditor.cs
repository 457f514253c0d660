/*
 * Hosts a lanraVikControlInfoEditor in a fixed-layout window and passes the part and the control
 * info set straight through to it. The Close button is both the Accept and the Cancel button and
 * carries DialogResult.Cancel, so Enter, Escape or a click ends a modal session, and its Click
 * handler first saves the panel being edited.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;
using DocumentFormat.OpenXml.Packaging;

namespace Zenveza.WordAddIn
{
    public class frmCCEditor : Form
    {
        private IContainer components;
        private Button btnClose;
        private lanraVikControlInfoEditor ucCCEditor;

        public frmCCEditor()
        {
            InitializeComponent();
        }

        public OpenXmlPart OpenXmlPart
        {
            set { this.ucCCEditor.OpenXmlPart = value; }
            get { return ucCCEditor.OpenXmlPart; }
        }

        public lanraVikControlInfoSet ControlInfoSet
        {
            set { this.ucCCEditor.ControlInfoSet = value; }
            get { return ucCCEditor.ControlInfoSet; }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.ucCCEditor.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnClose = new Button();
            this.ucCCEditor = new lanraVikControlInfoEditor();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(12, 741);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(153, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // ucCCEditor
            // 
            this.ucCCEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ucCCEditor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ucCCEditor.ControlInfoSet = null;
            this.ucCCEditor.Location = new Point(12, 12);
            this.ucCCEditor.MinimumSize = new Size(650, 725);
            this.ucCCEditor.Name = "ucCCEditor";
            this.ucCCEditor.OpenXmlPart = null;
            this.ucCCEditor.SelectedControlInfo = null;
            this.ucCCEditor.Size = new Size(650, 725);
            this.ucCCEditor.TabIndex = 3;
            // 
            // frmCCEditor
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(674, 776);
            this.Controls.Add(this.ucCCEditor);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(690, 815);
            this.Name = "frmCCEditor";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Zenveza Direct Editor";
            this.ResumeLayout(false);
        }
    }
}
