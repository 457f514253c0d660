/*
 * Shows, as a tree, the content controls of an Open XML part that have matching entries in a
 * lanraVikControlInfoSet, and edits the selected entry in a property panel chosen by its control
 * type. Setting either OpenXmlPart or ControlInfoSet rebuilds the tree, and the tree is only
 * filled once both are non-null. CCHierarchie first lists each matched SdtElement with its nearest
 * matched ancestor, then nests the list from the parentless ones down. Edits reach the set only
 * through SaveCurrentPropertyPanelIfAny, which runs on a selection change, on the Save button and
 * through Save().
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.PropertyPanels;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Zenveza.WordAddIn
{
    public class lanraVikControlInfoEditor : UserControl
    {
        private OpenXmlPart _openXmlPart;
        private lanraVikControlInfoSet _controlInfoSet;

        private IContainer components;
        private TreeView treeCCInfo;
        private GroupBox grpNodeDetails;
        private Label lblLabel;
        private TextBox txtLabel;
        private Panel pnlProperties;
        private PictureBox imgCtrl;
        private Button btnHelp;
        private Label lblControlTitle;
        private Button btnSave;
        private ErrorProvider errorProvider;

        public lanraVikControlInfoEditor()
        {
            this.InitializeComponent();

            // Configure UI elements with localized text.
            this.btnSave.Text = Properties.Resources.Button_Save_Label;
            this.lblLabel.Text = Properties.Resources.Label_Label;

            // Icon lookup goes through the Word application and can throw; on failure btnSave
            // keeps its designer resource image and btnHelp stays without one.
            try
            {
                // Configure UI elements with icons
                this.btnSave.Image = WordUtil.GetImage(Globals.ThisAddIn.Application, "AcceptInvitation", 16, 16);
                this.btnHelp.Image = WordUtil.GetImage(Globals.ThisAddIn.Application, "Help", 16, 16);
            }
            catch (Exception)
            {
                // For some reason we failed to get the icons...
            }

            this.grpNodeDetails.Visible = false;
            // NotifyDefault only draws btnSave as the default button; it does not make Enter click
            // it.
            this.btnSave.NotifyDefault(true);
        }

        /// <summary>
        /// Lets the hosting form commit the open panel; nothing happens when no placeholder is
        /// selected.
        /// </summary>
        public void Save()
        {
            SaveCurrentPropertyPanelIfAny();
        }

        /// <summary>
        /// Each set rebuilds the tree and drops the current selection and its panel, so any panel
        /// edit not yet saved is discarded.
        /// </summary>
        public OpenXmlPart OpenXmlPart { 
            set 
            { 
                _openXmlPart = value;
                InitUI();
            }
            get { return _openXmlPart; }
        }

        public lanraVikControlInfoSet ControlInfoSet
        {
            set
            {
                _controlInfoSet = value;
                InitUI();
            }
            get { return _controlInfoSet; }
        }

        /// <summary>
        /// Entry whose panel is shown; each save replaces it with the panel's ControlInfo, so the
        /// reference can change after saving.
        /// </summary>
        public lanraVikControlInfo SelectedControlInfo { get; set; }

        // Given a node, return the control info that it refers to.
        private lanraVikControlInfo GetControlInfoForNode(TreeNode node)
        {
            // The root "Template" node has no id and maps to null, the same as no node at all.
            // Single throws when the set holds no entry, or more than one, with the node's id.
            if (node != null && node != this.treeCCInfo.Nodes[0])
            {
                string id = (string) node.Tag;
                return _controlInfoSet.Single(cc => cc.Id == id);
            }

            return null;
        }

        // Recursive search for node with tag
        private TreeNode FindNodeWithTag(TreeNodeCollection nodes, string tag)
        {
            // Depth-first in tree order, so the first node with the tag wins: if one id appears on
            // several content controls, only the earliest node's text is refreshed.
            foreach (TreeNode node in nodes)
            {
                if ((string) node.Tag == tag)
                    return node;

                if (node.Nodes != null)
                {
                    TreeNode childNode = FindNodeWithTag(node.Nodes, tag);
                    if (childNode != null)
                        return childNode;
                }
            }

            return null;
        }

        private TreeNode GetNodeForControlInfo(lanraVikControlInfo controlInfo)
        {
            return FindNodeWithTag(this.treeCCInfo.Nodes, controlInfo.Id);
        }

        private void UpdateNodeForControlInfo(lanraVikControlInfo controlInfo)
        {
            TreeNode node = GetNodeForControlInfo(controlInfo);

            if (node != null)
                node.Text = MakeNodeName(controlInfo);
        }


        /// <summary>
        /// Runs from both property setters and from InitializeComponent; while either value is null
        /// the tree stays empty and no details show.
        /// </summary>
        private void InitUI()
        {
            // A placeholder selected in the former part or set is dropped with its panel.
            this.SelectedControlInfo = null;
            ShowNodeDetails();

            this.treeCCInfo.BeginUpdate();
            this.treeCCInfo.Nodes.Clear();
            if (_controlInfoSet != null && _openXmlPart != null)
            {
                // The root is a plain label node with no Tag, and content-control nodes sit below
                // it.
                TreeNode rootNode = this.treeCCInfo.Nodes.Add("Template");
                CCHierarchie ccHierarchie = new CCHierarchie(_openXmlPart, _controlInfoSet);
                foreach (CCHierarchie.CCHierarchieNode node in ccHierarchie.ChildNodes)
                    rootNode.Nodes.Add(CreateTreeNode(node));
                
                rootNode.ExpandAll();
            }

            this.treeCCInfo.EndUpdate();
        }

        private TreeNode CreateTreeNode(CCHierarchie.CCHierarchieNode ccNode)
        {
            TreeNode treeNode = new TreeNode(MakeNodeName(ccNode.CCInfo));
            // The id string is what GetControlInfoForNode and FindNodeWithTag match on.
            treeNode.Tag = ccNode.CCInfo.Id;
            foreach (CCHierarchie.CCHierarchieNode childNode in ccNode.ChildNodes)
                treeNode.Nodes.Add(CreateTreeNode(childNode));

            return treeNode;
        }

        private string MakeNodeName(lanraVikControlInfo ccInfo)
        {
            return ccInfo.ToString(); 
        }

        internal class CCHierarchie
        {
            /// <summary>
            /// One matched content control with its nearest matched ancestor; both parent fields
            /// are null for a top-level control.
            /// </summary>
            internal class CCStruct
            {
                public SdtElement Element { get; set; }
                public lanraVikControlInfo CCInfo { get; set; }

                public SdtElement ParentElement { get; set; }
                public lanraVikControlInfo ParentCCInfo { get; set; }
            }

            internal class CCHierarchieNode
            {
                public CCHierarchieNode(lanraVikControlInfo ccInfo)
                {
                    CCInfo = ccInfo;
                    ChildNodes = new List<CCHierarchieNode>();
                }
                public lanraVikControlInfo CCInfo { get; set; }
                public List<CCHierarchieNode> ChildNodes { get; private set; }
            }

            public List<CCHierarchieNode> ChildNodes { get; private set; }

            public CCHierarchie(OpenXmlPart part, lanraVikControlInfoSet controlInfoSet)
            {

                List<CCStruct> ccList = CreateCCList(part, controlInfoSet);

                this.ChildNodes = new List<CCHierarchieNode>();
                // Start by finding the start nodes
                foreach (CCStruct ccStruct in ccList.Where(cc => cc.ParentElement == null))
                {
                    CCHierarchieNode node = new CCHierarchieNode(ccStruct.CCInfo);
                    PopulateChildren(node, ccStruct.Element, ccList);

                    this.ChildNodes.Add(node);
                }
            }

            private void PopulateChildren(CCHierarchieNode parentNode, SdtElement parentElement, List<CCStruct> ccList)
            {
                // Children are matched by the parent's element, not by its Id, so two content
                // controls that carry the same id each keep their own children.
                foreach (CCStruct ccChild in ccList.Where(ccItem => ccItem.ParentElement == parentElement))
                {
                    CCHierarchieNode node = new CCHierarchieNode(ccChild.CCInfo);
                    PopulateChildren(node, ccChild.Element, ccList);
                    parentNode.ChildNodes.Add(node);
                }
            }

            private List<CCStruct> CreateCCList(OpenXmlPart part, lanraVikControlInfoSet controlInfoSet)
            {
                List<CCStruct> ccList = new List<CCStruct>();
                foreach (SdtElement element in part.RootElement.Descendants<SdtElement>())
                {
                    // The element Tag value is the Zenveza id (if it has been tagged by the Zenveza VBA wizard)
                    lanraVikControlInfo ccInfo = controlInfoSet.SingleOrDefault(ci => ci.Id == element.GetZenvezaIdForCC());
                    if (ccInfo != null)
                    {
                        IEnumerable<SdtElement> ancestors = element.Ancestors<SdtElement>();
                        SdtElement parentElement = null;
                        lanraVikControlInfo parentCCInfo = null;
                        // Ancestors yields the nearest ancestor first, so the loop stops at the
                        // closest matched one. Example: A contains untagged X, which contains B; X
                        // is skipped and B's parent becomes A.
                        foreach(SdtElement potentialParent in ancestors)
                        {
                            lanraVikControlInfo parent = controlInfoSet.SingleOrDefault(ciParent => ciParent.Id == potentialParent.GetZenvezaIdForCC());
                            if (parent != null)
                            {
                                parentElement = potentialParent;
                                parentCCInfo = parent;
                                break;
                            }
                        }

                        ccList.Add(new CCStruct { CCInfo = ccInfo, Element = element, ParentElement = parentElement, ParentCCInfo = parentCCInfo});
                    }
                }

                return ccList;
            }
        }

        private void treeCCInfo_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // This must come before the reassignment, because the save removes SelectedControlInfo
            // from the set; in the other order the new entry would be removed and the old panel's
            // data added in its place.
            SaveCurrentPropertyPanelIfAny();
            this.SelectedControlInfo = GetControlInfoForNode(e.Node);
            ShowNodeDetails();
        }

        private void ShowNodeDetails()
        {
            lanraVikControlInfo controlInfo = this.SelectedControlInfo;
            // Controls.Clear does not dispose removed controls, so panels are disposed first;
            // ToList copies the collection because disposing a child takes it out of Controls
            // during the loop.
            foreach (BasePropertyPanel panel in this.pnlProperties.Controls.OfType<BasePropertyPanel>().ToList())
                panel.Dispose();
            this.pnlProperties.Controls.Clear();
            this.errorProvider.Clear();

            // Covers the root node and a cleared selection: the panel area stays empty and the
            // group is hidden.
            if (controlInfo == null)
            {
                this.grpNodeDetails.Visible = false;
                return;
            }

            this.lblControlTitle.Text = "-";
            this.imgCtrl.Visible = false;
            this.lblControlTitle.Text = controlInfo.ControlType.ToString();
            this.txtLabel.Text = controlInfo.Label;

            // Create and show user control for control info details
            BasePropertyPanel propertyPanel = PropertyPanelFactory.CreatePropertyPanel(controlInfo.ControlType);

            this.imgCtrl.Image = propertyPanel.Image;
            // The icon box is hidden when the panel type supplies no image.
            this.imgCtrl.Visible = this.imgCtrl.Image != null;
            // The panel gets the entry itself; the save later reads its ControlInfo back and
            // stores that object in the set.
            propertyPanel.ControlInfo = controlInfo;
            propertyPanel.Dock = DockStyle.Fill;
            this.pnlProperties.Controls.Add(propertyPanel);

            // Make this all visible
            this.grpNodeDetails.Visible = true;

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveCurrentPropertyPanelIfAny();
        }

        private void SaveCurrentPropertyPanelIfAny()
        {
            // Only the first child of pnlProperties is used as the panel; ShowNodeDetails adds at
            // most one.
            if (this.SelectedControlInfo != null && this.pnlProperties.Controls.Count > 0)
            {
                BasePropertyPanel panel = this.pnlProperties.Controls[0] as BasePropertyPanel;
                // Update control info properties from the controls in the property panel
                this.ControlInfoSet.Remove(this.SelectedControlInfo);
                this.SelectedControlInfo = panel.ControlInfo;
                this.SelectedControlInfo.Label = txtLabel.Text;
                this.ControlInfoSet.Add(this.SelectedControlInfo);
                UpdateNodeForControlInfo(this.SelectedControlInfo);
                this.errorProvider.Clear();
            }
        }


        private void txtLabel_Validating(object sender, CancelEventArgs e)
        {
            // Clean up any leftover error states caused by duplicate CC tags.
            MiscUtil.CleanControlError(this.errorProvider, this.txtLabel);

            // Normal validation
            MiscUtil.ValidateRequired(this.errorProvider, this.txtLabel, "Name is required");

            // The duplicate check below uses the trimmed text case-insensitively, so " name "
            // conflicts with another entry labelled "Name".
            this.txtLabel.Text = this.txtLabel.Text.Trim();

            if (ControlInfoSet != null)
            {
                // Check for label conflict
                if (ControlInfoSet.Exists(ci => ci.Id != SelectedControlInfo.Id && ci.Label.Equals(txtLabel.Text, StringComparison.OrdinalIgnoreCase)))
                {
                    this.errorProvider.SetError(txtLabel, "Name is already in use by another placeholder.");
                }
            }

            MiscUtil.RegisterValidatingResult(sender, e);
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
            this.components = new Container();
            this.treeCCInfo = new TreeView();
            this.grpNodeDetails = new GroupBox();
            this.pnlProperties = new Panel();
            this.lblLabel = new Label();
            this.imgCtrl = new PictureBox();
            this.txtLabel = new TextBox();
            this.btnHelp = new Button();
            this.lblControlTitle = new Label();
            this.btnSave = new Button();
            this.errorProvider = new ErrorProvider(this.components);
            this.grpNodeDetails.SuspendLayout();
            ((ISupportInitialize)(this.imgCtrl)).BeginInit();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // treeCCInfo
            // 
            this.treeCCInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeCCInfo.Location = new Point(4, 4);
            this.treeCCInfo.MinimumSize = new Size(200, 530);
            this.treeCCInfo.Name = "treeCCInfo";
            this.treeCCInfo.PathSeparator = "/";
            this.treeCCInfo.Size = new Size(271, 704);
            this.treeCCInfo.TabIndex = 0;
            this.treeCCInfo.AfterSelect += new TreeViewEventHandler(this.treeCCInfo_AfterSelect);
            // 
            // grpNodeDetails
            // 
            this.grpNodeDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.grpNodeDetails.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.grpNodeDetails.Controls.Add(this.pnlProperties);
            this.grpNodeDetails.Controls.Add(this.lblLabel);
            this.grpNodeDetails.Controls.Add(this.imgCtrl);
            this.grpNodeDetails.Controls.Add(this.txtLabel);
            this.grpNodeDetails.Controls.Add(this.btnHelp);
            this.grpNodeDetails.Controls.Add(this.lblControlTitle);
            this.grpNodeDetails.Controls.Add(this.btnSave);
            this.grpNodeDetails.Location = new Point(282, 4);
            this.grpNodeDetails.Name = "grpNodeDetails";
            this.grpNodeDetails.Size = new Size(365, 705);
            this.grpNodeDetails.TabIndex = 1;
            this.grpNodeDetails.TabStop = false;
            this.grpNodeDetails.Text = "Details";
            // 
            // pnlProperties
            // 
            this.pnlProperties.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlProperties.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlProperties.Location = new Point(26, 199);
            this.pnlProperties.Name = "pnlProperties";
            this.pnlProperties.Size = new Size(315, 484);
            this.pnlProperties.TabIndex = 3;
            this.pnlProperties.TabStop = true;
            // 
            // lblLabel
            // 
            this.lblLabel.AutoSize = true;
            this.lblLabel.Location = new Point(26, 133);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new Size(43, 13);
            this.lblLabel.TabIndex = 7;
            this.lblLabel.Text = "lblLabel";
            // 
            // imgCtrl
            // 
            this.imgCtrl.Location = new Point(16, 30);
            this.imgCtrl.MaximumSize = new Size(32, 32);
            this.imgCtrl.MinimumSize = new Size(32, 32);
            this.imgCtrl.Name = "imgCtrl";
            this.imgCtrl.Size = new Size(32, 32);
            this.imgCtrl.SizeMode = PictureBoxSizeMode.CenterImage;
            this.imgCtrl.TabIndex = 1010;
            this.imgCtrl.TabStop = false;
            this.imgCtrl.WaitOnLoad = true;
            // 
            // txtLabel
            // 
            this.txtLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtLabel.Location = new Point(26, 151);
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new Size(288, 20);
            this.txtLabel.TabIndex = 2;
            this.txtLabel.Validating += new CancelEventHandler(this.txtLabel_Validating);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnHelp.Location = new Point(277, 33);
            this.btnHelp.MinimumSize = new Size(50, 0);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(70, 30);
            this.btnHelp.TabIndex = 1009;
            this.btnHelp.Text = "Help";
            this.btnHelp.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // lblControlTitle
            // 
            this.lblControlTitle.AutoSize = true;
            this.lblControlTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblControlTitle.ForeColor = SystemColors.ControlText;
            this.lblControlTitle.Location = new Point(51, 37);
            this.lblControlTitle.Name = "lblControlTitle";
            this.lblControlTitle.Size = new Size(104, 20);
            this.lblControlTitle.TabIndex = 1008;
            this.lblControlTitle.Text = "lblControlTitle";
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSave.BackColor = System.Drawing.Color.White;
            this.btnSave.Image = Properties.Resources.View;
            this.btnSave.ImageAlign = ContentAlignment.MiddleRight;
            this.btnSave.Location = new Point(16, 79);
            this.btnSave.MinimumSize = new Size(50, 23);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(331, 30);
            this.btnSave.TabIndex = 1007;
            this.btnSave.Text = "btnSave";
            this.btnSave.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // lanraVikControlInfoEditor
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.grpNodeDetails);
            this.Controls.Add(this.treeCCInfo);
            this.MinimumSize = new Size(650, 720);
            this.Name = "lanraVikControlInfoEditor";
            this.Size = new Size(650, 720);
            this.grpNodeDetails.ResumeLayout(false);
            this.grpNodeDetails.PerformLayout();
            ((ISupportInitialize)(this.imgCtrl)).EndInit();
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
