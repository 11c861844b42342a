// Its caller, BatchCommandManagerRedux (and its other copy BatchCommandManagerRedux.OlderForm.cs), creates
// one, fills it with the command queue before the run (ShowStatus), names the command in progress
// (UpdateStatus), counts each command done (FinishItem), asks after each command whether the user
// cancelled (Check: true stops the rest of the batch) and hides it at the end.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex.Batch
{
	public class BatchProcessForm : Form
	{
		private Label labelCommand;
		private ProgressBar progressBar;
		private Button buttonCancel;
		private bool m_bCancel;

		public BatchProcessForm()
		{
			labelCommand = new Label { Location = new Point(12, 12), Size = new Size(360, 20), AutoEllipsis = true };
			progressBar = new ProgressBar { Location = new Point(12, 40), Size = new Size(360, 20), Minimum = 0 };
			buttonCancel = new Button { Location = new Point(297, 70), Size = new Size(75, 23), Text = CoreLoc.Translated.ButtonCancel };
			buttonCancel.Click += (s, e) => m_bCancel = true;
			ClientSize = new Size(384, 105);
			Controls.AddRange(new Control[] { labelCommand, progressBar, buttonCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = CoreLoc.Translated.SubProductPlugin; // PushbuttonPub.APP_NAME
		}

		/// <summary>
		/// Shows the window for a new run of the queued commands.
		/// </summary>
		public void ShowStatus(Queue<BatchCommand> pCommands)
		{
			m_bCancel = false;
			progressBar.Maximum = pCommands.Count;
			progressBar.Value = 0;
			labelCommand.Text = "";
			Show();
		}

		/// <summary>
		/// Names the command now being run.
		/// </summary>
		public void UpdateStatus(BatchCommand pCommand)
		{
			labelCommand.Text = pCommand.ToString() + " " + pCommand.FileName;
		}

		/// <summary>
		/// Counts one command as done.
		/// </summary>
		public void FinishItem()
		{
			if (progressBar.Value < progressBar.Maximum)
			{
				progressBar.Value++;
			}
		}

		/// <summary>
		/// True once the user has pressed Cancel during this run.
		/// </summary>
		public bool Check()
		{
			return m_bCancel;
		}
	}
}
