/*
 * Exports the active Revit model to a U3D file and, from that, to a 3D PDF, showing a modal
 * progress form for each step. ConvertToU3D stores the target path and processing type in fields,
 * then FormProgress runs DoProcessGenerateU3DFile, which has a new Revit3DModel write the file and
 * reports 1 or -1 through the callback's Result. ConvertTo3DPDF writes that U3D beside the PDF
 * path and hands both names to an external converter process through a temporary XML file. A
 * second thread watches the converter's standard output to tell a busy converter from a stalled
 * one. On success, a per-user registry value decides whether the PDF is opened on a background
 * thread.
 */
using Autodesk.Revit.UI;
using Mirilix.WelvoDor.Dialogs;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Redline;
using SelviDex;
using Mirilix.Windows.Utilities.Redline;
using Mirilix.Windows.Utilities.UI;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BbW = Mirilix.WelvoDor.Properties.Resources;
using WW = Mirilix.Core.Utilities.WinWrapper;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DConversion
    {
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        /// <summary>
        /// Read under HKEY_LOCAL_MACHINE by RunConversion; the brand's ProductYear is fixed into
        /// the path once, when the class is first used.
        /// </summary>
        public static readonly string REG_KEY_PLUGINS = "SOFTWARE\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins";
        /// <summary>
        /// Created and read under HKEY_CURRENT_USER; ConvertTo3DPDF appends "Revit.plugin" to this
        /// path to reach the OpenInViewer value.
        /// </summary>
        public static readonly string BREWERY_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45\\";
        public const string BREW_DEFAULT_OPENINVIEWER = "1";

        protected UIApplication m_oApplication;
        /// <summary>
        /// Set by ConvertToU3D before the worker runs and passed unchanged to GenerateU3DFileStub.
        /// </summary>
        protected int m_iU3DProcessingType;
        protected string m_sU3DFileName;
        /// <summary>
        /// Read only by DoProcessGeneratePDFFile, so ConvertTo3DPDF and ConvertToU3D must set the
        /// two file fields before ConvertU3D2PDF is called.
        /// </summary>
        protected string m_sPdfFileName = string.Empty;
        /// <summary>
        /// Set to true by the output reader thread on every line and cleared by RunConversion
        /// before each ten-second wait.
        /// </summary>
        protected bool m_bResponding;
        protected Process m_oU3D2PDFProcess;

        public Revit3DConversion(UIApplication app)
        {
            m_oApplication = app;
        }

        /// <summary>
        /// Loads the saved settings into the dialog and saves them only when the user confirms with
        /// OK; the method returns true whichever button was pressed.
        /// </summary>
        public bool Set3DSettings()
        {
            using Dialog3DSettings sDlg = new Dialog3DSettings();
            ThreeDSettings settings = new ThreeDSettings();

            settings.Load();

            sDlg.Init(settings);

            if (sDlg.ShowDialog() == DialogResult.OK)
                sDlg.SaveSettings();

            return true;
        }

        /// <summary>
        /// The U3D is written to a temp file that is deleted here only on failure, since the
        /// clipboard copy refers to it.
        /// </summary>
        public bool Copy3DToClipboard()
        {
            // GetTempFileName creates an empty file in the temp folder, and ConvertToU3D then uses
            // that path as its output.
            string sFile = Path.GetTempFileName();

            bool res = ConvertToU3D(sFile);

            if (res == false)
            {
                DeleteFile(sFile);
                return false;
            }

            U3DClipboardUtil.CopyToClipboard(sFile);

            return true;
        }

        public bool ConvertToU3D(string outputFileName)
        {
            return ConvertToU3D(outputFileName, 0);
        }

        public bool ConvertTo3DPDF(string outputFileName)
        {
            // Stored for the PDF worker that ConvertU3D2PDF runs.
            m_sPdfFileName = outputFileName;

            bool result = false;

            m_iU3DProcessingType = 1;

            // For example, model.pdf produces the intermediate file model.pdf.u3d.
            string sInputU3D = outputFileName + ".u3d";

            try
            {
                // Removes an intermediate file left by an earlier run; a failed delete is
                // swallowed and the export still goes ahead.
                File.Delete(sInputU3D);
            }
            catch (Exception ex)
            {
                string sError = ex.Message;
                if (ex.InnerException != null)
                {
                    sError = sError + '\n' + ex.InnerException.Message;
                }
            }
            // The PDF step runs only when the U3D step returned true.
            result = ConvertToU3D(sInputU3D);
            if (result)
            {
                result = RunConversion(sInputU3D, outputFileName);
            }

            try
            {
                // The intermediate U3D file is removed whether or not the conversion worked.
                File.Delete(sInputU3D);
            }
            catch
            {
            }

            if (result)
            {
                RegistryKey subKey = Registry.CurrentUser.CreateSubKey(BREWERY_REG_KEY + "Revit.plugin");
                if (subKey != null)
                {
                    // A missing value falls back to "1", so the PDF opens unless the user has
                    // stored "0".
                    bool openPdf = ((string)subKey.GetValue("OpenInViewer", "1") != "0");
                    subKey.Close();
                    if (openPdf)
                    {
                        // Opening runs on a background thread, so the export returns at once and
                        // this thread cannot keep the process alive at shutdown.
                        Thread openPDFThread = new Thread(
                            delegate ()
                            {
                                OpenPDFFile(outputFileName);
                            });
                        openPDFThread.Name = "OpenPDF thread thread";
                        openPDFThread.IsBackground = true;
                        openPDFThread.Start();
                    }
                }
            }
            return result;

        }

        protected void OpenPDFFile(string outputFileName)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = outputFileName;
            try
            {
                // Start errors are logged rather than thrown, because an unhandled exception on
                // this background thread would end the whole process.
                proc.Start();
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err("OpenPDFFile", ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs DoProcessGeneratePDFFile under a progress form parented to Revit's main window; a
        /// Result below zero or equal to 2 counts as failure.
        /// </summary>
        public bool ConvertU3D2PDF()
        {
            Process pProcess = Process.GetCurrentProcess();
            IntPtr hIntPtr = pProcess.MainWindowHandle;

            FormProgress formProgress = FormProgress.ProgressShow(new WW(hIntPtr), DoProcessGeneratePDFFile,
                BbW.StrSavePDFFile);

            if (formProgress.Result < 0 || formProgress.Result == 2)
                return false;

            return true;
        }

        public bool ConvertToU3D(string outputFileName, int type)
        {
            // Both fields must be set before ProgressShow, because the worker reads them instead
            // of taking parameters.
            m_iU3DProcessingType = type;

            m_sU3DFileName = outputFileName;

            Process pProcess = Process.GetCurrentProcess();
            IntPtr hIntPtr = pProcess.MainWindowHandle;

            FormProgress formProgress = FormProgress.ProgressShow(new WW(hIntPtr), DoProcessGenerateU3DFile,
                UtilitiesFactory.Worker.GetBrand().ProductNameShort);

            // For example, the worker leaves 1 on success and -1 on failure, so 1 gives true and
            // -1 gives false; a Result of 2 also gives false.
            if (formProgress.Result < 0)
                return false;

            if (formProgress.Result == 2)
                return false;

            return true;
        }

        internal void DoProcessGeneratePDFFile(object status)
        {
            IProgressCallback callback = status as IProgressCallback;

            try
            {
                if (callback != null)
                    callback.Begin(0, 100);

                ((FormProgress)callback).EnableTimer = false;
                callback.Result = 0;

                ((FormProgress)callback).SetText(BbW.StrAllElementsProcessed);
                ((FormProgress)callback).Begin(0, 100);
                ((FormProgress)callback).Increment(50);
                Application.DoEvents();

                callback.Result = 0;

                bool bResult = GeneratePDFFromU3D(m_sPdfFileName, m_sU3DFileName);

                // A false result sets Result to -1, which makes ConvertU3D2PDF return false.
                if (!bResult)
                    callback.Result = -1;
            }
            catch (Exception ex)
            {
                string sMsg = ex.Message;
                if (ex.InnerException != null)
                    sMsg += ex.InnerException.Message;

                // Any exception is logged and turned into Result -1 instead of escaping the
                // worker.
                callback.Result = -1;
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", sMsg, ex);
            }
            finally
            {
                // In both workers, End is skipped when Result is 2.
                if (callback.Result != 2)
                    callback.End();
            }
        }

        internal void DoProcessGenerateU3DFile(object status)
        {
            IProgressCallback callback = status as IProgressCallback;

            try
            {
                if (callback != null)
                    callback.Begin(0, 100);

                callback.Result = 0;

                int iResult = GenerateU3DFile(callback);

                // A value that the generation step already placed in Result is kept; only an
                // untouched 0 is replaced by 1 or -1.
                if (callback.Result == 0)
                    callback.Result = iResult;

                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                string sMsg = ex.Message;
                if (ex.InnerException != null)
                    sMsg += ex.InnerException.Message;

                callback.Result = -1;
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", sMsg, ex);
            }
            finally
            {
                if (callback.Result != 2)
                    callback.End();
            }
        }

        /// <summary>
        /// Returns 1 when the model call succeeds and -1 when it fails.
        /// </summary>
        internal int GenerateU3DFile(IProgressCallback callback)
        {
            // A new model is built on every call, and the callback must be a FormProgress because
            // it is cast to pass to the model.
            Revit3DModel model = new Revit3DModel(m_oApplication);

            bool bResult = false;

            bResult = model.GenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (FormProgress)callback);
            return bResult ? 1 : -1;
        }

        /// <summary>
        /// Both a missing file and a delete error are ignored, so this cleanup never throws.
        /// </summary>
        protected void DeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
            catch
            {
            }
        }

        public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
        {
            // GetTempFileName creates an empty placeholder; the XML goes to that name plus ".xml"
            // and the placeholder is then deleted, leaving only the XML file, which the caller
            // must delete.
            string spath = Path.GetTempFileName();
            string sFileName = spath + ".xml";

            StringBuilder sbXML = new StringBuilder();

            sbXML.Append("<Root>" + Environment.NewLine);
            // Both paths pass through WebUtil.BBUrlEncode before being placed between the tags,
            // producing four lines: Root, U3DFileName, PDFFileName and the closing Root.
            sbXML.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            sbXML.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + Environment.NewLine);
            sbXML.Append("</Root>");

            string sXML = sbXML.ToString();

            File.WriteAllText(sFileName, sXML);

            DeleteFile(spath);
            return sFileName;
        }

        public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
        {
            string sFilename = null;
            try
            {
                String sPath = String.Empty;
                // If the key or the U3D2PDFCONVERTER value is absent, the converter path stays
                // empty or null, Start throws, and the catch below shows the error and returns
                // false.
                RegistryKey subKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS);

                if (subKey != null)
                {
                    sPath = (String)subKey.GetValue(U3D2PDF_CONVERTER);
                    subKey.Close();
                }

                sFilename = SaveInput2XML(inputU3DFileName, outputPDFFileName);

                m_bResponding = true;

                Process pProcess = Process.GetCurrentProcess();
                IntPtr hIntPtr = pProcess.MainWindowHandle;

                StringBuilder sbArgs = new StringBuilder();
                // The argument string is the main window handle as a decimal number, then a space,
                // then the quoted XML path; a handle of 132456 gives 132456 followed by the quoted
                // path.
                sbArgs.Append(hIntPtr.ToInt64().ToString());
                sbArgs.Append(' ');
                sbArgs.Append('\"');
                sbArgs.Append(sFilename);
                sbArgs.Append('\"');
                string sArguments = sbArgs.ToString();

                ProcessStartInfo psInfo = new ProcessStartInfo(sPath, sArguments);

                // Standard output must be redirected for the reader thread, and redirection
                // requires UseShellExecute to be false.
                psInfo.RedirectStandardOutput = true;
                psInfo.RedirectStandardInput = true;
                psInfo.CreateNoWindow = true;
                psInfo.UseShellExecute = false;

                m_oU3D2PDFProcess = new Process();
                m_oU3D2PDFProcess.StartInfo = psInfo;

                m_oU3D2PDFProcess.Start();

                // Draining the output on its own thread keeps the converter from blocking on a
                // full pipe and feeds m_bResponding for the stall check.
                Thread m_oReceiverThread = new Thread(OutputDataReceiver);
                m_oReceiverThread.IsBackground = true;
                m_oReceiverThread.Start(m_oU3D2PDFProcess.StandardOutput);

                int iErrorCode = 0;
                // Each 10 s wait with no output increments the counter; any output resets it.
                // Leaving the loop requires exit or 30 silent intervals.
                while (!m_oU3D2PDFProcess.HasExited)
                {
                    if (iErrorCode >= 30)
                        break;

                    // Cleared before each wait, so only output that arrives during this wait
                    // counts as activity.
                    m_bResponding = false;
                    m_oU3D2PDFProcess.WaitForExit(10000);

                    if (!m_oU3D2PDFProcess.HasExited)
                    {
                        if (m_bResponding == true)
                        {
                            iErrorCode = 0;
                            continue;
                        }

                        iErrorCode++;
                        continue;
                    }
                }

                // After 30 silent intervals the counter has reached 30, so the process is killed
                // and false returned.
                if (!m_oU3D2PDFProcess.HasExited)
                {
                    if (iErrorCode >= 30)
                    {
                        m_oU3D2PDFProcess.Kill();
                        return false;
                    }
                }

                // ExitCode is valid here because the only path that leaves the process running has
                // already returned after Kill.
                int exitCode = m_oU3D2PDFProcess.ExitCode;

                // For example, exit code 0 or 1 returns true and -5 returns false with no message.
                // Any other code, such as 3, throws into the catch, which shows a message box and
                // ends with false.
                switch (exitCode)
                {
                    case -5:
                        return false;
                    case 0:
                    case 1:
                        return true;
                    default:
                        throw new Exception("Process failed");
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(BbW.StrConversionErrorMessage, BbW.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                PushbuttonPub.log.Err("-> U3D to PDF conversion error:", null, exc);
            }
            finally
            {
                // Once the XML handoff file has been created, it is deleted on every path.
                if (sFilename != null)
                    DeleteFile(sFilename);
            }
            return false;

        }

        private void OutputDataReceiver(object pObject)
        {
            StreamReader sender = pObject as StreamReader;

            if (sender != null)
            {
                String buffer = String.Empty;

                //just wait responses and do nothing
                while (buffer != null && buffer.CompareTo("end") != 0)
                {
                    buffer = sender.ReadLine();
                    m_bResponding = true;
                };
            }
        }

        public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
        {

            return true;
        }
    }
}
