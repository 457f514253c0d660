/*
 * Edits one query string and its syntax flag, and copies both to and from a lanraVikControlInfo's
 * Path and SimplePath. Path and SimplePath read and write the text box and checkbox directly, so
 * the panel keeps no separate copy of them. On Validating it clears its old error, checks presence
 * and then syntax through MiscUtil with the ErrorProvider its owner assigned, and cancels the
 * event when a check fails.
 */
using System;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;

namespace Zenveza.WordAddIn.PropertyPanels
{
    /// <summary>
    /// Reusable query editor: a query text box and an advanced-syntax (XPath) switch, with its own
    /// validation.
    /// </summary>
    public class _PathPanel : System.Windows.Forms.UserControl
    {
        System.ComponentModel.IContainer components;

        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.GroupBox grpPath;
        private System.Windows.Forms.Label lblQuery;
        private System.Windows.Forms.CheckBox cbAdvancedSyntax;

        public _PathPanel()
            : base()
        {
            // InitializeComponent also hooks _PathPanel_Validating, so the checks run whenever
            // this control validates.
            InitializeComponent();

            // A query is required unless the owning panel turns this off.
            this.Required = true;
        }

        /// <summary>
        /// Read only in _PathPanel_Validating; when false, a blank query passes validation.
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// Null until the owning panel assigns its own provider.
        /// </summary>
        public ErrorProvider ErrorProvider { get; set; }

        /// <summary>
        /// Writes straight to lblQuery, so an owner's value replaces the default "Query:".
        /// </summary>
        public string QueryLabel
        {
            get { return lblQuery.Text; }
            set { lblQuery.Text = value; }
        }

        public void LoadFromControlInfo(lanraVikControlInfo ctrlInfo)
        {
            // Both copy methods throw before touching anything, so a null argument leaves the
            // panel and the control info unchanged.
            if (ctrlInfo == null)
                throw new ArgumentNullException("ctrlInfo");

            this.Path = ctrlInfo.Path;
            this.SimplePath = ctrlInfo.SimplePath;
        }

        public void SaveToControlInfo(lanraVikControlInfo ctrlInfo)
        {
            if (ctrlInfo == null)
                throw new ArgumentNullException("ctrlInfo");

            // Blank text is saved as null, not as an empty string, because Path maps blank to
            // null.
            ctrlInfo.Path = this.Path;
            ctrlInfo.SimplePath = this.SimplePath;
        }

        /// <summary>
        /// This is the inverse of the advanced-syntax checkbox, which starts checked, so SimplePath
        /// starts false.
        /// </summary>
        public bool SimplePath
        {
            get { return !cbAdvancedSyntax.Checked; }
            set { cbAdvancedSyntax.Checked = !value; }
        }

        /// <summary>
        /// Reading trims and returns null for blank text, e.g. "  /a/b " gives "/a/b". Writing null
        /// or blank shows an empty box.
        /// </summary>
        public string Path
        {
            get
            {
                string path = txtPath.Text.Trim();
                return !string.IsNullOrWhiteSpace(path) ? path : null;
            }
            set
            {
                txtPath.Text = string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim();
            }
        }

        private void _PathPanel_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clears the previous error first so a corrected query does not keep an old message.
            MiscUtil.CleanControlError(ErrorProvider, this.txtPath);

            // The !hasError guards let the syntax check run only after the required check has
            // passed.
            bool hasError = false;

            // A disabled panel skips both checks but still registers its result.
            if (this.Enabled)
            {
                if (!hasError && this.Required)
                {
                    // This check gets the raw text box, while the syntax check below gets the
                    // trimmed Path; a true return counts as an error.
                    hasError = MiscUtil.ValidateRequired(ErrorProvider, this.txtPath, "Query is required");
                }

                // An empty query reaches here only when it is not required, and it is then
                // accepted without a syntax check.
                if (!hasError && !string.IsNullOrWhiteSpace(this.Path))
                {
                    hasError = MiscUtil.ValidateQuery(ErrorProvider, this.txtPath, this.Path, this.SimplePath, "Query is not valid: {0}");
                }
            }

            // A failed check cancels the event, so Windows Forms treats this control as invalid;
            // the result is then registered through MiscUtil.
            e.Cancel = hasError;
            MiscUtil.RegisterValidatingResult(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is never assigned in InitializeComponent, so it stays null and only
                // base.Dispose runs.
                if ((this.components != null))
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtPath = new System.Windows.Forms.TextBox();
            this.grpPath = new System.Windows.Forms.GroupBox();
            this.lblQuery = new System.Windows.Forms.Label();
            this.cbAdvancedSyntax = new System.Windows.Forms.CheckBox();
            this.grpPath.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPath
            // 
            this.txtPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPath.Location = new System.Drawing.Point(17, 43);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(255, 20);
            this.txtPath.TabIndex = 4;
            // 
            // grpPath
            // 
            this.grpPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpPath.Controls.Add(this.lblQuery);
            this.grpPath.Controls.Add(this.cbAdvancedSyntax);
            this.grpPath.Controls.Add(this.txtPath);
            this.grpPath.Location = new System.Drawing.Point(0, 3);
            this.grpPath.Name = "grpPath";
            this.grpPath.Size = new System.Drawing.Size(290, 103);
            this.grpPath.TabIndex = 5;
            this.grpPath.TabStop = false;
            this.grpPath.Text = "Data Query";
            // 
            // lblQuery
            // 
            this.lblQuery.AutoSize = true;
            this.lblQuery.Location = new System.Drawing.Point(14, 23);
            this.lblQuery.Name = "lblQuery";
            this.lblQuery.Size = new System.Drawing.Size(38, 13);
            this.lblQuery.TabIndex = 6;
            this.lblQuery.Text = "Query:";
            // 
            // cbAdvancedSyntax
            // 
            this.cbAdvancedSyntax.AutoSize = true;
            this.cbAdvancedSyntax.Checked = true;
            this.cbAdvancedSyntax.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAdvancedSyntax.Location = new System.Drawing.Point(17, 68);
            this.cbAdvancedSyntax.Name = "cbAdvancedSyntax";
            this.cbAdvancedSyntax.Size = new System.Drawing.Size(167, 17);
            this.cbAdvancedSyntax.TabIndex = 5;
            this.cbAdvancedSyntax.Text = "Use advanced syntax (XPath)";
            this.cbAdvancedSyntax.UseVisualStyleBackColor = true;
            // 
            // _PathPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpPath);
            this.Name = "_PathPanel";
            this.Size = new System.Drawing.Size(290, 117);
            this.Validating += new System.ComponentModel.CancelEventHandler(this._PathPanel_Validating);
            this.grpPath.ResumeLayout(false);
            this.grpPath.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
