namespace SelviDex.Batch {
    partial class BatchOptionsForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelviDex.Batch.BatchOptionsForm));
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxShowOverwrite = new System.Windows.Forms.CheckBox();
			this.checkBoxShowComplete = new System.Windows.Forms.CheckBox();
			this.checkBoxShowStartup = new System.Windows.Forms.CheckBox();
			this.checkBoxSilentProcessing = new System.Windows.Forms.CheckBox();
			this.checkBoxDeleteTemporaryPostscriptFiles = new System.Windows.Forms.CheckBox();
			this.checkBoxViewResultsInPDFReader = new System.Windows.Forms.CheckBox();
			this.checkBoxFileNameBookmarks = new System.Windows.Forms.CheckBox();
			this.groupBoxAddDrawingDefaults = new System.Windows.Forms.GroupBox();
			this.comboBoxDefaultLayout = new System.Windows.Forms.ComboBox();
			this.comboBoxDefaultPageSetup = new System.Windows.Forms.ComboBox();
			this.labelDefaultLayout = new System.Windows.Forms.Label();
			this.labelDefaultSpageSetup = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxAddDrawingDefaults.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxGeneral
			// 
			this.groupBoxGeneral.Controls.Add(this.checkBoxShowOverwrite);
			this.groupBoxGeneral.Controls.Add(this.checkBoxShowComplete);
			this.groupBoxGeneral.Controls.Add(this.checkBoxShowStartup);
			this.groupBoxGeneral.Controls.Add(this.checkBoxSilentProcessing);
			this.groupBoxGeneral.Controls.Add(this.checkBoxDeleteTemporaryPostscriptFiles);
			this.groupBoxGeneral.Controls.Add(this.checkBoxViewResultsInPDFReader);
			this.groupBoxGeneral.Controls.Add(this.checkBoxFileNameBookmarks);
			resources.ApplyResources(this.groupBoxGeneral, "groupBoxGeneral");
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.TabStop = false;
			// 
			// checkBoxShowOverwrite
			// 
			resources.ApplyResources(this.checkBoxShowOverwrite, "checkBoxShowOverwrite");
			this.checkBoxShowOverwrite.Name = "checkBoxShowOverwrite";
			// 
			// checkBoxShowComplete
			// 
			resources.ApplyResources(this.checkBoxShowComplete, "checkBoxShowComplete");
			this.checkBoxShowComplete.Name = "checkBoxShowComplete";
			// 
			// checkBoxShowStartup
			// 
			resources.ApplyResources(this.checkBoxShowStartup, "checkBoxShowStartup");
			this.checkBoxShowStartup.Name = "checkBoxShowStartup";
			// 
			// checkBoxSilentProcessing
			// 
			resources.ApplyResources(this.checkBoxSilentProcessing, "checkBoxSilentProcessing");
			this.checkBoxSilentProcessing.Name = "checkBoxSilentProcessing";
			// 
			// checkBoxDeleteTemporaryPostscriptFiles
			// 
			resources.ApplyResources(this.checkBoxDeleteTemporaryPostscriptFiles, "checkBoxDeleteTemporaryPostscriptFiles");
			this.checkBoxDeleteTemporaryPostscriptFiles.Name = "checkBoxDeleteTemporaryPostscriptFiles";
			// 
			// checkBoxViewResultsInPDFReader
			// 
			resources.ApplyResources(this.checkBoxViewResultsInPDFReader, "checkBoxViewResultsInPDFReader");
			this.checkBoxViewResultsInPDFReader.Name = "checkBoxViewResultsInPDFReader";
			// 
			// checkBoxFileNameBookmarks
			// 
			resources.ApplyResources(this.checkBoxFileNameBookmarks, "checkBoxFileNameBookmarks");
			this.checkBoxFileNameBookmarks.Name = "checkBoxFileNameBookmarks";
			// 
			// groupBoxAddDrawingDefaults
			// 
			this.groupBoxAddDrawingDefaults.Controls.Add(this.comboBoxDefaultLayout);
			this.groupBoxAddDrawingDefaults.Controls.Add(this.comboBoxDefaultPageSetup);
			this.groupBoxAddDrawingDefaults.Controls.Add(this.labelDefaultLayout);
			this.groupBoxAddDrawingDefaults.Controls.Add(this.labelDefaultSpageSetup);
			resources.ApplyResources(this.groupBoxAddDrawingDefaults, "groupBoxAddDrawingDefaults");
			this.groupBoxAddDrawingDefaults.Name = "groupBoxAddDrawingDefaults";
			this.groupBoxAddDrawingDefaults.TabStop = false;
			// 
			// comboBoxDefaultLayout
			// 
			this.comboBoxDefaultLayout.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxDefaultLayout, "comboBoxDefaultLayout");
			this.comboBoxDefaultLayout.Name = "comboBoxDefaultLayout";
			// 
			// comboBoxDefaultPageSetup
			// 
			this.comboBoxDefaultPageSetup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxDefaultPageSetup, "comboBoxDefaultPageSetup");
			this.comboBoxDefaultPageSetup.Name = "comboBoxDefaultPageSetup";
			// 
			// labelDefaultLayout
			// 
			resources.ApplyResources(this.labelDefaultLayout, "labelDefaultLayout");
			this.labelDefaultLayout.Name = "labelDefaultLayout";
			// 
			// labelDefaultSpageSetup
			// 
			resources.ApplyResources(this.labelDefaultSpageSetup, "labelDefaultSpageSetup");
			this.labelDefaultSpageSetup.Name = "labelDefaultSpageSetup";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.buttonCancel, "ButtonCancel");
			this.buttonCancel.Name = "ButtonCancel";
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// BatchOptionsForm
			// 
			this.AcceptButton = this.buttonOk;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBoxAddDrawingDefaults);
			this.Controls.Add(this.groupBoxGeneral);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchOptionsForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FormBatchOptions_Load);
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxAddDrawingDefaults.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #endregion

        private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.CheckBox checkBoxDeleteTemporaryPostscriptFiles;
		private System.Windows.Forms.CheckBox checkBoxViewResultsInPDFReader;
		private System.Windows.Forms.CheckBox checkBoxSilentProcessing;

		private System.Windows.Forms.Label labelDefaultLayout;
		private System.Windows.Forms.Label labelDefaultSpageSetup;
		private System.Windows.Forms.ComboBox comboBoxDefaultLayout;
		private System.Windows.Forms.ComboBox comboBoxDefaultPageSetup;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;

		#region Vars
		// Registry object
		private IBBRegistryKey m_oRegKey;
		// Setting hash
		private DataHash m_oData;
		#endregion
		private System.Windows.Forms.CheckBox checkBoxShowStartup;
		private System.Windows.Forms.GroupBox groupBoxAddDrawingDefaults;
		private System.Windows.Forms.CheckBox checkBoxShowComplete;
		private System.Windows.Forms.CheckBox checkBoxShowOverwrite;
		private System.Windows.Forms.CheckBox checkBoxFileNameBookmarks;
	}

}
