/*
 * Shows a fixed progress dialog and runs the caller's Work handler once, off the UI thread,
 * shortly after the form loads. Load starts a one-shot 100 ms timer. Its Elapsed handler calls
 * Work on a thread-pool thread and sets mDoWorkDone when Work ends. Work reports progress through
 * setters that marshal onto the UI thread. It walks the job list by reading NextJob. Cancel raises
 * Canceling, then waits until mDoWorkDone is set, so a Canceling handler has to make Work return.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace Mirilix.Framework.Printing
{
	public class RenderProgressDialog : Form
	{
		private int id;
		private string title;
		private List<Mirilix.Core.Application.Rendering.PDFPrinting.PDFPrintJob> mJobs;
		private int jobIndex;
		private ManualResetEvent mDoWorkDone;
		private System.Timers.Timer mStartWork;
		private IContainer mComponents;
		private ProgressBar progressBarTotal;
		private Label labelMainProgress2;
		private Label labelStage;
		private Button buttonCancel;
		private Label labelMainProgress1;

		public delegate void WorkHandler(RenderProgressDialog rpd);
		public event WorkHandler Work;
		public event CancelEventHandler Canceling;

		public RenderProgressDialog(List<Mirilix.Core.Application.Rendering.PDFPrinting.PDFPrintJob> pPrintJobs)
		{
			this.title = "";
			this.id = DradeZa.UniqueID.Get();
			this.mJobs = pPrintJobs;
			// -1 means no job taken yet, so the first NextJob read returns mJobs[0].
			this.jobIndex = -1;
			this.InitializeComponent();
			if (Redline.Core != null && Redline.Core.Container.Reader)
			{
				this.Icon = Mirilix.Properties.Resources.Vu;
			}
			this.mDoWorkDone = new ManualResetEvent(false);
			// AutoReset is off, so Work runs once per enable; the timer stays off until
			// Progress_Load.
			this.mStartWork = new System.Timers.Timer(100);
			this.mStartWork.Enabled = false;
			this.mStartWork.AutoReset = false;
			this.mStartWork.Elapsed += new ElapsedEventHandler(this.StartWorkTimer_Elapsed);
			// title is still empty here, so the caption becomes " 0%".
			this.SetProgressPercent(0f);
		}

		private void StartWorkTimer_Elapsed(object a, ElapsedEventArgs e)
		{
			this.mStartWork.Enabled = false;
			try
			{
				if (this.Work != null)
				{
					this.Work(this);
				}
			}
			finally
			{
				// Signalled after Work returns or throws. The cancel handler waits on this to know
				// the worker has stopped.
				this.mDoWorkDone.Set();
			}
		}

		public int ID
		{
			get
			{
				return this.id;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				this.title = value;
			}
		}

		public List<Mirilix.Core.Application.Rendering.PDFPrinting.PDFPrintJob> Jobs
		{
			get
			{
				return this.mJobs;
			}
		}

		public int JobIndex
		{
			get
			{
				return this.jobIndex;
			}
		}

		public int JobCount
		{
			get
			{
				return this.mJobs.Count;
			}
		}

		public Mirilix.Core.Application.Rendering.PDFPrinting.PDFPrintJob CurrentJob
		{
			get
			{
				if (this.jobIndex >= 0)
				{
					return this.mJobs[this.jobIndex];
				}
				else
				{
					// Before any NextJob read this falls back to the first job; it throws on an
					// empty job list.
					return this.mJobs[0];
				}
			}
		}

		public Mirilix.Core.Application.Rendering.PDFPrinting.PDFPrintJob NextJob
		{
			get
			{
				if (this.jobIndex < (this.mJobs.Count - 1))
				{
					// Each read advances jobIndex, so reading it twice skips a job; with three
					// jobs, reads give jobs 0, 1, 2, then null.
					return this.mJobs[++this.jobIndex];
				}
				else
				{
					return null;
				}
			}
		}

		public void SetTitle(string pText)
		{
			if (this.InvokeRequired)
			{
				// Invoke blocks the calling thread until the UI thread has applied the text.
				this.Invoke(new SetString_Handler(this.SetTitle), pText);
			}
			else
			{
				this.Text = pText;
				this.title = pText;
			}
		}

		public void SetTextMain1(string pText)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetString_Handler(this.SetTextMain1), pText);
			}
			else
			{
				if (this.labelMainProgress1.Text != pText)
				{
					this.labelMainProgress1.Text = pText;
				}
			}
		}

		public void SetTextMain2(string pText)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetString_Handler(this.SetTextMain2), pText);
			}
			else
			{
				if (this.labelMainProgress2.Text != pText)
				{
					this.labelMainProgress2.Text = pText;
				}
			}
		}

		public void SetTextStage(string pText)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetString_Handler(this.SetTextStage), pText);
			}
			else
			{
				if (this.labelStage.Text != pText)
				{
					this.labelStage.Text = pText;
				}
			}
		}

		public float GetProgressPercent()
		{
			if (this.InvokeRequired)
			{
				return (float)this.Invoke(new GetProgressPercent_Handler(this.GetProgressPercent));
			}
			else
			{
				// The bar runs 0..1000, so a Value of 250 returns 0.25.
				return (float)this.progressBarTotal.Value / (float)this.progressBarTotal.Maximum;
			}
		}

		public void SetProgressPercent(float pProgress)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new SetProgressPercent_Handler(this.SetProgressPercent), pProgress);
			}
			else
			{
				// Only values above 1 are clamped; pProgress must not be negative, because
				// ProgressBar rejects a Value below its minimum.
				if (pProgress > 1f)
				{
					this.progressBarTotal.Value = this.progressBarTotal.Maximum;
				}
				else
				{
					this.progressBarTotal.Value = (int)(pProgress * this.progressBarTotal.Maximum);
				}
				StringBuilder sb = new StringBuilder();
				sb.Append(this.title);
				sb.Append(' ');
				// Value / 10 turns the 0..1000 scale into whole percent; 0.4567 gives Value 456
				// and a caption such as "Printing 45%".
				sb.Append(this.progressBarTotal.Value / 10);
				sb.Append('%');
				this.Text = sb.ToString();
			}
		}

		private void Progress_Load(object sender, EventArgs e)
		{
			// Starting the worker from Load means Work begins only once the form exists and its
			// handle can accept Invoke calls.
			this.mStartWork.Enabled = true;
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.OnCancel();
			this.Cursor = Cursors.WaitCursor;

			// Pumping messages in 10 ms slices keeps the UI thread able to run the worker's Invoke
			// calls. A plain blocking wait would hang as soon as Work called a setter. The click
			// returns only after Work has finished.
			while (!this.mDoWorkDone.WaitOne(10))
			{
				Application.DoEvents();
			}
		}

		protected void OnCancel()
		{
			if (this.Canceling != null)
			{
				this.Canceling(this, new CancelEventArgs());
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (mComponents != null))
			{
				mComponents.Dispose();
			}
			// The timer is not in mComponents, so it is disposed here separately.
			if (disposing && (mStartWork != null))
			{
				mStartWork.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenderProgressDialog));
			this.progressBarTotal = new System.Windows.Forms.ProgressBar();
			this.labelMainProgress2 = new System.Windows.Forms.Label();
			this.labelStage = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelMainProgress1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// progressBarTotal
			resources.ApplyResources(this.progressBarTotal, "progressBarTotal");
			this.progressBarTotal.Maximum = 1000;
			this.progressBarTotal.Name = "progressBarTotal";
			this.progressBarTotal.Step = 1;
			this.progressBarTotal.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			// labelMainProgress2
			resources.ApplyResources(this.labelMainProgress2, "labelMainProgress2");
			this.labelMainProgress2.Name = "labelMainProgress2";
			// labelStage
			resources.ApplyResources(this.labelStage, "labelStage");
			this.labelStage.Name = "labelStage";
			// buttonCancel
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// labelMainProgress1
			resources.ApplyResources(this.labelMainProgress1, "labelMainProgress1");
			this.labelMainProgress1.Name = "labelMainProgress1";
			// RenderProgressDialog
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
			this.Load += new System.EventHandler(this.Progress_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Used by the setters to re-enter themselves on the UI thread through Invoke.
		/// </summary>
		private delegate void SetString_Handler(string pText);
		private delegate void SetProgressPercent_Handler(float pProgress);
		private delegate float GetProgressPercent_Handler();
	}
}
