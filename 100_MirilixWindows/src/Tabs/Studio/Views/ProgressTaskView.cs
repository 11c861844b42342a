using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using Mirilix.Utilities.Brand;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Views
{
	using Redline = Mirilix.Framework.Redline;
	/// <summary>
	/// Modal progress dialog for one cancellable task: a message, a progress bar and a foot note
	/// line. Like the busy dialog it becomes visible only if the task is still running after a
	/// caller-given delay.
	/// </summary>
	public class ProgressTaskView : Form, IView<IProgressTaskController>, IDelayedDialog
	{
		protected readonly TableLayoutPanel panelMain;
		protected readonly Label labelBottomMessage;
		protected readonly ProgressBar progressBarBottom;
		protected readonly Label labelFootNote;
		protected readonly Button buttonCancel;

		public ProgressTaskView(AbstractSingleProgressTask model) : this(new ProgressTaskController(model))
		{
		}

		protected ProgressTaskView(ProgressTaskController controller)
		{
			this.Controller = controller;
			this.IsVisible = true;
			this.Text = BrandManager.ProductNameShort;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

			this.panelMain = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, Dock = DockStyle.Fill, Padding = new Padding(10) };
			this.labelBottomMessage = new Label { AutoSize = true, MaximumSize = new Size(400, 0) };
			this.progressBarBottom = new ProgressBar { Width = 400, Minimum = 0, Maximum = 100 };
			this.labelFootNote = new Label { AutoSize = true, MaximumSize = new Size(400, 0) };
			this.buttonCancel = new Button { Text = Resources.StrCancel, Anchor = AnchorStyles.Right, AutoSize = true };
			this.buttonCancel.Click += this.ButtonCancel_Click;
			this.AddRows(this.panelMain);
			this.Controls.Add(this.panelMain);
			this.CancelButton = this.buttonCancel;
			// The window exists from here on, so the task's events can be posted to the thread
			// that built the dialog before it is shown.
			this.CreateHandle();

			AbstractSingleProgressTask model = controller.Model;
			model.BottomMessageUpdatedEvent += (sender, args) => this.OnUI(() => this.labelBottomMessage.Text = args.Message);
			model.BottomProgressUpdatedEvent += (sender, args) => this.OnUI(() => SetProgress(this.progressBarBottom, args.Progress));
			model.BottomProgressBarStyleUpdatedEvent += (sender, args) => this.OnUI(() => this.progressBarBottom.Style = args.ProgressBarStyle);
			model.FootNoteMessageUpdatedEvent += (sender, args) => this.OnUI(() => this.labelFootNote.Text = args.Message);
			model.SuccessfulEvent += (sender, args) => this.OnUI(() => this.Close(DialogResult.OK));
			model.CancelledEvent += (sender, args) => this.OnUI(() => this.Close(DialogResult.Cancel));
			// A DisconnectedException gets no error box; any other failure is shown. Either way the
			// dialog closes with Abort.
			model.FailedEvent += (sender, args) => this.OnUI(() =>
			{
				if (!(args.Exception is DisconnectedException))
				{
					Redline.Core.DoErrorMessage(args.Exception.Message);
				}
				this.Close(DialogResult.Abort);
			});
		}

		public IProgressTaskController Controller { get; private set; }

		/// <summary>
		/// False keeps the dialog hidden for the whole task: ShowDialog then only waits for it.
		/// </summary>
		public bool IsVisible { get; set; }

		/// <summary>
		/// Keeps the wait cursor off while ShowDialog waits its delay for the task.
		/// </summary>
		public bool SuppressWaitCursor { get; set; }

		protected virtual void AddRows(TableLayoutPanel panel)
		{
			panel.Controls.Add(this.labelBottomMessage);
			panel.Controls.Add(this.progressBarBottom);
			panel.Controls.Add(this.labelFootNote);
			panel.Controls.Add(this.buttonCancel);
		}

		protected static void SetProgress(ProgressBar bar, double fraction)
		{
			bar.Style = ProgressBarStyle.Continuous;
			bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, (int)Math.Round(fraction * bar.Maximum)));
		}

		/// <summary>
		/// Model events come from the task's thread; controls are touched only on the thread that
		/// built the dialog (posted to its window, run by the message loop or ShowDialog's pumping).
		/// </summary>
		protected void OnUI(Action action)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(action);
				return;
			}
			action();
		}

		private void Close(DialogResult result)
		{
			base.DialogResult = result;
			if (this.Visible)
			{
				this.Close();
			}
		}

		private void ButtonCancel_Click(object sender, EventArgs e)
		{
			AbstractSingleProgressTask model = this.Controller.Model;
			if (MessageBox.Show(this, model.CancelQuestion, model.CancelTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				this.buttonCancel.Enabled = false;
				this.Controller.Cancel();
			}
			else
			{
				base.DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Starts the task, then polls its signal in 250 ms slices while pumping messages. The
		/// dialog is shown only if the task has not finished within the delay (and IsVisible is
		/// set); a hidden dialog waits for the end of the task.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner, TimeSpan delay)
		{
			AbstractSingleProgressTask model = this.Controller.Model;
			this.Controller.Execute();
			TimeSpan slice = TimeSpan.FromMilliseconds(250.0);
			long slices = delay.Ticks / slice.Ticks;
			if (!this.SuppressWaitCursor)
			{
				Cursor.Current = Cursors.WaitCursor;
			}
			for (long i = 0L; i < slices || !this.IsVisible; i++)
			{
				global::System.Windows.Forms.Application.DoEvents();
				if (model.Signal.WaitOne(slice))
				{
					global::System.Windows.Forms.Application.DoEvents();
					return base.DialogResult;
				}
			}
			if (model.Signal.WaitOne(0))
			{
				global::System.Windows.Forms.Application.DoEvents();
				return base.DialogResult;
			}
			return base.ShowDialog(owner);
		}

		public DialogResult ShowDialog(TimeSpan delay)
		{
			return this.ShowDialog(null, delay);
		}

		/// <summary>
		/// Shows the dialog at once and starts the task.
		/// </summary>
		public new DialogResult ShowDialog(IWin32Window owner)
		{
			return this.ShowDialog(owner, TimeSpan.Zero);
		}

		public new DialogResult ShowDialog()
		{
			return this.ShowDialog(null, TimeSpan.Zero);
		}

		void IDialog.Show(IWin32Window owner)
		{
			this.Controller.Execute();
			this.Show(owner);
		}
	}
}
