using System.Windows.Forms;

using Mirilix.Utilities.GUI.Support;

using Mirilix.Redline.Properties;

namespace Mirilix.Redline.View.NavBar
{
    using MirilixToolStrip = Mirilix.Utilities.GUI.Support.ColorUtil.MirilixToolStrip;

	public partial class WebNavBar : ANavBar
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebNavBar));
            this.m_oToolStrip = new MirilixToolStrip();
            this.toolStripButtonBack = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButtonFavorites = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSplitButtonHome = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripComboBoxAddress = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSplitButtonProfiles = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripButtonSwitch = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFind = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.m_oToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.m_oToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_oToolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.m_oToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBack,
            this.toolStripButtonForward,
            this.toolStripDropDownButtonFavorites,
            this.toolStripSplitButtonHome,
            this.toolStripComboBoxAddress,
            this.toolStripSplitButtonProfiles,
            this.toolStripButtonSwitch,
            this.toolStripButtonFind,
            this.toolStripButtonRefresh});
            resources.ApplyResources(this.m_oToolStrip, "toolStrip");
            this.m_oToolStrip.Name = "toolStrip";
            this.m_oToolStrip.Resize += new System.EventHandler(this.OnToolStripResize);
            // 
            // toolStripButtonBack
            // 
            this.toolStripButtonBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBack.Image = Resources.back;
            resources.ApplyResources(this.toolStripButtonBack, "toolStripButtonBack");
            this.toolStripButtonBack.Name = "toolStripButtonBack";
            this.toolStripButtonBack.Click += new System.EventHandler(this.toolStripButtonBack_Click);
            // 
            // toolStripButtonForward
            // 
            this.toolStripButtonForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonForward.Image = Resources.forward;
            resources.ApplyResources(this.toolStripButtonForward, "toolStripButtonForward");
            this.toolStripButtonForward.Name = "toolStripButtonForward";
            this.toolStripButtonForward.Click += new System.EventHandler(this.toolStripButtonForward_Click);
            // 
            // toolStripDropDownButtonFavorites
            // 
            this.toolStripDropDownButtonFavorites.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonFavorites.Image = Resources.favorites;
            resources.ApplyResources(this.toolStripDropDownButtonFavorites, "toolStripDropDownButtonFavorites");
            this.toolStripDropDownButtonFavorites.Name = "toolStripDropDownButtonFavorites";
            // 
            // toolStripSplitButtonHome
            // 
            this.toolStripSplitButtonHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonHome.Image = Resources.home;
            resources.ApplyResources(this.toolStripSplitButtonHome, "toolStripSplitButtonHome");
            this.toolStripSplitButtonHome.Name = "toolStripSplitButtonHome";
            this.toolStripSplitButtonHome.Click += new System.EventHandler(this.toolStripSplitButtonHome_Click);
            // 
            // toolStripComboBoxAddress
            // 
            resources.ApplyResources(this.toolStripComboBoxAddress, "toolStripComboBoxAddress");
            this.toolStripComboBoxAddress.Name = "toolStripComboBoxAddress";
            this.toolStripComboBoxAddress.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripComboBoxAddress.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxAddress_SelectedIndexChanged);
            this.toolStripComboBoxAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripComboBoxAddress_KeyDown);
            // 
            // toolStripSplitButtonProfiles
            // 
            this.toolStripSplitButtonProfiles.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSplitButtonProfiles.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonProfiles.Image = Resources.profiles;
            resources.ApplyResources(this.toolStripSplitButtonProfiles, "toolStripSplitButtonProfiles");
            this.toolStripSplitButtonProfiles.Name = "toolStripSplitButtonProfiles";
            this.toolStripSplitButtonProfiles.ButtonClick += new System.EventHandler(this.OnProfileClick);
            // 
            // toolStripButtonSwitch
            // 
            this.toolStripButtonSwitch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonSwitch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSwitch.Image = Resources.arrowRight;
            resources.ApplyResources(this.toolStripButtonSwitch, "toolStripButtonSwitch");
            this.toolStripButtonSwitch.Name = "toolStripButtonSwitch";
            this.toolStripButtonSwitch.Click += new System.EventHandler(this.toolStripButtonSwitch_Click);
            // 
            // toolStripButtonFind
            // 
            this.toolStripButtonFind.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFind.Image = Resources.find;
            resources.ApplyResources(this.toolStripButtonFind, "toolStripButtonFind");
            this.toolStripButtonFind.Name = "toolStripButtonFind";
            this.toolStripButtonFind.Click += new System.EventHandler(this.toolStripButtonFind_Click);
            // 
            // toolStripButtonRefresh
            // 
            this.toolStripButtonRefresh.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRefresh.Image = Resources.history;
            resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
            this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            // 
            // WebNavBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_oToolStrip);
            this.Name = "WebNavBar";
            this.Load += new System.EventHandler(this.WebNavbar_Loaded);
            this.m_oToolStrip.ResumeLayout(false);
            this.m_oToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

		private MirilixToolStrip m_oToolStrip;
		private ToolStripComboBox toolStripComboBoxAddress;
		private ToolStripSplitButton toolStripSplitButtonProfiles;
		private ToolStripButton toolStripButtonBack;
		private ToolStripButton toolStripButtonForward;
		private ToolStripDropDownButton toolStripDropDownButtonFavorites;
		private ToolStripSplitButton toolStripSplitButtonHome;
		private ToolStripButton toolStripButtonFind;
		private ToolStripButton toolStripButtonSwitch;

		private int m_iLastComboBoxPosition;
		private Redline.View.DocumentTab.WebTab.WebDocumentTab m_oWebTab;
		private ToolStripButton toolStripButtonRefresh;
		private bool bIsStopState;

		#endregion
	}
}
