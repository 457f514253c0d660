/*
 * Edits a ForEachControlInfo through two nested _PathPanel editors and three fixed drop-down
 * lists. LoadData copies the main query through pathPanel, copies the sort query fields directly,
 * and selects the list entries that match the stored strings. SaveData writes the same fields back
 * in the same shape. Both path panels share the panel's single ErrorProvider, which the
 * constructor attaches once InitializeComponent has built the controls. Title, help text, help
 * topic and image come from resources.
 */
using Zenveza.Api.ControlInfo;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenveza.WordAddIn.PropertyPanels
{
    /// <summary>
    /// Settings panel for a repeated section: the item query plus an optional sort expression,
    /// order, data type and case order.
    /// </summary>
    public class ForEachPanel : BasePropertyPanel
    {
        /// <summary>
        /// Holds errorProvider, which is created with this container, so disposing the container in
        /// Dispose also disposes the provider.
        /// </summary>
        System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox grpSorting;
        private System.Windows.Forms.ComboBox ddlSortOrder;
        private System.Windows.Forms.Label lblSortOrder;
        private System.Windows.Forms.ComboBox ddlSortDataType;
        private System.Windows.Forms.Label lblSortDataType;
        private System.Windows.Forms.ComboBox ddlSortCaseOrder;
        private System.Windows.Forms.Label lblSortCaseOrder;
        private ErrorProvider errorProvider;
        private _PathPanel pathPanel;
        private _PathPanel pathPanelSortExpression;

        public ForEachPanel() : base()
        {
            // Must run first, because every control field is created here; the lines that follow
            // then replace designer values such as ErrorProvider = null and the placeholder label
            // texts.
            InitializeComponent();

            pathPanel.Required = true;
            // Both path panels report through this one provider, whose ContainerControl is this
            // panel.
            pathPanel.ErrorProvider = errorProvider;

            // The sort expression is optional, and an empty one means no sorting. This overrides
            // the designer's Required = true.
            pathPanelSortExpression.Required = false;
            pathPanelSortExpression.ErrorProvider = errorProvider;

            // Replaces designer placeholder texts such as "lblSortOrder" with resource strings.
            lblSortOrder.Text = Properties.Resources.Label_SortOrder;
            lblSortDataType.Text = Properties.Resources.Label_SortDataType;
            lblSortCaseOrder.Text = Properties.Resources.Label_SortCaseOrder;
        }

        /// <summary>
        /// Casts the base panel's _controlInfo on every read, so a control info of another type
        /// makes any access throw InvalidCastException.
        /// </summary>
        internal ForEachControlInfo ForEachControlInfo
        {
            get { return (ForEachControlInfo)_controlInfo; }
        }

        protected override void LoadData()
        {
            pathPanel.LoadFromControlInfo(ForEachControlInfo);

            // The sort expression is kept in SortSelect and SortSelectSimplePath.
            // LoadFromControlInfo would read the main query's Path instead.
            pathPanelSortExpression.Path = ForEachControlInfo.SortSelect;
            pathPanelSortExpression.SimplePath = ForEachControlInfo.SortSelectSimplePath;

            // Each list falls back to its first item ("ascending", "text", "upper-first") when the
            // stored value is null or unknown.
            ddlSortOrder.SelectedItem = ddlSortOrder.Items[0];
            // The string comparison is ordinal and case-sensitive: a stored "descending" selects
            // index 1, while "Descending" matches nothing and leaves "ascending" selected.
            for (int i = 0; i < ddlSortOrder.Items.Count; i++)
            {
                if ((string)ddlSortOrder.Items[i] == ForEachControlInfo.SortOrder)
                {
                    ddlSortOrder.SelectedIndex = i;
                }
            }

            ddlSortDataType.SelectedItem = ddlSortDataType.Items[0];
            for (int i = 0; i < ddlSortDataType.Items.Count; i++)
            {
                if ((string)ddlSortDataType.Items[i] == ForEachControlInfo.SortDataType)
                {
                    ddlSortDataType.SelectedIndex = i;
                }
            }

            ddlSortCaseOrder.SelectedItem = ddlSortCaseOrder.Items[0];
            for (int i = 0; i < ddlSortCaseOrder.Items.Count; i++)
            {
                if ((string)ddlSortCaseOrder.Items[i] == ForEachControlInfo.SortCaseOrder)
                {
                    ddlSortCaseOrder.SelectedIndex = i;
                }
            }
        }

        protected override void SaveData()
        {
            pathPanel.SaveToControlInfo(ForEachControlInfo);

            // Written directly, because SaveToControlInfo would overwrite the main query's Path; a
            // blank sort box is saved as null, since _PathPanel.Path returns null for blank text.
            ForEachControlInfo.SortSelect = pathPanelSortExpression.Path;
            ForEachControlInfo.SortSelectSimplePath = pathPanelSortExpression.SimplePath;

            // Order, data type and case order are saved even when the sort expression is empty.
            ForEachControlInfo.SortOrder = (string)ddlSortOrder.SelectedItem;
            // These casts yield one of the listed strings, because LoadData always selects an item
            // and DropDownList style rules out typed text.
            ForEachControlInfo.SortDataType = (string)ddlSortDataType.SelectedItem;
            ForEachControlInfo.SortCaseOrder = (string)ddlSortCaseOrder.SelectedItem;
        }

        public override string RichTextHelp
        {
            get { return Properties.Resources.Help_ForEach; }
        }

        public override string Title
        {
            get { return Properties.Resources.Title_ForEach; }
        }

        public override System.Drawing.Image Image
        {
            // The image is fetched through Word's Application object on each read of this
            // property.
            get { return WordUtil.GetImage(Globals.ThisAddIn.Application, Properties.Resources.Image_ForEach, 32, 32); }
        }

        public override string HelpTopic
        {
            get
            {
                return Properties.Resources.HelpTopic_ForEach;
            }
        }

        /// <summary>
        /// The query checks run in each _PathPanel's own Validating handler. This handler only
        /// registers the panel's result.
        /// </summary>
        private void ForEachPanel_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MiscUtil.RegisterValidatingResult(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // errorProvider sits in components, so it is released here; the child controls are
            // released by base.Dispose.
            if (disposing)
            {
                if ((this.components != null))
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the sort lists as DropDownList boxes, so users can only pick the listed strings;
        /// the item order fixes the index 0 fallback that LoadData uses.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpSorting = new System.Windows.Forms.GroupBox();
            this.pathPanelSortExpression = new PropertyPanels._PathPanel();
            this.ddlSortCaseOrder = new System.Windows.Forms.ComboBox();
            this.lblSortCaseOrder = new System.Windows.Forms.Label();
            this.ddlSortDataType = new System.Windows.Forms.ComboBox();
            this.lblSortDataType = new System.Windows.Forms.Label();
            this.ddlSortOrder = new System.Windows.Forms.ComboBox();
            this.lblSortOrder = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.pathPanel = new PropertyPanels._PathPanel();
            this.grpSorting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // grpSorting
            // 
            this.grpSorting.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpSorting.Controls.Add(this.pathPanelSortExpression);
            this.grpSorting.Controls.Add(this.ddlSortCaseOrder);
            this.grpSorting.Controls.Add(this.lblSortCaseOrder);
            this.grpSorting.Controls.Add(this.ddlSortDataType);
            this.grpSorting.Controls.Add(this.lblSortDataType);
            this.grpSorting.Controls.Add(this.ddlSortOrder);
            this.grpSorting.Controls.Add(this.lblSortOrder);
            this.grpSorting.Location = new System.Drawing.Point(0, 115);
            this.grpSorting.Name = "grpSorting";
            this.grpSorting.Size = new System.Drawing.Size(351, 311);
            this.grpSorting.TabIndex = 102;
            this.grpSorting.TabStop = false;
            this.grpSorting.Text = "Sorting (leave empty for no sorting)";
            // 
            // pathPanelSortExpression
            // 
            this.pathPanelSortExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pathPanelSortExpression.ErrorProvider = null;
            this.pathPanelSortExpression.Location = new System.Drawing.Point(16, 20);
            this.pathPanelSortExpression.Name = "pathPanelSortExpression";
            this.pathPanelSortExpression.Path = null;
            this.pathPanelSortExpression.QueryLabel = "Sort-expression:";
            this.pathPanelSortExpression.Required = true;
            this.pathPanelSortExpression.SimplePath = false;
            this.pathPanelSortExpression.Size = new System.Drawing.Size(320, 117);
            this.pathPanelSortExpression.TabIndex = 110;
            // 
            // ddlSortCaseOrder
            // 
            this.ddlSortCaseOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ddlSortCaseOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSortCaseOrder.FormattingEnabled = true;
            this.ddlSortCaseOrder.Items.AddRange(new object[] {
            "upper-first",
            "lower-first"});
            this.ddlSortCaseOrder.Location = new System.Drawing.Point(9, 280);
            this.ddlSortCaseOrder.Name = "ddlSortCaseOrder";
            this.ddlSortCaseOrder.Size = new System.Drawing.Size(336, 21);
            this.ddlSortCaseOrder.TabIndex = 109;
            // 
            // lblSortCaseOrder
            // 
            this.lblSortCaseOrder.AutoSize = true;
            this.lblSortCaseOrder.Location = new System.Drawing.Point(6, 262);
            this.lblSortCaseOrder.Name = "lblSortCaseOrder";
            this.lblSortCaseOrder.Size = new System.Drawing.Size(86, 13);
            this.lblSortCaseOrder.TabIndex = 108;
            this.lblSortCaseOrder.Text = "lblSortCaseOrder";
            // 
            // ddlSortDataType
            // 
            this.ddlSortDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ddlSortDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSortDataType.FormattingEnabled = true;
            this.ddlSortDataType.Items.AddRange(new object[] {
            "text",
            "number"});
            this.ddlSortDataType.Location = new System.Drawing.Point(16, 214);
            this.ddlSortDataType.Name = "ddlSortDataType";
            this.ddlSortDataType.Size = new System.Drawing.Size(320, 21);
            this.ddlSortDataType.TabIndex = 127;
            // 
            // lblSortDataType
            // 
            this.lblSortDataType.AutoSize = true;
            this.lblSortDataType.Location = new System.Drawing.Point(13, 194);
            this.lblSortDataType.Name = "lblSortDataType";
            this.lblSortDataType.Size = new System.Drawing.Size(83, 13);
            this.lblSortDataType.TabIndex = 106;
            this.lblSortDataType.Text = "lblSortDataType";
            // 
            // ddlSortOrder
            // 
            this.ddlSortOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ddlSortOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlSortOrder.FormattingEnabled = true;
            this.ddlSortOrder.Items.AddRange(new object[] {
            "ascending",
            "descending"});
            this.ddlSortOrder.Location = new System.Drawing.Point(16, 160);
            this.ddlSortOrder.Name = "ddlSortOrder";
            this.ddlSortOrder.Size = new System.Drawing.Size(320, 21);
            this.ddlSortOrder.TabIndex = 125;
            // 
            // lblSortOrder
            // 
            this.lblSortOrder.AutoSize = true;
            this.lblSortOrder.Location = new System.Drawing.Point(13, 140);
            this.lblSortOrder.Name = "lblSortOrder";
            this.lblSortOrder.Size = new System.Drawing.Size(62, 13);
            this.lblSortOrder.TabIndex = 104;
            this.lblSortOrder.Text = "lblSortOrder";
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
            this.pathPanel.Size = new System.Drawing.Size(351, 117);
            this.pathPanel.TabIndex = 101;
            // 
            // ForEachPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pathPanel);
            this.Controls.Add(this.grpSorting);
            this.Name = "ForEachPanel";
            this.Size = new System.Drawing.Size(351, 426);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.ForEachPanel_Validating);
            this.grpSorting.ResumeLayout(false);
            this.grpSorting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
