namespace Zenveza.WordAddIn
{
    partial class frmProcessingLog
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
            this.lblTemplateName = new System.Windows.Forms.Label();
            this.lvLog = new System.Windows.Forms.ListView();
            this.colElement = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colResult = new System.Windows.Forms.ColumnHeader();
            this.colQueryResult = new System.Windows.Forms.ColumnHeader();
            this.colDetails = new System.Windows.Forms.ColumnHeader();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTemplateName
            // 
            this.lblTemplateName.AutoSize = true;
            this.lblTemplateName.Location = new System.Drawing.Point(12, 12);
            this.lblTemplateName.Name = "lblTemplateName";
            this.lblTemplateName.Size = new System.Drawing.Size(0, 13);
            this.lblTemplateName.TabIndex = 0;
            // 
            // lvLog
            // 
            this.lvLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colElement,
            this.colType,
            this.colResult,
            this.colQueryResult,
            this.colDetails});
            this.lvLog.FullRowSelect = true;
            this.lvLog.Location = new System.Drawing.Point(12, 32);
            this.lvLog.Name = "lvLog";
            this.lvLog.Size = new System.Drawing.Size(760, 380);
            this.lvLog.TabIndex = 1;
            this.lvLog.View = System.Windows.Forms.View.Details;
            // 
            // colElement
            // 
            this.colElement.Text = "Element";
            this.colElement.Width = 120;
            // 
            // colType
            // 
            this.colType.Text = "Type";
            this.colType.Width = 90;
            // 
            // colResult
            // 
            this.colResult.Text = "Result";
            this.colResult.Width = 70;
            // 
            // colQueryResult
            // 
            this.colQueryResult.Text = "Query result";
            this.colQueryResult.Width = 200;
            // 
            // colDetails
            // 
            this.colDetails.Text = "Details";
            this.colDetails.Width = 270;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(697, 420);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // frmProcessingLog
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(784, 455);
            this.Controls.Add(this.lblTemplateName);
            this.Controls.Add(this.lvLog);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.Name = "frmProcessingLog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Processing Log";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblTemplateName;
        private System.Windows.Forms.ListView lvLog;
        private System.Windows.Forms.ColumnHeader colElement;
        private System.Windows.Forms.ColumnHeader colType;
        private System.Windows.Forms.ColumnHeader colResult;
        private System.Windows.Forms.ColumnHeader colQueryResult;
        private System.Windows.Forms.ColumnHeader colDetails;
        private System.Windows.Forms.Button btnClose;
    }
}
