/*
 * Shows a modal busy dialog for a background task whose model raises message, success and failure
 * events. The constructor wraps the model in a BusyTaskController and subscribes three handlers.
 * Each handler first moves onto the UI thread through the application invoker, then updates the
 * label or sets DialogResult. ShowDialog with a delay starts the task and polls the model's
 * Signal, so a task that finishes within the delay returns without the form appearing. Otherwise
 * the form is shown modally and closes when a handler sets DialogResult.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Studio.Client;
using Mirilix.Utilities.Brand;
using Mirilix.Windows.Tabs.Studio.Controllers;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views.Components;

namespace Mirilix.Windows.Tabs.Studio.Views
{
	using Redline = Mirilix.Framework.Redline;
	using FailedEventArgs = Mirilix.Studio.Client.FailedEventArgs;
	using MessageUpdatedEventArgs = Mirilix.Studio.Client.MessageUpdatedEventArgs;
	public class BusyTaskView : Form, IBusyTaskView
	{
		public BusyTaskView(AbstractBusyTask model)
		{
			this.InitializeComponent();
			// Runs after InitializeComponent because the subscribed handlers write to
			// labelMessage.
			this.SetModelAndController(model);
			this.Text = BrandManager.ProductNameShort;
			if (!this.DesignMode)
			{
				this.labelMessage.Text = model.DefaultMessage;
			}
		}

		private void SetModelAndController(AbstractBusyTask model)
		{
			this.Controller = new BusyTaskController(model);
			this.Controller.Model.MessageUpdatedEvent += this.BusyModel_MessageUpdatedEvent;
			this.Controller.Model.SuccessfulEvent += this.BusyModel_SuccessfulEvent;
			this.Controller.Model.FailedEvent += this.BusyModel_FailedEvent;
		}

		private void BusyModel_MessageUpdatedEvent(object sender, MessageUpdatedEventArgs args)
		{
			// When raised off the UI thread, the handler re-posts itself with BeginInvoke and
			// returns at once, so the worker thread never waits on the UI. The re-posted call
			// takes the other branch.
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new EventHandler<MessageUpdatedEventArgs>(this.BusyModel_MessageUpdatedEvent), new object[]
				{
					sender,
					args
				});
				return;
			}
			this.labelMessage.Text = args.Message;
		}

		private void BusyModel_FailedEvent(object sender, FailedEventArgs args)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new EventHandler<FailedEventArgs>(this.BusyModel_FailedEvent), new object[]
				{
					sender,
					args
				});
				return;
			}
			// A DisconnectedException shows no error box, but the dialog still ends with Abort.
			if (!(args.Exception is DisconnectedException))
			{
				Redline.Core.DoErrorMessage(args.Exception.Message);
			}
			// Setting DialogResult closes the form if it is showing modally. If ShowDialog is
			// still polling, the value is read there after the signal instead.
			base.DialogResult = DialogResult.Abort;
		}

		private void BusyModel_SuccessfulEvent(object sender, EventArgs args)
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new EventHandler<EventArgs>(this.BusyModel_SuccessfulEvent), new object[]
				{
					sender,
					args
				});
				return;
			}
			base.DialogResult = DialogResult.OK;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				// Adds a bit to the window class style of the base parameters each time the window
				// handle is created.
				CreateParams createParams = base.CreateParams;
				createParams.ClassStyle |= 512;
				return createParams;
			}
		}

		public IBusyTaskController Controller { get; private set; }

		/// <summary>
		/// Returns without showing the form when the task signals within delay. For example, a
		/// one-second delay gives 4 polling steps of 250 ms. A delay under 250 ms gives 0 steps, so
		/// the form is shown modally at once.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner, TimeSpan delay)
		{
			DialogResult result;
			try
			{
				// The finally block resets the cursor whether the task completes, the dialog
				// closes or an exception escapes.
				Revu.Application.RevuControl.WaitCursor();
				this.Controller.Execute();
				TimeSpan timeSpan = TimeSpan.FromMilliseconds(250.0);
				long waitSteps = delay.Ticks / timeSpan.Ticks;
				bool signaled = false;
				for (long step = 0L; step < waitSteps; step += 1L)
				{
					// Pumps pending messages while waiting, and once more after the signal, so the
					// handlers queued by BeginInvoke have set DialogResult before it is read.
					global::System.Windows.Forms.Application.DoEvents();
					signaled = this.Controller.Model.Signal.WaitOne(timeSpan);
					if (signaled)
					{
						global::System.Windows.Forms.Application.DoEvents();
						break;
					}
				}
				if (signaled)
				{
					// Holds OK or Abort, as set by the success or failure handler that ran during
					// the DoEvents pump.
					result = base.DialogResult;
				}
				else
				{
					// Marshals the modal show onto the UI thread. The delegate binds to
					// Form.ShowDialog(IWin32Window), not back to this overload.
					if (Revu.Application.GetInvoker().InvokeRequired)
					{
						result = (DialogResult)Revu.Application.GetInvoker().Invoke(new Func<IWin32Window, DialogResult>(this.ShowDialog), new object[]
						{
							owner
						});
					}
					else
					{
						result = base.ShowDialog(owner);
					}
				}
			}
			finally
			{
				Revu.Application.RevuControl.ResetCursorToDefault();
			}
			return result;
		}

		public DialogResult ShowDialog(TimeSpan delay)
		{
			return this.ShowDialog(null, delay);
		}

		private void BusyTaskView_Load(object sender, EventArgs e)
		{
			// The task is also started here on load, in addition to the Execute call in
			// ShowDialog(owner, delay).
			this.Controller.Execute();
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BusyTaskView));
            this.panelMain = new System.Windows.Forms.Panel();
            this.labelMessage = new System.Windows.Forms.Label();
            this.spinner1 = new Mirilix.Windows.Tabs.Studio.Views.Controls.Spinner(this.components);
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // panelMain
            this.panelMain.Controls.Add(this.labelMessage);
            this.panelMain.Controls.Add(this.spinner1);
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Name = "panelMain";
            // labelMessage
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // spinner1
            resources.ApplyResources(this.spinner1, "spinner1");
            this.spinner1.Name = "spinner1";
            // BusyTaskView
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BusyTaskView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.BusyTaskView_Load);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		void IDialog.Show(IWin32Window owner)
		{
			this.Show(owner);
		}

		/// <summary>
		/// These IDialog members show the form directly, without the delay and polling path.
		/// </summary>
		DialogResult IDialog.ShowDialog()
		{
			return base.ShowDialog();
		}

		DialogResult IDialog.ShowDialog(IWin32Window owner)
		{
			return base.ShowDialog(owner);
		}

		private IContainer components;

		private Panel panelMain;

		private Label labelMessage;

		private Controls.Spinner spinner1;
	}
}
