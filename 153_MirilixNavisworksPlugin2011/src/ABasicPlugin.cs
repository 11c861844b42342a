/*
 * Exports the objects selected in the host document as a U3D file, then, by the stored setting,
 * converts it to PDF with an external converter, leaves it at the chosen path, or puts a temp copy
 * on the clipboard. Execute checks the selection, shows the settings dialog, saves and reloads the
 * settings, and branches on SaveTo. ConvertToU3D runs DoProcessGenerateU3DFile under a progress
 * form, and that calls GenerateU3DFile. The fields m_sU3DFileName and m_iU3DProcessingType carry
 * the target path and type into that chain, so they must be set before ConvertToU3D runs.
 * RunConversion starts the converter and watches its standard output on a background thread
 * through the shared m_bResponding flag.
 */
using System;
using System.Text;

using Autodesk.Navisworks.Api.Plugins;
using Autodesk.Navisworks.Api; //Points, Rectangle
using System.Windows.Forms;
using Microsoft.Win32;
using Autodesk.Navisworks.Api.Interop;  //For navigating The DocumentInterop

using Autodesk.Navisworks.Api.Interop.ComApi;

using System.IO;

using System.Diagnostics;

using Mirilix.NavisworksPlugin2011.Dialogs;

using Mirilix.Core.NORTEVEX;
using System.Drawing;
using Mirilix.Core.Utilities;
using System.Threading;
using Mirilix.NavisworksPlugin2011.U3D;



namespace Mirilix.NavisworksPlugin2011
{
    /// <summary>
    /// Registers the class with the host under this plugin name and developer ID, with the tooltip
    /// and display name given for the command.
    /// </summary>
    [Plugin("Mirilix.MelsaRen", "BBEM", ToolTip = "Mirilix 3D", DisplayName = "Mirilix 3D")]
    public class ABasicPlugin : AddInPlugin
    {
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that RunConversion opens to find the converter
        /// executable.
        /// </summary>
        public const string REG_KEY_PBPDF = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
        /// <summary>
        /// Name of the value in that key that holds the converter executable's path.
        /// </summary>
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        
        /// <summary>
        /// Created and opened on the first Execute call and kept for later ones; the other methods
        /// log through it without checking it for null.
        /// </summary>
        protected Mirilix.Windows.Utilities.WinLogger Logger;

        /// <summary>
        /// Target U3D path that GenerateU3DFile reads. Execute sets it from the dialog and then may
        /// append ".u3d" or swap in a temp file name before ConvertToU3D runs.
        /// </summary>
        protected string m_sU3DFileName = string.Empty;
        /// <summary>
        /// Processing type handed to the model builder; ConvertToU3D overwrites it on each call,
        /// because the worker delegate receives only the progress object.
        /// </summary>
        protected int m_iU3DProcessingType = 1;

        /// <summary>
        /// Returns false when the progress Result is negative (failure) or 2 (cancelled), and true
        /// for any other value, such as the 1 that GenerateU3DFile returns on success.
        /// </summary>
        public bool ConvertToU3D(string outputFileName, int type)
        {
            this.Logger.Log("Start ConvertToU3D");

            this.m_iU3DProcessingType = type;

            Process currentProcess = Process.GetCurrentProcess();
            IntPtr mainWindowHandle = currentProcess.MainWindowHandle;
            // Hands DoProcessGenerateU3DFile to the progress form, owned by the host's main
            // window, and reads the outcome afterwards from progress.Result.
            Mirilix.Windows.Utilities.UI.FormProgress progress = Mirilix.Windows.Utilities.UI.FormProgress.ProgressShow(new Mirilix.Utilities.WinWrapper(mainWindowHandle), DoProcessGenerateU3DFile, "Create U3D File");

            if (progress.Result < 0)
            {
                //error

                return false;
            }
            else if (progress.Result == 2)
            {
                // cancelled
                return false;
            }
            
            this.Logger.Log("Done ConvertToU3D");
            return true;
        }

