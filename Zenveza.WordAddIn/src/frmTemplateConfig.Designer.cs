namespace Zenveza.WordAddIn
{
    partial class frmTemplateConfig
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
            this.lblCulture = new System.Windows.Forms.Label();
            this.ddlCulture = new System.Windows.Forms.ComboBox();
            this.lblNamespaces = new System.Windows.Forms.Label();
            this.gridNamespaces = new System.Windows.Forms.DataGridView();
            this.colPrefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUri = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridNamespaces)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCulture
            // 
            this.lblCulture.AutoSize = true;
            this.lblCulture.Location = new System.Drawing.Point(12, 15);
            this.lblCulture.Name = "lblCulture";
            this.lblCulture.Size = new System.Drawing.Size(230, 13);
            this.lblCulture.TabIndex = 0;
            this.lblCulture.Text = "Culture (blank for the culture of the machine):";
            // 
            // ddlCulture
            // 
            this.ddlCulture.Location = new System.Drawing.Point(15, 33);
            this.ddlCulture.Name = "ddlCulture";
            this.ddlCulture.Size = new System.Drawing.Size(150, 21);
            this.ddlCulture.TabIndex = 1;
            // 
            // lblNamespaces
            // 
            this.lblNamespaces.AutoSize = true;
            this.lblNamespaces.Location = new System.Drawing.Point(12, 68);
            this.lblNamespaces.Name = "lblNamespaces";
            this.lblNamespaces.Size = new System.Drawing.Size(70, 13);
            this.lblNamespaces.TabIndex = 2;
            this.lblNamespaces.Text = "Namespaces:";
            // 
            // gridNamespaces
            // 
            this.gridNamespaces.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridNamespaces.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridNamespaces.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPrefix,
            this.colUri});
            this.gridNamespaces.Location = new System.Drawing.Point(15, 86);
            this.gridNamespaces.Name = "gridNamespaces";
            this.gridNamespaces.Size = new System.Drawing.Size(457, 200);
            this.gridNamespaces.TabIndex = 3;
            // 
            // colPrefix
            // 
            this.colPrefix.FillWeight = 30F;
            this.colPrefix.HeaderText = "Prefix";
            this.colPrefix.Name = "colPrefix";
            // 
            // colUri
            // 
            this.colUri.FillWeight = 70F;
            this.colUri.HeaderText = "URI";
            this.colUri.Name = "colUri";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(316, 298);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(397, 298);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmTemplateConfig
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(484, 333);
            this.Controls.Add(this.lblCulture);
            this.Controls.Add(this.ddlCulture);
            this.Controls.Add(this.lblNamespaces);
            this.Controls.Add(this.gridNamespaces);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTemplateConfig";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Template Settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTemplateConfig_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.gridNamespaces)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblCulture;
        private System.Windows.Forms.ComboBox ddlCulture;
        private System.Windows.Forms.Label lblNamespaces;
        private System.Windows.Forms.DataGridView gridNamespaces;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPrefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUri;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
