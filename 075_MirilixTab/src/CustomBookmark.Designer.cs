namespace Mirilix.Tab
{
	partial class CustomBookmark : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxStep1;
		private System.Windows.Forms.GroupBox groupBoxStep2;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelStyle;
		private System.Windows.Forms.Label labelColor;
		private System.Windows.Forms.Button buttonColor;
		private System.Windows.Forms.ComboBox comboBoxStyle;
		private System.Windows.Forms.Label labelSnapshotView;
		private System.Windows.Forms.Label labelX1;
		private System.Windows.Forms.Label labelX2;
		private System.Windows.Forms.Label labelY1;
		private System.Windows.Forms.Label labelY2;
		private SelviDex.PushbuttonTextBox textBoxX1;
		private SelviDex.PushbuttonTextBox textBoxY1;
		private SelviDex.PushbuttonTextBox textBoxX2;
		private SelviDex.PushbuttonTextBox textBoxY2;
		private System.Windows.Forms.Label labelLayoutTab;
		private System.Windows.Forms.ComboBox comboBoxLayoutTab;
		private System.Windows.Forms.Button buttonGetRect;
		private System.Windows.Forms.Label labelHyperlink;
		private System.Windows.Forms.Label labelURL;
		private System.Windows.Forms.TextBox textBoxURL;
		private System.Windows.Forms.Label labelOpenFile;
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Label labelJumpToPage;
		private System.Windows.Forms.Label labelPage;
		private System.Windows.Forms.TextBox textBoxFileName;
		private System.Windows.Forms.ComboBox comboBoxPage;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.ComboBox comboBoxSelectType;
		private System.Windows.Forms.TextBox textBoxTitle;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.Panel panelJumpToPage;
		private System.Windows.Forms.Panel panelOpenFile;
		private System.Windows.Forms.Panel panelHyperlink;
		private System.Windows.Forms.Panel panelSnapshot;
		private System.Windows.Forms.OpenFileDialog openFileDialog;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager a = new System.ComponentModel.ComponentResourceManager(typeof(CustomBookmark));
			this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
			this.comboBoxStyle = new System.Windows.Forms.ComboBox();
			this.labelStyle = new System.Windows.Forms.Label();
			this.buttonColor = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelColor = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.groupBoxStep2 = new System.Windows.Forms.GroupBox();
			this.comboBoxSelectType = new System.Windows.Forms.ComboBox();
			this.panelSnapshot = new System.Windows.Forms.Panel();
			this.textBoxY2 = new SelviDex.PushbuttonTextBox();
			this.textBoxX2 = new SelviDex.PushbuttonTextBox();
			this.textBoxY1 = new SelviDex.PushbuttonTextBox();
			this.textBoxX1 = new SelviDex.PushbuttonTextBox();
			this.buttonGetRect = new System.Windows.Forms.Button();
			this.comboBoxLayoutTab = new System.Windows.Forms.ComboBox();
			this.labelLayoutTab = new System.Windows.Forms.Label();
			this.labelY2 = new System.Windows.Forms.Label();
			this.labelY1 = new System.Windows.Forms.Label();
			this.labelX2 = new System.Windows.Forms.Label();
			this.labelX1 = new System.Windows.Forms.Label();
			this.labelSnapshotView = new System.Windows.Forms.Label();
			this.panelJumpToPage = new System.Windows.Forms.Panel();
			this.comboBoxPage = new System.Windows.Forms.ComboBox();
			this.labelPage = new System.Windows.Forms.Label();
			this.labelJumpToPage = new System.Windows.Forms.Label();
			this.panelOpenFile = new System.Windows.Forms.Panel();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.textBoxFileName = new System.Windows.Forms.TextBox();
			this.labelFileName = new System.Windows.Forms.Label();
			this.labelOpenFile = new System.Windows.Forms.Label();
			this.panelHyperlink = new System.Windows.Forms.Panel();
			this.textBoxURL = new System.Windows.Forms.TextBox();
			this.labelURL = new System.Windows.Forms.Label();
			this.labelHyperlink = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxStep1.SuspendLayout();
			this.groupBoxStep2.SuspendLayout();
			this.panelSnapshot.SuspendLayout();
			this.panelJumpToPage.SuspendLayout();
			this.panelOpenFile.SuspendLayout();
			this.panelHyperlink.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStep1
			// 
			this.groupBoxStep1.Controls.Add(this.comboBoxStyle);
			this.groupBoxStep1.Controls.Add(this.labelStyle);
			this.groupBoxStep1.Controls.Add(this.buttonColor);
			this.groupBoxStep1.Controls.Add(this.labelTitle);
			this.groupBoxStep1.Controls.Add(this.labelColor);
			this.groupBoxStep1.Controls.Add(this.textBoxTitle);
			a.ApplyResources(this.groupBoxStep1, "groupBoxStep1");
			this.groupBoxStep1.Name = "groupBoxStep1";
			this.groupBoxStep1.TabStop = false;
			// 
			// comboBoxStyle
			// 
			this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxStyle.Items.AddRange(new object[] {
            "comboBoxStyle.Items",
            "comboBoxStyle.Items1",
            "comboBoxStyle.Items2",
            "comboBoxStyle.Items3"});
			a.ApplyResources(this.comboBoxStyle, "comboBoxStyle");
			this.comboBoxStyle.Name = "comboBoxStyle";
			// 
			// labelStyle
			// 
			a.ApplyResources(this.labelStyle, "labelStyle");
			this.labelStyle.Name = "labelStyle";
			// 
			// buttonColor
			// 
			this.buttonColor.BackColor = System.Drawing.Color.Black;
			a.ApplyResources(this.buttonColor, "buttonColor");
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.UseVisualStyleBackColor = false;
			this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
			// 
			// labelTitle
			// 
			a.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// labelColor
			// 
			a.ApplyResources(this.labelColor, "labelColor");
			this.labelColor.Name = "labelColor";
			// 
			// textBoxTitle
			// 
			a.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			// 
			// groupBoxStep2
			// 
			this.groupBoxStep2.Controls.Add(this.comboBoxSelectType);
			this.groupBoxStep2.Controls.Add(this.panelSnapshot);
			this.groupBoxStep2.Controls.Add(this.panelJumpToPage);
			this.groupBoxStep2.Controls.Add(this.panelOpenFile);
			this.groupBoxStep2.Controls.Add(this.panelHyperlink);
			a.ApplyResources(this.groupBoxStep2, "groupBoxStep2");
			this.groupBoxStep2.Name = "groupBoxStep2";
			this.groupBoxStep2.TabStop = false;
			// 
			// comboBoxSelectType
			// 
			this.comboBoxSelectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSelectType.Items.AddRange(new object[] {
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems,
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems1,
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems2,
            Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxSelectTypeItems3});
			a.ApplyResources(this.comboBoxSelectType, "comboBoxSelectType");
			this.comboBoxSelectType.Name = "comboBoxSelectType";
			this.comboBoxSelectType.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectType_SelectedIndexChanged);
			// 
			// panelSnapshot
			// 
			this.panelSnapshot.Controls.Add(this.textBoxY2);
			this.panelSnapshot.Controls.Add(this.textBoxX2);
			this.panelSnapshot.Controls.Add(this.textBoxY1);
			this.panelSnapshot.Controls.Add(this.textBoxX1);
			this.panelSnapshot.Controls.Add(this.buttonGetRect);
			this.panelSnapshot.Controls.Add(this.comboBoxLayoutTab);
			this.panelSnapshot.Controls.Add(this.labelLayoutTab);
			this.panelSnapshot.Controls.Add(this.labelY2);
			this.panelSnapshot.Controls.Add(this.labelY1);
			this.panelSnapshot.Controls.Add(this.labelX2);
			this.panelSnapshot.Controls.Add(this.labelX1);
			this.panelSnapshot.Controls.Add(this.labelSnapshotView);
			a.ApplyResources(this.panelSnapshot, "panelSnapshot");
			this.panelSnapshot.Name = "panelSnapshot";
			// 
			// textBoxY2
			// 
			this.textBoxY2.Attachment = null;
			this.textBoxY2.Buffer = null;
			this.textBoxY2.Data = null;
			a.ApplyResources(this.textBoxY2, "textBoxY2");
			this.textBoxY2.Name = "textBoxY2";
			this.textBoxY2.Precision = ((short)(0));
			this.textBoxY2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxY2.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxX2
			// 
			this.textBoxX2.Attachment = null;
			this.textBoxX2.Buffer = null;
			this.textBoxX2.Data = null;
			a.ApplyResources(this.textBoxX2, "textBoxX2");
			this.textBoxX2.Name = "textBoxX2";
			this.textBoxX2.Precision = ((short)(0));
			this.textBoxX2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxX2.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxY1
			// 
			this.textBoxY1.Attachment = null;
			this.textBoxY1.Buffer = null;
			this.textBoxY1.Data = null;
			a.ApplyResources(this.textBoxY1, "textBoxY1");
			this.textBoxY1.Name = "textBoxY1";
			this.textBoxY1.Precision = ((short)(0));
			this.textBoxY1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxY1.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// textBoxX1
			// 
			this.textBoxX1.Attachment = null;
			this.textBoxX1.Buffer = null;
			this.textBoxX1.Data = null;
			a.ApplyResources(this.textBoxX1, "textBoxX1");
			this.textBoxX1.Name = "textBoxX1";
			this.textBoxX1.Precision = ((short)(0));
			this.textBoxX1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxKeyPressHandler);
			this.textBoxX1.Leave += new System.EventHandler(this.OnTextFormat);
			// 
			// buttonGetRect
			// 
			this.buttonGetRect.DialogResult = System.Windows.Forms.DialogResult.Retry;
			a.ApplyResources(this.buttonGetRect, "buttonGetRect");
			this.buttonGetRect.Name = "buttonGetRect";
			this.buttonGetRect.Click += new System.EventHandler(this.buttonGetRect_Click);
			// 
			// comboBoxLayoutTab
			// 
			this.comboBoxLayoutTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			a.ApplyResources(this.comboBoxLayoutTab, "comboBoxLayoutTab");
			this.comboBoxLayoutTab.Name = "comboBoxLayoutTab";
			// 
			// labelLayoutTab
			// 
			a.ApplyResources(this.labelLayoutTab, "labelLayoutTab");
			this.labelLayoutTab.Name = "labelLayoutTab";
			// 
			// labelY2
			// 
			a.ApplyResources(this.labelY2, "labelY2");
			this.labelY2.Name = "labelY2";
			// 
			// labelY1
			// 
			a.ApplyResources(this.labelY1, "labelY1");
			this.labelY1.Name = "labelY1";
			// 
			// labelX2
			// 
			a.ApplyResources(this.labelX2, "labelX2");
			this.labelX2.Name = "labelX2";
			// 
			// labelX1
			// 
			a.ApplyResources(this.labelX1, "labelX1");
			this.labelX1.Name = "labelX1";
			// 
			// labelSnapshotView
			// 
			a.ApplyResources(this.labelSnapshotView, "labelSnapshotView");
			this.labelSnapshotView.Name = "labelSnapshotView";
			// 
			// panelJumpToPage
			// 
			this.panelJumpToPage.Controls.Add(this.comboBoxPage);
			this.panelJumpToPage.Controls.Add(this.labelPage);
			this.panelJumpToPage.Controls.Add(this.labelJumpToPage);
			a.ApplyResources(this.panelJumpToPage, "panelJumpToPage");
			this.panelJumpToPage.Name = "panelJumpToPage";
			// 
			// comboBoxPage
			// 
			this.comboBoxPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			a.ApplyResources(this.comboBoxPage, "comboBoxPage");
			this.comboBoxPage.Name = "comboBoxPage";
			// 
			// labelPage
			// 
			a.ApplyResources(this.labelPage, "labelPage");
			this.labelPage.Name = "labelPage";
			// 
			// labelJumpToPage
			// 
			a.ApplyResources(this.labelJumpToPage, "labelJumpToPage");
			this.labelJumpToPage.Name = "labelJumpToPage";
			// 
			// panelOpenFile
			// 
			this.panelOpenFile.Controls.Add(this.buttonBrowse);
			this.panelOpenFile.Controls.Add(this.textBoxFileName);
			this.panelOpenFile.Controls.Add(this.labelFileName);
			this.panelOpenFile.Controls.Add(this.labelOpenFile);
			a.ApplyResources(this.panelOpenFile, "panelOpenFile");
			this.panelOpenFile.Name = "panelOpenFile";
			// 
			// buttonBrowse
			// 
			a.ApplyResources(this.buttonBrowse, "buttonBrowse");
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// textBoxFileName
			// 
			a.ApplyResources(this.textBoxFileName, "textBoxFileName");
			this.textBoxFileName.Name = "textBoxFileName";
			// 
			// labelFileName
			// 
			a.ApplyResources(this.labelFileName, "labelFileName");
			this.labelFileName.Name = "labelFileName";
			// 
			// labelOpenFile
			// 
			a.ApplyResources(this.labelOpenFile, "labelOpenFile");
			this.labelOpenFile.Name = "labelOpenFile";
			// 
			// panelHyperlink
			// 
			this.panelHyperlink.Controls.Add(this.textBoxURL);
			this.panelHyperlink.Controls.Add(this.labelURL);
			this.panelHyperlink.Controls.Add(this.labelHyperlink);
			a.ApplyResources(this.panelHyperlink, "panelHyperlink");
			this.panelHyperlink.Name = "panelHyperlink";
			// 
			// textBoxURL
			// 
			a.ApplyResources(this.textBoxURL, "textBoxURL");
			this.textBoxURL.Name = "textBoxURL";
			// 
			// labelURL
			// 
			a.ApplyResources(this.labelURL, "labelURL");
			this.labelURL.Name = "labelURL";
			// 
			// labelHyperlink
			// 
			a.ApplyResources(this.labelHyperlink, "labelHyperlink");
			this.labelHyperlink.Name = "labelHyperlink";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			a.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			a.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonHelp
			// 
			a.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// CustomBookmark
			// 
			a.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.groupBoxStep2);
			this.Controls.Add(this.groupBoxStep1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CustomBookmark";
			this.ShowInTaskbar = false;
			this.groupBoxStep1.ResumeLayout(false);
			this.groupBoxStep1.PerformLayout();
			this.groupBoxStep2.ResumeLayout(false);
			this.panelSnapshot.ResumeLayout(false);
			this.panelSnapshot.PerformLayout();
			this.panelJumpToPage.ResumeLayout(false);
			this.panelOpenFile.ResumeLayout(false);
			this.panelOpenFile.PerformLayout();
			this.panelHyperlink.ResumeLayout(false);
			this.panelHyperlink.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