        /// <summary>
        /// Worker run by the progress form: it sets the progress range to 0..100 and stores
        /// GenerateU3DFile's code (1 or -1) in callback.Result for ConvertToU3D to read.
        /// </summary>
        internal void DoProcessGenerateU3DFile(object status)
        {
            Mirilix.Core.Utilities.GUI.IProgressCallback callback = status as Mirilix.Core.Utilities.GUI.IProgressCallback;
            try
            {
                if (callback != null)
                {
                    callback.Begin(0, 100);
                }

                callback.Result = this.GenerateU3DFile(callback);
                Thread.Sleep(100);

            }
            catch (Exception exception)
            {
                // A thrown exception sets Result to -1, so ConvertToU3D reports failure.
                callback.Result = -1;
                this.Logger.Log("DoProcessGenerateU3DFile failed with exception:");
                this.Logger.Log(exception.Message);
                if (exception.InnerException != null)
                {
                    this.Logger.Log("Inner exception:");
                    this.Logger.Log(exception.InnerException.Message);
                }
            }
            finally
            {
                if (callback.Result != 2) //never close on cancel
                    callback.End();
                
            }
        }

        /// <summary>
        /// Builds the U3D file with a fresh Navisworks3DModel that shares this plugin's logger, and
        /// turns its bool result into the codes ConvertToU3D checks: 1 for success and -1 for
        /// failure.
        /// </summary>
        internal int GenerateU3DFile(Mirilix.Core.Utilities.GUI.IProgressCallback callback)
        {
            this.Logger.Log("Start GenerateU3DFile");
            Navisworks3DModel model = new Navisworks3DModel();
            model.Logger = this.Logger;
            bool result = false;

            
            // The progress callback is cast to Form for the model. If it is not a Form the cast
            // throws, and DoProcessGenerateU3DFile turns that into Result -1.
            result = model.GenerateU3DFileStub(this.m_sU3DFileName, this.m_iU3DProcessingType, (Form)callback);
            this.Logger.Log("Done GenerateU3DFile");
            if (!result)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Returns -1 when nothing is selected, when the dialog is cancelled, or when the clipboard
        /// export fails. Otherwise it returns 0, even if the PDF or disk export failed, since those
        /// results are only logged and shown to the user.
        /// </summary>
        public override int Execute(params string[] parameters)
        {

            // The logger is set up once per plugin instance; later runs append to the same log.
            if (this.Logger == null)
            {
                this.Logger = new Mirilix.Windows.Utilities.WinLogger();
                this.Logger.Open("MelsaRenPlugin.log", "NavisworksPlugin 2011", "");
            }
            
            ModelItemCollection modelItems = Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.SelectedItems;
            // With a null or empty selection the user gets an error box and the export stops
            // before any dialog opens.
            if ((null == modelItems) || (modelItems.Count <= 0))
            {
                MessageBox.Show(Properties.Resources.strNoObjectsSelected, Mirilix.NavisworksPlugin2011.Properties.Resources.strError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return -1;
            }

            ThreeDSettings settings = new ThreeDSettings();
            // Loaded before the dialog so that the dialog starts with the stored values.
            settings.Load();

            using Dialog3DSettings dialog3DSettings = new Dialog3DSettings();
            dialog3DSettings.Init(settings);
            if (dialog3DSettings.ShowDialog() == DialogResult.Cancel)
            {
                return -1;
            }

            // Writes the user's choices back, and the Load below reads them again, so the switch
            // acts on the SaveTo the user just picked rather than the old value.
            dialog3DSettings.SaveSettings();

            this.m_sU3DFileName = dialog3DSettings.GetFileName();

            settings.Load();
            bool result = false;
            switch (settings.SaveTo)
            {
                // PDF target: the U3D file is written next to the target with ".u3d" appended,
                // converted, and then deleted. For example, "C:\out\part.pdf" gives the
                // intermediate file "C:\out\part.pdf.u3d".
                case 0: // PDF
                    {
                        string fileName = this.m_sU3DFileName;
                        this.m_sU3DFileName += ".u3d";
                        //delete file with same name
                        try
                        {
                            // Removes a leftover intermediate file from an earlier run. The error
                            // text is gathered but not shown, so a file that can't be deleted does
                            // not stop the export.
                            File.Delete(this.m_sU3DFileName);
                        }
                        catch (Exception fileException)
                        {
                            string message = fileException.Message;
                            if (fileException.InnerException != null)
                            {
                                message += "\n" + fileException.InnerException.Message;
                            }
                        }

                        result = this.ConvertToU3D(this.m_sU3DFileName, 0);

                        if (result)
                        {
                            // Conversion runs only when the U3D file was written.
                            result = this.RunConversion(this.m_sU3DFileName, fileName);
                        }

                        // Delete the intermediary file
                        try
                        {
                            // The intermediate file is removed whether the conversion succeeded or
                            // not; errors here are ignored.
                            File.Delete(this.m_sU3DFileName);
                        }
                        catch
                        {
                        }


                        //start the viewer with the pdf file
                        ThreeDSettings newsettings = new ThreeDSettings();
                        // A fresh instance re-reads the registry to decide whether to open the
                        // result.
                        newsettings.Load();
                        if (result && newsettings.ShowInViewer)
                        {
                            // Opens the finished PDF by its file name only after a successful
                            // conversion with ShowInViewer on.
                            Process p = new Process();
                            p.StartInfo.FileName = fileName;
                            p.Start();
                            p.Dispose();
                        }
                    }
                    break;
                case 1: // disk
                    // Disk target: the U3D file is written straight to the path from the dialog,
                    // without an extension being added.
                    result = this.ConvertToU3D(this.m_sU3DFileName, 0);
                    break;
                case 2: // clipboard
                    {

                        // Save to temp directory
                        this.m_sU3DFileName = System.IO.Path.GetTempFileName();
                        result = this.ConvertToU3D(this.m_sU3DFileName, 0);

                        if (!result)
                        {
                            return -1;
                        }

                        // The clipboard carries only the temp file's path, wrapped under a custom
                        // format name, so the file stays on disk for whoever pastes it.
                        DataObject dataObject = new System.Windows.Forms.DataObject("Mirilix.Utilities.Redline.U3DClipboardData", new Mirilix.Utilities.Redline.U3DClipboardUtil.U3DClipboardData(this.m_sU3DFileName));
                        // Passing true keeps the data on the clipboard after this application
                        // exits.
                        Clipboard.SetDataObject(dataObject, true);
                    }

                    break;
            }
            return 0;
        }

        /// <summary>
        /// Returns true for converter exit codes 0 and 1. It returns false for -5, for a converter
        /// killed after going silent, or after any exception, which is logged and reported in a
        /// message box. Any other exit code is thrown and ends in that same error path.
        /// </summary>
        public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
        {
            
            this.Logger.Log("Start U3D to PDF");
            this.Logger.Log("Input: " + inputU3DFileName + ", Output: " + outputPDFFileName);
            string argsFile = null;
            try
            {
                // Get the Exe from the registry
                string u3deExe = string.Empty;
                // If the key or value is missing, the executable path stays empty or becomes null,
                // and starting the process throws into the catch below.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REG_KEY_PBPDF);
                if (key != null)
                {
                    u3deExe = (string)key.GetValue(U3D2PDF_CONVERTER);
                    key.Close();
                }

                // Save the args to an xml file
                argsFile = this.SaveInput2XML(inputU3DFileName, outputPDFFileName);


                // Set before the converter starts, so the watchdog loop's first pass begins from a
                // known state.
                this.m_bResponding = true;

                Process currentProcess = Process.GetCurrentProcess();
                IntPtr mainWindowHandle = currentProcess.MainWindowHandle;
                StringBuilder sb = new StringBuilder();
                // Command line is the host window handle as a decimal number, then the quoted XML
                // path, e.g. 132456 "C:\Temp\tmp1A2.tmp.xml".
                sb.Append(mainWindowHandle.ToInt64().ToString());
                sb.Append(' ');
                sb.Append('"');
                sb.Append(argsFile);
                sb.Append('"');
                string processArgs = sb.ToString();

                ProcessStartInfo startInfo = new ProcessStartInfo(u3deExe, processArgs);
                // Standard output is redirected so the reader thread can see that the converter is
                // still producing output.
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;

                // Disposes the process object left from a previous conversion before replacing it.
                this.m_oU3D2PDFProcess?.Dispose();
                this.m_oU3D2PDFProcess = new Process();


                this.m_oU3D2PDFProcess.StartInfo = startInfo;
                this.m_oU3D2PDFProcess.Start();

                {
                    // A background thread reads the converter's output so that this thread can
                    // wait for it. Being a background thread, it does not keep the host process
                    // alive.
                    Thread outputThread = new Thread(this.OutputDataReceiver);
                    outputThread.IsBackground = true;
                    outputThread.Start(this.m_oU3D2PDFProcess.StandardOutput);
                }

                int tries = 0;

                // Watchdog: each pass clears the flag and waits up to 10 s. If the converter is
                // still running and printed no line in that time, tries goes up; any output resets
                // it to 0. The converter is killed only after 30 silent waits in a row, about 300
                // s, so a converter that keeps printing can run without limit.
                while (!this.m_oU3D2PDFProcess.HasExited && tries < 30)
                {
                    this.m_bResponding = false;
                    this.m_oU3D2PDFProcess.WaitForExit(10 * 1000);
                    if (!this.m_oU3D2PDFProcess.HasExited && !this.m_bResponding)
                    {
                        tries++;
                    }
                    else
                    {
                        tries = 0;
                    }
                }
                if (!this.m_oU3D2PDFProcess.HasExited && tries >= 30)
                {
                    this.m_oU3D2PDFProcess.Kill();
                    return false;
                }

                // Exit codes 0 and 1 count as success and -5 as a plain failure; any other code is
                // thrown and reported by the catch below.
                int exitCode = this.m_oU3D2PDFProcess.ExitCode;
                switch (exitCode)
                {
                    case 0:
                    case 1:
                        {
                            return true;
                        }
                    case -5:
                        {
                            return false;
                        }
                    default:
                        {
                            throw new Exception("Process failed");
                        }
                }
            }
            catch (Exception exception)
            {
                string message = exception.Message;
                if (exception.InnerException != null)
                {
                    message += "\n" + exception.InnerException.Message;
                }
                this.Logger.Log("Exception: " + message);
                MessageBox.Show(Mirilix.NavisworksPlugin2011.Properties.Resources.StrConversionErrorMessage, Mirilix.NavisworksPlugin2011.Properties.Resources.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Hand);

            }
            finally
            {
                // Runs on every path, including the returns inside the try. DeleteFile ignores a
                // null or missing path, which covers a failure before the XML file was written.
                this.DeleteFile(argsFile);
                this.Logger.Log("Done U3D to PDF");
            }

            return false;
        }


        /// <summary>
        /// Writes the converter's arguments to a temp XML file and returns its path.
        /// GetTempFileName creates an empty placeholder, the XML goes to that name plus ".xml"
        /// (e.g. tmp5.tmp becomes tmp5.tmp.xml), and the placeholder is then deleted. Both paths
        /// are encoded with WebUtil.BBUrlEncode before being put into the elements.
        /// </summary>
        public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
        {
            string tempFile = Path.GetTempFileName();
            string file = tempFile + ".xml";
            StringBuilder sb = new StringBuilder();
            sb.Append("<Root>" + Environment.NewLine);
            sb.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            sb.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + Environment.NewLine);
            sb.Append("<APP>NW</APP>" + Environment.NewLine);
            sb.Append("</Root>");

            string content = sb.ToString();
            File.WriteAllText(file, content);

            this.DeleteFile(tempFile);
            return file;
        }

        /// <summary>
        /// Deletes a file if it exists and ignores any error, so cleanup never throws to the
        /// caller.
        /// </summary>
        protected void DeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Set to true by the output reader thread on each read and cleared by RunConversion before
        /// each 10-second wait; it is the only signal that the converter is still active.
        /// </summary>
        protected bool m_bResponding = false;
        /// <summary>
        /// Kept after RunConversion returns and disposed at the start of the next conversion.
        /// </summary>
        protected Process m_oU3D2PDFProcess = null;
        /// <summary>
        /// Reads lines until the stream ends (ReadLine returns null) or a line is exactly "end".
        /// Each read, the final one included, marks the converter as responding.
        /// </summary>
        private void OutputDataReceiver(object pObject)
        {
            StreamReader sr = pObject as StreamReader;
            if (sr != null)
            {
                string message = string.Empty;
                while (message != null && message.CompareTo("end") != 0)
                {
                    message = sr.ReadLine();
                    this.m_bResponding = true;
                }
            }
        }
    }
}
