/*
 * Shows a single tabin in a panel with OK, Cancel and Help buttons. ActivateTabIn places the tabin
 * at 720x480, sets the help keyword from its HelpContextID and hooks its OnOk, OnCancel, OnHelp
 * and OnActivate handlers to the buttons and the Load event before calling OnSetup.
 * DeActivateTabIn unhooks those handlers and removes the tabin, so one tabin should be deactivated
 * before another is activated; otherwise both would receive the button clicks.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
	/// <summary>
	/// Dialog that displays a single tabin.
	/// </summary>
	public class GUITapSingleForm : System.Windows.Forms.Form
	{
		private APlugin m_oPlugin;

		public System.Windows.Forms.Panel panelTab;
		public System.Windows.Forms.Button buttonOk;
		public System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.HelpProvider helpProvider;
        private System.ComponentModel.Container components = null;

		public GUITapSingleForm(APlugin pPlugin)
		{
			m_oPlugin = pPlugin;
			InitializeComponent();
			LocalizeTextContent();
			this.helpProvider.HelpNamespace = m_oPlugin.GetHelpFile();
		}

		public void ActivateTabIn(ATabin pTabin, bool reshow, double x1, double y1, double x2, double y2)
		{
			pTabin.Location = new System.Drawing.Point(0, 0);
			pTabin.Width = 720;
			pTabin.Height = 480;
			this.panelTab.Controls.Add(pTabin);
			// A failure to read HelpContextID or to set the keyword is ignored, and the tabin is
			// still shown.
			try
			{
				string sHelpNavigator = pTabin.HelpContextID.ToString();
				this.helpProvider.SetHelpKeyword(this, sHelpNavigator);
				this.helpProvider.SetHelpKeyword(this.buttonHelp, sHelpNavigator);
			}
			catch (System.Exception)
			{
			}
			this.buttonOk.Click += new System.EventHandler(pTabin.OnOk);
			this.buttonCancel.Click += new System.EventHandler(pTabin.OnCancel);
			// The Help button also keeps the form's own buttonHelp_Click, so a click runs both
			// that handler and the tabin's OnHelp.
			this.buttonHelp.Click += new System.EventHandler(pTabin.OnHelp);
			this.Load += new System.EventHandler(pTabin.OnActivate);
			pTabin.OnSetup(reshow, x1, y1, x2, y2);
			pTabin.Visible = true;
		}

		public void DeActivateTabIn(ATabin pTabin)
		{
			this.buttonOk.Click -= new System.EventHandler(pTabin.OnOk);
			this.buttonCancel.Click -= new System.EventHandler(pTabin.OnCancel);
			this.buttonHelp.Click -= new System.EventHandler(pTabin.OnHelp);
			this.Load -= new System.EventHandler(pTabin.OnActivate);
			// The tabin is undocked before it is removed, so it carries no dock setting into the
			// next form that hosts it.
			pTabin.Dock = DockStyle.None;
			this.panelTab.Controls.Remove(pTabin);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUITapSingleForm));
            this.panelTab = new System.Windows.Forms.Panel();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.SuspendLayout();
            // 
            // panelTab
            // 
            this.panelTab.AccessibleDescription = null;
            this.panelTab.AccessibleName = null;
            resources.ApplyResources(this.panelTab, "panelTab");
            this.panelTab.BackColor = System.Drawing.SystemColors.Control;
            this.panelTab.BackgroundImage = null;
            this.panelTab.Font = null;
            this.helpProvider.SetHelpKeyword(this.panelTab, null);
            this.helpProvider.SetHelpNavigator(this.panelTab, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("panelTab.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.panelTab, null);
            this.panelTab.Name = "panelTab";
            this.helpProvider.SetShowHelp(this.panelTab, ((bool)(resources.GetObject("panelTab.ShowHelp"))));
            // 
            // buttonOk
            // 
            this.buttonOk.AccessibleDescription = null;
            this.buttonOk.AccessibleName = null;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.BackgroundImage = null;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Font = null;
            this.helpProvider.SetHelpKeyword(this.buttonOk, null);
            this.helpProvider.SetHelpNavigator(this.buttonOk, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("buttonOk.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.buttonOk, null);
            this.buttonOk.Name = "buttonOk";
            this.helpProvider.SetShowHelp(this.buttonOk, ((bool)(resources.GetObject("buttonOk.ShowHelp"))));
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.helpProvider.SetHelpKeyword(this.buttonCancel, null);
            this.helpProvider.SetHelpNavigator(this.buttonCancel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("buttonCancel.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.buttonCancel, null);
            this.buttonCancel.Name = "buttonCancel";
            this.helpProvider.SetShowHelp(this.buttonCancel, ((bool)(resources.GetObject("buttonCancel.ShowHelp"))));
            // 
            // buttonHelp
            // 
            this.buttonHelp.AccessibleDescription = null;
            this.buttonHelp.AccessibleName = null;
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.BackgroundImage = null;
            this.buttonHelp.Font = null;
            this.helpProvider.SetHelpKeyword(this.buttonHelp, null);
            this.helpProvider.SetHelpNavigator(this.buttonHelp, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("buttonHelp.HelpNavigator"))));
            this.helpProvider.SetHelpString(this.buttonHelp, null);
            this.buttonHelp.Name = "buttonHelp";
            this.helpProvider.SetShowHelp(this.buttonHelp, ((bool)(resources.GetObject("buttonHelp.ShowHelp"))));
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // GUITapSingleForm
            // 
            this.helpProvider.HelpNamespace = null;
            this.AcceptButton = this.buttonOk;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.panelTab);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider.SetHelpString(this, null);
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GUITapSingleForm";
            this.helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.GUITapSingleForm_Load);
            this.ResumeLayout(false);
		}
		#endregion

		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.Text_GUITapSingleForm;
			buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
			buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
			buttonHelp.Text = CoreLoc.Translated.MenuHelp_Addin;
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the help file at the topic id that ActivateTabIn stored as the form's help
				// keyword, and any exception is ignored.
				Help.ShowHelp(this, helpProvider.HelpNamespace, HelpNavigator.TopicId, helpProvider.GetHelpKeyword(this));
			}
			catch (System.Exception)
			{
			}
		}

		private void GUITapSingleForm_Load(object sender, System.EventArgs e)
		{	
		}
	}
}
