namespace SelviDex.GUI
{
    using System;
    using Mirilix.Plugin.Localization;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// Dialog hosting one tab page per tabin. Every page is expected to hold exactly one ATabin as
    /// Controls[0]. Help, import, export and clearing all cast that control without checking.
    /// </summary>
    public class GUITapForm : System.Windows.Forms.Form
    {
        private int m_iRegCode = 0;
        private APlugin m_oPlugin = null;
        private const string REVIT_PLUGIN_NAME = "RevitPlugin";

        public System.Windows.Forms.TabControl tabControl1;

        public System.Windows.Forms.Button buttonCreatePDF;

        public System.Windows.Forms.Button buttonImport;

        public System.Windows.Forms.Button buttonExport;

        public System.Windows.Forms.Button buttonOK;

        public System.Windows.Forms.Button buttonCancel;

        public System.Windows.Forms.Button buttonHelp;

        private System.Windows.Forms.HelpProvider helpProvider;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        public GUITapForm(APlugin pPlugin)
		{
			m_oPlugin = pPlugin;
            // フォントをタブイン、コントロールもを含んですべてコントロールにをアーリアル9ポイントに設定する
            this.Font = new Font("Arial",9);
            // Windows フォーム デザイナ サポートに必要です。

            InitializeComponent();
            LocalizeTextContent();

            this.Text = CoreLoc.Translated.Text_GUITapForm;

            // 変更されたヘルプファイル名をタブフォームに伝える
            helpProvider.HelpNamespace = m_oPlugin.GetHelpFile();

            // Save the original size of the form along with the controls.
            m_oOriginalWindowSize = this.Size;
            m_oOriginalTabSize = this.tabControl1.Size;
            // All buttons share one top. It is read from the create button, and Load moves the
            // others to match it.
            m_oOriginalButtonTop = this.buttonCreatePDF.Top;

            // Set initial values for the "Resized" tab-form sizes. Special
            // cases of high-DPI environments will require these sizes to be
            // changed in GUITapForm_Load()
            m_oResizedWindowSize = m_oOriginalWindowSize;
            m_oResizedTabSize = m_oOriginalTabSize;
            m_oResizedButtonTop = m_oOriginalButtonTop;
            // Size given to each tabin added later, until a resize replaces it.
            m_oResizedTabPageSize = new Size(720,480);
            m_bSelfTriggeredRefresh = false;

            // 「インポート」と「エクスポート」ボタンはRevitツール専用 (だからRevitからのみコールされます)
            this.buttonImport.Visible = m_oPlugin.GetType().Name == REVIT_PLUGIN_NAME;
            this.buttonExport.Visible = m_oPlugin.GetType().Name == REVIT_PLUGIN_NAME;
		}

        /// <summary>
        /// Activates the specified tabin within the tap form.
        /// </summary>
        /// <param name="pTabin"></param>
        public void ActivateTabIn(ATabin pTabin, bool reshow, double x1, double y1, double x2, double y2)
		{
			pTabin.Location = new Point(0,0);
            // Tabins take the current page size, so ones added after a resize follow the resized
            // layout.
            pTabin.Width = m_oResizedTabPageSize.Width;
            pTabin.Height = m_oResizedTabPageSize.Height;
            TabPage tabPage = new TabPage();
            tabPage.Text = pTabin.Caption;
            tabPage.Controls.Add(pTabin);
            tabPage.Width = pTabin.Width;
            tabPage.Height = pTabin.Height;
            this.tabControl1.TabPages.Add(tabPage);

            PushbuttonPub.log.Log("Activating Tabin : " + pTabin.Caption);

		    // OnActivate runs when the form loads, which is after OnSetup below.
		    this.Load += new EventHandler(pTabin.OnActivate);
            pTabin.OnSetup(reshow, x1, y1, x2, y2);
            // Only a tabin that asks for point selection becomes the selected tab. Otherwise the
            // selection stays where it was.
            if (pTabin.PointSelection != TabinPointSelectEnum.pbNone)
			{
				this.tabControl1.SelectedTab = tabPage;
				SetHelpContextID();
			}
		}

