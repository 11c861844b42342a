/*
 * Exports the active Revit model to U3D and, through an external converter program, to 3D PDF.
 * ConvertToU3D stores the target path and processing type in fields and then shows a progress form
 * that runs DoProcessGenerateU3DFile. That worker builds a Revit3DModel and turns its boolean into
 * 1 or -1. ConvertTo3DPDF writes an intermediate "<output>.u3d" through ConvertToU3D, hands it to
 * RunConversion, deletes it, and may open the PDF on a background thread depending on a per-user
 * registry value. RunConversion finds the converter path in the machine registry, writes an XML
 * file naming the input and output, launches the converter, and watches its standard output to
 * detect a hang.
 */
using System;
using System.Text;
using Mirilix.WelvoDor.Dialogs;

using Mirilix.WelvoDor.Utils;
using Mirilix.U3D;
using Mirilix.Core.Logger;
using SelviDex;
using System.Diagnostics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using System.Windows.Forms;
using System.IO;
using Mirilix.Core.Utilities.Redline;
using System.Threading;
using Mirilix.Core.Utilities.Dependencies;
using Autodesk.Revit.UI;
using Mirilix.Plugin.Localization;
using Microsoft.Win32;
using SelviDex.ExternalAPI.Base;


namespace Mirilix.WelvoDor.U3D
{
    public class Revit3DConversion
    {
        /// <summary>
        /// Revit UI application handed to each Revit3DModel created in GenerateU3DFile.
        /// </summary>
        protected UIApplication m_oApplication;

        /// <summary>
        /// Registry value name under REG_KEY_PLUGINS whose data is the converter executable path
        /// that RunConversion launches.
        /// </summary>
        public const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";

        /// <summary>
        /// Processing type passed to Revit3DModel.GenerateU3DFileStub; ConvertToU3D overwrites it
        /// with its type argument before generation runs.
        /// </summary>
        protected int m_iU3DProcessingType;
        /// <summary>
        /// Target U3D path read by GenerateU3DFile and DoProcessGeneratePDFFile; it is set only by
        /// ConvertToU3D.
        /// </summary>
        protected string m_sU3DFileName;
        /// <summary>
        /// PDF output path set by ConvertTo3DPDF and read by DoProcessGeneratePDFFile.
        /// </summary>
        protected string m_sPdfFileName = String.Empty;

        public Revit3DConversion(UIApplication app)
        {
            m_oApplication = app;
        }

        /// <summary>
        /// Loads the saved 3D settings into the dialog and saves them only when the user confirms
        /// with OK; it returns true even when the dialog is cancelled.
        /// </summary>
        public bool Set3DSettings()
        {
            Dialog3DSettings dlg3D = new Dialog3DSettings();
            ThreeDSettings settings = new ThreeDSettings();
            settings.Load();
            dlg3D.Init( settings );
            
            if (dlg3D.ShowDialog() == DialogResult.OK)
            {
                dlg3D.SaveSettings();
            }
            return true;
        }

        /// <summary>
        /// Exports to a temporary file and places it on the clipboard through U3DClipboardUtil.
        /// Path.GetTempFileName creates that file empty, so a failed export deletes it, while after
        /// success it is not deleted here.
        /// </summary>
        public bool Copy3DToClipboard()
        {
            string tempU3DFile = Path.GetTempFileName();

            if ( ConvertToU3D( tempU3DFile, 0 ) )
            {
                U3DClipboardUtil.CopyToClipboard( tempU3DFile );
                return true;
            }
            DeleteFile( tempU3DFile );
            return false;
        }

        public bool ConvertToU3D( string outputFileName )
        {
            // Uses processing type 0.
            return ConvertToU3D( outputFileName, 0 );
        }

