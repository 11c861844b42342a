namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    partial class AnnotationStampPropertyPanel
    {
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationStampPropertyPanel));
            this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
            this.labelBlendMode = new System.Windows.Forms.Label();
            this.groupBoxStampSelection = new System.Windows.Forms.GroupBox();
            this.stampPreviewer = new Mirilix.Windows.StampPreviewer.StampPreviewer();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.listBoxStamps = new System.Windows.Forms.ListBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelStampPath = new System.Windows.Forms.Label();
            this.contextMenuStripStampPath = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemExplore = new System.Windows.Forms.ToolStripMenuItem();
            this.labelScale = new System.Windows.Forms.Label();
            this.numericUpDownScale = new System.Windows.Forms.NumericUpDown();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.fileSystemWatcher = new System.IO.FileSystemWatcher();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.labelScalePercentage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
            this.panelMain.SuspendLayout();
            this.collapsePanelGeneral.SuspendLayout();
            this.collapsePanelAppearance.SuspendLayout();
            this.collapsePanelOptions.SuspendLayout();
            this.collapsePanelLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
            this.panelGeneralLower.SuspendLayout();
            this.groupBoxStampSelection.SuspendLayout();
            this.contextMenuStripStampPath.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).BeginInit();
            this.SuspendLayout();
            // 
            // labelDate
            // 
            resources.ApplyResources(this.labelDate, "labelDate");
            // 
            // numericUpDownThickness
            // 
            resources.ApplyResources(this.numericUpDownThickness, "numericUpDownThickness");
            // 
            // labelThickness
            // 
            resources.ApplyResources(this.labelThickness, "labelThickness");
            // 
            // numericUpDownOpacity
            // 
            resources.ApplyResources(this.numericUpDownOpacity, "numericUpDownOpacity");
            // 
            // labelOpacity
            // 
            resources.ApplyResources(this.labelOpacity, "labelOpacity");
            // 
            // buttonFillColor
            // 
            resources.ApplyResources(this.buttonFillColor, "buttonFillColor");
            // 
            // labelFillColor
            // 
            resources.ApplyResources(this.labelFillColor, "labelFillColor");
            // 
            // comboBoxStyle
            // 
            resources.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
            // 
            // labelStyle
            // 
            resources.ApplyResources(this.labelStyle, "labelStyle");
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            // 
            // linkLabelReplies
            // 
            resources.ApplyResources(this.linkLabelReplies, "linkLabelReplies");
            // 
            // richTextControlContents
            // 
            resources.ApplyResources(this.richTextControlContents, "richTextControlContents");
            // 
            // collapsePanelAppearance
            // 
            this.collapsePanelAppearance.Controls.Add(this.groupBoxStampSelection);
            this.collapsePanelAppearance.Controls.Add(this.comboBoxBlendMode);
            this.collapsePanelAppearance.Controls.Add(this.labelBlendMode);
            resources.ApplyResources(this.collapsePanelAppearance, "collapsePanelAppearance");
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelBlendMode, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxBlendMode, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.groupBoxStampSelection, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownOpacity, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.numericUpDownThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelThickness, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonFillColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.buttonColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelStyle, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.labelColor, 0);
            this.collapsePanelAppearance.Controls.SetChildIndex(this.comboBoxStyle, 0);
            // 
            // collapsePanelOptions
            // 
            resources.ApplyResources(this.collapsePanelOptions, "collapsePanelOptions");
            // 
            // collapsePanelLayout
            // 
            this.collapsePanelLayout.Controls.Add(this.numericUpDownScale);
            this.collapsePanelLayout.Controls.Add(this.labelScale);
            this.collapsePanelLayout.Controls.Add(this.labelScalePercentage);
            resources.ApplyResources(this.collapsePanelLayout, "collapsePanelLayout");
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelScalePercentage, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelScale, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.numericUpDownScale, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.textBoxX, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.textBoxY, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelX, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelY, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.textBoxWidth, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.textBoxHeight, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.numericUpDownRotation, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelWidth, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelHeight, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelRotation, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelLayoutXUnits, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelLayoutYUnits, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelLayoutWidthUnits, 0);
            this.collapsePanelLayout.Controls.SetChildIndex(this.labelLayoutHeightUnits, 0);
            // 
            // labelLayoutXUnits
            // 
            resources.ApplyResources(this.labelLayoutXUnits, "labelLayoutXUnits");
            // 
            // labelLayoutWidthUnits
            // 
            resources.ApplyResources(this.labelLayoutWidthUnits, "labelLayoutWidthUnits");
            // 
            // comboBoxBlendMode
            // 
            this.comboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBlendMode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxBlendMode, "comboBoxBlendMode");
            this.comboBoxBlendMode.Name = "comboBoxBlendMode";
            this.comboBoxBlendMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxBlendMode_SelectedIndexChanged);
            // 
            // labelBlendMode
            // 
            resources.ApplyResources(this.labelBlendMode, "labelBlendMode");
            this.labelBlendMode.Name = "labelBlendMode";
            // 
            // groupBoxStampSelection
            // 
            resources.ApplyResources(this.groupBoxStampSelection, "groupBoxStampSelection");
            this.groupBoxStampSelection.Controls.Add(this.stampPreviewer);
            this.groupBoxStampSelection.Controls.Add(this.buttonDelete);
            this.groupBoxStampSelection.Controls.Add(this.buttonModify);
            this.groupBoxStampSelection.Controls.Add(this.buttonAdd);
            this.groupBoxStampSelection.Controls.Add(this.listBoxStamps);
            this.groupBoxStampSelection.Controls.Add(this.buttonBrowse);
            this.groupBoxStampSelection.Controls.Add(this.labelStampPath);
            this.groupBoxStampSelection.Name = "groupBoxStampSelection";
            this.groupBoxStampSelection.TabStop = false;
            // 
            // stampPreviewer
            // 
            resources.ApplyResources(this.stampPreviewer, "stampPreviewer");
            this.stampPreviewer.BackColor = System.Drawing.Color.White;
            this.stampPreviewer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.stampPreviewer.KeepAnnotAlive = false;
            this.stampPreviewer.Name = "stampPreviewer";
            this.stampPreviewer.Opacity = 1D;
            this.stampPreviewer.Rotation = 0D;
            this.stampPreviewer.ToolTip = "";
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // listBoxStamps
            // 
            resources.ApplyResources(this.listBoxStamps, "listBoxStamps");
            this.listBoxStamps.FormattingEnabled = true;
            this.listBoxStamps.Name = "listBoxStamps";
            this.listBoxStamps.SelectedIndexChanged += new System.EventHandler(this.listBoxStamps_SelectedIndexChanged);
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // labelStampPath
            // 
            resources.ApplyResources(this.labelStampPath, "labelStampPath");
            this.labelStampPath.AutoEllipsis = true;
            this.labelStampPath.ContextMenuStrip = this.contextMenuStripStampPath;
            this.labelStampPath.Name = "labelStampPath";
            // 
            // contextMenuStripStampPath
            // 
            this.contextMenuStripStampPath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemExplore});
            this.contextMenuStripStampPath.Name = "contextMenuStripStampPath";
            resources.ApplyResources(this.contextMenuStripStampPath, "contextMenuStripStampPath");
            // 
            // toolStripMenuItemExplore
            // 
            this.toolStripMenuItemExplore.Name = "toolStripMenuItemExplore";
            resources.ApplyResources(this.toolStripMenuItemExplore, "toolStripMenuItemExplore");
            this.toolStripMenuItemExplore.Click += new System.EventHandler(this.toolStripMenuItemExplore_Click);
            // 
            // labelScale
            // 
            resources.ApplyResources(this.labelScale, "labelScale");
            this.labelScale.Name = "labelScale";
            // 
            // numericUpDownScale
            // 
            this.numericUpDownScale.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownScale, "numericUpDownScale");
            this.numericUpDownScale.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.numericUpDownScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownScale.Name = "numericUpDownScale";
            this.numericUpDownScale.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownScale.ValueChanged += new System.EventHandler(this.numericUpDownScale_ValueChanged);
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // fileSystemWatcher
            // 
            this.fileSystemWatcher.EnableRaisingEvents = true;
            this.fileSystemWatcher.Filter = "*.brx";
            this.fileSystemWatcher.NotifyFilter = System.IO.NotifyFilters.FileName;
            this.fileSystemWatcher.SynchronizingObject = this;
            this.fileSystemWatcher.Renamed += new System.IO.RenamedEventHandler(this.fileSystemWatcher_Renamed);
            this.fileSystemWatcher.Deleted += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
            this.fileSystemWatcher.Created += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
            this.fileSystemWatcher.Changed += new System.IO.FileSystemEventHandler(this.fileSystemWatcher_Changed);
            // 
            // timer1
            // 
            this.timer1.Interval = 250;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 500;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // labelScalePercentage
            // 
            resources.ApplyResources(this.labelScalePercentage, "labelScalePercentage");
            this.labelScalePercentage.Name = "labelScalePercentage";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AnnotationStampPropertyPanel";
            this.Load += new System.EventHandler(this.AnnotationStampPropertyPanel_Load);
            this.VisibleChanged += new System.EventHandler(this.AnnotationStampPropertyPanel_VisibleChanged);
            this.Controls.SetChildIndex(this.panelMain, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.collapsePanelGeneral.ResumeLayout(false);
            this.collapsePanelGeneral.PerformLayout();
            this.collapsePanelAppearance.ResumeLayout(false);
            this.collapsePanelOptions.ResumeLayout(false);
            this.collapsePanelLayout.ResumeLayout(false);
            this.collapsePanelLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
            this.panelGeneralLower.ResumeLayout(false);
            this.panelGeneralLower.PerformLayout();
            this.groupBoxStampSelection.ResumeLayout(false);
            this.contextMenuStripStampPath.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox comboBoxBlendMode;
        private System.Windows.Forms.Label labelBlendMode;
        private System.Windows.Forms.GroupBox groupBoxStampSelection;
        private System.Windows.Forms.Label labelStampPath;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.ListBox listBoxStamps;
        private System.Windows.Forms.NumericUpDown numericUpDownScale;
        private System.Windows.Forms.Label labelScale;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonModify;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.IO.FileSystemWatcher fileSystemWatcher;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Label labelScalePercentage;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripStampPath;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExplore;
        private Mirilix.Windows.StampPreviewer.StampPreviewer stampPreviewer;
    }
}
