/*
 * Batch slip-sheet dialog built on DialogBatchPageMatchBase. Its constructor sets a title made
 * from two resource strings joined by a space and calls the base Init with true.
 */
using DradeZa.Util;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.SlipSheet
{
	public class DialogBatchSlipSheet : DialogBatchPageMatchBase
	{
		private IContainer components;

		public DialogBatchSlipSheet()
		{
			base.Text = string.Concat(Resources.StrBatch, " ", Resources.StrFeatureBatchSlipsheetPages);
			this.Init(true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DialogBatchSlipSheet));
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "DialogBatchSlipSheet";
			base.ResumeLayout(false);
		}
	}
}
