using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Markup.Filter
{
	partial class CustomFilterAndCondition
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Mirilix.Framework.Dialogs.Markup.Filter.CustomFilterAndCondition));
			this.m_andButton = new System.Windows.Forms.Button();
			this.m_andLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_andButton
			// 
			resources.ApplyResources(this.m_andButton, "buttonAnd");
			this.m_andButton.Name = "buttonAnd";
			this.m_andButton.UseVisualStyleBackColor = true;
			this.m_andButton.Click += new System.EventHandler(this.OnAndClickHandler);
			// 
			// m_andLabel
			// 
			resources.ApplyResources(this.m_andLabel, "labelAnd");
			this.m_andLabel.Name = "labelAnd";
			// 
			// CustomFilterAndCondition
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_andButton);
			this.Controls.Add(this.m_andLabel);
			this.Name = "CustomFilterAndCondition";
			this.ResumeLayout(false);
		}

		private Button m_andButton;
		private Label m_andLabel;
	}
}
