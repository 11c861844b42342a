using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs
{
	/// <summary>
	/// A progress dialog that runs its process on a worker thread once it is shown, and shows
	/// the worker's message, second message and progress. It closes with OK when the process
	/// returns, or with Cancel when the worker or the user cancels.
	/// </summary>
	public class DialogProgress : Dialog
	{
		/// <summary>
		/// One delegate serves the process, cancel and close events; it receives the dialog.
		/// </summary>
		public delegate void ProgressProcess(DialogProgress pDialog);

		public event ProgressProcess OnProgressProcess;
		public event ProgressProcess OnProgressCancel;
		public event ProgressProcess OnProgressClose;

		private ProgressBar m_oProgressBar;
		private Label m_oLabelMessage;
		private Label m_oLabelMessage2;
		private Thread m_oThread;
		private string m_sText;
		private bool m_bAbortable = true;
		private bool m_bCancelled;

		public DialogProgress()
		{
			SuspendLayout();
			m_oLabelMessage = new Label();
			m_oLabelMessage.AutoEllipsis = true;
			m_oLabelMessage.SetBounds(12, 12, 360, 18);
			m_oLabelMessage2 = new Label();
			m_oLabelMessage2.AutoEllipsis = true;
			m_oLabelMessage2.SetBounds(12, 32, 360, 18);
			m_oProgressBar = new ProgressBar();
			m_oProgressBar.Maximum = 100;
			m_oProgressBar.SetBounds(12, 56, 360, 20);
			buttonOK.Visible = false;
			buttonCancel.Visible = false;
			buttonCancel.DialogResult = DialogResult.None;
			buttonCancel.SetBounds(297, 86, 75, 23);
			buttonCancel.Click += new EventHandler(buttonCancel_Click);
			ClientSize = new Size(384, 120);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Controls.Add(m_oLabelMessage);
			Controls.Add(m_oLabelMessage2);
			Controls.Add(m_oProgressBar);
			Shown += new EventHandler(DialogProgress_Shown);
			FormClosing += new FormClosingEventHandler(DialogProgress_FormClosing);
			ResumeLayout(false);
		}

		/// <summary>
		/// The first message line. The setter may be called from the worker thread.
		/// </summary>
		public string Message
		{
			get { return m_oLabelMessage.Text; }
			set { SetOnUIThread(delegate { m_oLabelMessage.Text = value; }); }
		}

		/// <summary>
		/// The second message line, under the first. The setter may be called from the worker thread.
		/// </summary>
		public string Message2
		{
			get { return m_oLabelMessage2.Text; }
			set { SetOnUIThread(delegate { m_oLabelMessage2.Text = value; }); }
		}

		/// <summary>
		/// The progress from 0 to 1; the caption shows it as a percentage after the dialog's text.
		/// </summary>
		public float Progress
		{
			get { return ((float)m_oProgressBar.Value / m_oProgressBar.Maximum); }
			set { SetOnUIThread(delegate { SetProgress(value); }); }
		}

		/// <summary>
		/// Whether the cancel button shows.
		/// </summary>
		public bool ShowCancel
		{
			get { return buttonCancel.Visible; }
			set { buttonCancel.Visible = value; }
		}

		/// <summary>
		/// When false, cancelling only raises OnProgressCancel and leaves the worker running.
		/// </summary>
		public bool Abortable
		{
			get { return m_bAbortable; }
			set { m_bAbortable = value; }
		}

		/// <summary>
		/// Cancels the process (as the cancel button does) and closes the dialog with Cancel.
		/// May be called from the worker thread.
		/// </summary>
		public void Cancel()
		{
			DoCancel();
			SetOnUIThread(delegate
			{
				if (Visible)
					DialogResult = DialogResult.Cancel;
			});
		}

		private void SetOnUIThread(MethodInvoker pAction)
		{
			// Before the handle exists, BeginInvoke would throw, so the value is set directly.
			if (IsHandleCreated && InvokeRequired)
				BeginInvoke(pAction);
			else
				pAction();
		}

		private void SetProgress(float pProgress)
		{
			// Values above 1 are clamped to the bar's maximum, values below 0 to 0.
			int iPercent = (int)Math.Max(0, Math.Min(m_oProgressBar.Maximum, pProgress * m_oProgressBar.Maximum));
			if (m_sText != null)
				Text = m_sText + "... " + iPercent + "%";
			m_oProgressBar.Value = iPercent;
		}

		private void _Thread()
		{
			if (OnProgressProcess != null)
				OnProgressProcess(this);

			SetOnUIThread(delegate
			{
				if (!m_bCancelled && Visible)
					DialogResult = DialogResult.OK;
			});
		}

		private void DialogProgress_Shown(object sender, EventArgs e)
		{
			// The caption is kept before the percentage is added to it.
			m_sText = Text;
			m_oThread = new Thread(new ThreadStart(_Thread));
			m_oThread.IsBackground = true;
			m_oThread.Start();
		}

		private void DoCancel()
		{
			if (m_bCancelled)
				return;
			m_bCancelled = true;
			try
			{
				if (OnProgressCancel != null)
					OnProgressCancel(this);

				if (m_bAbortable && m_oThread != null && m_oThread != Thread.CurrentThread)
					m_oThread.Abort();
			}
			catch (Exception)
			{
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DoCancel();
			if (m_bAbortable)
				DialogResult = DialogResult.Cancel;
		}

		private void DialogProgress_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (OnProgressClose != null)
				OnProgressClose(this);
		}
	}
}
