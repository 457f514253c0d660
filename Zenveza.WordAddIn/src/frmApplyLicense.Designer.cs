namespace Zenveza.WordAddIn
{
    partial class frmApplyLicense
    {
        private System.ComponentModel.IContainer components = null;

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
            this.rdFree = new System.Windows.Forms.RadioButton();
            this.rdKey = new System.Windows.Forms.RadioButton();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.btnLoadFile = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rdFree
            // 
            this.rdFree.AutoSize = true;
            this.rdFree.Checked = true;
            this.rdFree.Location = new System.Drawing.Point(12, 12);
            this.rdFree.Name = "rdFree";
            this.rdFree.Size = new System.Drawing.Size(100, 17);
            this.rdFree.TabIndex = 0;
            this.rdFree.TabStop = true;
            this.rdFree.Text = "Free license";
            this.rdFree.UseVisualStyleBackColor = true;
            // 
            // rdKey
            // 
            this.rdKey.AutoSize = true;
            this.rdKey.Location = new System.Drawing.Point(12, 35);
            this.rdKey.Name = "rdKey";
            this.rdKey.Size = new System.Drawing.Size(100, 17);
            this.rdKey.TabIndex = 1;
            this.rdKey.Text = "License key:";
            this.rdKey.UseVisualStyleBackColor = true;
            this.rdKey.CheckedChanged += new System.EventHandler(this.rdKey_CheckedChanged);
            // 
            // txtKey
            // 
            this.txtKey.Enabled = false;
            this.txtKey.Location = new System.Drawing.Point(30, 58);
            this.txtKey.Multiline = true;
            this.txtKey.Name = "txtKey";
            this.txtKey.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtKey.Size = new System.Drawing.Size(342, 100);
            this.txtKey.TabIndex = 2;
            // 
            // btnLoadFile
            // 
            this.btnLoadFile.Enabled = false;
            this.btnLoadFile.Location = new System.Drawing.Point(30, 164);
            this.btnLoadFile.Name = "btnLoadFile";
            this.btnLoadFile.Size = new System.Drawing.Size(120, 23);
            this.btnLoadFile.TabIndex = 3;
            this.btnLoadFile.Text = "Load from file...";
            this.btnLoadFile.UseVisualStyleBackColor = true;
            this.btnLoadFile.Click += new System.EventHandler(this.btnLoadFile_Click);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(297, 164);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 198);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(360, 40);
            this.lblStatus.TabIndex = 5;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(297, 244);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // frmApplyLicense
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(384, 279);
            this.Controls.Add(this.rdFree);
            this.Controls.Add(this.rdKey);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(this.btnLoadFile);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmApplyLicense";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "License";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton rdFree;
        private System.Windows.Forms.RadioButton rdKey;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.Button btnLoadFile;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnClose;
    }
}
