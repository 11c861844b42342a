using System;
using Mirilix.Framework.Tabs.Markup.Summary;
using System.Windows.Forms;
using Mirilix.Utilities;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
	public partial class DialogXMLSummary2
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogXMLSummary2));
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.groupBoxPageRange.SuspendLayout();
			this.groupBoxSummaryOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Click += new System.EventHandler(this.MyButtonOKClick);
			// 
			// saveFileDialog
			// 
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
			// 
			// DialogXMLSummary2
			// 
            resources.ApplyResources(this, "$this");
			this.Name = "DialogXMLSummary2";
			this.groupBoxPageRange.ResumeLayout(false);
			this.groupBoxPageRange.PerformLayout();
			this.groupBoxSummaryOptions.ResumeLayout(false);
			this.groupBoxSummaryOptions.PerformLayout();
			this.ResumeLayout(false);
		}

	}
}
