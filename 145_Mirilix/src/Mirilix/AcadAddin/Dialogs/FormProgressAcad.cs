using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;

namespace Mirilix.AcadAddin.Dialogs
{
	/// <summary>
	/// Progress dialog with cancel capability.
	/// </summary>
	public class FormProgressAcad : System.Windows.Forms.Form, IProgressCallback
	{
		private string titleRoot = "";
		private ManualResetEvent initEvent = new ManualResetEvent(false);
		private ManualResetEvent abortEvent = new ManualResetEvent(false);
		// Need to know if the form should sit around waiting for it to close
		// or if it should just ride the Close event without immediately closing itself
		private bool requiresClose = true;

		private System.Windows.Forms.Label label;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button cancelButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public int Result
		{
			get { return _result; }
			set { _result = value; }
		}
		/// <summary>
		/// Stays 1 only when DoEnd closes the form; any other close sets 2.
		/// </summary>
		private int _result = 1;

		private bool reachedEnd = false;
		private System.Windows.Forms.Timer timerStep;
		public bool EnableTimer
		{
			get { return _enableTimer; }
			set { _enableTimer = value; }
		}

		private bool _enableTimer = true;

		public FormProgressAcad(string pTitle)
		{
			_enableTimer = true;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Localize any text on this dialog
			LocalizeTextContent();

			this.Text = pTitle;
		}

		/// <summary>
		/// Show a progress dialog on a background thread with cancel capability.
		/// </summary>
		/// <param name="pOwner">The form to parent the progress dialog.</param>
		/// <param name="pWCB">The WaitCallback callback function.</param>
		/// <param name="pTitle">The title of the progress dialog.</param>
		/// <returns>An instance of the progress dialog.</returns>
		public static FormProgressAcad ProgressShow(IWin32Window pOwner, WaitCallback pWCB, string pTitle)
		{
			FormProgressAcad formProgress = new FormProgressAcad(pTitle);

			// The worker gets the form itself as its state, and it runs while ShowDialog below
			// blocks until the form closes.
			if (pWCB != null)
				ThreadPool.QueueUserWorkItem(pWCB, formProgress);

			try
			{
				formProgress.ShowDialog(pOwner);
			}
			catch (Exception)
			{
				// If showing with the given owner throws, the dialog is shown again without an
				// owner.
				formProgress.ShowDialog();
			}

			return formProgress;
		}

		/// <summary>
		/// Increments progress dialog by specified value.
		/// </summary>
		/// <param name="callback">The progress dialog.</param>
		/// <param name="pIncVal">The increment value.</param>
		public static void Inc(IProgressCallback callback, int pIncVal)
		{
			if (null != callback)
			{
				if (callback.IsAborting)
					throw new Exception("User cancel!");
				else
				{
					callback.Increment(pIncVal);
					// Pumps pending messages so the bar repaints when this is called on the UI
					// thread.
					System.Windows.Forms.Application.DoEvents();
				}
			}
		}

		#region IProgressCallback Members

		public void Begin(int minimum, int maximum)
		{
			try
			{
				// Blocks until OnLoad sets initEvent, so a worker queued before ShowDialog cannot
				// Invoke on a form whose window does not exist yet.
				initEvent.WaitOne();

				// Any failure of Invoke, for example once the form is closed, is swallowed so the
				// worker keeps running.
				Invoke(new RangeInvoker(DoBegin), new object[] { minimum, maximum });
			}
			catch
			{
			}
		}

		public void SetText(string text)
		{
			try
			{
				Invoke(new SetTextInvoker(DoSetText), new object[] { text });
			}
			catch
			{
			}
		}

		public void Increment(double val)
		{
			try
			{
				Invoke(new IncrementInvoker(DoIncrement), new object[] { val });
			}
			catch
			{
			}
		}

		public void StepTo(double val)
		{
			try
			{
				Invoke(new StepToInvoker(DoStepTo), new object[] { val });
			}
			catch
			{
			}
		}


		public bool IsAborting
		{
			get
			{
				// A zero timeout polls the abort signal without blocking.
				return abortEvent.WaitOne(0, false);
			}
		}

