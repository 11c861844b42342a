/*
 * Exports the model of a Revit UI application to U3D, to the clipboard, or to a 3D PDF, and edits
 * the 3D export settings. Each export runs a worker callback inside a FormProgress dialog, and the
 * worker reports back through the callback's Result: negative means failure and 2 means cancel.
 * The worker takes only the status object, so file names and the processing type are stored in
 * fields before the dialog starts. For a PDF, the U3D is written next to the target file. An
 * external converter, found through the registry, is then started with an XML parameter file and
 * watched until it exits or stays silent too long; afterwards the temporary files are removed and
 * the PDF may be opened.
 */
namespace Mirilix.WelvoDor.U3D
{
    using System;
    using System.IO;
    using System.Data;
    using System.Diagnostics;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using Microsoft.Win32;

    using Mirilix;
    using SelviDex;
    using SelviDex.Redline;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.GUI;
    using Mirilix.Core.Utilities.System;
    using Mirilix.WelvoDor;
    using Mirilix.WelvoDor.Dialogs;
    using Mirilix.WelvoDor.Properties;
    using Mirilix.WelvoDor.U3D;
    using Mirilix.Utilities;
    using Mirilix.Utilities.GUI;
    using Mirilix.Utilities.Brand;
    using Mirilix.Utilities.Registry;
    using Mirilix.Utilities.Redline;


    public class Revit3DConversion
    {
        /// <summary>
        /// Target PDF path stored by ConvertTo3DPDF so that DoProcessGeneratePDFFile can read it
        /// later on the progress callback.
        /// </summary>
        protected string m_sPdfFileName = string.Empty;


        #region Constructor

        public Revit3DConversion(Autodesk.Revit.UI.UIApplication app)
        {
            // Kept so that GenerateU3DFile can build a Revit3DModel for this application each time
            // it runs.
            m_oApplication = app;
        }

        #endregion //Constructor


        #region Public Methods

        #region Settings

        /// <summary>
        /// Set the 3d Settings
        /// </summary>
        /// <returns></returns>
        public bool Set3DSettings()
        {
            // The settings are loaded from storage before the dialog is initialised, so the dialog
            // opens with the current values; they are saved only when the user confirms with OK,
            // and the method returns true either way.
            Dialog3DSettings dialog3DSettings = new Dialog3DSettings();
            ThreeDSettings settings3D = new ThreeDSettings();

            settings3D.Load();
            dialog3DSettings.Init(settings3D);
            if (dialog3DSettings.ShowDialog() == DialogResult.OK)
            {
                dialog3DSettings.SaveSettings();
            }
            return true;
        }

        #endregion //Settings


        #region Clipboard Copy

        /// <summary>
        /// Copies the 3D model to the clipboard.
        /// </summary>
        /// <returns></returns>
        public bool Copy3DToClipboard()
        {
            // GetTempFileName creates an empty file on disk, so a failed export must delete it; on
            // success the file is passed to U3DClipboardUtil and is not deleted here.
            string u3dFileName = Path.GetTempFileName();
            bool success = ConvertToU3D(u3dFileName, (int)IDC_3D_OPTION_ID.BB_WHOLE_MODEL);
            if (!success)
            {
                DeleteFile(u3dFileName);
                return false;
            }

            U3DClipboardUtil.Copy2Clipboard(u3dFileName);
            return true;
        }

        #endregion //Clipboard Copy


        #region 3D Conversion

        /// <summary>
        /// Converts to u3d.
        /// </summary>
        /// <param name="outputFileName">Name of the output file.</param>
        /// <returns></returns>
        public bool ConvertToU3D(string outputFileName)
        {
            return ConvertToU3D(outputFileName, (int)IDC_3D_OPTION_ID.BB_WHOLE_MODEL);
        }


