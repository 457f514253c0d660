namespace Zenveza.WordAddIn
{
    partial class ZenvezaRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ZenvezaRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabZenveza = this.Factory.CreateRibbonTab();
            this.groupTemplateIO = this.Factory.CreateRibbonGroup();
            this.btnSave = this.Factory.CreateRibbonButton();
            this.btnClose = this.Factory.CreateRibbonButton();
            this.groupControlsXml = this.Factory.CreateRibbonGroup();
            this.btnInsertValueOf = this.Factory.CreateRibbonButton();
            this.btnInsertForEach = this.Factory.CreateRibbonButton();
            this.btnInsertIf = this.Factory.CreateRibbonButton();
            this.btnInsertUseContext = this.Factory.CreateRibbonButton();
            this.btnInsertImageOf = this.Factory.CreateRibbonButton();
            this.btnInsertBarcodeOf = this.Factory.CreateRibbonButton();
            this.btnInsertImportTemplate = this.Factory.CreateRibbonButton();
            this.groupSettings = this.Factory.CreateRibbonGroup();
            this.btnTemplateConfig = this.Factory.CreateRibbonButton();
            this.btnDirectEdit = this.Factory.CreateRibbonButton();
            this.btnShowProperties = this.Factory.CreateRibbonButton();
            this.groupTest = this.Factory.CreateRibbonGroup();
            this.btnValidate = this.Factory.CreateRibbonButton();
            this.btnTest = this.Factory.CreateRibbonButton();
            this.groupLogOn = this.Factory.CreateRibbonGroup();
            this.btnBeta = this.Factory.CreateRibbonButton();
            this.mnuZenveza = this.Factory.CreateRibbonMenu();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.btnQuickStart = this.Factory.CreateRibbonButton();
            this.btnDocumentation = this.Factory.CreateRibbonButton();
            this.btnLicense = this.Factory.CreateRibbonButton();
            this.tabZenveza.SuspendLayout();
            this.groupTemplateIO.SuspendLayout();
            this.groupControlsXml.SuspendLayout();
            this.groupSettings.SuspendLayout();
            this.groupTest.SuspendLayout();
            this.groupLogOn.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabZenveza
            // 
            this.tabZenveza.Groups.Add(this.groupTemplateIO);
            this.tabZenveza.Groups.Add(this.groupControlsXml);
            this.tabZenveza.Groups.Add(this.groupSettings);
            this.tabZenveza.Groups.Add(this.groupTest);
            this.tabZenveza.Groups.Add(this.groupLogOn);
            this.tabZenveza.KeyTip = "DWI";
            this.tabZenveza.Label = "ZENVEZA";
            this.tabZenveza.Name = "tabZenveza";
            // 
            // groupTemplateIO
            // 
            this.groupTemplateIO.Items.Add(this.btnSave);
            this.groupTemplateIO.Items.Add(this.btnClose);
            this.groupTemplateIO.Label = "Template";
            this.groupTemplateIO.Name = "groupTemplateIO";
            this.groupTemplateIO.Visible = false;
            // 
            // btnSave
            // 
            this.btnSave.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSave.Label = "Save";
            this.btnSave.Name = "btnSave";
            this.btnSave.OfficeImageId = "FileSave";
            this.btnSave.ShowImage = true;
            this.btnSave.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnClose.Label = "Close";
            this.btnClose.Name = "btnClose";
            this.btnClose.OfficeImageId = "FileClose";
            this.btnClose.ShowImage = true;
            this.btnClose.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnClose_Click);
            // 
            // groupControlsXml
            // 
            this.groupControlsXml.Items.Add(this.btnInsertValueOf);
            this.groupControlsXml.Items.Add(this.btnInsertForEach);
            this.groupControlsXml.Items.Add(this.btnInsertIf);
            this.groupControlsXml.Items.Add(this.btnInsertUseContext);
            this.groupControlsXml.Items.Add(this.btnInsertImageOf);
            this.groupControlsXml.Items.Add(this.btnInsertBarcodeOf);
            this.groupControlsXml.Items.Add(this.btnInsertImportTemplate);
            this.groupControlsXml.Label = "Placeholders";
            this.groupControlsXml.Name = "groupControlsXml";
            this.groupControlsXml.Visible = false;
            // 
            // btnInsertValueOf
            // 
            this.btnInsertValueOf.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnInsertValueOf.Label = "ValueOf";
            this.btnInsertValueOf.Name = "btnInsertValueOf";
            this.btnInsertValueOf.OfficeImageId = "FormControlLabel";
            this.btnInsertValueOf.ShowImage = true;
            this.btnInsertValueOf.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInsertValueOf_Click);
            // 
            // btnInsertForEach
            // 
            this.btnInsertForEach.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnInsertForEach.Label = "ForEach";
            this.btnInsertForEach.Name = "btnInsertForEach";
            this.btnInsertForEach.OfficeImageId = "DesignXml";
            this.btnInsertForEach.ShowImage = true;
            this.btnInsertForEach.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInsertForEach_Click);
            // 
            // btnInsertIf
            // 
            this.btnInsertIf.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnInsertIf.Label = "If";
            this.btnInsertIf.Name = "btnInsertIf";
            this.btnInsertIf.OfficeImageId = "Filter";
            this.btnInsertIf.ShowImage = true;
            this.btnInsertIf.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInsertIf_Click);
            // 
            // btnInsertUseContext
            // 
            this.btnInsertUseContext.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnInsertUseContext.Label = "UseContext";
            this.btnInsertUseContext.Name = "btnInsertUseContext";
            this.btnInsertUseContext.OfficeImageId = "ZoomToSelection";
            this.btnInsertUseContext.ShowImage = true;
            this.btnInsertUseContext.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInsertUseContext_Click);
            // 
            // btnInsertImageOf
            // 
            this.btnInsertImageOf.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnInsertImageOf.Label = "ImageOf";
            this.btnInsertImageOf.Name = "btnInsertImageOf";
            this.btnInsertImageOf.OfficeImageId = "PictureEffectsShadowGallery";
            this.btnInsertImageOf.ShowImage = true;
            this.btnInsertImageOf.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInsertImageOf_Click);
            // 
            // btnInsertBarcodeOf
            // 
            this.btnInsertBarcodeOf.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnInsertBarcodeOf.Label = "BarcodeOf";
            this.btnInsertBarcodeOf.Name = "btnInsertBarcodeOf";
            this.btnInsertBarcodeOf.OfficeImageId = "BarcodeInsert";
            this.btnInsertBarcodeOf.ShowImage = true;
            this.btnInsertBarcodeOf.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInsertBarcodeOf_Click);
            // 
            // btnInsertImportTemplate
            // 
            this.btnInsertImportTemplate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnInsertImportTemplate.Label = "ImportTemplate";
            this.btnInsertImportTemplate.Name = "btnInsertImportTemplate";
            this.btnInsertImportTemplate.OfficeImageId = "UpgradeDocument";
            this.btnInsertImportTemplate.ShowImage = true;
            this.btnInsertImportTemplate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInsertImportTemplate_Click);
            // 
            // groupSettings
            // 
            this.groupSettings.Items.Add(this.btnTemplateConfig);
            this.groupSettings.Items.Add(this.btnDirectEdit);
            this.groupSettings.Items.Add(this.btnShowProperties);
            this.groupSettings.Label = "Settings";
            this.groupSettings.Name = "groupSettings";
            this.groupSettings.Visible = false;
            // 
            // btnTemplateConfig
            // 
            this.btnTemplateConfig.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnTemplateConfig.Label = "Template Settings";
            this.btnTemplateConfig.Name = "btnTemplateConfig";
            this.btnTemplateConfig.OfficeImageId = "ControlsGallery";
            this.btnTemplateConfig.ShowImage = true;
            this.btnTemplateConfig.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnTemplateConfig_Click);
            // 
            // btnDirectEdit
            // 
            this.btnDirectEdit.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnDirectEdit.Label = "Direct Edit";
            this.btnDirectEdit.Name = "btnDirectEdit";
            this.btnDirectEdit.OfficeImageId = "SmartArtOrganizationChartRightHanging";
            this.btnDirectEdit.ShowImage = true;
            this.btnDirectEdit.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDirectEdit_Click);
            // 
            // btnShowProperties
            // 
            this.btnShowProperties.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnShowProperties.Label = "Show Properties";
            this.btnShowProperties.Name = "btnShowProperties";
            this.btnShowProperties.OfficeImageId = "PropertySheet";
            this.btnShowProperties.ShowImage = true;
            this.btnShowProperties.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnShowProperties_Click);
            // 
            // groupTest
            // 
            this.groupTest.Items.Add(this.btnValidate);
            this.groupTest.Items.Add(this.btnTest);
            this.groupTest.Label = "Document";
            this.groupTest.Name = "groupTest";
            this.groupTest.Visible = false;
            // 
            // btnValidate
            // 
            this.btnValidate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnValidate.Label = "Validate";
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.OfficeImageId = "FileCompatibilityCheckerWord";
            this.btnValidate.ShowImage = true;
            this.btnValidate.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnValidate_Click);
            // 
            // btnTest
            // 
            this.btnTest.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnTest.Label = "Generate";
            this.btnTest.Name = "btnTest";
            this.btnTest.OfficeImageId = "MacroPlay";
            this.btnTest.ShowImage = true;
            this.btnTest.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnTest_Click);
            // 
            // groupLogOn
            // 
            this.groupLogOn.Items.Add(this.btnBeta);
            this.groupLogOn.Items.Add(this.mnuZenveza);
            this.groupLogOn.Label = "Help";
            this.groupLogOn.Name = "groupLogOn";
            // 
            // btnBeta
            // 
            this.btnBeta.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnBeta.Image = global::Zenveza.WordAddIn.Properties.Resources.stock_ok;
            this.btnBeta.Label = "Warning: this is a TEST VERSION of the Zenveza Word add-in. It will cease working " +
    "after a limited time!";
            this.btnBeta.Name = "btnBeta";
            this.btnBeta.ShowImage = true;
            // 
            // mnuZenveza
            // 
            this.mnuZenveza.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.mnuZenveza.Image = global::Zenveza.WordAddIn.Properties.Resources.zenveza_icon;
            this.mnuZenveza.Items.Add(this.btnAbout);
            this.mnuZenveza.Items.Add(this.btnQuickStart);
            this.mnuZenveza.Items.Add(this.btnDocumentation);
            this.mnuZenveza.Items.Add(this.btnLicense);
            this.mnuZenveza.Label = "Zenveza";
            this.mnuZenveza.Name = "mnuZenveza";
            this.mnuZenveza.ShowImage = true;
            // 
            // btnAbout
            // 
            this.btnAbout.Label = "About";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.OfficeImageId = "Info";
            this.btnAbout.ShowImage = true;
            this.btnAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnAbout_Click);
            // 
            // btnQuickStart
            // 
            this.btnQuickStart.Label = "Open QuickStart";
            this.btnQuickStart.Name = "btnQuickStart";
            this.btnQuickStart.OfficeImageId = "Help";
            this.btnQuickStart.ShowImage = true;
            this.btnQuickStart.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnQuickStart_Click);
            // 
            // btnDocumentation
            // 
            this.btnDocumentation.Label = "Documentation";
            this.btnDocumentation.Name = "btnDocumentation";
            this.btnDocumentation.OfficeImageId = "FunctionsLookupReferenceInsertGallery";
            this.btnDocumentation.ShowImage = true;
            this.btnDocumentation.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnDocumentation_Click);
            // 
            // btnLicense
            // 
            this.btnLicense.Label = "License";
            this.btnLicense.Name = "btnLicense";
            this.btnLicense.OfficeImageId = "Head";
            this.btnLicense.ShowImage = true;
            this.btnLicense.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnLicense_Click);
            // 
            // ZenvezaRibbon
            // 
            this.Name = "ZenvezaRibbon";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.tabZenveza);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.ZenvezaRibbon_Load);
            this.tabZenveza.ResumeLayout(false);
            this.tabZenveza.PerformLayout();
            this.groupTemplateIO.ResumeLayout(false);
            this.groupTemplateIO.PerformLayout();
            this.groupControlsXml.ResumeLayout(false);
            this.groupControlsXml.PerformLayout();
            this.groupSettings.ResumeLayout(false);
            this.groupSettings.PerformLayout();
            this.groupTest.ResumeLayout(false);
            this.groupTest.PerformLayout();
            this.groupLogOn.ResumeLayout(false);
            this.groupLogOn.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Microsoft.Office.Tools.Ribbon.RibbonTab tabZenveza;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupTemplateIO;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupControlsXml;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupSettings;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupTest;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup groupLogOn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSave;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnClose;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnInsertValueOf;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnInsertForEach;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnInsertIf;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnInsertUseContext;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnInsertImageOf;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnInsertBarcodeOf;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnInsertImportTemplate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnTemplateConfig;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDirectEdit;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnShowProperties;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnValidate;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnTest;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnBeta;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu mnuZenveza;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnQuickStart;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnDocumentation;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLicense;
    }
}
