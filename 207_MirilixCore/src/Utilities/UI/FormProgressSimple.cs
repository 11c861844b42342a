using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Localization;

namespace Mirilix.Core.Utilities.UI
{
	/// <summary>
	/// Summary description for FormProgressSimple.
	/// </summary>
	public class FormProgressSimple : System.Windows.Forms.Form, IProgressCallback
	{
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.Timer timerStartWork;
		private System.Windows.Forms.Timer timerMoveProgress;
		private System.ComponentModel.IContainer components;

		string m_sTitleRoot;
		bool m_bRequiresClose;
		bool m_bReachedEnd;
		/// <summary>
		/// Holds a DialogResult as an int. A value of Cancel also serves as the abort signal read
		/// by IsAborting.
		/// </summary>
		int m_eResult;
		bool m_bFirstTime;

		public FormProgressSimple()
		{
			m_bRequiresClose = true;
			m_bReachedEnd = false;
			m_bFirstTime = true;
			m_sTitleRoot = "";
			m_eResult = (int)DialogResult.OK;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad (e);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			  if (components != null) 
				 components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		///		If the progress dialog is closing while the action is still running, treat this
		///		as if the user pressed cancel.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (m_bReachedEnd == false)
				m_eResult = (int)DialogResult.Cancel;
			// Stopping the timers keeps a pending tick from starting DoWork or stepping the bar
			// after close.
			timerMoveProgress.Enabled = false;
			timerStartWork.Enabled = false;
			base.OnClosing(e);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgressSimple));
			this.cancelButton = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.label = new System.Windows.Forms.Label();
			this.timerStartWork = new System.Windows.Forms.Timer(this.components);
			this.timerMoveProgress = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// progressBar
			// 
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.Maximum = 1000;
			this.progressBar.Name = "progressBar";
			this.progressBar.Step = 1;
			// 
			// label
			// 
			resources.ApplyResources(this.label, "label");
			this.label.Name = "label";
			// 
			// timerStartWork
			// 
			this.timerStartWork.Interval = 250;
			this.timerStartWork.Tick += new System.EventHandler(this.timerStartWork_Tick);
			// 
			// timerMoveProgress
			// 
			this.timerMoveProgress.Interval = 500;
			this.timerMoveProgress.Tick += new System.EventHandler(this.timerMoveProgress_Tick);
			// 
			// FormProgressSimple
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProgressSimple";
			this.ShowInTaskbar = false;
			this.Activated += new System.EventHandler(this.FormProgressSimple_Activated);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Title shows the share of the range, for example Value 250 with range 0 to 1000 gives
		/// "25.0%".
		/// </summary>
		void UpdateStatusText()
		{
			Text = m_sTitleRoot + " - " + string.Format("{0:0.0}% " + CoreLoc.Translated.MsgComplete, ((Double)(progressBar.Value - progressBar.Minimum) * 100) / (progressBar.Maximum - progressBar.Minimum) );
		}

		/// <summary>
		///		Default implementation just ends the progress dialog immediately which will close it.
		///		Derivates should override this to do their work.
		/// </summary>
		protected virtual void DoWork()
		{
			End();
		}

		/// <summary>
		/// Creeps the bar one step per 500 ms tick while work runs. It stops one below Maximum, so
		/// only the work itself reaches the end.
		/// </summary>
		private void timerMoveProgress_Tick(object sender, System.EventArgs e)
		{
			try
			{
				if (progressBar.Value < progressBar.Maximum - 1)
				{
					Increment(1);
				}
			}
			catch (System.Threading.ThreadAbortException){ }
		}

		/// <summary>
		/// The start timer is disabled before DoWork, so the work runs once. It runs on the UI
		/// thread inside this tick, 250 ms after the first activation.
		/// </summary>
		private void timerStartWork_Tick(object sender, System.EventArgs e)
		{
			try
			{
				timerStartWork.Enabled = false;
				timerMoveProgress.Enabled = true;
				DoWork();
			}
			catch (System.Threading.ThreadAbortException){ }
		}

		private void FormProgressSimple_Activated(object sender, System.EventArgs e)
		{
			// Activated fires on every focus return, and this flag limits the start to the first
			// one.
			if (m_bFirstTime == true)
			{
				m_bFirstTime = false;
				timerStartWork.Enabled = true;
			}
		}

		/// <summary>
		///		Called by actions to initialize the progress dialog
		/// </summary>
		public void Begin(int minimum, int maximum)
		{
			m_bReachedEnd = false;
			cancelButton.Enabled = true;
			ControlBox = true;
			progressBar.Minimum = minimum;
			progressBar.Maximum = maximum;
			progressBar.Value = minimum;
			// The title at Begin becomes the fixed prefix for the percentage suffix.
			m_sTitleRoot = Text;
		}

		/// <summary>
		///		Called by actions to update the high-level progress area text
		/// </summary>
		public void SetText(string text)
		{
			label.Text = text;
		}

		/// <summary>
		///		Called by actions to update the progress percent
		/// </summary>
		public void StepTo(double val)
		{
			// Values above Maximum are ignored, and fractions are truncated.
			if (val <= progressBar.Maximum)
			{
				progressBar.Value = (int)val;
				UpdateStatusText();
			}
		}

		/// <summary>
		///		Called by actions to update the progress percent
		/// </summary>
		public void Increment(double val)
		{
			progressBar.Increment((int)val);
			UpdateStatusText();
		}

		/// <summary>
		///		Check whether the user pressed cancel in the progress dialog. The action must check this regularly
		///		to determine when to stop working and exit
		/// </summary>
		public bool IsAborting
		{
			get { return m_eResult == (int)DialogResult.Cancel; }
		}

		/// <summary>
		///		Called by actions to set the result of the action, should always be set to something before End()
		///		is called
		/// </summary>
		public int Result
		{
			get { return m_eResult; }
			set { m_eResult = value; }
		}

		/// <summary>
		///		Called by actions when operation complete
		/// </summary>
		public void End()
		{
			// Set before Close so OnClosing keeps the caller's Result instead of turning it into
			// Cancel.
			m_bReachedEnd = true;
			if (m_bRequiresClose)
				Close();
		}

		/// <summary>
		///		Called from Action thread to safely update the UI from that thread
		/// </summary>
		public void DoInvoke(ProgressCallbackHandler pHandler)
		{
			// Invoke blocks the calling thread until the handler has run on the UI thread.
			Invoke(pHandler);
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			m_eResult = (int)DialogResult.Cancel;
		}

	}
}