		/// <summary>
		/// Clears all of the tabins.
		/// </summary>
		public void ClearTabIns()
		{        
            foreach( TabPage tabPage in this.tabControl1.TabPages )
            {
                tabPage.Controls[0].Dock = DockStyle.None;  //prevent the tab buttons (which we just created) from inadvertently dissappearing
                // A new delegate for the same tabin and method compares equal, so this removes the
                // handler added in ActivateTabIn.
                this.Load -= new EventHandler(((ATabin)tabPage.Controls[0]).OnActivate);
                // Detaches the tabin from its page. It is not disposed here.
                tabPage.Controls.RemoveAt(0);   //clear the ui
            }
            this.tabControl1.TabPages.Clear();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUITapForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.buttonCreatePDF = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.HotTrack = true;
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.helpProvider.SetShowHelp(this.tabControl1, ((bool)(resources.GetObject("tabControl1.ShowHelp"))));
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.FillToRight;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // buttonCreatePDF
            // 
            this.buttonCreatePDF.DialogResult = System.Windows.Forms.DialogResult.Yes;
            resources.ApplyResources(this.buttonCreatePDF, "buttonCreatePDF");
            this.buttonCreatePDF.Name = "buttonCreatePDF";
            this.helpProvider.SetShowHelp(this.buttonCreatePDF, ((bool)(resources.GetObject("buttonCreatePDF.ShowHelp"))));
            this.buttonCreatePDF.Click += new System.EventHandler(this.ButtonCreatePDF_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.helpProvider.SetShowHelp(this.buttonOK, ((bool)(resources.GetObject("buttonOK.ShowHelp"))));
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.helpProvider.SetShowHelp(this.buttonCancel, ((bool)(resources.GetObject("buttonCancel.ShowHelp"))));
            // 
            // buttonHelp
            // 
            this.helpProvider.SetHelpKeyword(this.buttonHelp, resources.GetString("buttonHelp.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this.buttonHelp, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("buttonHelp.HelpNavigator"))));
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.helpProvider.SetShowHelp(this.buttonHelp, ((bool)(resources.GetObject("buttonHelp.ShowHelp"))));
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonExport
            // 
            resources.ApplyResources(this.buttonExport, "buttonExport");
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.UseVisualStyleBackColor = true;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // GUITapForm
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonExport);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCreatePDF);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GUITapForm";
            this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.GUITapForm_Load);
            this.Resize += new System.EventHandler(this.GUITapForm_Resize);
            this.ResumeLayout(false);

        }
		#endregion

        #region GUI String Localization

        //All of the buttons and "caption" links on this form

        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_GUITapForm;
            this.buttonCreatePDF.Text = CoreLoc.Translated.ButtonCreatePDF;
            this.buttonExport.Text = CoreLoc.Translated.ButtonExport;
            this.buttonImport.Text = CoreLoc.Translated.ButtonImport_GUITapForm;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
            this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
        }

        #endregion

