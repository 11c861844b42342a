/*
 * Copies snapshot preferences between PreferenceKeg and the panel's controls: a resolution and two
 * flags. The resolution list holds one string entry for screen resolution, followed by boxed int
 * DPI values. A negative stored value selects the string entry, and SaveSettings writes -1
 * whenever the string entry is selected. The list is rebuilt on each load.
 */
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public class PreferencePanelSnapshot : APreferencePanel
	{
		public override string Category
		{
			get { return Resources.StrPreferencePanelSnapshot; }
		}

		public override string Key
		{
			get { return "Snapshot"; }
		}

		public PreferencePanelSnapshot()
		{
			InitializeComponent();
		}

		public override void LoadSettings()
		{
			// Clearing first keeps repeated loads from duplicating entries, including an entry
			// added below for an unlisted value.
			comboResolution.Items.Clear();
			comboResolution.Items.Add(Resources.StrScreen);
			comboResolution.Items.Add(72);
			comboResolution.Items.Add(96);
			comboResolution.Items.Add(120);
			comboResolution.Items.Add(150);
			comboResolution.Items.Add(200);
			comboResolution.Items.Add(250);
			comboResolution.Items.Add(300);
			comboResolution.Items.Add(350);
			comboResolution.Items.Add(400);
			comboResolution.Items.Add(450);
			comboResolution.Items.Add(600);

			int snapshotResolution = PreferenceKeg.SnapshotResolution;
			if (snapshotResolution < 0)
			{
				// Index 0 is the screen entry, the only string in the list.
				comboResolution.SelectedIndex = 0;
			}
			else
			{
				// A stored resolution not in the list is added to it, so that it can be selected.
				if (!comboResolution.Items.Contains(snapshotResolution))
				{
					// For example, a stored 500 is not listed, so it is appended after 600.
					// Contains compares boxed ints by value, so a stored 300 matches the existing
					// item.
					comboResolution.Items.Add(snapshotResolution);
				}
				comboResolution.SelectedItem = snapshotResolution;
			}

			checkTakeVector.Checked = PreferenceKeg.SnapshotTakeVector;
			checkIncludeMarkups.Checked = PreferenceKeg.SnapshotIncludeMarkups;
		}

		public override void SaveSettings()
		{
			// Tests the item's type rather than its index; every other item is an int, so the cast
			// below holds for them.
			if (comboResolution.SelectedItem is string)
			{
				PreferenceKeg.SnapshotResolution = -1;	// Screen res
			}
			else
			{
				PreferenceKeg.SnapshotResolution = (int)comboResolution.SelectedItem;
			}

			PreferenceKeg.SnapshotTakeVector = checkTakeVector.Checked;
			PreferenceKeg.SnapshotIncludeMarkups = checkIncludeMarkups.Checked;
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelSnapshot));
            this.groupBoxSnapshot = new System.Windows.Forms.GroupBox();
            this.checkIncludeMarkups = new System.Windows.Forms.CheckBox();
            this.checkTakeVector = new System.Windows.Forms.CheckBox();
            this.comboResolution = new System.Windows.Forms.ComboBox();
            this.labelSnapshotResolution = new System.Windows.Forms.Label();
            this.groupBoxSnapshot.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSnapshot
            // 
            this.groupBoxSnapshot.Controls.Add(this.checkIncludeMarkups);
            this.groupBoxSnapshot.Controls.Add(this.checkTakeVector);
            this.groupBoxSnapshot.Controls.Add(this.comboResolution);
            this.groupBoxSnapshot.Controls.Add(this.labelSnapshotResolution);
            resources.ApplyResources(this.groupBoxSnapshot, "groupBoxSnapshot");
            this.groupBoxSnapshot.Name = "groupBoxSnapshot";
            this.groupBoxSnapshot.TabStop = false;
            // 
            // checkIncludeMarkups
            // 
            resources.ApplyResources(this.checkIncludeMarkups, "checkBoxIncludeMarkupsInSnapshots");
            this.checkIncludeMarkups.Name = "checkBoxIncludeMarkupsInSnapshots";
            this.checkIncludeMarkups.UseVisualStyleBackColor = true;
            // 
            // checkTakeVector
            // 
            resources.ApplyResources(this.checkTakeVector, "checkBoxTakeVectorSnapshots");
            this.checkTakeVector.Name = "checkBoxTakeVectorSnapshots";
            this.checkTakeVector.UseVisualStyleBackColor = true;
            // 
            // comboResolution
            // 
            this.comboResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboResolution.FormattingEnabled = true;
            resources.ApplyResources(this.comboResolution, "comboBoxSnapshotResolution");
            this.comboResolution.Name = "comboBoxSnapshotResolution";
            // 
            // labelSnapshotResolution
            // 
            resources.ApplyResources(this.labelSnapshotResolution, "labelSnapshotResolution");
            this.labelSnapshotResolution.Name = "labelSnapshotResolution";
            // 
            // PreferencePanelSnapshot
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxSnapshot);
            this.Name = "PreferencePanelSnapshot";
            this.groupBoxSnapshot.ResumeLayout(false);
            this.groupBoxSnapshot.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		#region Private parts

		/// <summary>
		/// Not assigned in InitializeComponent, so Dispose's null check skips it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxSnapshot;
		private System.Windows.Forms.CheckBox checkIncludeMarkups;
		private System.Windows.Forms.CheckBox checkTakeVector;
		private System.Windows.Forms.ComboBox comboResolution;
		private System.Windows.Forms.Label labelSnapshotResolution;
		#endregion
	}
}
