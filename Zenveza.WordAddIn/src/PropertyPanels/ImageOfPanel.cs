/*
 * Edits an ImageOf control info through a panel with three mutually exclusive image sources and an
 * aspect-ratio lock. The LoadData and SaveData overrides move values between _controlInfo and the
 * controls. LoadData picks the radio button from whichever stored source is non-blank, and
 * SaveData writes only the chosen source and blanks the others. EnableDisableUI enables only the
 * selected source's input, and the lock dropdown only while the checkbox is ticked. It runs after
 * loading and on each radio or checkbox change. Both path panels share one error provider, which
 * the components container owns and disposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.Properties;

namespace Zenveza.WordAddIn.PropertyPanels
{
    /// <summary>
    /// Image panel with three exclusive sources (inline data query, queried address, fixed address)
    /// plus an optional aspect-ratio lock.
    /// </summary>
    public class ImageOfPanel : BasePropertyPanel
    {
        /// <summary>
        /// Owns errorProvider, which is created with this container, so Dispose releases it through
        /// here.
        /// </summary>
        private IContainer components;
        private RadioButton rdPath;
        private RadioButton rdUriPath;
        private RadioButton rdUri;
        private Label lblUri;
        private TextBox txtUri;
        /// <summary>
        /// Query input for the inline source; pathPanelUri below is the same kind of panel for the
        /// queried-address source.
        /// </summary>
        private _PathPanel pathPanelInline;
        private _PathPanel pathPanelUri;
        private ErrorProvider errorProvider;
        private CheckBox cbKeepAspectRatio;
        private ComboBox ddlLockType;
        private Label lblKeepAspectRatioLabel;
        private Label lblLock;

        public ImageOfPanel()
        {
            InitializeComponent();

            // These run after InitializeComponent because the fields are null before it, and
            // because the designer code sets ErrorProvider to null, which these lines override.
            pathPanelInline.Required = true;
            pathPanelInline.ErrorProvider = errorProvider;

            pathPanelUri.Required = true;
            pathPanelUri.ErrorProvider = errorProvider;

            // Resource strings replace placeholder texts such as "rdPath" that the designer code
            // assigns.
            lblUri.Text = Resources.Label_Uri;
            rdPath.Text = Resources.RadioButton_Path_Label;
            rdUri.Text = Resources.RadioButton_Uri_Label;
            rdUriPath.Text = Resources.RadioButton_UriPath_Label;
        }

        /// <summary>
        /// The cast runs on every access, so a _controlInfo of another type throws
        /// InvalidCastException the first time LoadData or SaveData reads it.
        /// </summary>
        internal ImageOfControlInfo ImageOfControlInfo => ((ImageOfControlInfo)_controlInfo);

        protected override void LoadData()
        {
            // The order is UriPath, then Uri, then inline Path. Blank or whitespace-only values
            // count as absent, so an all-empty control opens on the inline option.
            if (!String.IsNullOrWhiteSpace(ImageOfControlInfo.UriPath))
            {
                pathPanelUri.Path = ImageOfControlInfo.UriPath;
                pathPanelUri.SimplePath = ImageOfControlInfo.SimplePath;

                rdPath.Checked = false;
                rdUri.Checked = false;
                rdUriPath.Checked = true;
            }
            else if (!String.IsNullOrWhiteSpace(ImageOfControlInfo.Uri))
            {
                txtUri.Text = ImageOfControlInfo.Uri;

                rdPath.Checked = false;
                rdUriPath.Checked = false;
                rdUri.Checked = true;
            }
            else
            {
                pathPanelInline.Path = ImageOfControlInfo.Path;
                pathPanelInline.SimplePath = ImageOfControlInfo.SimplePath;

                rdUri.Checked = false;
                rdUriPath.Checked = false;
                rdPath.Checked = true;
            }

            // Null counts as "1". Keep-ratio is on only when exactly one flag is "1": LockW "1"
            // with LockH "0" gives index 0 ("Width"), and the reverse gives 1 ("Height"), matching
            // SaveData.
            bool lockW = ImageOfControlInfo.LockW == null || ImageOfControlInfo.LockW == "1";
            bool lockH = ImageOfControlInfo.LockH == null || ImageOfControlInfo.LockH == "1";

            cbKeepAspectRatio.Checked = (lockW != lockH);
            // When both are set, index 0 wins because it is assigned last. When both are "0", the
            // selection is left unchanged.
            if (lockH) ddlLockType.SelectedIndex = 1;
            if (lockW) ddlLockType.SelectedIndex = 0;

            // CheckedChanged fires only on a change, so this call covers values that already match
            // the designer defaults.
            EnableDisableUI();
        }

        /// <summary>
        /// Enabled states come only from the current check states, so calling this repeatedly gives
        /// the same result.
        /// </summary>
        private void EnableDisableUI()
        {
            pathPanelInline.Enabled = rdPath.Checked;
            pathPanelUri.Enabled = rdUriPath.Checked;
            txtUri.Enabled = rdUri.Checked;
            ddlLockType.Enabled = cbKeepAspectRatio.Checked;
        }

        protected override void SaveData()
        {
            // Only the selected path panel's flag is taken, so a flag left set on the unselected
            // panel is not saved.
            bool simplePath = false;
            if (rdPath.Checked)
            {
                simplePath = pathPanelInline.SimplePath;
            }
            else if (rdUriPath.Checked)
            {
                simplePath = pathPanelUri.SimplePath;
            }

            // Unselected sources are cleared so LoadData reopens the chosen one. A blank fixed
            // address reopens as inline.
            ImageOfControlInfo.Path = rdPath.Checked ? pathPanelInline.Path : String.Empty;
            ImageOfControlInfo.Uri = rdUri.Checked ? txtUri.Text : String.Empty;
            ImageOfControlInfo.UriPath = rdUriPath.Checked ? pathPanelUri.Path : String.Empty;
            // This stays false for the fixed-address option.
            ImageOfControlInfo.SimplePath = simplePath;

            // Both flags "1" stores "not kept", and LoadData reads that back as unchecked.
            if (!cbKeepAspectRatio.Checked)
            {
                ImageOfControlInfo.LockH = "1";
                ImageOfControlInfo.LockW = "1";
            }
            else
            {
                ImageOfControlInfo.LockW = ddlLockType.SelectedIndex == 0 ? "1" : "0";
                ImageOfControlInfo.LockH = ddlLockType.SelectedIndex == 1 ? "1" : "0";
            }
        }

        public override string RichTextHelp => Resources.Help_ImageOf;

        public override string Title => Resources.Title_ImageOf;

        public override System.Drawing.Image Image => WordUtil.GetImage(Globals.ThisAddIn.Application, Resources.Image_ImageOf, 32, 32);

        public override string HelpTopic => Resources.HelpTopic_ImageOf;

        /// <summary>
        /// All three radio buttons share this handler. A switch fires it twice, once for the button
        /// that unchecks and once for the one that checks. That is harmless because EnableDisableUI
        /// only reads state.
        /// </summary>
        private void rdCheckedChanged(object sender, EventArgs e)
        {
            EnableDisableUI();
        }

        private void cbKeepAspectRatio_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableUI();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// rdPath starts checked and ddlLockType starts disabled, but both path panels and txtUri
        /// start enabled until LoadData calls EnableDisableUI. The three radio buttons share this
        /// panel as parent, so WinForms keeps only one of them checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.rdPath = new RadioButton();
            this.rdUriPath = new RadioButton();
            this.rdUri = new RadioButton();
            this.lblUri = new Label();
            this.txtUri = new TextBox();
            this.pathPanelInline = new _PathPanel();
            this.pathPanelUri = new _PathPanel();
            this.errorProvider = new ErrorProvider(this.components);
            this.ddlLockType = new ComboBox();
            this.cbKeepAspectRatio = new CheckBox();
            this.lblKeepAspectRatioLabel = new Label();
            this.lblLock = new Label();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // rdPath
            // 
            this.rdPath.AutoSize = true;
            this.rdPath.Checked = true;
            this.rdPath.Location = new System.Drawing.Point(4, 4);
            this.rdPath.Name = "rdPath";
            this.rdPath.Size = new System.Drawing.Size(56, 17);
            this.rdPath.TabIndex = 103;
            this.rdPath.TabStop = true;
            this.rdPath.Text = "rdPath";
            this.rdPath.UseVisualStyleBackColor = true;
            this.rdPath.CheckedChanged += new EventHandler(this.rdCheckedChanged);
            // 
            // rdUriPath
            // 
            this.rdUriPath.AutoSize = true;
            this.rdUriPath.Location = new System.Drawing.Point(4, 150);
            this.rdUriPath.Name = "rdUriPath";
            this.rdUriPath.Size = new System.Drawing.Size(69, 17);
            this.rdUriPath.TabIndex = 104;
            this.rdUriPath.TabStop = true;
            this.rdUriPath.Text = "rdUriPath";
            this.rdUriPath.UseVisualStyleBackColor = true;
            this.rdUriPath.CheckedChanged += new EventHandler(this.rdCheckedChanged);
            // 
            // rdUri
            // 
            this.rdUri.AutoSize = true;
            this.rdUri.Location = new System.Drawing.Point(4, 296);
            this.rdUri.Name = "rdUri";
            this.rdUri.Size = new System.Drawing.Size(47, 17);
            this.rdUri.TabIndex = 105;
            this.rdUri.TabStop = true;
            this.rdUri.Text = "rdUri";
            this.rdUri.UseVisualStyleBackColor = true;
            this.rdUri.CheckedChanged += new EventHandler(this.rdCheckedChanged);
            // 
            // lblUri
            // 
            this.lblUri.AutoSize = true;
            this.lblUri.Location = new System.Drawing.Point(30, 325);
            this.lblUri.Name = "lblUri";
            this.lblUri.Size = new System.Drawing.Size(30, 13);
            this.lblUri.TabIndex = 108;
            this.lblUri.Text = "lblUri";
            // 
            // txtUri
            // 
            this.txtUri.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.txtUri.Location = new System.Drawing.Point(33, 346);
            this.txtUri.Name = "txtUri";
            this.txtUri.Size = new System.Drawing.Size(226, 20);
            this.txtUri.TabIndex = 109;
            // 
            // pathPanelInline
            // 
            this.pathPanelInline.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.pathPanelInline.ErrorProvider = null;
            this.pathPanelInline.Location = new System.Drawing.Point(25, 27);
            this.pathPanelInline.Name = "pathPanelInline";
            this.pathPanelInline.Path = null;
            this.pathPanelInline.QueryLabel = "Query:";
            this.pathPanelInline.Required = true;
            this.pathPanelInline.SimplePath = false;
            this.pathPanelInline.Size = new System.Drawing.Size(255, 117);
            this.pathPanelInline.TabIndex = 110;
            // 
            // pathPanelUri
            // 
            this.pathPanelUri.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.pathPanelUri.ErrorProvider = null;
            this.pathPanelUri.Location = new System.Drawing.Point(25, 173);
            this.pathPanelUri.Name = "pathPanelUri";
            this.pathPanelUri.Path = null;
            this.pathPanelUri.QueryLabel = "Query:";
            this.pathPanelUri.Required = true;
            this.pathPanelUri.SimplePath = false;
            this.pathPanelUri.Size = new System.Drawing.Size(255, 117);
            this.pathPanelUri.TabIndex = 111;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // ddlLockType
            // 
            this.ddlLockType.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.ddlLockType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ddlLockType.Enabled = false;
            this.ddlLockType.FormattingEnabled = true;
            this.ddlLockType.Items.AddRange(new object[] {
            "Width",
            "Height"});
            this.ddlLockType.Location = new System.Drawing.Point(70, 421);
            this.ddlLockType.MinimumSize = new System.Drawing.Size(120, 0);
            this.ddlLockType.Name = "ddlLockType";
            this.ddlLockType.Size = new System.Drawing.Size(189, 21);
            this.ddlLockType.TabIndex = 112;
            // 
            // cbKeepAspectRatio
            // 
            this.cbKeepAspectRatio.AutoSize = true;
            this.cbKeepAspectRatio.Location = new System.Drawing.Point(6, 395);
            this.cbKeepAspectRatio.Name = "cbKeepAspectRatio";
            this.cbKeepAspectRatio.Size = new System.Drawing.Size(112, 17);
            this.cbKeepAspectRatio.TabIndex = 113;
            this.cbKeepAspectRatio.Text = "Keep aspect ratio:";
            this.cbKeepAspectRatio.UseVisualStyleBackColor = true;
            this.cbKeepAspectRatio.CheckedChanged += new EventHandler(this.cbKeepAspectRatio_CheckedChanged);
            // 
            // lblKeepAspectRatioLabel
            // 
            this.lblKeepAspectRatioLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.lblKeepAspectRatioLabel.Location = new System.Drawing.Point(30, 454);
            this.lblKeepAspectRatioLabel.Name = "lblKeepAspectRatioLabel";
            this.lblKeepAspectRatioLabel.Size = new System.Drawing.Size(229, 47);
            this.lblKeepAspectRatioLabel.TabIndex = 114;
            this.lblKeepAspectRatioLabel.Text = "The locked side of the image will not be resized. Instead the other side will be.";
            // 
            // lblLock
            // 
            this.lblLock.AutoSize = true;
            this.lblLock.Location = new System.Drawing.Point(30, 424);
            this.lblLock.Name = "lblLock";
            this.lblLock.Size = new System.Drawing.Size(34, 13);
            this.lblLock.TabIndex = 115;
            this.lblLock.Text = "Lock:";
            // 
            // ImageOfPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblLock);
            this.Controls.Add(this.lblKeepAspectRatioLabel);
            this.Controls.Add(this.cbKeepAspectRatio);
            this.Controls.Add(this.ddlLockType);
            this.Controls.Add(this.pathPanelUri);
            this.Controls.Add(this.pathPanelInline);
            this.Controls.Add(this.lblUri);
            this.Controls.Add(this.txtUri);
            this.Controls.Add(this.rdUri);
            this.Controls.Add(this.rdUriPath);
            this.Controls.Add(this.rdPath);
            this.Name = "ImageOfPanel";
            this.Size = new System.Drawing.Size(280, 542);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
