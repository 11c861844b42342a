/*
 * Shows a fixed-size progress dialog while an OCR engine processes the files named in an
 * OCRModuleConfiguration. Loading the form starts a background thread running RunOcrProcess, which
 * labels the current document, builds engine settings from the registry and the XML configuration,
 * runs the engine and logs failures to a disk log. Engine progress callbacks marshal their updates
 * onto the form's controls through Invoke. Program.ExitCode carries the result: 0 on success, -1
 * after an exception, and 1 when the user cancels, which also writes a marker file next to the XML
 * input and ends the process.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ZenneTra;
using Mirilix.Core.Logger;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;
using System.Collections.Generic;

namespace ZenneTra
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Button buttonCancel;
		private Label labelFile;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Supplied by the constructor and read by both RunOcrProcess and the cancel handler.
		/// </summary>
		protected OCRModuleConfiguration ocrModuleConfiguration = null;
		Thread workerThread = null;
		/// <summary>
		/// Highest percentage shown so far, reset to 0 at each run; for reports of 10, 30 and then
		/// 25, the bar shows 10 and then 30, and 25 is ignored.
		/// </summary>
		private int currentPercentage = 0;
		/// <summary>
		/// Handed back to the engine as its cancel flag on every document progress report; reset to
		/// false when the form loads.
		/// </summary>
		protected bool cancelProcess = false; // user clicked "Cancel" button

		public MainForm(OCRModuleConfiguration configuration)
		{
			ocrModuleConfiguration = configuration;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent so the localized texts replace the ones the designer
			// resources applied.
			this.Text = CoreLoc.Translated.StrFormTitle;
			buttonCancel.Text = CoreLoc.Translated.StrCancel;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Program.ExitCode = 1; // user cancel
			if (ocrModuleConfiguration != null && ocrModuleConfiguration.XMLFile != null)
			{
				// For an input of C:\tmp\job.xml this gives C:\tmp\job.xml.exit; deleting first
				// means the marker is always a freshly created empty file.
				var exitFilePath = ocrModuleConfiguration.XMLFile + ".exit";
				if (System.IO.File.Exists(exitFilePath))
				{
					System.IO.File.Delete(exitFilePath);
				}
				System.IO.File.CreateText(exitFilePath);
			}
			// Environment.Exit ends the process with the user-cancel code, so nothing after it runs,
			// including RunProcess's finally block and its "end" line.
			Environment.Exit(1);
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			cancelProcess = false;
			progressBar.Minimum = 0;
			progressBar.Maximum = 100;
			progressBar.Value = 0;

			workerThread = new Thread(() => RunOcrProcess(false));
			// The apartment state must be set before Start. IsBackground lets the process end
			// without waiting for this thread.
			workerThread.SetApartmentState(ApartmentState.STA);
			workerThread.IsBackground = true;
			workerThread.Start();
		}

		public void RunOcrProcess(bool silent)
		{
			// Stays 0 unless the catch below sets -1.
			Program.ExitCode = 0;

			var fileName = System.IO.Path.GetFileName(ocrModuleConfiguration.InputFileName);

			string display = string.Format(CoreLoc.Translated.StrFileOf, ocrModuleConfiguration.CurrentDocumentIndex, ocrModuleConfiguration.DocumentCount, fileName);

			// Any value other than a case-insensitive "true" turns this off, including the empty
			// string a missing XML element produces; the page texts are prepended, giving "pages,
			// file".
			if (string.Equals(ocrModuleConfiguration.UsePageChunkSize, "true", StringComparison.OrdinalIgnoreCase))
			{
				var pages = string.Format(CoreLoc.Translated.StrPageOf, ocrModuleConfiguration.FirstIndex, ocrModuleConfiguration.LastIndex, ocrModuleConfiguration.PageCount);

				display = pages + ", " + display;
			}

			// InvokeRequired is true on the worker thread started by MainForm_Load; the direct
			// branch covers the silent path, where Program calls this method on its own thread.
			if (labelFile.InvokeRequired)
			{
				labelFile.Invoke(new MethodInvoker(() =>
				{
					labelFile.Text = display;
				}));
			}
			else
			{
				labelFile.Text = labelFile.Text = display;
			}


			FinereaderOCR ocr = null;
			try
			{
				ZenneTraPlugin ocrPlugin = new ZenneTraPlugin("Finereader");
				currentPercentage = 0;
				ocr = (FinereaderOCR)ocrPlugin.OCREngine;
				// Handlers are attached only when the form is shown, because they Invoke onto its
				// controls.
				if (!silent)
				{
					ocr.OnProcessProgress += ShowProgress;
				}
				if (!silent)
				{
					ocr.OnDocumentProgress += ShowDocumentProgress;
				}

				FinereaderOCRConfig ocrConfig = new FinereaderOCRConfig();
				// Registry values load first, so the assignments below override them with the XML
				// settings.
				ocrConfig.LoadFromRegistry();
				ocr.OCREngineConfig = ocrConfig;

				List<string> fileList = ocrModuleConfiguration.FileList;

				// This values cannot be stored in registry so they need to be set programatically
				ocrConfig.CorrectSkew = true;
				ocrConfig.DetectOrientation = string.Equals(ocrModuleConfiguration.DetectOrientation, "true", StringComparison.OrdinalIgnoreCase);
				ocrConfig.DetectTextInPictures = string.Equals(ocrModuleConfiguration.DetectTextInPictures, "true", StringComparison.OrdinalIgnoreCase);
				ocrConfig.TextLanguages = ocrModuleConfiguration.TextLanguages;
				ocrConfig.UsePageChunkSize = string.Equals(ocrModuleConfiguration.UsePageChunkSize, "true", StringComparison.OrdinalIgnoreCase);
				ocrConfig.UseSimpleTextAreaForRecognition = string.Equals(ocrModuleConfiguration.UseSimpleTextAreaForRecognition, "true", StringComparison.OrdinalIgnoreCase);

				var outputFileName = ocrModuleConfiguration.OutputFileName;
				var destinationDirectory = System.IO.Path.GetDirectoryName(outputFileName);
				// A missing output directory throws here, so the catch logs it and sets ExitCode
				// to -1.
				if (!System.IO.Directory.Exists(destinationDirectory))
				{
					throw new Exception("Directory " + destinationDirectory + " does not exist.");
				}

				// Temp files are requested only in PageBackground mode, which is the mode whenever
				// the XML root lacks mode="ExtractText".
				var createTempFiles = ocrModuleConfiguration.OcrMode == ProcessingMode.PageBackground;
				ocr.ProcessImages(fileList, outputFileName, silent, createTempFiles);

				// An exception the engine stored rather than threw is logged, but ExitCode keeps
				// its value of 0.
				if (ocr.StoredException != null)
				{
					DiskLogger lg = new DiskLogger();
					UtilitiesFactory.Worker.OpenLog(lg, "ocr.log", "Mirilix Revu", false);
					lg.Err("start processing", ocr.StoredException.Message, ocr.StoredException);
					lg.Close();
				}
			}
			catch (Exception ex)
			{
				DiskLogger lg = new DiskLogger();
				UtilitiesFactory.Worker.OpenLog(lg, "ocr.log", "Mirilix Revu", false);
				lg.Err("start processing", ex.Message, ex);
				lg.Close();
				Program.ExitCode = -1;
			}
			finally
			{
				// Unloading runs on success and failure alike; ocr is null if creating the plugin
				// or the cast failed.
				if (ocr != null)
				{
					ocr.UnloadEngine();
				}
				workerThread = null;
			}
			// Ends the message loop, so Application.Run in Program returns.
			Application.Exit();
		}

		private void ShowPageProcessed(int pageIndex, string pageStage)
		{
			labelMessage.Invoke(new MethodInvoker(() =>
			{
				labelMessage.Text = string.Format(CoreLoc.Translated.StrPageStage, pageIndex, pageStage);
			}));
			Application.DoEvents();
		}

		/// <summary>
		/// Only percentages above the previous maximum update the label and bar. Every call still
		/// pumps messages and returns the current cancel flag.
		/// </summary>
		private void ShowDocumentProgress(int percentage, out bool cancel)
		{
			if (percentage > currentPercentage)
			{
				currentPercentage = percentage;
				labelMessage.Invoke(new MethodInvoker(() =>
				{
					labelMessage.Text = string.Format(CoreLoc.Translated.StrProgress, percentage);
				}));

				progressBar.Invoke(new MethodInvoker(() =>
				{
					progressBar.Value = percentage;
				}));
			}
			Application.DoEvents();
			cancel = cancelProcess;
		}

		private void ShowProgress(string progressString)
		{
			labelMessage.Invoke(new MethodInvoker(() =>
			{
				labelMessage.Text = progressString;
			}));
			Application.DoEvents();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelFile = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelFile
            // 
            resources.ApplyResources(this.labelFile, "labelFile");
            this.labelFile.Name = "labelFile";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
