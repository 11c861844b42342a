/*
 * Base class for preference panels: every hook is a virtual no-op and validation always succeeds,
 * so a subclass overrides only what it needs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
	public class APreferencePanel : UserControl
	{
		public APreferencePanel()
		{
			InitializeComponent();
		}

		public virtual string Category
		{
			get 
			{
				return "Default";
			}
		}

		/// <summary>
		/// Every subclass must override this, because reading it on the base class throws.
		/// </summary>
		public virtual string Key
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public virtual void Activate()
		{
		}

		public virtual void Deactivate()
		{
		}

		public virtual void LoadSettings()
		{
		}

		public virtual void SaveSettings()
		{
		}

		public virtual void CancelSettings()
		{
		}

		public virtual bool ValidateSettings()
		{
			return true;
		}

		/// <summary>
		/// Returns Category, so list controls that display the panel object show its category name.
		/// </summary>
		public override string ToString()
		{
			return Category;
		}

		#region IDisposable Support

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Webform Designer generated code

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
 			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(APreferencePanel));
            this.SuspendLayout();
			// 
			// APreferencePanel
			// 
            resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "APreferencePanel";
            this.ResumeLayout(false);

		}

		#endregion
	}
}