		public void End()
		{
			try
			{
				// Waits for the window to load so an early End still closes the dialog. OnClosing
				// clears requiresClose, so a dialog the user already closed is not closed a second
				// time.
				initEvent.WaitOne();
				if (requiresClose)
					Invoke(new MethodInvoker(DoEnd));
			}
			catch
			{
			}
		}

		#endregion

		#region IProgressCallback Members


		public void DoInvoke(ProgressCallbackHandler pHandler)
		{
			Invoke(pHandler, null);
		}

		#endregion

		#region Callback Delegates

		public delegate void SetTextInvoker(string text);
		public delegate void IncrementInvoker(double val);
		public delegate void RangeInvoker(int minimum, int maximum);
		public delegate void StepToInvoker(double val);
		#endregion

		#region Invokers

		private void DoSetText(string text)
		{
			this.label.Text = text;
		}

		private void DoIncrement(double val)
		{
			// The fraction is dropped, so 0.9 moves the bar by 0.
			this.progressBar.Increment((int)val);
			UpdateStatusText();
		}

		private void DoStepTo(double val)
		{
			// Values above Maximum are ignored rather than clamped.
			if (val <= progressBar.Maximum)
			{
				progressBar.Value = (int)val;
				UpdateStatusText();
			}
		}
		#endregion

		#region Private Members

		private void DoBegin(int minimum, int maximum)
		{
			reachedEnd = false;
			cancelButton.Enabled = true;
			timerStep.Enabled = _enableTimer;

			// Restores the system menu that OnLoad turned off.
			ControlBox = true;
			progressBar.Minimum = minimum;
			progressBar.Maximum = maximum;
			progressBar.Value = minimum;

			// The title at this point is kept so each percent suffix is appended to it, not to the
			// previous one.
			if (titleRoot.Length == 0 || !this.Text.StartsWith(titleRoot + " - ", StringComparison.Ordinal))
			{
				titleRoot = this.Text;
			}
		}

		private void DoEnd()
		{
			reachedEnd = true;
			this.Close();
		}

		#endregion

		#region Overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Disable the alt-F4 menu option
			ControlBox = false;
			// Allow waiting threads to continue
			initEvent.Set();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			if (!reachedEnd)
				_result = 2;

			timerStep.Enabled = false;
			// If the user manually closes the progress dialog, then signal that it shouldn't expect
			// a Close() call
			requiresClose = false;
			// Everytime user closes the form, tell thread to STOP processing
			AbortWork();

			base.OnClosing (e);
		}

		#endregion

		#region GUI Updates and Controls

		private void UpdateStatusText()
		{
			// Maximum must be above Minimum. With Minimum 0, Maximum 60 and Value 30 the suffix is
			// 50%.
			this.Text = titleRoot + string.Format(" - {0:0}% " + CoreLoc.Translated.MSG_COMPLETE, ((progressBar.Value - progressBar.Minimum) * 100) / (progressBar.Maximum - progressBar.Minimum));
		}
		#endregion

		#region Thread Control

		private void AbortWork()
		{
			// Signal that the user clicked "Cancel"
			abortEvent.Set();
		}

		/// <summary>
		/// The button's DialogResult of Cancel closes the dialog, and OnClosing then raises the
		/// abort signal.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
		
		}

		private void timerStep_Tick(object sender, EventArgs e)
		{
			// Creeps one step per tick but stops 3 short of Maximum. With 100 it halts at 97, so
			// only real progress fills the bar.
			if (progressBar.Value < (progressBar.Maximum - 3))
			{
				DoIncrement(1.0f);
			}
		}

		public void AddCancelHandler(EventHandler pEventHandler)
		{
			this.cancelButton.Click += pEventHandler;
		}

		public bool AutoEllipsis
		{
			set
			{
				this.label.AutoEllipsis = value;
			}
		}

		#endregion

		#region Localization

		private void LocalizeTextContent()
		{
			this.Text = CoreLoc.Translated.STR_GENERATING_U3D;
			this.cancelButton.Text = CoreLoc.Translated.ButtonCancel;
			this.label.Text = CoreLoc.Translated.StrPreparingElementsEllipsis;
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgressAcad));
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.label = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.timerStep = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Maximum = 100;
			this.progressBar.Name = "progressBar";
			this.progressBar.Step = 1;
			// 
			// label
			// 
			resources.ApplyResources(this.label, "label");
			this.label.Name = "label";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// FormProgressAcad
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProgressAcad";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
