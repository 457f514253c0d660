namespace Zenveza.WordAddIn
{
    partial class frmTestTemplate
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
            this.lblDataFilename = new System.Windows.Forms.Label();
            this.txtDataFilename = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblOutputFormat = new System.Windows.Forms.Label();
            this.ddlOutputFormat = new System.Windows.Forms.ComboBox();
            this.cbShowProcessingLog = new System.Windows.Forms.CheckBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.cbRememberPassword = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDataFilename
            // 
            this.lblDataFilename.AutoSize = true;
            this.lblDataFilename.Location = new System.Drawing.Point(12, 15);
            this.lblDataFilename.Name = "lblDataFilename";
            this.lblDataFilename.Size = new System.Drawing.Size(150, 13);
            this.lblDataFilename.TabIndex = 0;
            this.lblDataFilename.Text = "Data file (.xml or .json):";
            // 
            // txtDataFilename
            // 
            this.txtDataFilename.Location = new System.Drawing.Point(15, 33);
            this.txtDataFilename.Name = "txtDataFilename";
            this.txtDataFilename.Size = new System.Drawing.Size(330, 20);
            this.txtDataFilename.TabIndex = 1;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(351, 31);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblOutputFormat
            // 
            this.lblOutputFormat.AutoSize = true;
            this.lblOutputFormat.Location = new System.Drawing.Point(12, 68);
            this.lblOutputFormat.Name = "lblOutputFormat";
            this.lblOutputFormat.Size = new System.Drawing.Size(75, 13);
            this.lblOutputFormat.TabIndex = 3;
            this.lblOutputFormat.Text = "Output format:";
            // 
            // ddlOutputFormat
            // 
            this.ddlOutputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlOutputFormat.Items.AddRange(new object[] {
            "DOCX",
            "PDF",
            "XPS"});
            this.ddlOutputFormat.Location = new System.Drawing.Point(15, 86);
            this.ddlOutputFormat.Name = "ddlOutputFormat";
            this.ddlOutputFormat.Size = new System.Drawing.Size(120, 21);
            this.ddlOutputFormat.TabIndex = 4;
            // 
            // cbShowProcessingLog
            // 
            this.cbShowProcessingLog.AutoSize = true;
            this.cbShowProcessingLog.Location = new System.Drawing.Point(15, 120);
            this.cbShowProcessingLog.Name = "cbShowProcessingLog";
            this.cbShowProcessingLog.Size = new System.Drawing.Size(150, 17);
            this.cbShowProcessingLog.TabIndex = 5;
            this.cbShowProcessingLog.Text = "Show the processing log";
            this.cbShowProcessingLog.UseVisualStyleBackColor = true;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 150);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(200, 13);
            this.lblPassword.TabIndex = 6;
            this.lblPassword.Text = "Password of the result (blank for none):";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(15, 168);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(200, 20);
            this.txtPassword.TabIndex = 7;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // cbRememberPassword
            // 
            this.cbRememberPassword.AutoSize = true;
            this.cbRememberPassword.Location = new System.Drawing.Point(15, 196);
            this.cbRememberPassword.Name = "cbRememberPassword";
            this.cbRememberPassword.Size = new System.Drawing.Size(150, 17);
            this.cbRememberPassword.TabIndex = 8;
            this.cbRememberPassword.Text = "Remember the password";
            this.cbRememberPassword.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(270, 230);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "Generate";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(351, 230);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmTestTemplate
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(438, 265);
            this.Controls.Add(this.lblDataFilename);
            this.Controls.Add(this.txtDataFilename);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lblOutputFormat);
            this.Controls.Add(this.ddlOutputFormat);
            this.Controls.Add(this.cbShowProcessingLog);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.cbRememberPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTestTemplate";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Generate Document";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblDataFilename;
        private System.Windows.Forms.TextBox txtDataFilename;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblOutputFormat;
        private System.Windows.Forms.ComboBox ddlOutputFormat;
        private System.Windows.Forms.CheckBox cbShowProcessingLog;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox cbRememberPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