        /// <summary>
        /// Converts to 3D PDF.
        /// </summary>
        /// <param name="outputFileName">Name of the output file.</param>
        /// <returns></returns>
        public bool ConvertTo3DPDF(string outputFileName)
        {
            // ConvertToU3D leaves the U3D path in m_sU3DFileName and this line stores the PDF
            // path; DoProcessGeneratePDFFile reads both fields, so they must be set before that
            // worker runs.
            m_sPdfFileName = outputFileName;
            bool bRet = false;

            // Generate U3D file
            m_iU3DProcessingType = (int)IDC_3D_OPTION_ID.BB_PAGE;


            // The intermediate name is the full output name plus an extension, so "Model.pdf"
            // gives "Model.pdf.u3d" in the same folder.
            string u3dFileName = outputFileName + ".u3d";
            try
            {
                // Removes any leftover intermediate file from an earlier run; File.Delete does not
                // throw when the file is absent, so the catch is reached only for errors such as a
                // locked file or denied access.
                File.Delete(u3dFileName);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                if (ex.InnerException != null)
                {
                    msg += "\n" + ex.InnerException.Message;
                }
            }

            // The converter runs only when the U3D export reported success; a cancelled or failed
            // export skips it, and the intermediate file is still deleted below.
            bRet = ConvertToU3D(u3dFileName, (int)(IDC_3D_OPTION_ID.BB_WHOLE_MODEL));
            if (bRet)
            {
                bRet = RunConversion(u3dFileName, outputFileName);
            }
            try
            {
                //Temp file is no longer needed
                File.Delete(u3dFileName);
            }
            catch
            {
                // ignored
            }

            if (bRet)
            {
                // respect configured default for opening the result in a viewer
                const string brand = "Revit.plugin";
                // CreateSubKey opens the per-user key, or creates it if it is missing, so a first
                // run gets the default value below instead of a null key.
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(BREWERY_REG_KEY + brand);
                if (oKey != null)
                {
                    // Any stored value other than "0" counts as enabled, and a missing value falls
                    // back to BREW_DEFAULT_OPENINVIEWER ("1"), so the viewer opens unless it has
                    // been turned off explicitly.
                    bool isOpenInViewer = ((string) oKey.GetValue("OpenInViewer", BREW_DEFAULT_OPENINVIEWER)) != "0";
                    oKey.Close();
                    if (isOpenInViewer)
                    {
                        // The PDF path itself is used as the program name, so the system starts
                        // whatever application is registered for that file type.
                        Process oUrl = new Process();
                        oUrl.StartInfo.FileName = outputFileName;
                        oUrl.Start();
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Converts the U3D2 PDF.
        /// </summary>
        /// <returns></returns>
        public bool ConvertU3D2PDF()
        {
            Process process = Process.GetCurrentProcess();
            IntPtr mainHandle = process.MainWindowHandle;

            // ProgressShow runs DoProcessGeneratePDFFile with the dialog as its status object; the
            // result is read only after the dialog has returned.
            FormProgress formProgress = FormProgress.ProgressShow(
                            new WinWrapper(mainHandle),
                            new WaitCallback(DoProcessGeneratePDFFile),
                            Resources.StrSavePDFFile);   // Save PDF File


            // The same result convention as ConvertToU3D: negative is a failure, 2 is a user
            // cancel, and any other value counts as success.
            if (formProgress.Result < 0)
            {
                return false;
            }
            if (formProgress.Result == 2) //Cancel
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Converts to u3d.
        /// </summary>
        /// <param name="outputFileName">Name of the output file.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public bool ConvertToU3D(string outputFileName, int type)
        {
            // The worker callback takes only the status object, so the type and output path are
            // handed over through these fields; they must be set before ProgressShow starts
            // DoProcessGenerateU3DFile.
            m_iU3DProcessingType = type;
            m_sU3DFileName = outputFileName;

            Process process = Process.GetCurrentProcess();
            IntPtr mainHandle = process.MainWindowHandle;

            FormProgress formProgress = FormProgress.ProgressShow(
                            new WinWrapper(mainHandle),
                            new WaitCallback(DoProcessGenerateU3DFile),
                            BrandManager.ProductNameShort);   

            // The value comes from DoProcessGenerateU3DFile: -1 after a failed generation or an
            // exception, 2 when the user cancels, and 1 after a successful generation.
            if (formProgress.Result < 0)
            {
                return false;
            }

            if (formProgress.Result == 2) //Cancel
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Does this process.
        /// </summary>
        /// <param name="status">The status.</param>
        internal void DoProcessGeneratePDFFile(object status)
        {
            IProgressCallback callback = status as IProgressCallback;

            try
            {
                if (callback != null)
                {
                    callback.Begin(0, 100);
                }
                // The status object must be the FormProgress itself, because the timer and text
                // members are used directly and not through IProgressCallback.
                FormProgress formProgress = (FormProgress)callback;
                formProgress.EnableTimer = false;
                callback.Result = 0;

                // We don't care about the progress at this moment
                formProgress.SetText(Resources.StrAllElementsProcessed);
                // Progress is restarted and set halfway only to show activity, and DoEvents lets
                // the dialog repaint before the long call blocks the thread.
                formProgress.Begin(0, 100);
                formProgress.Increment(50);
                Application.DoEvents();

                callback.Result = 0;

                // Reads the two paths from the fields set by ConvertTo3DPDF and ConvertToU3D; a
                // false return is turned into the -1 failure code.
                bool bRet = GeneratePDFFromU3D(m_sPdfFileName, m_sU3DFileName);
                if (!bRet)
                {
                    callback.Result = -1;
                }
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                if (ex.InnerException != null)
                {
                    msg += ex.InnerException.Message;
                }

                callback.Result = -1;
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", msg, ex);
            }
            finally
            {
                // When the result is 2 (cancel), End is not called here, so the dialog is not
                // closed a second time.
                if (callback.Result != 2) //Cancel
                {
                    callback.End();
                }
            }
        }

        /// <summary>
        /// Does this process.
        /// </summary>
        /// <param name="status">The status.</param>
        internal void DoProcessGenerateU3DFile(object status)
        {
            IProgressCallback callback = status as IProgressCallback;

            try
            {
                if (callback != null)
                {
                    callback.Begin(0, 100);
                }
                // Result is reset to 0 first, so that after generation a nonzero value can only
                // come from the progress dialog during this run, for example 2 after a cancel.
                callback.Result = 0;

                int iRet = GenerateU3DFile(callback);

                // A result set during generation, such as a cancel, takes priority; only an
                // untouched 0 is replaced by the generation code of 1 or -1.
                if (callback.Result == 0)
                {
                    callback.Result = iRet;
                }

                // sleep in order to let the window show
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                if (ex.InnerException != null)
                {
                    msg += ex.InnerException.Message;
                }

                callback.Result = -1;
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", msg, ex);
            }
            finally
            {
                if (callback.Result != 2) //Cancel
                {
                    callback.End();
                }
            }
        }

        #endregion //3D Conversion


        #region 3D Conversion Process


        /// <summary>
        /// Generates the u3d file.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <returns>status result</returns>
        internal int GenerateU3DFile(IProgressCallback callback)
        {
            // Setup U3D settings parameters
            Revit3DModel model3D = new Revit3DModel(m_oApplication);
            // The callback is cast to Form, so the progress dialog can be passed to the model as
            // its window during generation.
            bool result = model3D.GenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (Form)callback);

            // 1 is success and -1 a failed generation, as ConvertToU3D reads them.
            return result ? 1 : -1;
        }


     

        /// <summary>
        /// Deletes the file.
        /// </summary>
        protected void DeleteFile(string fileName)
        {
            // Any exception from the existence check or the delete is swallowed, so callers can
            // use this for best-effort cleanup without their own try block.
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch
            {
                // ignored
            }
        }

        #endregion //3D Conversion Process


        #region XML and Process Invocation


        /// <summary>
        /// Saves the input2 XML.
        /// </summary>
        /// <param name="inputU3DFileName">Name of the input u3d file.</param>
        /// <param name="outputPDFFileName">Name of the output PDF file.</param>
        /// <returns>Input XML paraments file name</returns>
        public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
        {
            // GetTempFileName creates a uniquely named placeholder file; adding ".xml" gives a
            // distinct path, so "tmpA1.tmp" becomes "tmpA1.tmp.xml", and the placeholder is
            // deleted once the XML file exists.
            string inputFileName = Path.GetTempFileName();
            string xmlFileName = inputFileName + ".xml";

            StringBuilder sbInput = new StringBuilder();
            sbInput.Append("<Root>" + Environment.NewLine);

            // Both paths go through WebUtil.BBUrlEncode before they are placed between the element
            // tags, so the raw paths are not inserted into the XML as they are.
            sbInput.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            sbInput.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + Environment.NewLine);


            sbInput.Append("</Root>"); //Root
            string inputString = sbInput.ToString();

            File.WriteAllText(xmlFileName, inputString);

            DeleteFile(inputFileName);

            return xmlFileName;
        }

        /// <summary>
        /// Runs the conversion.
        /// </summary>
        /// <param name="inputU3DFileName">Name of the input U3D file.</param>
        /// <param name="outputPDFFileName">Name of the output PDF file.</param>
        /// <returns></returns>
        public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
        {
            string xmlFileName = null;
            try
            {
                string converterFileName = String.Empty;
                // The converter's executable path is read from the machine-wide key; if the key or
                // value is missing, the file name stays empty and Process.Start throws, which ends
                // in the error box in the catch below.
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PBPDF);
                if (oKey != null)
                {
                    converterFileName = (string)oKey.GetValue(U3D2PDF_CONVERTER);
                    oKey.Close();
                }


                // Written before the process starts, because the converter receives the path of
                // this file; the finally block deletes it on every exit path once xmlFileName has
                // been set.
                xmlFileName = SaveInput2XML(inputU3DFileName, outputPDFFileName);



                m_bResponding = true;
                Process process = Process.GetCurrentProcess();
                IntPtr mainHandle = process.MainWindowHandle;

                StringBuilder options = new StringBuilder();
                // The argument line is the main window handle as a decimal number followed by the
                // quoted XML path, for example 1312538 "C:\Temp\tmpA1.tmp.xml".
                options.Append(mainHandle.ToInt64().ToString());
                options.Append(' ');
                options.Append('\"');
                options.Append(xmlFileName);
                options.Append('\"');
                string arg = options.ToString();

                // Start the command line application.
                ProcessStartInfo startInfo = new ProcessStartInfo(converterFileName, arg)
                {
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };

                // Starting string launches product converter composing U3D + JPEG = PDF
                m_oU3D2PDFProcess = new Process { StartInfo = startInfo };

                // Start the process and launch the output thread to monitor live feedback (else we hang indefinitely)
                m_oU3D2PDFProcess.Start();
                // Standard output is read on its own background thread, so the converter is not
                // blocked writing output while this thread waits in WaitForExit.
                Thread readThread = new Thread(OutputDataReceiver) { IsBackground = true };
                readThread.Start(m_oU3D2PDFProcess.StandardOutput);

                // Watchdog: each pass clears m_bResponding and waits up to 10 seconds; a pass with
                // no output while the process still runs adds one, and any output resets the count
                // to 0, so 30 silent passes in a row (about 300 seconds) end the loop.
                int unresponsiveTimeout = 0;
                int maxUnresponsive = 30;
                while (!m_oU3D2PDFProcess.HasExited && unresponsiveTimeout < maxUnresponsive)
                {
                    m_bResponding = false;
                    m_oU3D2PDFProcess.WaitForExit(10000);                    

                    if (!m_oU3D2PDFProcess.HasExited && !m_bResponding)
                    {
                        unresponsiveTimeout++;
                    }
                    else
                    {
                        unresponsiveTimeout = 0;
                    }
                }

                // Terminate process if not finished
                if (!m_oU3D2PDFProcess.HasExited && unresponsiveTimeout >= 30)
                {
                    // The literal 30 in the check above must stay equal to maxUnresponsive; a
                    // converter that has stalled is killed and reported as a failure, without the
                    // error box.
                    m_oU3D2PDFProcess.Kill();
                    return false;
                }

                int exitCode = m_oU3D2PDFProcess.ExitCode;
                // Exit codes 0 and 1 count as success and -5 as a user cancel that returns false
                // without the error box; any other code throws, so it is shown and logged by the
                // catch below.
                switch (exitCode)
                {
                    case 0:     // Done
                    case 1:
                        break;
                    case -5:    // User canceled
                        return false;
                    default:
                        throw new Exception("Process failed");
                }
            }
            catch (Exception ex)
            {
                // Every failure that reaches this catch, including a missing converter path and an
                // unknown exit code, shows the same error box and writes the exception to the log.
                MessageBox.Show(Resources.StrConversionErrorMessage,
                                Resources.StrConversionError,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                PushbuttonPub.log.Err("-> U3D to PDF conversion error:", null, ex);
                return false;
            }
            finally
            {
                if (xmlFileName != null)
                {
                    DeleteFile(xmlFileName);
                }
            }

            return true;
        }

        /// <summary>
        /// Invoked by a thread to read the output of the conversion process and flag it as responding.
        /// </summary>
        /// <param name="pObject"></param>
        private void OutputDataReceiver(Object pObject)
        {
            StreamReader oReader = pObject as StreamReader;
            if (oReader == null)
            {
                return;
            }

            string sLine = string.Empty;
            // Reading stops at end of stream (ReadLine returns null) or at a line that is exactly
            // "end"; each read, including the last one, sets the flag that the watchdog loop in
            // RunConversion checks.
            while (sLine != null && sLine.CompareTo("end") != 0)
            {
                sLine = oReader.ReadLine();
                m_bResponding = true;
            }
        }




        /// <summary>
        /// Generates the PDF from U3D.
        /// </summary>
        /// <param name="outputPDFFileName">Name of the output PDF file.</param>
        /// <param name="inputU3DFileName">Name of the input U3D file.</param>
        /// <returns></returns>
        public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
        {
            return true;
        }

        #endregion //XML and Process Invocation

        #endregion //Public Methods

        #region Public Constant

        /// <summary>
        /// Machine-wide key that holds the converter's executable path in the value named by
        /// U3D2PDF_CONVERTER.
        /// </summary>
        public const string REG_KEY_PBPDF = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";

        /// <summary>
        /// The trailing backslash is needed because the brand name is added directly to this path
        /// when the per-user key is opened.
        /// </summary>
        public const string BREWERY_REG_KEY = @"Software\Mirilix Software\Brewery\V45\";
        public const string BREW_DEFAULT_OPENINVIEWER = "1";

        #endregion //Public Constant

        #region Internal Members

        protected Autodesk.Revit.UI.UIApplication m_oApplication;

        /// <summary>
        /// U3D processing type
        /// </summary>
        protected int m_iU3DProcessingType;
        /// <summary>
        /// Generated U3D output file name
        /// </summary>
        protected string m_sU3DFileName;


        /// <summary>
        /// The running converter process, created by RunConversion and used there for the wait,
        /// exit-code and kill checks.
        /// </summary>
        protected System.Diagnostics.Process m_oU3D2PDFProcess;
        /// <summary>
        /// Written by the output reader thread and cleared by the watchdog loop in RunConversion
        /// before each 10-second wait; it tells whether the converter wrote anything during that
        /// wait.
        /// </summary>
        protected bool m_bResponding;

        #endregion //Internal Members
    }

    #region CreateU3DException

    /// <summary>
    /// Exception that carries an integer result code, given to the constructor and readable through
    /// the Result property.
    /// </summary>
    class CreateU3DException : Exception
    {
        internal CreateU3DException(int result)
        {
            m_iResult = result;
        }

        internal int Result
        {
            get { return m_iResult; }
        }

        private int m_iResult;
    }

    #endregion //CreateU3DException    
}
