namespace Mirilix.Tab
{
    using System.Drawing;
    using Mirilix.Plugin.Localization;
    
   
    partial class BookmarksTabRevit
    {
        private System.Windows.Forms.GroupBox groupBoxPDFBookmarks;
		private System.Windows.Forms.GroupBox groupBoxBookmarkStructure;
		private System.Windows.Forms.RadioButton radioButtonUseProjectAndDrawing;
		private System.Windows.Forms.Label labelTopLevelNode;
		private System.Windows.Forms.TreeView treeViewStructure;
		private System.Windows.Forms.CheckBox checkBoxOpenReaderWithBookmarks;
		private System.Windows.Forms.CheckBox checkBoxEnableBookmarks;
		private System.Windows.Forms.RadioButton radioButtonUseDrawing;
		private System.Windows.Forms.CheckBox checkBoxIncludePageNumbers;
        private System.Windows.Forms.CheckBox checkBoxIncludeSheetPrefix;
		private System.Windows.Forms.TextBox textBoxHelp;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonEdit;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Label labelCustom;
		private System.Windows.Forms.ComboBox comboBoxSelectType;
		private System.Windows.Forms.RadioButton radioButtonUseDynamic;
		private System.Windows.Forms.Button buttonEditDynamic;
		private System.Windows.Forms.CheckBox checkBoxIncludeFileExtension;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookmarksTabRevit));
			this.groupBoxPDFBookmarks = new System.Windows.Forms.GroupBox();
			this.groupBoxBookmarkStructure = new System.Windows.Forms.GroupBox();
			this.checkBoxIncludeSheetPrefix = new System.Windows.Forms.CheckBox();
			this.checkBoxIncludeFileExtension = new System.Windows.Forms.CheckBox();
			this.buttonEditDynamic = new System.Windows.Forms.Button();
			this.radioButtonUseDynamic = new System.Windows.Forms.RadioButton();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
			this.labelCustom = new System.Windows.Forms.Label();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonEdit = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.checkBoxIncludePageNumbers = new System.Windows.Forms.CheckBox();
			this.radioButtonUseDrawing = new System.Windows.Forms.RadioButton();
			this.radioButtonUseProjectAndDrawing = new System.Windows.Forms.RadioButton();
			this.labelTopLevelNode = new System.Windows.Forms.Label();
			this.treeViewStructure = new System.Windows.Forms.TreeView();
			this.checkBoxOpenReaderWithBookmarks = new System.Windows.Forms.CheckBox();
			this.checkBoxEnableBookmarks = new System.Windows.Forms.CheckBox();
			this.textBoxHelp = new System.Windows.Forms.TextBox();
			this.groupBoxPDFBookmarks.SuspendLayout();
			this.groupBoxBookmarkStructure.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxPDFBookmarks
			// 
			this.groupBoxPDFBookmarks.Controls.Add(this.groupBoxBookmarkStructure);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxOpenReaderWithBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.checkBoxEnableBookmarks);
			this.groupBoxPDFBookmarks.Controls.Add(this.textBoxHelp);
			resources.ApplyResources(this.groupBoxPDFBookmarks, "groupBoxPDFBookmarks");
			this.groupBoxPDFBookmarks.Name = "groupBoxPDFBookmarks";
			this.groupBoxPDFBookmarks.TabStop = false;
			// 
			// groupBoxBookmarkStructure
			// 
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludeSheetPrefix);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludeFileExtension);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonEditDynamic);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDynamic);
			this.groupBoxBookmarkStructure.Controls.Add(this.comboBoxSelectType);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelCustom);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonDelete);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonEdit);
			this.groupBoxBookmarkStructure.Controls.Add(this.buttonAdd);
			this.groupBoxBookmarkStructure.Controls.Add(this.checkBoxIncludePageNumbers);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseDrawing);
			this.groupBoxBookmarkStructure.Controls.Add(this.radioButtonUseProjectAndDrawing);
			this.groupBoxBookmarkStructure.Controls.Add(this.labelTopLevelNode);
			this.groupBoxBookmarkStructure.Controls.Add(this.treeViewStructure);
			resources.ApplyResources(this.groupBoxBookmarkStructure, "groupBoxBookmarkStructure");
			this.groupBoxBookmarkStructure.Name = "groupBoxBookmarkStructure";
			this.groupBoxBookmarkStructure.TabStop = false;
			// 
			// checkBoxIncludeSheetPrefix
			// 
			resources.ApplyResources(this.checkBoxIncludeSheetPrefix, "checkBoxIncludeSheetPrefix");
			this.checkBoxIncludeSheetPrefix.Text = this.checkBoxIncludeSheetPrefix.Text.Replace("'", "");
			this.checkBoxIncludeSheetPrefix.Name = "checkBoxIncludeSheetPrefix";
			this.checkBoxIncludeSheetPrefix.UseVisualStyleBackColor = true;
			this.checkBoxIncludeSheetPrefix.CheckedChanged += new System.EventHandler(this.checkBoxIncludeSheetPrefix_CheckedChanged);
			this.checkBoxIncludeSheetPrefix.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxIncludeSheetPrefix_MouseMove);

			// 
			// checkBoxIncludeFileExtension
			// 
			resources.ApplyResources(this.checkBoxIncludeFileExtension, "checkBoxIncludeFileExtension");
			this.checkBoxIncludeFileExtension.Name = "checkBoxIncludeFileExtension";
			this.checkBoxIncludeFileExtension.UseVisualStyleBackColor = true;
			this.checkBoxIncludeFileExtension.CheckedChanged += new System.EventHandler(this.checkBoxIncludeFileExtension_CheckedChanged);
			this.checkBoxIncludeFileExtension.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxIncludeFileExtension_MouseMove);
			// 
			// buttonEditDynamic
			// 
			resources.ApplyResources(this.buttonEditDynamic, "buttonEditDynamic");
			this.buttonEditDynamic.Name = "buttonEditDynamic";
			this.buttonEditDynamic.UseVisualStyleBackColor = true;
			this.buttonEditDynamic.Click += new System.EventHandler(this.buttonEditDynamic_Click);
			// 
			// radioButtonUseDynamic
			// 
			resources.ApplyResources(this.radioButtonUseDynamic, "radioButtonUseDynamic");
			this.radioButtonUseDynamic.Name = "radioButtonUseDynamic";
			this.radioButtonUseDynamic.TabStop = true;
			this.radioButtonUseDynamic.UseVisualStyleBackColor = true;
			this.radioButtonUseDynamic.CheckedChanged += new System.EventHandler(this.radioButtonUseDynamic_CheckedChanged);
			this.radioButtonUseDynamic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseDynamic_MouseMove);
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectType.Items.AddRange(new object[] {
            "comboBoxSelectType.Items",
            "comboBoxSelectType.Items1",
            "comboBoxSelectType.Items2",
            "comboBoxSelectType.Items3"});
			resources.ApplyResources(this.comboBoxSelectType, "comboBoxSelectType");
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			// 
			// labelCustom
			// 
			resources.ApplyResources(this.labelCustom, "labelCustom");
			this.labelCustom.Name = "labelCustom";
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			this.buttonDelete.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonDelete_MouseMove);
			// 
			// buttonEdit
			// 
			resources.ApplyResources(this.buttonEdit, "buttonEdit");
			this.buttonEdit.Name = "buttonEdit";
			this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
			this.buttonEdit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonEdit_MouseMove);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			this.buttonAdd.MouseMove += new System.Windows.Forms.MouseEventHandler(this.buttonAdd_MouseMove);
			// 
			// checkBoxIncludePageNumbers
			// 
			resources.ApplyResources(this.checkBoxIncludePageNumbers, "checkBoxIncludePageNumbers");
			this.checkBoxIncludePageNumbers.Name = "checkBoxIncludePageNumbers";
			this.checkBoxIncludePageNumbers.CheckedChanged += new System.EventHandler(this.checkBoxIncludePageNumbers_CheckedChanged);
			this.checkBoxIncludePageNumbers.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxIncludePageNumbers_MouseMove);
			// 
			// radioButtonUseDrawing
			// 
			resources.ApplyResources(this.radioButtonUseDrawing, "radioButtonUseDrawing");
			this.radioButtonUseDrawing.Name = "radioButtonUseDrawing";
			this.radioButtonUseDrawing.CheckedChanged += new System.EventHandler(this.radioButtonUseDrawingName_CheckedChanged);
			this.radioButtonUseDrawing.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseDrawingName_MouseMove);
			// 
			// radioButtonUseProjectAndDrawing
			// 
			resources.ApplyResources(this.radioButtonUseProjectAndDrawing, "radioButtonUseProjectAndDrawing");
			this.radioButtonUseProjectAndDrawing.Name = "radioButtonUseProjectAndDrawing";
			this.radioButtonUseProjectAndDrawing.CheckedChanged += new System.EventHandler(this.radioButtonDrawingName_CheckedChanged);
			this.radioButtonUseProjectAndDrawing.MouseMove += new System.Windows.Forms.MouseEventHandler(this.radioButtonUseProjectDrawingName_MouseMove);
			// 
			// labelTopLevelNode
			// 
			resources.ApplyResources(this.labelTopLevelNode, "labelTopLevelNode");
			this.labelTopLevelNode.Name = "labelTopLevelNode";
			// 
			// treeViewStructure
			// 
			resources.ApplyResources(this.treeViewStructure, "treeViewStructure");
			this.treeViewStructure.Name = "treeViewStructure";
			this.treeViewStructure.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewStructure_AfterSelect);
			this.treeViewStructure.DoubleClick += new System.EventHandler(this.treeViewStructure_DoubleClick);
			this.treeViewStructure.Leave += new System.EventHandler(this.treeViewStructure_Leave);
			this.treeViewStructure.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeViewStructure_MouseMove);
			// 
			// checkBoxOpenReaderWithBookmarks
			// 
			resources.ApplyResources(this.checkBoxOpenReaderWithBookmarks, "checkBoxOpenReaderWithBookmarks");
			this.checkBoxOpenReaderWithBookmarks.Name = "checkBoxOpenReaderWithBookmarks";
			this.checkBoxOpenReaderWithBookmarks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkBoxOpenReaderWithBookmarks_MouseMove);
			// 
			// checkBoxEnableBookmarks
			// 
			resources.ApplyResources(this.checkBoxEnableBookmarks, "checkBoxEnableBookmarks");
			this.checkBoxEnableBookmarks.Name = "checkBoxEnableBookmarks";
			this.checkBoxEnableBookmarks.CheckedChanged += new System.EventHandler(this.checkBoxEnableBookmarks_CheckedChanged);
			// 
			// textBoxHelp
			// 
			this.textBoxHelp.BackColor = System.Drawing.SystemColors.Control;
			this.textBoxHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textBoxHelp, "textBoxHelp");
			this.textBoxHelp.Name = "textBoxHelp";
			this.textBoxHelp.ReadOnly = true;
			this.textBoxHelp.TabStop = false;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxPDFBookmarks);
			this.Name = "BookmarksTabRevit";
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BookmarksTabRevit_MouseMove);
			this.groupBoxPDFBookmarks.ResumeLayout(false);
			this.groupBoxPDFBookmarks.PerformLayout();
			this.groupBoxBookmarkStructure.ResumeLayout(false);
			this.groupBoxBookmarkStructure.PerformLayout();
			this.ResumeLayout(false);

        }
        #endregion
    }//class
}//namespace
