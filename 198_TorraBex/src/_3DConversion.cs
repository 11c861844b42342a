/*
 * Builds a U3D file from a 3D model behind a progress dialog, then, depending on the conversion
 * type, leaves it as the output, copies it to the clipboard, or passes it to an external converter
 * executable that writes a PDF. DoConvertTo3DPDF drives the flow: it picks the intermediate file
 * name, calls DoConvertToU3D, and for PDF output calls RunConversion and may then open the result.
 * DoConvertToU3D stores the file name and processing type in fields before showing the progress
 * form, because its worker DoProcessGenerateU3DFile reads them from there. The worker calls a
 * static model that Set3DModel must supply beforehand; that model is shared by every instance.
 * RunConversion writes an XML config file, launches the converter found in the registry, and uses
 * a reader thread plus a timed wait loop to detect a hang.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;
using SelviDex;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.Redline;

namespace TorraBex
{
    /// <summary>
    /// Each instance is fixed to one ConversionType at construction, which decides the intermediate
    /// file name and what happens after the U3D file exists.
    /// </summary>
    class _3DConversion
    {
        public enum ConversionType
        {
            CreateU3D = 0,
            CopyToClipboard = 1,
            CreatePDF = 2
        };

        public const string REG_KEY_PBPDF = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
        private const string REG_KEY_PBPDF_INVENTOR = @"Software\Mirilix Software\Pushbutton PDF\Inventor";
        /// <summary>
        /// Value name, read under REG_KEY_PBPDF in the local machine hive, that holds the converter
        /// executable path.
        /// </summary>
        public const string U3D2PDF_CONVERTER = @"U3D2PDFCONVERTER";
        public const string BREWERY_REG_KEY = @"Software\Mirilix Software\Brewery\V45\";
        protected string m_sPdfFileName = String.Empty;
        protected string m_sU3DFileName;
        protected int m_iU3DProcessingType;
        /// <summary>
        /// The reader thread sets this flag on every line it reads, and the wait loop clears it
        /// before each 10-second wait, so true after a wait means output arrived during it.
        /// </summary>
        protected bool m_bResponding;
        protected Process m_oU3D2PDFProcess;
        private ConversionType m_eConversionType;
        /// <summary>
        /// Static, so every instance uses the model most recently passed to Set3DModel.
        /// </summary>
        static _3DModel m_o3DModel;

        public _3DConversion(ConversionType pConversionType)
        {
            m_eConversionType = pConversionType;
        }

        /// <summary>
        /// Best effort: any exception from the check or the delete is swallowed, so callers never
        /// fail on cleanup.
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
        /// Writes a small XML file naming the input U3D and output PDF paths and returns its path.
        /// For example, a temp name X.tmp gives X.tmp.xml.
        /// </summary>
        public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
        {
            string tmpInput = Path.GetTempFileName();
            string cfgFile = tmpInput + ".xml";

            StringBuilder xmlContent = new StringBuilder();
            xmlContent.Append("<Root>" + Environment.NewLine);
            xmlContent.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            xmlContent.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + Environment.NewLine);
            xmlContent.Append("<APP>Inventor</APP>" + Environment.NewLine);
            xmlContent.Append("</Root>");

            String xmlString = xmlContent.ToString();
            File.WriteAllText(cfgFile, xmlString);
            // GetTempFileName creates an empty file to reserve the name. Only the name with .xml
            // appended is used, so the reserved file is removed.
            DeleteFile(tmpInput);
            return cfgFile;
        }

        /// <summary>
        /// Runs on a background thread and drains the converter's standard output line by line.
        /// Each read marks the process as responding. It stops at end of stream (null), at a line
        /// exactly equal to "end", or when the stream fails or is disposed.
        /// </summary>
        private void OutputDataReceiver(object pObject)
        {
            StreamReader reader = pObject as StreamReader;
            if (reader != null)
            {
                try
                {
                    string text = String.Empty;
                    // text starts as an empty string rather than null so the loop body runs at
                    // least once.
                    while (text != null && text.CompareTo("end") != 0)
                    {
                        text = reader.ReadLine();
                        m_bResponding = true;
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Returns true only for converter exit codes 0 or 1. Exit code -5 gives false without a
        /// message. A hang, any other exit code or any exception also gives false, and every case
        /// except -5 and the hang shows an error box first.
        /// </summary>
        public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
        {
            PushbuttonPub.log.Debug("3DConversion.RunConversion", "Begin");

            bool bRetVal = false;
            try
            {
                string sU3D2PDFEXEPath = string.Empty;

                // If the key or value is missing, the path stays empty and Start throws, which
                // ends in the catch below.
                RegistryKey subKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PBPDF);
                if (subKey != null)
                {
                    sU3D2PDFEXEPath = (string)subKey.GetValue(U3D2PDF_CONVERTER);
                    subKey.Close();
                }

                PushbuttonPub.log.Debug("3DConversion.RunConversion", "exeName = " + sU3D2PDFEXEPath);

                PushbuttonPub.log.Debug("3DConversion.RunConversion", "SaveInput2XML inputU3DFileName = " + inputU3DFileName);
                PushbuttonPub.log.Debug("3DConversion.RunConversion", "SaveInput2XML outputPDFFileName = " + outputPDFFileName);

                string cfgFile = SaveInput2XML(inputU3DFileName, outputPDFFileName);

                PushbuttonPub.log.Debug("3DConversion.RunConversion", "cfgFile = " + cfgFile);

                m_bResponding = true;
                Process currentProcess = Process.GetCurrentProcess();
                IntPtr handle = currentProcess.MainWindowHandle;

                StringBuilder sbArgs = new StringBuilder();
                // The arguments are the current main window handle as a decimal integer, then the
                // quoted config path, e.g. 1234 "X.tmp.xml".
                sbArgs.Append(handle.ToInt64());
                sbArgs.Append(' ');
                sbArgs.Append('\"');
                sbArgs.Append(cfgFile);
                sbArgs.Append('\"');
                string arguments = sbArgs.ToString();

                PushbuttonPub.log.Debug("3DConversion.RunConversion", "ProcessStartInfo args = " + arguments);

                ProcessStartInfo startInfo = new ProcessStartInfo(sU3D2PDFEXEPath, arguments);
                // Standard output must be redirected for the reader thread to get a stream.
                // UseShellExecute must be false for redirection to work.
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;

                m_oU3D2PDFProcess = new Process();
                m_oU3D2PDFProcess.StartInfo = startInfo;
                m_oU3D2PDFProcess.Start();

                // Marked as a background thread so a read that never returns does not keep the
                // application alive.
                Thread t = new Thread(new ParameterizedThreadStart(OutputDataReceiver));
                t.IsBackground = true;
                t.Start(m_oU3D2PDFProcess.StandardOutput);

                // queries counts consecutive 10-second waits with no output line read; any output
                // or exit resets it. The loop stops once the process exits or the count reaches 30.
                int queries = 0;
                while (!m_oU3D2PDFProcess.HasExited && queries < 30)
                {
                    m_bResponding = false;
                    // With 30 silent waits of 10 seconds each, a converter that produces no output
                    // is killed after about 300 seconds.
                    m_oU3D2PDFProcess.WaitForExit(10000);
                    if (!m_oU3D2PDFProcess.HasExited && !m_bResponding)
                    {
                        queries++;
                    }
                    else
                    {
                        queries = 0;
                    }
                }
                // The config file is removed before the hang check, so it is also cleaned up on
                // the kill path.
                DeleteFile(cfgFile);

                // The loop only leaves a running process after 30 silent waits, so queries is
                // at least 30 here and the process is killed, giving false rather than an exit
                // code.
                if (!m_oU3D2PDFProcess.HasExited)
                {
                    if (queries >= (30))
                    {
                        // process is hang
                        m_oU3D2PDFProcess.Kill();
                        return false;
                    }
                }

                int conversionType = m_oU3D2PDFProcess.ExitCode;

                PushbuttonPub.log.Debug("3DConversion.RunConversion", "ExitCode = " + m_oU3D2PDFProcess.ExitCode);
                switch (conversionType)
                {
                    case -5: return false;          // User cancelled
                    case 0:
                    case 1: return true;
                    // The throw is caught by the handler below, so an unknown exit code produces
                    // the same error box and a false result.
                    default: throw new System.Exception("Process failed");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resource.StrConversionErrorMessage, Resource.StrConversionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PushbuttonPub.log.Err("-> U3D to PDF conversion error:", null, ex);
            }
            finally
            {
                // The process is disposed and the field cleared on every path, including the early
                // return after Kill.
                if (m_oU3D2PDFProcess != null)
                {
                    m_oU3D2PDFProcess.Dispose();
                    m_oU3D2PDFProcess = null;
                }
            }
            // bRetVal is never set to true, so reaching this line, which only happens after the
            // catch, always yields false.
            return bRetVal;
        }

        protected void OpenPDFFile(string outputFileName)
        {
            Process process = new Process();
            process.StartInfo.FileName = outputFileName;
            process.Start();
        }

        /// <summary>
        /// Worker passed to FormProgress.ProgressShow, with the progress form as the state. It
        /// reads m_sU3DFileName and m_iU3DProcessingType, which DoConvertToU3D sets before showing
        /// the form. It leaves a result code in progress.Result: 1 on success, -1 on an exception,
        /// or whatever the model stub stored.
        /// </summary>
        internal void DoProcessGenerateU3DFile(Object status)
        {
            IProgressCallback progress = status as IProgressCallback;

            try
            {
                if (progress != null)
                {
                    progress.Begin(0, 100);
                }
                progress.Result = 0;

                m_o3DModel.DoGenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (Form)progress);

                int result = 1;
                // A value the stub already stored, such as 2 or -1, is kept; only an untouched 0
                // becomes 1.
                if (progress.Result == 0)
                {
                    progress.Result = result;
                }

                // allow the UI a chance to launch itself before ending progress
                System.Threading.Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                string sMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    sMsg += ex.InnerException.Message;
                }
                progress.Result = -1;
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", sMsg, ex);
            }
            finally
            {
                // When Result is 2, End is not called here.
                if (progress.Result != 2)
                {
                    progress.End();
                }
            }
        }

        /// <summary>
        /// Success is decided from the worker's result code: any negative value or 2 gives false,
        /// and everything else (normally 1) gives true.
        /// </summary>
        public bool DoConvertToU3D(string outputFileName, int type)
        {
            m_iU3DProcessingType = type;
            m_sU3DFileName = outputFileName;

            Process currentProcess = Process.GetCurrentProcess();
            IntPtr handle = currentProcess.MainWindowHandle;
            IWin32Window wrapper = new Mirilix.Utilities.WinWrapper(handle);
            FormProgress formProgress = FormProgress.ProgressShow(wrapper, new WaitCallback(DoProcessGenerateU3DFile), BrandManager.ProductNameShort);
            if (formProgress.Result < 0)
            {
                return false;
            }
            else if (formProgress.Result == 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// CreatePDF appends .u3d to the PDF name (out.pdf becomes out.pdf.u3d). CopyToClipboard
        /// uses a fresh temp name plus .u3d. CreateU3D returns the name unchanged, so the U3D file
        /// is itself the output.
        /// </summary>
        private string GetU3DFileName(string pPdfFileName)
        {
            string sRetVal = pPdfFileName;
            if (m_eConversionType == ConversionType.CreatePDF)
            {
                sRetVal = pPdfFileName + ".u3d";
            }
            else if (m_eConversionType == ConversionType.CopyToClipboard)
            {
                string sTmpName = System.IO.Path.GetTempFileName();
                // The created temp file is removed because only its name, with .u3d appended, is
                // used.
                DeleteFile(sTmpName);
                sRetVal = sTmpName + ".u3d";
            }
            return sRetVal;
        }

        /// <summary>
        /// Returns false if generation fails. For CreatePDF, the result is that of RunConversion.
        /// </summary>
        public bool DoConvertTo3DPDF(string outputFileName)
        {
            m_sPdfFileName = outputFileName;
            bool bRetVal;

            m_iU3DProcessingType = 1;
            string u3dFileName;

            u3dFileName = GetU3DFileName(outputFileName);
            try
            {
                // Clears any stale file of that name. Failures are caught and ignored.
                File.Delete(u3dFileName);
            }
            catch (Exception exception)
            {
                string excMsg = exception.Message;
                if (exception.InnerException != null)
                {
                    excMsg += "\n" + exception.InnerException.Message;

                }
            }

            // The U3D file is generated with processing type 0, which overwrites the 1 stored just
            // above.
            bRetVal = DoConvertToU3D(u3dFileName, 0);

            if (bRetVal)
            {
                PushbuttonPub.log.Debug("3DConversion.DoConvertTo3DPDF", "u3dFileName = " + u3dFileName);
                if (m_eConversionType == ConversionType.CopyToClipboard)
                {
                    PushbuttonPub.log.Debug("3DConversion.DoConvertTo3DPDF", "Copy to clipboard");
                    U3DClipboardUtil.Copy2Clipboard(u3dFileName);
                }

                PushbuttonPub.log.Debug("3DConversion.DoConvertTo3DPDF", "outputFileName = " + outputFileName);
                if (m_eConversionType == ConversionType.CreatePDF)
                {
                    bRetVal = RunConversion(u3dFileName, outputFileName);
                }
            }

            // For PDF output the intermediate U3D file is removed whether or not the conversion
            // succeeded.
            if (m_eConversionType == ConversionType.CreatePDF)
            {
                try
                {
                    File.Delete(u3dFileName);
                }
                catch
                { }
            }

            // The finished PDF is opened only after a successful conversion, and only if the user
            // setting allows it.
            if ((bRetVal) && (m_eConversionType == ConversionType.CreatePDF))
            {
                if (ShouldOpenInRevu())
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    { FileName = outputFileName };
                    Process.Start(startInfo);
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Defaults to true. Only a non-empty string value "0" under the current user's settings
        /// key turns opening off. A missing key, a missing value, an empty value or a non-string
        /// value keeps true.
        /// </summary>
        private bool ShouldOpenInRevu()
        {
            bool openRevu = true;

            RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY_PBPDF_INVENTOR);
            if (key != null)
            {
                string value = key.GetValue("3DOpenInRevu") as string;

                if (!string.IsNullOrEmpty(value))
                {
                    openRevu = value != "0";
                }
            }

            return openRevu;
        }

        /// <summary>
        /// Must be called before any conversion, because the progress worker dereferences this
        /// static model.
        /// </summary>
        public static void Set3DModel(_3DModel p3DModel)
        {
            m_o3DModel = p3DModel;
        }
    }
}
