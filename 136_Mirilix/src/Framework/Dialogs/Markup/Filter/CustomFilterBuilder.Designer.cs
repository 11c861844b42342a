using System.ComponentModel;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Markup.Filter
{
	partial class CustomFilterBuilder
	{
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomFilterBuilder));
			this.SuspendLayout();
			// 
			// CustomFilterBuilder
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CustomFilterBuilder";
			this.ResumeLayout(false);
		}
	}
}
