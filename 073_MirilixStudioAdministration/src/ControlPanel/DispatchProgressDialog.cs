/*
 * Shows a modal progress window while a Dispatch runs its commands on a separate worker thread.
 * The constructor subscribes to every Dispatch event, and a Display method starts the thread and
 * then blocks in ShowDialog. The event handlers run on the worker thread and pass each control
 * change to the UI thread through Invoke. The finish handler closes the dialog by setting
 * DialogResult. An error seen during the run is remembered, so the Display method reports Abort
 * instead of the dialog's own result.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Demeanor;

namespace Mirilix.Studio.Administration.ControlPanel
{
	public class DispatchProgressDialog : Form
	{
		private Dispatch cDispatch;
		private System.Threading.Thread cExecutionThread;
		/// <summary>
		/// Written by the error handler on the worker thread and read after ShowDialog returns.
		/// </summary>
		private bool cErrorOccurred;
		private System.ComponentModel.IContainer components = null;
		private Label cLabelText;
		private ProgressBar cProgressBarProgress;

		public DispatchProgressDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each construction adds seven handlers to the given Dispatch and none are removed, so a
		/// Dispatch wrapped by two dialogs notifies both.
		/// </summary>
		public DispatchProgressDialog(Dispatch pDispatcher)
			: this()
		{
			cDispatch = pDispatcher;
			cDispatch.RegisterOnAboutToIncrementEventHandler(dispatchOnAboutToIncrementEventHandler);
			cDispatch.RegisterOnAboutToDecrementEventHandler(dispatchOnAboutToDecrementEventHandler);
			cDispatch.RegisterOnDecrementEventHandler(dispatchOnDecrementEventHandler);
			cDispatch.RegisterOnIncrementEventHandler(dispatchOnIncrementEventHandler);
			cDispatch.RegisterOnStartEventHandler(dispatchOnStartEventHandler);
			cDispatch.RegisterOnFinishEventHandler(dispatchOnFinishEventHandler);
			cDispatch.RegisterOnErrorEventHandler(dispatchOnErrorEventHandler);
			cErrorOccurred = false;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ClassStyle |= 0x00000200;
				return cp;
			}
		}

		/// <summary>
		/// The handle is created before the thread starts, so Dispatch events are marshalled to the
		/// UI thread; ShowDialog blocks until DismissDialog sets DialogResult.
		/// </summary>
		public DialogResult DisplayExecute()
		{
			IntPtr handle = this.Handle;
			cExecutionThread = new System.Threading.Thread(Execute);
			cExecutionThread.Start();

			DialogResult result = this.ShowDialog();

			// Abort overrides the OK set by DismissDialog whenever any error event fired, even if
			// rollback then completed.
			if (cErrorOccurred)
				return DialogResult.Abort;
			else
				return result;
		}

		public DialogResult DisplayExecuteNoRollback()
		{
			IntPtr handle = this.Handle;
			cExecutionThread = new System.Threading.Thread(ExecuteSansRollback);
			cExecutionThread.Start();

			DialogResult result = this.ShowDialog();

			if (cErrorOccurred)
				return DialogResult.Abort;
			else
				return result;
		}

		/// <summary>
		/// Undoes in queue order; this dialog never calls UnExecuteQueueAsStack.
		/// </summary>
		public DialogResult DisplayUnexecute()
		{
			IntPtr handle = this.Handle;
			cExecutionThread = new System.Threading.Thread(Unexecute);
			cExecutionThread.Start();

			DialogResult result = this.ShowDialog();

			if (cErrorOccurred)
				return DialogResult.Abort;
			else
				return result;
		}

		private void Execute()
		{
			cDispatch.Execute();
		}

		private void ExecuteSansRollback()
		{
			cDispatch.ExecuteNoRollback();
		}

		private void Unexecute()
		{
			cDispatch.UnExecute();
		}

		/// <summary>
		/// On the worker thread the check is true, and Invoke reruns this method on the UI thread,
		/// blocking the worker until it returns. There the else branch steps the value.
		/// </summary>
		private void Increment()
		{
			MethodInvoker invoker = null;

			if (cProgressBarProgress.InvokeRequired)
			{
				if (null == invoker)
					invoker = new MethodInvoker(Increment);
				Invoke(invoker);
			}
			else
			{
				cProgressBarProgress.Value += 1;
			}
		}

		private void Decrement()
		{
			MethodInvoker invoker = null;

			if (cProgressBarProgress.InvokeRequired)
			{
				if (null == invoker)
					invoker = new MethodInvoker(Decrement);
				Invoke(invoker);
			}
			else
			{
				cProgressBarProgress.Value -= 1;
			}
		}

		/// <summary>
		/// Runs on the start event, before any command is dequeued, so Maximum equals the full
		/// queue length. With 4 commands the bar spans 0 to 4 and each increment adds a quarter.
		/// </summary>
		private void SetupProgressBar()
		{
			MethodInvoker invoker = null;

			if (cProgressBarProgress.InvokeRequired)
			{
				if (null == invoker)
					invoker = new MethodInvoker(SetupProgressBar);
				Invoke(invoker);
			}
			else
			{
				cProgressBarProgress.Minimum = 0;
				cProgressBarProgress.Maximum = cDispatch.Commands.Count();
			}
		}

		private void SetProgressBarProgressColor(Color pColor)
		{
			MethodInvoker invoker = null;
			
			if (cProgressBarProgress.InvokeRequired)
			{
				if (null == invoker)
					invoker = delegate { SetProgressBarProgressColor(pColor); };
				Invoke(invoker);
			}
			else
			{
				cProgressBarProgress.ForeColor = pColor;
			}
		}

		/// <summary>
		/// Null or empty text is ignored and the previous message stays. Refresh repaints at once
		/// instead of waiting for the message loop.
		/// </summary>
		private void SetLabelText(string text)
		{
			MethodInvoker invoker = null;
			
			if (!string.IsNullOrEmpty(text))
			{
				if (cProgressBarProgress.InvokeRequired)
				{
					if (null == invoker)
						invoker = delegate { SetLabelText(text); };
					Invoke(invoker);
				}
				else
				{
					cLabelText.Text = text;
					cLabelText.Refresh();
				}
			}
		}
		
		/// <summary>
		/// Checks the form rather than a control. Setting DialogResult on the modally shown form
		/// closes it and lets ShowDialog return.
		/// </summary>
		private void DismissDialog()
		{
			MethodInvoker invoker = null;

			if (this.InvokeRequired)
			{
				if (null == invoker)
					invoker = delegate { DismissDialog(); };
				this.Invoke(invoker);
			}
			else
			{
				this.DialogResult = DialogResult.OK;
			}
		}

		private void dispatchOnAboutToIncrementEventHandler(string iMessage)
		{
			SetLabelText(iMessage);
		}

		private void dispatchOnIncrementEventHandler()
		{
			Increment();
		}

		private void dispatchOnAboutToDecrementEventHandler(string iMessage)
		{
			SetLabelText(iMessage);
		}

		private void dispatchOnDecrementEventHandler()
		{
			Decrement();
		}

		private void dispatchOnStartEventHandler()
		{
			SetupProgressBar();
		}

		/// <summary>
		/// The label choice reads the error flag, so an error at any point in the run, including
		/// during rollback, selects the first text.
		/// </summary>
		private void dispatchOnFinishEventHandler()
		{
			if (cErrorOccurred)
				SetLabelText(StringEncryptor.Decrypt("ᒹᓛᓘᓌᓎᓜᓜᒉᒯᓊᓒᓕᓎᓍᒗᒗᒗ"));
			else
				SetLabelText(StringEncryptor.Decrypt("ᒹᓛᓘᓌᓎᓜᓜᒉᒬᓘᓖᓙᓕᓎᓝᓎᒗᒗᒗ"));

			DismissDialog();
		}

		/// <summary>
		/// Runs on the worker thread, so the pause delays the next command by 2.5 seconds. This
		/// keeps the error text and red bar visible before another label replaces them.
		/// </summary>
		private void dispatchOnErrorEventHandler(string iMessage)
		{
			SetLabelText(StringEncryptor.Decrypt("ᒯᓊᓒᓕᓎᓍᒉᓝᓘᒉᓙᓎᓛᓏᓘᓛᓖᒉᓘᓙᓎᓛᓊᓝᓒᓘᓗᒗᒗᒗ"));
			SetProgressBarProgressColor(Color.Red);
			cErrorOccurred = true;
			Thread.Sleep(2500);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Places a label above a 418-pixel continuous bar in a fixed-size, topmost window centred
		/// on screen and hidden from the taskbar.
		/// </summary>
		private void InitializeComponent()
		{
			this.cLabelText = new Label();
			this.cProgressBarProgress = new ProgressBar();
			this.SuspendLayout();
			// 
			// cLabelText
			// 
			this.cLabelText.AutoSize = true;
			this.cLabelText.Location = new Point(12, 8);
			this.cLabelText.Name = StringEncryptor.Decrypt("ᓖᓈᓘᒹᓛᓘᓐᓛᓎᓜᓜᒵᓊᓋᓎᓕ");
			this.cLabelText.Size = new Size(12, 17);
			this.cLabelText.TabIndex = 0;
			this.cLabelText.Text = StringEncryptor.Decrypt("ᒉ");
			// 
			// cProgressBarProgress
			// 
			this.cProgressBarProgress.Location = new Point(12, 28);
			this.cProgressBarProgress.Name = StringEncryptor.Decrypt("ᓖᓈᓘᒹᓛᓘᓐᓛᓎᓜᓜᒫᓊᓛ");
			this.cProgressBarProgress.Size = new Size(418, 30);
			this.cProgressBarProgress.Style = ProgressBarStyle.Continuous;
			this.cProgressBarProgress.TabIndex = 1;
			// 
			// DispatchProgressDialog
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CausesValidation = false;
			this.ClientSize = new Size(442, 70);
			this.Controls.Add(this.cProgressBarProgress);
			this.Controls.Add(this.cLabelText);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringEncryptor.Decrypt("ᒭᓒᓜᓙᓊᓝᓌᓑᒹᓛᓘᓐᓛᓎᓜᓜᒭᓒᓊᓕᓘᓐ");
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = StringEncryptor.Decrypt("ᒭᓒᓜᓙᓊᓝᓌᓑᒹᓛᓘᓐᓛᓎᓜᓜᒭᓒᓊᓕᓘᓐ");
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
