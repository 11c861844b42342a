using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Localization;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// Shows the progress of opening the files of a file set. The opening runs on a worker thread (OnProgressProcess);
	/// the window shows only when it takes longer than the delay given to ShowDialog, and closes when it is done.
	/// </summary>
	public class DialogFileOpenProgress : Form
	{
		public delegate void ProgressProcess(DialogFileOpenProgress pDialog);

		public event ProgressProcess OnProgressProcess;
		public event ProgressProcess OnProgressCancel;

		private readonly Label _labelMessage;
		private readonly ProgressBar _progressBar;
		private readonly Button _buttonCancel;
		private Thread _thread;
		private bool _completed;

		public DialogFileOpenProgress()
		{
			Abortable = true;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(384, 95);
			Text = CoreLoc.Translated.StrLiveLinkMenuTitle;

			_labelMessage = new Label { Location = new Point(12, 9), Size = new Size(360, 20), AutoEllipsis = true };
			_progressBar = new ProgressBar { Location = new Point(12, 32), Size = new Size(360, 20), Minimum = 0, Maximum = 100 };
			_buttonCancel = new Button { Location = new Point(297, 62), Size = new Size(75, 23), Text = CoreLoc.Translated.StrCancel };
			_buttonCancel.Click += buttonCancel_Click;
			Controls.AddRange(new Control[] { _labelMessage, _progressBar, _buttonCancel });
			Shown += DialogFileOpenProgress_Shown;
		}

		/// <summary>
		/// When true, Cancel also aborts the worker; when false it only raises OnProgressCancel and the work stops
		/// where it looks at that.
		/// </summary>
		public bool Abortable { get; set; }

		public bool ShowCancel
		{
			get { return _buttonCancel.Visible; }
			set { _buttonCancel.Visible = value; }
		}

		/// <summary>
		/// The line above the bar; may be set from the worker thread.
		/// </summary>
		public string Message
		{
			get { return _labelMessage.Text; }
			set { OnUiThread(() => _labelMessage.Text = value); }
		}

		/// <summary>
		/// The part done, 0 to 1; may be set from the worker thread.
		/// </summary>
		public float Progress
		{
			get { return (float)_progressBar.Value / _progressBar.Maximum; }
			set
			{
				int percent = (int)Math.Max(0, Math.Min(_progressBar.Maximum, value * _progressBar.Maximum));
				OnUiThread(() => _progressBar.Value = percent);
			}
		}

		/// <summary>
		/// Starts the work at once and shows the window only if the work has not ended within the delay (ms).
		/// </summary>
		public DialogResult ShowDialog(IWin32Window pOwner, int pDelay)
		{
			_thread = new Thread(Work) { IsBackground = true };
			_thread.SetApartmentState(ApartmentState.STA);
			_thread.Start();

			if (_thread.Join(Math.Max(0, pDelay)))
			{
				return DialogResult.OK;
			}
			return ShowDialog(pOwner);
		}

		private void Work()
		{
			OnProgressProcess?.Invoke(this);
			_completed = true;
			OnUiThread(() => { if (Visible) DialogResult = DialogResult.OK; });
		}

		private void DialogFileOpenProgress_Shown(object sender, EventArgs e)
		{
			if (_thread == null)
			{
				_thread = new Thread(Work) { IsBackground = true };
				_thread.SetApartmentState(ApartmentState.STA);
				_thread.Start();
			}
			else if (_completed)
			{
				DialogResult = DialogResult.OK;
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			OnProgressCancel?.Invoke(this);
			if (Abortable && _thread != null && _thread.IsAlive)
			{
				try
				{
					_thread.Abort();
				}
				catch (Exception)
				{
				}
				DialogResult = DialogResult.Cancel;
			}
		}

		private void OnUiThread(Action pAction)
		{
			if (IsDisposed)
			{
				return;
			}
			if (IsHandleCreated && InvokeRequired)
			{
				BeginInvoke(pAction);
			}
			else if (!InvokeRequired)
			{
				pAction();
			}
		}
	}
}
