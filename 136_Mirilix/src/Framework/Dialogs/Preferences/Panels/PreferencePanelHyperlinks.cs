/*
 * Builds the hyperlinks preferences panel, which mirrors two boolean preferences, relative paths
 * and opening actions in a new window, onto two check boxes. LoadSettings copies the stored values
 * into the boxes, and SaveSettings writes the boxes' states back.
 */
#region

using System.Windows.Forms;

#endregion

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public class PreferencePanelHyperlinks : APreferencePanel
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PreferencePanelHyperlinks"/> class.
		/// </summary>
		public PreferencePanelHyperlinks()
			: base()
		{
			InitializeComponent();
		}

		#endregion

		#region Public Properties

		/// <inheritdoc/>
		public override string Category
		{
			get
			{
				return Mirilix.Properties.Resources.StrPreferencePanelHyperlinks;
			}
		}

		/// <inheritdoc/>
		public override string Key
		{
			get
			{
				// Fixed, non-localized identifier, unlike Category, which comes from resources.
				return "Hyperlinks";
			}
		}

		#endregion

		#region Public Methods

		/// <inheritdoc/>
		public override void LoadSettings()
		{
			this.checkBoxUseRelativePathsForHyperlinks.Checked = DradeZa.APreferences.Keg.UseRelativePaths;
			this.checkBoxActionSetNewWindow.Checked = DradeZa.APreferences.Keg.ActionSetNewWindow;
		}

		/// <inheritdoc/>
		public override void SaveSettings()
		{
			DradeZa.APreferences.Keg.UseRelativePaths = checkBoxUseRelativePathsForHyperlinks.Checked;
			DradeZa.APreferences.Keg.ActionSetNewWindow = checkBoxActionSetNewWindow.Checked;
		}
		#endregion

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			// Disposes the container only on explicit disposal, before base.Dispose releases the
			// panel and its controls.
			if (disposing && this.m_owner != null)
			{
				this.m_owner.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion
		#region Fields

		private System.ComponentModel.IContainer m_owner;

		#endregion

		#region Windows Form Designer Generated Code


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelHyperlinks));
			this.groupBoxHyperlinks = new System.Windows.Forms.GroupBox();
			this.checkBoxActionSetNewWindow = new System.Windows.Forms.CheckBox();
			this.checkBoxUseRelativePathsForHyperlinks = new System.Windows.Forms.CheckBox();
			this.groupBoxHyperlinks.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxHyperlinks
			// 
			this.groupBoxHyperlinks.Controls.Add(this.checkBoxActionSetNewWindow);
			this.groupBoxHyperlinks.Controls.Add(this.checkBoxUseRelativePathsForHyperlinks);
			resources.ApplyResources(this.groupBoxHyperlinks, "groupBoxHyperlinks");
			this.groupBoxHyperlinks.Name = "groupBoxHyperlinks";
			this.groupBoxHyperlinks.TabStop = false;
			// 
			// checkBoxActionSetNewWindow
			// 
			resources.ApplyResources(this.checkBoxActionSetNewWindow, "checkBoxActionSetNewWindow");
			this.checkBoxActionSetNewWindow.Name = "checkBoxActionSetNewWindow";
			this.checkBoxActionSetNewWindow.UseVisualStyleBackColor = true;
			// 
			// checkBoxUseRelativePathsForHyperlinks
			// 
			resources.ApplyResources(this.checkBoxUseRelativePathsForHyperlinks, "checkBoxUseRelativePathsForHyperlinks");
			this.checkBoxUseRelativePathsForHyperlinks.Name = "checkBoxUseRelativePathsForHyperlinks";
			this.checkBoxUseRelativePathsForHyperlinks.UseVisualStyleBackColor = true;
			// 
			// PreferencePanelHyperlinks
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxHyperlinks);
			this.Name = "PreferencePanelHyperlinks";
			this.groupBoxHyperlinks.ResumeLayout(false);
			this.groupBoxHyperlinks.PerformLayout();
			this.ResumeLayout(false);

		}

		private GroupBox groupBoxHyperlinks;
		private CheckBox checkBoxUseRelativePathsForHyperlinks;
		private CheckBox checkBoxActionSetNewWindow;

		#endregion
	}
}