        private void ButtonCreatePDF_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Clicking this button first sets the form result to Yes from its own
                // DialogResult. The OK click then sets it to OK. It is turned back into Yes only
                // if it is still OK, so a result changed by any OK click handler is kept.
                this.buttonOK.PerformClick();
                if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Yes;
                }
            }
            catch
            {
                //swallow exceptions here.
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            SetHelpContextID();
        }

        private void SetHelpContextID()
        {
            //dynamically modify the help file loaded into the form as the user changes tabs.
            try
            {
                // Guards against no tabs and against a page whose tabin has already been removed.
                if (this.tabControl1.SelectedTab != null && this.tabControl1.SelectedTab.Controls.Count > 0)
                {
                    ATabin hTabin = (ATabin)this.tabControl1.SelectedTab.Controls[0];
                    string strHelpContext = hTabin.HelpContextID.ToString();
                    // The keyword is set on both the form and the help button. The help button
                    // click reads it back from the form.
                    helpProvider.SetHelpKeyword(this, strHelpContext);
                    helpProvider.SetHelpKeyword(this.buttonHelp, strHelpContext);
                }
            }
            catch (System.Exception Ex)
            {
                // Errors are shown to the user and not rethrown.
                System.Windows.Forms.MessageBox.Show(Ex.ToString());
            }
        }

        private void GUITapForm_Load(object sender, System.EventArgs e)
        {
			/*** Repositions and resizes the form elements to compensate for the tab form
				control being split into multiple rows due to high-resolutions or too many
				tab names. ***/
            if( this.tabControl1.RowCount > 1 )
			{
                // All rows are taken to be as tall as the first tab. For example, 3 rows of 22
                // pixels add (3 - 1) * 22 = 44 pixels to the form, the tab control and every
                // button top.
                ROW_HEIGHT = this.tabControl1.GetTabRect(0).Height;

				// We'll be changing the size of the form programmatically, so 
				// we need to block that from triggering a "Resize" event.
                this.m_bSelfTriggeredRefresh = true;
				
                // Resize the form and the tab control itself.
                this.Size = new Size(this.m_oResizedWindowSize.Width,
                                     this.m_oResizedWindowSize.Height + 
                                     (this.tabControl1.RowCount - 1) * ROW_HEIGHT);
                // Sizing starts from the "Resized" values, not the current size. This keeps
                // repeated loads from adding the extra rows twice.
                this.tabControl1.Size = new Size(this.m_oResizedTabSize.Width,
                                                 this.m_oResizedTabSize.Height + 
                                                 (this.tabControl1.RowCount - 1) * ROW_HEIGHT);

				// Adjust the heights of the buttons as well.
                this.buttonCreatePDF.Top = this.m_oResizedButtonTop + 
                                           (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                this.buttonImport.Top = this.m_oResizedButtonTop +
                                           (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                this.buttonExport.Top = this.m_oResizedButtonTop +
                                           (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                this.buttonOK.Top = this.m_oResizedButtonTop + 
                                           (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                this.buttonCancel.Top = this.m_oResizedButtonTop + 
                                           (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                this.buttonHelp.Top = this.m_oResizedButtonTop + 
                                           (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                    
                // And "unblock" the window resize event for user actions.
                this.m_bSelfTriggeredRefresh = false;
			}

            // Runs after layout so the help topic matches the tab selected when the form first
            // shows.
            SetHelpContextID();
        }

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            //reads the namespace and context ID which we previously set, and
            //attempts to look up a relevant help file based on this information
            try
            {
                // The keyword is passed as the topic id. Any failure to open help is ignored.
                Help.ShowHelp(this, helpProvider.HelpNamespace, HelpNavigator.TopicId, helpProvider.GetHelpKeyword(this));
            }
            catch (Exception)
            {  /* ignore */  }
        }

        private void GUITapForm_Resize(object sender, System.EventArgs e)
        {
            // Set only while Load moves the controls itself, so those changes are not scaled a
            // second time here.
            if (!m_bSelfTriggeredRefresh)
            {
                // Capture the resolution settings
                Graphics gGraph = this.CreateGraphics();
                int iDPI_X = (int)gGraph.DpiX;
                int iDPI_Y = (int)gGraph.DpiY;
                gGraph.Dispose();

                // Get the ratios from the original size of this form relative 
                // to its resized size.
                double dWidthRatio = (double)this.Size.Width / m_oOriginalWindowSize.Width;
                double dHeightRatio = (double)this.Size.Height / m_oOriginalWindowSize.Height;

                int iOriginalWidth = tabControl1.Width;
                int iOriginalHeight = tabControl1.Height;

                // Apply the resizing ratios to the tab form.
                this.tabControl1.Width = (int)(this.m_oOriginalTabSize.Width * dWidthRatio);
                this.tabControl1.Height = (int)(this.m_oOriginalTabSize.Height * dHeightRatio);

                if( this.tabControl1.RowCount > 1 )
                {
                    // Apply those same ratios to the button's positions since
                    // they can appear off of the bottom of the form if the GUI
                    // is shrunk.
                    this.buttonCreatePDF.Top = (int)(this.m_oOriginalButtonTop * dHeightRatio);
                    this.buttonImport.Top = (int)(this.m_oOriginalButtonTop * dHeightRatio);
                    this.buttonExport.Top = (int)(this.m_oOriginalButtonTop * dHeightRatio);
                    this.buttonOK.Top = (int)(this.m_oOriginalButtonTop * dHeightRatio);
                    this.buttonCancel.Top = (int)(this.m_oOriginalButtonTop * dHeightRatio);
                    this.buttonHelp.Top = (int)(this.m_oOriginalButtonTop * dHeightRatio);

                    // Save the resized sizes.
                    this.m_oResizedWindowSize = this.Size;
                    this.m_oResizedTabSize = this.tabControl1.Size;
                    this.m_oResizedButtonTop = this.buttonCreatePDF.Top;

					// If we're already in 2 rows of tabs (because of resizing
					// the window to a lower resolution), don't resize the tab
					// pages.
                    if (this.tabControl1.TabCount > 0)
                    {
                        // Dividing by the ratio keeps the page height that future tabins get at
                        // its size before the form shrank. For example, 400 at ratio 0.8 stores
                        // 500.
                        this.m_oResizedTabPageSize = new Size(this.tabControl1.TabPages[0].Size.Width,
                                                              (int)(this.tabControl1.TabPages[0].Size.Height / dHeightRatio));
                    }
                }
                else
                {
					// Restore the original size for the tab form because its 
					// width changes when the window is resized smaller.
                    this.tabControl1.Width = iOriginalWidth;
                    this.tabControl1.Height = iOriginalHeight;

                    // Resize the tab rectangles to compensate for the 
					// shrunken form.
                    if (this.tabControl1.TabCount > 0)
                    {
                        // Resize the tab rect only if we're at a high-res.
                        if (iDPI_Y > 120)   // High resolution at 125% or 150% 
                        {
                            this.m_oResizedTabPageSize.Width = (int)(this.tabControl1.TabPages[0].Width * dWidthRatio);
                            // Height is scaled by the ratio twice. For example, 480 at 0.9 gives
                            // 388.
                            this.m_oResizedTabPageSize.Height = (int)(this.tabControl1.TabPages[0].Height * dHeightRatio * dHeightRatio);

                        }
                        else    // Acceptable resolution at 100%
                        {
                            this.m_oResizedTabPageSize = this.tabControl1.TabPages[0].Size;
                        }
                    }
                }
            }
        }

        public int RegCode
        {
            set
            {
                m_iRegCode = value;
            }
        }
        // Constants that get adjusted if we have more than 1 row of tabs.
        private int ROW_HEIGHT = 22;            // Starting point.  Recalculated on load event.

        // Record the original GUI parameters in order to scale the window
        // and its elements to fit the screen/tabrows/etc later.
        private Size m_oOriginalWindowSize;
        private Size m_oOriginalTabSize;
        private int m_oOriginalButtonTop;
        private Size m_oResizedWindowSize;
        private Size m_oResizedTabSize;
        private Size m_oResizedTabPageSize;
        private int m_oResizedButtonTop;
        private bool m_bSelfTriggeredRefresh;
        private void buttonImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = CoreLoc.Translated.StrFilterBVL;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // save settings included in the file, file imported after exit form
                foreach (TabPage tabPage in this.tabControl1.TabPages)
                {
                    // The same file is applied to every tab. Each tabin loads from it before
                    // saving, so the file's values are the ones persisted.
                    string importFile = dialog.FileName;
                    ATabin tabin = (ATabin)tabPage.Controls[0];
                    tabin.LoadSettingsFromFile(importFile);
                    tabin.SaveSettings();
                }
                // import view list
                m_oPlugin.GetActiveDoc().ImportSelectedViews(dialog.FileName);
            }
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = CoreLoc.Translated.StrFilterBVL;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ANativeDoc doc = m_oPlugin.GetActiveDoc();
                // Must be set before ExportSelectedViews, which is called without a path.
                doc.ExportFilePath = dialog.FileName;
                // save settings included in the file, file exported after exit form
                foreach (TabPage tabPage in this.tabControl1.TabPages)
                {
                    ATabin tabin = (ATabin)tabPage.Controls[0];
                    // Tab settings are saved before the view list is exported.
                    tabin.SaveSettings();
                }
                // export view list
                doc.ExportSelectedViews();
                // Cleared so the path is not left on the document. This line is not reached if the
                // export throws, in which case the path stays set.
                doc.ExportFilePath = String.Empty;
            }
        }
    }
}
