/*
 * Shows progress for a list of print jobs and runs the caller's work once the form is up. Loading
 * the form starts a one-shot 100 ms timer. When it fires, the timer turns itself off and raises
 * Work; this System.Timers.Timer has no synchronizing object, so the handler runs on a thread-pool
 * thread. The worker moves through the jobs with NextJob and CurrentJob and reports through the
 * Set methods, and each of those moves itself onto the UI thread. The Cancel button raises
 * Canceling and then closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Timers;

using Mirilix.Utilities.GUI;
using DradeZa;
using DradeZa.PDFPrinting;

namespace Mirilix.Redline.Printing
{
	public class RenderProgressDialog : Form
	{
		public delegate void WorkHandler(RenderProgressDialog rpd);
		public event WorkHandler Work;

		public event CancelEventHandler Canceling;

		private delegate void SetString_Handler(string pText);

		private int id;

		private string title;

		private List<PDFPrintJob> printJobs;

		/// <summary>
		/// Stays -1 until the first NextJob call.
		/// </summary>
		private int jobIndex;

		/// <summary>
		/// The Timer is used to allow the dialog to load and show the initial images.
		/// It's enabled when the dialog loads and starts the work once it elapses.
		/// </summary>
		private System.Timers.Timer startTimer;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ProgressBar progressBarTotal;
		private System.Windows.Forms.Label labelMainProgress2;
		private System.Windows.Forms.Label labelStage;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelMainProgress1;

		#region Constructors

		public RenderProgressDialog(List<PDFPrintJob> pPrintJobs)
		{
			title = "";

			id = UniqueID.Get();
			printJobs = pPrintJobs;
			jobIndex = -1;

			InitializeComponent();

			startTimer = new System.Timers.Timer(100);
			startTimer.Enabled = false;
			startTimer.AutoReset = false;
			startTimer.Elapsed += new ElapsedEventHandler(startTimer_Elapsed);

			SetProgressPercent(0f);
		}

		#endregion

		#region Public Properties

		public int ID
		{
			get
			{
				return id;
			}
		}
		public string Title
		{
			get { return title; }
			set { title = value; }
		}
		public List<PDFPrintJob> Jobs
		{
			get
			{
				return printJobs;
			}
		}
		public int JobIndex
		{
			get
			{
				return jobIndex;
			}
		}
		public int JobCount
		{
			get
			{
				return printJobs.Count;
			}
		}
		/// <summary>
		/// Before any NextJob call this returns the first job rather than failing on index -1.
		/// </summary>
		public PDFPrintJob CurrentJob
		{
			get
			{
				if (jobIndex < 0)
				{
					return printJobs[0];
				}
				else
				{
					return printJobs[jobIndex];
				}
			}
		}
		/// <summary>
		/// Moves forward before reading. With three jobs, calls return jobs 0, 1 and 2 and then
		/// null, and jobIndex stays at 2. An empty list returns null right away.
		/// </summary>
		public PDFPrintJob NextJob
		{
			get
			{
				if (jobIndex >= printJobs.Count - 1)
					return null;
				return printJobs[++jobIndex];
			}
		}

		#endregion

		#region Private Methods

		private void startTimer_Elapsed(object a, ElapsedEventArgs e)
		{
			startTimer.Enabled = false;

			if (Work != null)
				Work(this);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Also stores the title, so the caption built by SetProgressPercent keeps it.
		/// </summary>
		public void SetTitle(string pText)
		{
			if (this.InvokeRequired)
			{
				this.InvokeIfAlive(new RenderProgressDialog.SetString_Handler(SetTitle), new object[] { pText });
				return;
			}

			this.Text = pText;
			title = pText;
		}

		public void SetTextMain1(string pText)
		{
			if (this.InvokeRequired)
			{
				this.InvokeIfAlive(new RenderProgressDialog.SetString_Handler(SetTextMain1), new object[] { pText });
				return;
			}
			// Assigns only when the text differs, which skips needless updates when the worker
			// repeats itself.
			if (labelMainProgress1.Text != pText)
				labelMainProgress1.Text = pText;
		}

		public void SetTextMain2(string pText)
		{
			if (this.InvokeRequired)
			{
				this.InvokeIfAlive(new RenderProgressDialog.SetString_Handler(SetTextMain2), new object[] { pText });
				return;
			}
			if (labelMainProgress2.Text != pText)
				labelMainProgress2.Text = pText;
		}

		public void SetTextStage(string pText)
		{
			if (this.InvokeRequired)
			{
				this.InvokeIfAlive(new RenderProgressDialog.SetString_Handler(SetTextStage), new object[] { pText });
				return;
			}

			if (labelStage.Text != pText)
				labelStage.Text = pText;
		}

		private delegate float GetProgressPercent_Handler();
		public float GetProgressPercent()
		{
			if (this.InvokeRequired)
			{
				return (float)this.Invoke(new RenderProgressDialog.GetProgressPercent_Handler(GetProgressPercent));
			}
			// Maximum is 1000, so a Value of 250 reads back as 0.25.
			return (float)progressBarTotal.Value / (float)progressBarTotal.Maximum;
		}

		private delegate void SetProgressPercent_Handler(float pProgress);
		public void SetProgressPercent(float pProgress)
		{
			if (this.InvokeRequired)
			{
				this.InvokeIfAlive(new RenderProgressDialog.SetProgressPercent_Handler(SetProgressPercent), new object[] { pProgress });
				return;
			}

			// Values above 1 are clamped. Example: 0.456 gives Value 456, and 456 / 10 gives the
			// caption "Title 45%", cut down to a whole percent.
			if (pProgress > 1.0f)
				progressBarTotal.Value = progressBarTotal.Maximum;
			else
				progressBarTotal.Value = (int)(pProgress * progressBarTotal.Maximum);

			StringBuilder sb = new StringBuilder();

			sb.Append(title);
			sb.Append(' ');
			sb.Append(progressBarTotal.Value / 10);
			sb.Append('%');

			// Each call overwrites the caption, including the plain text set by SetTitle.
			this.Text = sb.ToString();
		}

		/// <summary>
		/// Invoke blocks the worker until the UI thread runs the handler. The exception is
		/// swallowed only when the form has no handle or is disposed; otherwise it is rethrown.
		/// </summary>
		private void InvokeIfAlive(Delegate handler, object[] args)
		{
			try
			{
				this.Invoke(handler, args);
			}
			catch (InvalidOperationException)
			{
				// The form may have been closed while the worker was still reporting progress.
				if (this.IsHandleCreated && !this.IsDisposed)
					throw;
			}
		}

		#endregion

		#region Private Events
		

		private void RenderProgressDialog_Load(object sender, EventArgs e)
		{
			startTimer.Enabled = true;
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Canceling is raised while the form is still open, before Close.
			OnCancel();
			Close();
		}

		#endregion
		
		#region Event Methods

		protected void OnCancel()
		{
			if (Canceling != null)
				Canceling(this, new CancelEventArgs());
		}

		#endregion

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The timer is not in components, so it is disposed here separately.
			if (disposing && startTimer != null)
			{
				startTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Maximum 1000 with Step 1 gives the bar tenth-of-a-percent resolution, which
		/// SetProgressPercent relies on when it divides by 10.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenderProgressDialog));
			this.progressBarTotal = new System.Windows.Forms.ProgressBar();
			this.labelMainProgress2 = new System.Windows.Forms.Label();
			this.labelStage = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelMainProgress1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBarTotal
			// 
			resources.ApplyResources(this.progressBarTotal, "progressBarTotal");
			this.progressBarTotal.Maximum = 1000;
			this.progressBarTotal.Name = "progressBarTotal";
			this.progressBarTotal.Step = 1;
			this.progressBarTotal.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			// 
			// labelMainProgress2
			// 
			resources.ApplyResources(this.labelMainProgress2, "labelMainProgress2");
			this.labelMainProgress2.Name = "labelMainProgress2";
			// 
			// labelStage
			// 
			resources.ApplyResources(this.labelStage, "labelStage");
			this.labelStage.Name = "labelStage";
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelMainProgress1
			// 
			resources.ApplyResources(this.labelMainProgress1, "labelMainProgress1");
			this.labelMainProgress1.Name = "labelMainProgress1";
			// 
			// RenderProgressDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.labelMainProgress1);
			this.Controls.Add(this.progressBarTotal);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelStage);
			this.Controls.Add(this.labelMainProgress2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "RenderProgressDialog";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.RenderProgressDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
