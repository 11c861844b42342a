/*
 * Runs an IFC-to-U3D conversion on a background thread behind a modal progress dialog, and starts
 * that thread only once the dialog is first shown. The converter's three progress callbacks update
 * the label and progress bar through setters that marshal to the UI thread. Once the volatile
 * cancel flag is set, those callbacks throw OperationCanceledException, which unwinds the
 * conversion from inside the converter. When the worker ends, it marshals a closure to the UI
 * thread that raises Error or Success and closes the form, unless Cancel has already raised its
 * own event and closed it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.IFC.Base;
using Mirilix.IFC.Parser;
using Mirilix.IFC.U3D;
using Mirilix.IFC.U3D.Geometry;
using static Mirilix.Plugin.Localization.CoreLoc;
using CoreLoc = Mirilix.Plugin.Localization.CoreLoc;

namespace Mirilix.ThreeD.IFC
{
    public class IFCConversionDialog : Mirilix.Core.Utilities.UI.Framework.DialogWinForms
    {
        public delegate void ProgressProcess(IFCConversionDialog conversionDialog);
        public event ProgressProcess Cancel;
        public event ProgressProcess Error;
        public event ProgressProcess Success;
        private Thread m_oWorkerThread;
        /// <summary>
        /// Written by the UI thread in buttonCancel_Click and read by the worker in every progress
        /// callback; volatile so the worker sees the write without locking.
        /// </summary>
        private volatile bool m_bCancelled;
        private System.ComponentModel.IContainer components = null;
        private Label labelMessage;
        private ProgressBar progressBar;
        private string InputIfcFileName { get; set; }
        private string OutputU3DFileName { get; set; }

        public IFCConversionDialog(string inputIfcFileName, string outputU3DFileName)
        {
            InitializeComponent();
            LocalizeTextContent();
            // These are defaults only: the worker reads both properties when it starts after
            // Shown, so a caller can still change them after construction.
            ApplyBooleanOperation = true;
            ParallelTokenizer = false;

            InputIfcFileName = inputIfcFileName;
            OutputU3DFileName = outputU3DFileName;
            // The thread is created here but started from the Shown handler, so the window handle
            // exists before the worker's first Invoke.
            CreateConversionThread();
        }

        protected void CreateConversionThread()
        {
            m_oWorkerThread = new Thread(ExecuteConversion);
            m_oWorkerThread.Name = "IFC conversion thread";
            // As a background thread it does not keep the process alive after the dialog has
            // closed, for example after a cancel.
            m_oWorkerThread.IsBackground = true;
        }

        public bool ParallelTokenizer { get; set; }
        public bool ApplyBooleanOperation { get; set; }

        protected void ExecuteConversion()
        {
            bool ErrorHappend = false;
            try
            {
                // Both switches are static and therefore shared by every converter; they are set
                // on the worker just before this conversion starts.
                Ifc2U3DConverter.ApplyBooleanOperation = ApplyBooleanOperation;
                GeometryElement.ApplyBooleanOperation = ApplyBooleanOperation;

                Ifc2U3DConverter converter = new Ifc2U3DConverter();
                converter.ParallelTokenizer = this.ParallelTokenizer;
                converter.IfcEntityParsed += IfcEntityParsed;

                converter.StartProcessingIfcObject += ProcessingIfcObject;
                converter.IfcEntityTokenized += IfcEntityTokenized;

                converter.Convert(InputIfcFileName, OutputU3DFileName);
            }
            catch (Exception)
            {
                // Every exception lands here, including the OperationCanceledException thrown by
                // the callbacks after a cancel; finish checks the cancel flag first, so a cancel
                // is not reported as an error.
                ErrorHappend = true;
            }
            finally
            {
                // Error or Success is raised on the UI thread, and only if Cancel has not fired.
                Action finish = () =>
                {
                    // Checked again on the UI thread, where buttonCancel_Click also runs, so a
                    // cancel cannot slip in between this check and Close.
                    if (m_bCancelled)
                        return;
                    // OK is set for both outcomes; subscribers tell error from success only
                    // through the Error and Success events.
                    DialogResult = DialogResult.OK;
                    if (ErrorHappend)
                    {
                        OnError();
                    }
                    else
                    {
                        OnSuccess();
                    }
                    this.Close();
                };
                try
                {
                    // Invoke blocks the worker until finish has run on the UI thread.
                    if (!m_bCancelled)
                        this.Invoke(finish);
                }
                catch (InvalidOperationException)
                {
                    // The dialog was closed by Cancel before the result could be reported.
                }
            }
            
        }

        public string Message
        {
            set
            {
                // Invoke is synchronous, so each progress report waits for the label to repaint
                // before the conversion continues.
                Action action = () => { labelMessage.Text = value; };
                if (labelMessage.InvokeRequired)
                    labelMessage.Invoke(action);
                else
                    action();

            }
        }

        public double Percentage
        {
            set
            {
                // The value is a fraction of the whole; for example, 0.456 with a Maximum of 100
                // floors to 45.
                int progress = (int)Math.Floor(value * progressBar.Maximum);
                Action action = () => { progressBar.Value = progress; };
                if (progressBar.InvokeRequired)
                    progressBar.Invoke(action);
                else
                    action();
            }
        }

        protected void IfcEntityParsed(StreamReader sr)
        {
            // Throwing from inside the converter's own callback is how a cancel stops Convert;
            // ExecuteConversion catches it.
            if (m_bCancelled)
                throw new OperationCanceledException();
            // Progress is measured on the underlying stream, which runs ahead of the reader by its
            // buffer; for example, 2,500,000 of 10,000,000 bytes gives 0.25, shown as 25.
            double percentage = (double)sr.BaseStream.Position / (double)sr.BaseStream.Length;
            this.Percentage = percentage;
            string message = string.Format(CoreLoc.Translated.StrParsing, (int)(percentage * 100));
            this.Message = message;
        }

        protected void IfcEntityTokenized(int index, int itemCount)
        {
            if (m_bCancelled)
                throw new OperationCanceledException();
            // For example, index 30 of 120 items gives 0.25 on the bar and 25 in the message.
            double percentage = (double)index / (double)itemCount;
            this.Percentage = percentage;
            string message = string.Format(CoreLoc.Translated.StrCreatingIFCObjects, (int)(percentage * 100));
            this.Message = message;
        }

        protected void ProcessingIfcObject(IFCBasicObject ifcObject, int index, int itemCount)
        {
            if (m_bCancelled)
                throw new OperationCanceledException();
            double percentage = (double)index / (double)itemCount;
            this.Percentage = percentage;
            string message = string.Format(CoreLoc.Translated.StrCreatingU3DObjects, (int)(percentage * 100));
            this.Message = message;
        }

        private void ProgressDialog_Shown(object sender, EventArgs e)
        {
            // Starting here rather than in the constructor guarantees that the handle needed by
            // the worker's Invoke calls exists.
            m_oWorkerThread.Start();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes the dialog; the background worker stops at its next progress report.
            m_bCancelled = true;
            // The flag is set before the event and Close, so the worker's finish closure returns
            // without raising Error or Success.
            OnCancel();
            Close();
        }

        private void OnCancel()
        {
            if (this.Cancel != null)
            {
                this.Cancel(this);
            }
        }

        private void OnSuccess()
        {
            if (this.Success != null)
            {
                this.Success(this);
            }
        }

        private void OnError()
        {
            if (this.Error != null)
            {
                this.Error(this);
            }
        }

        private void LocalizeTextContent()
        {
            this.Text = Translated.Text_IFCConversionDialog;
            labelMessage.Text = Translated.LabelMessage_DialogFileOpenProgress;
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
        /// buttonOK and buttonCancel belong to the base dialog; only their resources and the Cancel
        /// click handler are set here, and each SetChildIndex to 0 brings that control to the
        /// front, which leaves labelMessage frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IFCConversionDialog));
            this.labelMessage = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // IFCConversionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.Name = "IFCConversionDialog";
            this.Shown += new EventHandler(this.ProgressDialog_Shown);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.progressBar, 0);
            this.Controls.SetChildIndex(this.labelMessage, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
