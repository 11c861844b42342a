using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	/// <summary>
	/// Summary description for PreferencePanel.
	/// </summary>
	public class APreferencePanel : UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Serves as a base class rather than an abstract one, so the Windows Forms designer can
		/// create it.
		/// </summary>
		public APreferencePanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Gets the Category name (abstract).
		/// </summary>
		public virtual string Category { get { return "Default"; } }
		/// <summary>
		/// Gets the identifying name (abstract).
		/// </summary>
		public virtual string Key { get { throw new NotImplementedException(); } }
		/// <summary>
		/// Called whenever this panel is displayed (abstract).
		/// </summary>
		public virtual void Activate()
		{
		}
		/// <summary>
		/// Loads the preferences from the keg (abstract).
		/// </summary>
		public virtual void LoadSettings()
		{
		}
		/// <summary>
		/// Saves the preferences to the keg (abstract).
		/// </summary>
		public virtual void SaveSettings()
		{
		}
		/// <summary>
		/// Cancels changes in this panel (abstract).
		/// </summary>
		public virtual void CancelSettings()
		{
		}
		/// <summary>
		/// Validates the preference settings (abstract).
		/// </summary>
		/// <returns></returns>
		public virtual Boolean ValidateSettings()
		{
			// Panels that have nothing to check accept their settings by default.
			return true; // Default, always true
		}
		/// <summary>
		/// Returns the category name as a string.
		/// </summary>
		/// <returns>Category name</returns>
		public override string ToString()
		{
			// The panel list shows each panel by its category name.
			return Category;
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>

        protected override void Dispose( bool disposing )
		{
			// Disposes designer-created components before the base control releases its own
			// resources.
			if( disposing && components != null )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(APreferencePanel));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "APreferencePanel";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