        public bool ConvertTo3DPDF(string outputFileName)
        {
            m_sPdfFileName = outputFileName;
            bool result = false;
            // The type 1 set here is replaced by 0 when ConvertToU3D runs below.
            m_iU3DProcessingType = 1;

            //Write an intermediate U3D file first based on settings
            string intermediateU3DFileName = outputFileName + ".u3d";

            //delete the file if it happens to exist
            try
            {
                // For an output of "C:\out\model.pdf" the intermediate is "C:\out\model.pdf.u3d".
                // A deletion error here, such as a locked file, is caught and dropped, and the
                // export goes ahead.
                File.Delete( intermediateU3DFileName );
            }
            catch (Exception e)
            {
                string errorMsg = e.Message;
                if (e.InnerException != null)
                {
                    errorMsg += "\n" + e.InnerException.Message;
                }
            }

            // RunConversion is attempted only if the U3D export reported success.
            result = ConvertToU3D( intermediateU3DFileName, 0 );

            if (result)
            {
                //now call the utility to make the file
                result = RunConversion( intermediateU3DFileName, outputFileName);
            }
            
            // Runs whatever the outcome, so the intermediate file is removed unless the deletion
            // itself fails.
            try
            {
                File.Delete( intermediateU3DFileName );
            }
            catch 
            {
                //failure to remove the intermediate file should not be reported as an error
                //this could happen if a the file is locked for some reason.
            }

            if ( result == true )
            {
                //Convert succeeded, check if there's a brewery preference for opening in viewer:
                String rsProductName = "Revit.plugin";
                // CreateSubKey opens the key under HKEY_CURRENT_USER, or creates it, at
                // BREWERY_REG_KEY followed by "Revit.plugin".
                RegistryKey rkPlugInKey = Registry.CurrentUser.CreateSubKey( BREWERY_REG_KEY + rsProductName );
                if ( rkPlugInKey != null )
                {
                    // A missing value falls back to "1", so the viewer opens unless the stored
                    // string is exactly "0".
                    bool openInViewer = (((string)rkPlugInKey.GetValue("OpenInViewer", BREW_DEFAULT_OPENINVIEWER)) != "0");
                    rkPlugInKey.Close();

                    if ( openInViewer )
                    {
                        Thread tOpenPDF = new Thread(() => OpenPDFFile(outputFileName));
                        tOpenPDF.Name = "OpenPDF thread thread";
                        // A background thread does not keep the process alive, and the conversion
                        // call returns without waiting for the viewer to start.
                        tOpenPDF.IsBackground = true;
                        tOpenPDF.Start();                    
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Starts the file through the shell, so the program registered for its type opens it;
        /// start failures are logged and not rethrown.
        /// </summary>
        protected void OpenPDFFile(String outputFileName)
        {
            // ShellExecute - opens based on user's preferences.
            Process p = new Process();
            p.StartInfo.FileName = outputFileName;
            p.StartInfo.UseShellExecute = true;
            try
            {
                p.Start();
            }
            catch (Exception e)
            {
                PushbuttonPub.log.Err("OpenPDFFile", e.Message, e);
            }
        }

        /// <summary>
        /// Runs DoProcessGeneratePDFFile under a progress form, using m_sPdfFileName and
        /// m_sU3DFileName as they were last set. A negative Result or a Result of 2 returns false,
        /// and any other value returns true.
        /// </summary>
        public bool ConvertU3D2PDF()
        {
            // Simply convert the U3D to PDF without bothering about settings.
            FormProgress fpcb = FormProgress.ProgressShow( new WinWrapper(Process.GetCurrentProcess().MainWindowHandle),
                                                    this.DoProcessGeneratePDFFile, CoreLoc.Translated.StrSavePDFFile, CoreLoc.Translated.MsgComplete );
            
            // indeterminate 
            if (fpcb.Result < 0)
            {
                return false;
            }
            else if (fpcb.Result == 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the path and type for the worker, which reads them from the fields. The worker
        /// leaves Result at 1 on success and -1 on failure, so success maps to true; a Result of 2
        /// also maps to false.
        /// </summary>
        public bool ConvertToU3D( string outputFileName, int type )
        {
            m_iU3DProcessingType = type;
            m_sU3DFileName = outputFileName;

            // Show progress through the process.
            FormProgress fpcb = FormProgress.ProgressShow(new WinWrapper(Process.GetCurrentProcess().MainWindowHandle),
                                                          this.DoProcessGenerateU3DFile, UtilitiesFactory.Worker.GetBrand().ProductNameShort,
                                                          CoreLoc.Translated.MsgComplete);

            // indeterminate 
            if (fpcb.Result < 0)
            {
                return false;
            }
            else if (fpcb.Result == 2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Worker run by the progress form: it stops the form's timer, shows a fixed 50% step, and
        /// calls GeneratePDFFromU3D. Result becomes -1 if that call returns false or anything
        /// throws.
        /// </summary>
        internal void DoProcessGeneratePDFFile(object status)
        {
            IProgressCallback pcb = status as IProgressCallback;

            try
            {
                if (pcb != null) pcb.Begin(0, 100);

                ((FormProgress)pcb).EnableTimer = false;
                pcb.Result = 0;

                ((FormProgress)pcb).SetText(CoreLoc.Translated.StrAllElementsProcessed);

                // Status: Converting to PDF...
                ((FormProgress)pcb).Begin(0, 100);
                ((FormProgress)pcb).Increment(50.0);
                // Pumps pending window messages so the form can repaint before the conversion
                // call.
                System.Windows.Forms.Application.DoEvents();

                pcb.Result = 0;

                if ( ! GeneratePDFFromU3D( m_sPdfFileName, m_sU3DFileName ) )
                {
                    pcb.Result = -1;
                }
            }
            catch (System.Exception e)
            {
                string errorMsg = e.Message;
                if (e.InnerException != null)
                {
                    errorMsg += e.InnerException.Message;
                }

                pcb.Result = -1;
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", errorMsg, e);
            }
            finally
            {
                // End is called for every Result except 2.
                if (pcb.Result != 2)
                {
                    pcb.End();
                }
            }

        }

        /// <summary>
        /// Worker for ConvertToU3D. It clears Result to 0 and runs GenerateU3DFile. It copies the 1
        /// or -1 into Result only if Result is still 0, so a value written through the progress
        /// form during generation is kept.
        /// </summary>
        internal void DoProcessGenerateU3DFile( object status )
        {
            IProgressCallback pcb = status as IProgressCallback;
            try
            {
                if (pcb != null) pcb.Begin( 0, 100 );

                pcb.Result = 0;

                int result = GenerateU3DFile( pcb );
                if ( pcb.Result == 0)
                {
                    pcb.Result = result;
                }

                System.Threading.Thread.Sleep(100);
            }
            catch (System.Exception e)
            {
                string errorMsg = e.Message;
                if ( e.InnerException != null )
                {
                    errorMsg += e.InnerException.Message;
                }

                // Any exception maps to -1, which makes ConvertToU3D return false.
                pcb.Result = -1;
                PushbuttonPub.log.Err("DoProcessGenerateU3DFile", errorMsg, e);
            }
            finally
            {
                if ( pcb.Result != 2 )
                {
                    pcb.End();
                }
            }
        }

        /// <summary>
        /// Reports 1 when the model call succeeds and -1 when it fails.
        /// </summary>
        internal int GenerateU3DFile( IProgressCallback callback )
        {
            // A new model is built for each call. The callback is cast to FormProgress, so callers
            // must pass a FormProgress.
            Revit3DModel model = new Revit3DModel( m_oApplication );
            bool result = model.GenerateU3DFileStub(m_sU3DFileName, m_iU3DProcessingType, (FormProgress)callback);

            return result ? 1 : -1;
        }

        /// <summary>
        /// Removes the file if it exists and swallows any error.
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
            catch { }
        }

        /// <summary>
        /// Builds the converter input as a Root element with U3DFileName and PDFFileName, each
        /// value encoded with WebUtil.BBUrlEncode. GetTempFileName creates an empty file, for
        /// example "tmp1A.tmp". The XML goes to "tmp1A.tmp.xml", and the empty placeholder is then
        /// deleted. The caller owns the returned file.
        /// </summary>
        public string SaveInput2XML(string inputU3DFileName, string outputPDFFileName)
        {
            string tempFile = Path.GetTempFileName();
            string tempXmlFile = tempFile + ".xml";

            StringBuilder settingsInputXML = new StringBuilder();
            // Create XML file
            settingsInputXML.Append("<Root>" + System.Environment.NewLine);
            settingsInputXML.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + System.Environment.NewLine);
            settingsInputXML.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPDFFileName) + "</PDFFileName>" + System.Environment.NewLine);
            settingsInputXML.Append("</Root>");

            // Save strings in UTF-8 by default
            string inputFile = settingsInputXML.ToString();
            // WriteAllText without an encoding argument writes UTF-8 without a byte order mark.
            System.IO.File.WriteAllText(tempXmlFile, inputFile);
            DeleteFile(tempFile);

            return tempXmlFile;
        }

        /// <summary>
        /// Set true by the output-reader thread after each line it reads and cleared by
        /// RunConversion before each wait, so it shows whether the converter wrote anything during
        /// the last interval.
        /// </summary>
        protected bool m_bResponding;
        protected Process m_oU3D2PDFProcess;
        /// <summary>
        /// HKEY_LOCAL_MACHINE path holding the converter location; it is built from the brand's
        /// product year, as is BREWERY_REG_KEY.
        /// </summary>
        public static readonly string REG_KEY_PLUGINS = "SOFTWARE\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins";
        /// <summary>
        /// Per-user path that ConvertTo3DPDF combines with "Revit.plugin" to find the OpenInViewer
        /// value.
        /// </summary>
        public static readonly string BREWERY_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45\\";
        public const string BREW_DEFAULT_OPENINVIEWER = "1";

        /// <summary>
        /// Exit codes 0 and 1 return true, and -5 returns false silently. Any other code throws, so
        /// the catch shows an error box, logs the error and returns false. If the registry value is
        /// absent, the converter path stays empty, Start throws, and the same error path is taken.
        /// The XML file is always deleted in the finally block.
        /// </summary>
        public bool RunConversion(string inputU3DFileName, string outputPDFFileName)
        {
            string tempXmlFile = null;
            try
            {
                string u3d2pdfconverter = string.Empty;
                RegistryKey localRegKey = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS);
                if (localRegKey != null)
                {
                    u3d2pdfconverter = (string)localRegKey.GetValue(U3D2PDF_CONVERTER);
                    localRegKey.Close();
                }

                tempXmlFile = SaveInput2XML(inputU3DFileName, outputPDFFileName);

                m_bResponding = true;

                IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
                var arguments = new StringBuilder();
                // For window handle 132456 and XML path C:\T\a.tmp.xml, the arguments become
                // 132456 "C:\T\a.tmp.xml".
                arguments.Append(handle.ToInt64().ToString());
                arguments.Append(' ');
                arguments.Append('\"');
                arguments.Append(tempXmlFile);
                arguments.Append('\"');
                string argumentsString = arguments.ToString();
                ProcessStartInfo procI = new ProcessStartInfo(u3d2pdfconverter, argumentsString);
                // Standard output is redirected so the reader thread can observe progress, and
                // CreateNoWindow hides any console window.
                procI.RedirectStandardOutput = true;
                procI.RedirectStandardInput = true;
                procI.CreateNoWindow = true;
                procI.UseShellExecute = false;

                m_oU3D2PDFProcess = new Process();
                m_oU3D2PDFProcess.StartInfo = procI;
                m_oU3D2PDFProcess.Start();

                //async style reading

                new Thread(new ParameterizedThreadStart(OutputDataReceiver))
                {
                    // The reader runs as a background thread, so it cannot keep the process alive
                    // if the stream stays open.
                    IsBackground = true
                }.Start(m_oU3D2PDFProcess.StandardOutput);

                //wait up to 30 intervals of 10 seconds without output, then kill the process.
                int retriesLeft = 0;
                // Each pass waits up to 10 seconds. The counter rises only when the process is
                // still running and no output arrived during that wait, and any output resets it
                // to 0. The process is killed after 30 consecutive silent waits, about 300
                // seconds, while a converter that keeps writing is never killed.
                while (!m_oU3D2PDFProcess.HasExited && retriesLeft < 30)
                {
                    m_bResponding = false;
                    m_oU3D2PDFProcess.WaitForExit(10000);
                    if (!m_oU3D2PDFProcess.HasExited && !m_bResponding)
                    {
                        retriesLeft++;
                    }
                    else
                    {
                        retriesLeft = 0;
                    }
                }
                
                if ( ! m_oU3D2PDFProcess.HasExited && retriesLeft >= 30 )
                {
                    m_oU3D2PDFProcess.Kill();
                    return false;
                }

                int exitCode = m_oU3D2PDFProcess.ExitCode;
                switch (exitCode)
                {
                    case 0:
                    case 1:
                        // pass
                        break;
                    case -5:
                        return false;
                    default:
                        // Lands in the catch below, which shows the error and returns false.
                        throw new Exception("Process failed");
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(CoreLoc.Translated.StrConversionErrorMessage, CoreLoc.Translated.StrConversionError,
                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                SelviDex.PushbuttonPub.log.Err("-> U3D to PDF conversion error:", null, ex);
            }
            finally
            {
                // Null only when the failure happened before SaveInput2XML returned.
                if (tempXmlFile != null)
                {
                    DeleteFile(tempXmlFile);
                }
            }
            return false;
        }

        /// <summary>
        /// Reads lines until one equals "end" or the stream ends. It marks the converter as
        /// responding after every read, including the final one that returns null.
        /// </summary>
        private void OutputDataReceiver( object pObject)
        {
            StreamReader sr = pObject as StreamReader;
            if (sr != null)
            {
                String status = String.Empty;
                while (status != null && status.CompareTo("end") != 0)
                {
                    status = sr.ReadLine();
                    m_bResponding = true;
                }
            }
        }

        public bool GeneratePDFFromU3D(string outputPDFFileName, string inputU3DFileName)
        {
            return true;
        }
    }

    /// <summary>
    /// Exception carrying an integer result code that can be read through Result.
    /// </summary>
    class CreateU3DException : Exception
    {
        int m_iResult;
        internal CreateU3DException(int result)
        {
            m_iResult = result;
        }

        internal int Result
        {
            get { return m_iResult; }
        }
    }
}
