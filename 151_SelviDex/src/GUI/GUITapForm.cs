/*
 * Shows a fixed-size dialog that hosts several tabin controls, one per tab page, with shared
 * Create PDF, OK, Cancel, Help, Import and Export buttons. Callers add tabins through
 * ActivateTabIn and remove them with ClearTabIns, and each tabin's OnActivate is hooked to the
 * form's Load event. The size fields keep the designer layout and the latest resized layout so
 * that Load and Resize can grow the window, tab control and button row when the tabs wrap onto
 * extra rows. The help keyword follows the selected tab's HelpContextID, and Import and Export
 * pass every tabin's settings through a chosen file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
	/// <summary>
	/// GUITapForm is the main GUI windows that diplay all tabs
	/// </summary>
	public class GUITapForm : Form
	{
        /// <summary>
        /// Written only through the RegCode setter.
        /// </summary>
        private int m_iRegCode = 0;
        private APlugin m_oPlugin;
        private const string REVIT_PLUGIN_NAME = "RevitPlugin";

		/// <summary>
		/// Required designer variable.
		/// </summary>
        public TabControl tabControl1;
		public Button buttonCreatePDF;
        public Button buttonImport;
        public Button buttonExport;
		public Button buttonOK;
		public Button buttonCancel;
		public Button buttonHelp;
		private System.Windows.Forms.HelpProvider helpProvider;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Window, tab control and button-row positions from the designer layout, taken in the
		/// constructor; Resize divides by these to get its scale ratios.
		/// </summary>
		private System.Drawing.Size m_oOriginalWindowSize;
		private System.Drawing.Size m_oOriginalTabSize;
		private int m_oOriginalButtonTop;
		/// <summary>
		/// Layout stored by the last Resize that ran while the tabs used more than one row; Load
		/// adds the extra row height on top of these values.
		/// </summary>
		private System.Drawing.Size m_oResizedWindowSize;
		private System.Drawing.Size m_oResizedTabSize;
		/// <summary>
		/// Size given to every tabin added afterwards, so a page added after a resize matches the
		/// current layout.
		/// </summary>
		private System.Drawing.Size m_oResizedTabPageSize;
		private int m_oResizedButtonTop;
		/// <summary>
		/// Set while Load changes Size itself, so that GUITapForm_Resize returns at once instead of
		/// rescaling against that change.
		/// </summary>
		private bool m_bSelfTriggeredRefresh;
		/// <summary>
		/// Starts at 22 pixels and is replaced in Load by the measured height of the first tab.
		/// </summary>
		private int ROW_HEIGHT = 22;

		public GUITapForm(APlugin pPlugin)
		{
			this.m_oPlugin = pPlugin;
			// Set before InitializeComponent so the font is in place before the designer and
			// resources lay out the controls.
			Font = new System.Drawing.Font("Arial",9);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			LocalizeTextContent();
			this.Text = CoreLoc.Translated.Text_GUITapForm;
			this.helpProvider.HelpNamespace = this.m_oPlugin.GetHelpFile();
			
			// Taken after InitializeComponent so that the sizes already include the values applied
			// from resources.
			this.m_oOriginalWindowSize = Size;
			this.m_oOriginalTabSize = tabControl1.Size;
			this.m_oOriginalButtonTop = buttonCreatePDF.Top;
			this.m_oResizedWindowSize = m_oOriginalWindowSize;
			this.m_oResizedTabSize = m_oOriginalTabSize;
			this.m_oResizedButtonTop = m_oOriginalButtonTop;
			this.m_oResizedTabPageSize = new System.Drawing.Size(720, 480);
			this.m_bSelfTriggeredRefresh = false;

			// show Import and Export button for RevitPlugin only
            buttonImport.Visible = this.m_oPlugin.GetType().Name == REVIT_PLUGIN_NAME;
            buttonExport.Visible = this.m_oPlugin.GetType().Name == REVIT_PLUGIN_NAME;
		}

		/// <summary>
		/// Sizes the tabin to the current resized page size, wraps it in a new tab page captioned
		/// with its Caption and calls its OnSetup with the reshow flag and the two coordinate
		/// pairs. It selects the page and refreshes the help keyword only when the tabin asks for
		/// point selection, so later such tabins take the selection from earlier ones.
		/// </summary>
		public void ActivateTabIn(ATabin pTabin, bool reshow, double x1, double y1, double x2, double y2)
		{
			pTabin.Location = new System.Drawing.Point(0, 0);
			pTabin.Width = m_oResizedTabPageSize.Width;
			pTabin.Height = m_oResizedTabPageSize.Height;

			// create a tab page with the tabin's caption as text
			TabPage oTabPage = new TabPage();
			oTabPage.Text = pTabin.Caption;
			oTabPage.Controls.Add(pTabin);
			oTabPage.Width = pTabin.Width;
			oTabPage.Height = pTabin.Height;
			tabControl1.TabPages.Add(oTabPage);
			PushbuttonPub.log.Log("Activating Tabin : " + pTabin.Caption);

			//When this page is activated we need to update the data.
			Load += new System.EventHandler(pTabin.OnActivate);

			pTabin.OnSetup(reshow, x1, y1, x2, y2);
			if (pTabin.PointSelection != TabinPointSelectEnum.pbNone) 
			{
				tabControl1.SelectedTab = oTabPage;
				this.SetHelpContextID();
			}
		}


		/// <summary>
		/// Each tab page is taken to hold its ATabin as control 0. The tabin is undocked, unhooked
		/// from Load and removed from its page before the pages are cleared, which leaves the tabin
		/// objects free to be added again by ActivateTabIn.
		/// </summary>
		public void ClearTabIns()
		{
			foreach (TabPage oTabPage in tabControl1.TabPages) 
			{
				oTabPage.Controls[0].Dock = DockStyle.None;
				Load -= new System.EventHandler((oTabPage.Controls[0] as ATabin).OnActivate);
				oTabPage.Controls.RemoveAt(0);
			}
			tabControl1.TabPages.Clear();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // buttonCreatePDF
            // 
            this.buttonCreatePDF.DialogResult = System.Windows.Forms.DialogResult.Retry;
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

		private void LocalizeTextContent()
		{
			// The OK and Cancel captions come from the same translation keys that GUITapSingleForm
			// uses.
			this.Text = CoreLoc.Translated.Text_GUITapForm;
			buttonCreatePDF.Text = CoreLoc.Translated.ButtonCreatePDF;
			buttonExport.Text = CoreLoc.Translated.ButtonExport;
			buttonImport.Text = CoreLoc.Translated.ButtonImport_GUITapForm;
			buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
			buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
			buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
			buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
		}

		/// <summary>
		/// Clicking OK sets the form's DialogResult to OK through that button's DialogResult. The
		/// result is then changed to Retry, so the caller can tell a Create PDF press apart from a
		/// plain OK.
		/// </summary>
		private void ButtonCreatePDF_Click(object sender, EventArgs e)
		{
			try
			{
				this.buttonOK.PerformClick();
				if (this.DialogResult == DialogResult.OK)
				{
					DialogResult = DialogResult.Retry;
				}
			}
			catch
			{
			}
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetHelpContextID();
		}

		/// <summary>
		/// The first control of the selected page is read as an ATabin, and its HelpContextID text
		/// becomes the help keyword for both the form and the Help button. Any exception is shown
		/// in a message box.
		/// </summary>
		private void SetHelpContextID()
		{
			try
			{
				if (this.tabControl1.SelectedTab != null && this.tabControl1.SelectedTab.Controls.Count != 0)
				{
					ATabin tabin = this.tabControl1.SelectedTab.Controls[0] as ATabin;
					string sHelpNavigator = tabin.HelpContextID.ToString();
					this.helpProvider.SetHelpKeyword(this, sHelpNavigator);
					this.helpProvider.SetHelpKeyword(this.buttonHelp, sHelpNavigator);
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// When the tabs wrap, the window, the tab control and every button are pushed down by one
		/// tab height for each row beyond the first. For example, with 3 rows and a 22 px tab the
		/// shift is (3-1)*22 = 44 px on top of the stored resized layout.
		/// </summary>
		private void GUITapForm_Load(object sender, System.EventArgs e)
		{
			// fix issue with only "Place Marks Page" tab was cut off
			if (this.tabControl1.RowCount > 1)
			{
				this.ROW_HEIGHT = this.tabControl1.GetTabRect(0).Height;
				this.m_bSelfTriggeredRefresh = true;

				Size = new System.Drawing.Size(this.m_oResizedWindowSize.Width, this.m_oResizedWindowSize.Height + (this.tabControl1.RowCount - 1) * ROW_HEIGHT);
				this.tabControl1.Size = new System.Drawing.Size(this.m_oResizedTabSize.Width, this.m_oResizedTabSize.Height + (this.tabControl1.RowCount - 1) * ROW_HEIGHT);

				this.buttonCreatePDF.Top = this.m_oResizedButtonTop + (this.tabControl1.RowCount - 1) * ROW_HEIGHT; 
                this.buttonImport.Top = this.m_oResizedButtonTop + (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                this.buttonExport.Top = this.m_oResizedButtonTop + (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
                this.buttonOK.Top = this.m_oResizedButtonTop + (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
				this.buttonCancel.Top = this.m_oResizedButtonTop + (this.tabControl1.RowCount - 1) * ROW_HEIGHT;
				this.buttonHelp.Top = this.m_oResizedButtonTop + (this.tabControl1.RowCount - 1) * ROW_HEIGHT;

				this.m_bSelfTriggeredRefresh = false;
			}
			SetHelpContextID();
		}

		/// <summary>
		/// Opens the help file at the topic id stored as the form's help keyword by
		/// SetHelpContextID.
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			try
			{
				Help.ShowHelp(this, helpProvider.HelpNamespace, HelpNavigator.TopicId, helpProvider.GetHelpKeyword(this));
			}
			catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Scales the tab control by the ratio of the current window size to the original window
		/// size. For example, 800x600 grown to 1000x750 gives 1.25 both ways. With more than one
		/// tab row, the buttons move to original top * ratio and that layout is stored for Load.
		/// With one row, the tab control goes back to its earlier size, and only the page size for
		/// later tabins is recorded.
		/// </summary>
		private void GUITapForm_Resize(object sender, System.EventArgs e)
		{
			if (this.m_bSelfTriggeredRefresh) 
			{
				return;
			}
			// The graphics object is created only to read the screen DPI and is disposed at once.
			System.Drawing.Graphics graphics = this.CreateGraphics();
			int dpiX = (int)graphics.DpiX;
			int dpiY = (int)graphics.DpiY;
			graphics.Dispose();
			double fWidthRatio = (double)Size.Width / (double)this.m_oOriginalWindowSize.Width;
			double fHeightRatio = (double)Size.Height / (double)this.m_oOriginalWindowSize.Height;
			int oldW = tabControl1.Width;
			int oldH = tabControl1.Height;

			tabControl1.Width = (int)(this.m_oOriginalTabSize.Width * fWidthRatio);
			tabControl1.Height = (int)(this.m_oOriginalTabSize.Height * fHeightRatio);
			if (this.tabControl1.RowCount > 1)
			{
				buttonCreatePDF.Top = (int)(this.m_oOriginalButtonTop * fHeightRatio);
				buttonImport.Top = (int)(this.m_oOriginalButtonTop * fHeightRatio);
				buttonExport.Top = (int)(this.m_oOriginalButtonTop * fHeightRatio);
				buttonOK.Top = (int)(this.m_oOriginalButtonTop * fHeightRatio);
				buttonCancel.Top = (int)(this.m_oOriginalButtonTop * fHeightRatio);
				buttonHelp.Top = (int)(this.m_oOriginalButtonTop * fHeightRatio);
				this.m_oResizedWindowSize = Size;
				this.m_oResizedTabSize = tabControl1.Size;
				this.m_oResizedButtonTop = buttonCreatePDF.Top;

				if (this.tabControl1.TabCount > 0)
				{
					// The height is divided by the height ratio so that Load, which adds the row
					// offset again, does not scale it twice.
					this.m_oResizedTabPageSize = new Size(tabControl1.TabPages[0].Size.Width, (int)(this.tabControl1.TabPages[0].Size.Height / fHeightRatio));
				}
			}
			else
			{
				tabControl1.Width = oldW;
				tabControl1.Height = oldH;

				if (this.tabControl1.TabCount > 0)
				{
					// Above 120 DPI the page is scaled by the width ratio and by the square of the
					// height ratio. For example, a 700x450 page at ratio 1.25 becomes 875 x
					// (int)(450*1.5625) = 875x703.
					if (dpiY > 120)
					{
						this.m_oResizedTabPageSize.Width = (int)(tabControl1.TabPages[0].Width * fWidthRatio);
						this.m_oResizedTabPageSize.Height = (int)(tabControl1.TabPages[0].Height * fHeightRatio * fHeightRatio);
					}
					else
					{
						this.m_oResizedTabPageSize = this.tabControl1.TabPages[0].Size;
					}
				}
			}
		}

        public int RegCode
		{
			set { m_iRegCode = value; }
		}

        /// <summary>
        /// The same chosen file is loaded into every tabin, and each one saves its settings back to
        /// its page, before the active document imports views from that file. Nothing happens if
        /// the dialog is cancelled.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog oOpenFileDialog = new OpenFileDialog(); 
            oOpenFileDialog.Filter = CoreLoc.Translated.StrFilterBVL;
            if (oOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (TabPage oTabPage in tabControl1.TabPages) 
                {
                    string sFilePath = oOpenFileDialog.FileName;
                    ATabin tabin = oTabPage.Controls[0] as ATabin;
                    tabin.LoadSettingsFromFile(sFilePath);
                    // Set xml with tabin control value to tab page
                    tabin.SaveSettings(); 
                }

                m_oPlugin.GetActiveDoc().ImportSelectedViews(oOpenFileDialog.FileName);
            }
        }

        /// <summary>
        /// The export path is set on the active document, and every tabin saves its settings before
        /// the export runs. The path is then cleared again, so it is only set during this call.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog oSaveFileDialog = new SaveFileDialog();
            oSaveFileDialog.Filter = CoreLoc.Translated.StrFilterBVL;

            if (oSaveFileDialog.ShowDialog() == DialogResult.OK) {

                ANativeDoc oANativeDoc = this.m_oPlugin.GetActiveDoc();
                oANativeDoc.ExportFilePath = oSaveFileDialog.FileName;

                // Save settings for all tab pages
                foreach (TabPage oTabPage in tabControl1.TabPages) 
                {
                    ATabin tabin = oTabPage.Controls[0] as ATabin;
                    tabin.SaveSettings();
                }
                oANativeDoc.ExportSelectedViews();
                oANativeDoc.ExportFilePath = string.Empty; // Set back to string empty
            }
        }
	}
}
