/*
 * Shows a progress window for rendering a list of PDF print jobs and hands the actual work to a
 * caller-supplied Work handler. Loading the form enables a one-shot System.Timers.Timer, and its
 * Elapsed event runs Work on a thread-pool thread, not on the UI thread. The worker steps through
 * the jobs with NextJob and CurrentJob and reports back through SetTitle, the SetText methods and
 * SetProgressPercent, each of which marshals onto the UI thread when needed. The Cancel button
 * raises Canceling and closes the form, and progress calls that arrive after that are dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using DradeZa.PDFPrinting;
using DradeZa;
using Mirilix.Properties;

namespace Mirilix.Framework.Printing
{
    public class RenderProgressDialog : Form
    {
        private IContainer components;

        public event WorkHandler Work;

        public event CancelEventHandler Canceling;

        /// <summary>
        /// m_PrintJobIndex starts at -1, meaning no job has been taken yet. SetProgressPercent(0)
        /// runs here before a window handle exists, so InvokeRequired is false, and the caption
        /// becomes the empty title plus " 0%".
        /// </summary>
        public RenderProgressDialog(List<PDFPrintJob> pPrintJobs)
        {
            m_Title = "";

            this.m_ID = UniqueID.Get();
            this.m_PrintJobs = pPrintJobs;

            this.m_PrintJobIndex = -1;

            this.InitializeComponent();

            // The icon is replaced only when Redline.Core exists and its container reports Reader;
            // otherwise it stays as InitializeComponent left it.
            if (Redline.Core != null && Redline.Core.Container.Reader)
            {
                this.Icon = Resources.Vu;
            }

            // With AutoReset false the timer fires once. It stays disabled until
            // Form_PrintDialog_Load enables it, so Work starts about 100 ms after the window loads
            // rather than from the constructor.
            this.m_Timer = new System.Timers.Timer(100);
            this.m_Timer.Enabled = false;
            this.m_Timer.AutoReset = false;
            this.m_Timer.Elapsed +=new ElapsedEventHandler(m_Timer_Elapsed);

            this.SetProgressPercent(0);
        }

        public int ID
        {
            get { return this.m_ID; }
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public List<PDFPrintJob> Jobs
        {
            get { return m_PrintJobs; }
        }

        public int JobIndex
        {
            get { return m_PrintJobIndex; }
        }

        public int JobCount
        {
            get { return m_PrintJobs.Count; }
        }

        /// <summary>
        /// Before the first NextJob read, the index is -1 and element 0 is returned, so this and
        /// the first NextJob both yield job 0. With an empty list this getter throws from the List
        /// indexer.
        /// </summary>
        public PDFPrintJob CurrentJob
        {
            get
            {
                if (m_PrintJobIndex < 0)
                    return m_PrintJobs[0];
                return m_PrintJobs[m_PrintJobIndex];
            }
        }
        /// <summary>
        /// Each read advances the shared index and so consumes a job. With three jobs, successive
        /// reads return jobs 0, 1 and 2, then null, and the index stays at 2 after that.
        /// </summary>
        public PDFPrintJob NextJob
        {
            get
            {
                if (m_PrintJobIndex >= m_PrintJobs.Count - 1)
                    return null;
                return m_PrintJobs[++m_PrintJobIndex];
            }
        }

        /// <summary>
        /// The timer has no synchronizing object, so this runs on a thread-pool thread and Work
        /// must use the setters below to touch any control.
        /// </summary>
        void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_Timer.Enabled = false;
            if (Work != null)
                Work(this);
        }

        #region User interface thread safe members

        /// <summary>
        /// Also stores the text in m_Title, which SetProgressPercent uses as the caption prefix.
        /// The Title setter changes only m_Title, so a new title shows up only on the next
        /// SetProgressPercent call.
        /// </summary>
        public void SetTitle(string pText)
        {
            if (this.InvokeRequired == true)
            {
                SetString_Handler handler = this.SetTitle;
                this.InvokeIfAlive(handler, new object[] { pText });
            }
            else
            {
                this.Text = pText;
                m_Title = pText;
            }
        }

        public void SetTextMain1(string pText)
        {
            if (this.InvokeRequired == true)
            {
                SetString_Handler handler = this.SetTextMain1;
                this.InvokeIfAlive(handler, new object[] { pText });
            }
            else
            {
                if (this.label_MainProgress1_Text.Text != pText)
                    this.label_MainProgress1_Text.Text = pText;
            }
        }

        public void SetTextMain2(string pText)
        {
            if (this.InvokeRequired == true)
            {
                SetString_Handler handler = this.SetTextMain2;
                this.InvokeIfAlive(handler, new object[] { pText });
            }
            else
            {
                if (this.label_MainProgress2_Text.Text != pText)
                    this.label_MainProgress2_Text.Text = pText;
            }
        }

        public void SetTextStage(string pText)
        {
            if (this.InvokeRequired == true)
            {
                SetString_Handler handler = this.SetTextStage;
                this.InvokeIfAlive(handler, new object[] { pText });
            }
            else
            {
                if (this.label_Stage_Text.Text != pText)
                    this.label_Stage_Text.Text = pText;
            }
        }

        /// <summary>
        /// Uses plain Invoke rather than InvokeIfAlive because a value has to come back. The result
        /// is Value/Maximum, so 456/1000 gives 0.456.
        /// </summary>
        public float GetProgressPercent()
        {
            if (this.InvokeRequired == true)
            {
                GetProgressPercent_Handler handler = this.GetProgressPercent;
                return (float)this.Invoke(handler);
            }

            return ((float)this.progressBar_Total.Value / (float)this.progressBar_Total.Maximum);
        }

        public void SetProgressPercent(float pProgress)
        {
            if (this.InvokeRequired == true)
            {
                SetProgressPercent_Handler handler = this.SetProgressPercent;
                this.InvokeIfAlive(handler, new object[] { pProgress });
            }
            else
            {
                // The bar runs from 0 to 1000, as set in InitializeComponent, so it steps in
                // tenths of a percent. For example, 0.4567 becomes Value 456 after truncation, and
                // anything above 1 is clamped to 1000.
                if (pProgress > 1)
                    this.progressBar_Total.Value = this.progressBar_Total.Maximum;
                else
                    this.progressBar_Total.Value = (int)(pProgress * (float)this.progressBar_Total.Maximum);

                StringBuilder s = new StringBuilder();
                s.Append(m_Title);
                s.Append(' ');
                // Value/10 is integer division, so the caption shows whole percent: Value 456 with
                // the title "Render" gives "Render 45%".
                s.Append(progressBar_Total.Value / 10);
                s.Append('%');
                this.Text = s.ToString();
            }
        }

        /// <summary>
        /// An InvalidOperationException is swallowed only once the handle is gone or the form is
        /// disposed, so a worker reporting after Cancel carries on without error. On a live form
        /// the exception is rethrown unchanged.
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

        private void Form_PrintDialog_Load(object sender, EventArgs e)
        {
            this.m_Timer.Enabled = true;
        }

        /// <summary>
        /// Canceling is raised before Close so that handlers can stop the worker while the form
        /// still exists. The CancelEventArgs value is never read back, so the form closes whatever
        /// a handler sets.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            OnCancel();
            this.Close();
        }

        #endregion

        #region Delegate handlers

        public delegate void WorkHandler(RenderProgressDialog rpd);

        private delegate void SetProgressPercent_Handler(float pProgress);

        private delegate float GetProgressPercent_Handler();

        private delegate void SetString_Handler(string pText);

        protected void OnCancel()
        {
            if(this.Canceling != null)
            {
                Canceling(this, new CancelEventArgs());
            }
        }

        #endregion

        #region Form methods

        /// <summary>
        /// The timer is not in the components container, so it is disposed separately here along
        /// with the form.
        /// </summary>
        protected override void Dispose (bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                if(m_Timer != null)
                {
                    m_Timer.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenderProgressDialog));
            this.progressBar_Total = new System.Windows.Forms.ProgressBar();
            this.label_MainProgress2_Text = new System.Windows.Forms.Label();
            this.label_Stage_Text = new System.Windows.Forms.Label();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.label_MainProgress1_Text = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar_Total
            // 
            resources.ApplyResources(this.progressBar_Total, "progressBarTotal");
            this.progressBar_Total.Maximum = 1000;
            this.progressBar_Total.Name = "progressBarTotal";
            this.progressBar_Total.Step = 1;
            this.progressBar_Total.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // label_MainProgress2_Text
            // 
            resources.ApplyResources(this.label_MainProgress2_Text, "labelMainProgress2");
            this.label_MainProgress2_Text.Name = "labelMainProgress2";
            // 
            // label_Stage_Text
            // 
            resources.ApplyResources(this.label_Stage_Text, "labelStage");
            this.label_Stage_Text.Name = "labelStage";
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "buttonCancel");
            this.button_Cancel.Name = "buttonCancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // label_MainProgress1_Text
            // 
            resources.ApplyResources(this.label_MainProgress1_Text, "labelMainProgress1");
            this.label_MainProgress1_Text.Name = "labelMainProgress1";
            // 
            // RenderProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_MainProgress1_Text);
            this.Controls.Add(this.progressBar_Total);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.label_Stage_Text);
            this.Controls.Add(this.label_MainProgress2_Text);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "RenderProgressDialog";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.Form_PrintDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Members

        private int m_ID;
        private string m_Title;

        private ProgressBar progressBar_Total;
        private Label label_MainProgress2_Text;
        private Label label_Stage_Text;
        private Button button_Cancel;
        private Label label_MainProgress1_Text;

        private List<PDFPrintJob> m_PrintJobs;
        /// <summary>
        /// Shared with the worker through CurrentJob and NextJob. It stays at -1 until the first
        /// NextJob read.
        /// </summary>
        private int m_PrintJobIndex;

        System.Timers.Timer m_Timer;
        #endregion
    }
}
