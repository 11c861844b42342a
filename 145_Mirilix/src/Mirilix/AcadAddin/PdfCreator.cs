/*
 * Converts a U3D file to PDF by running an external converter whose path comes from the registry,
 * then opens the result. Convert calls RunConversion with the base name plus ".u3d" as input and
 * the bare base name as output. It then opens the output and deletes the U3D file. RunConversion
 * writes the input and output names and the host process name to a temporary XML file and starts
 * the converter with the host window handle and that path. It polls until the converter exits or
 * free RAM drops too low, then maps the exit code to success or failure.
 */
namespace Mirilix.AcadAddin
{
    using Autodesk.AutoCAD.Runtime;
    using Mirilix.Core.SharedUtilities;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities;
    using Microsoft.Win32;
    using Mirilix.Plugin.Localization;
    using SelviDex;
    using Microsoft.VisualBasic.Devices;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Exception = System.Exception;

    public class PdfCreator
    {
        private const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        private const int MINIMUM_AVAILABLE_PHYSICAL_MEMORY = 1;
        private const string MIRILIX_SOFTWARE_UPPERCASE = @"SOFTWARE\Mirilix Software\";
        private const string PLUGINS_FOLDER = @"\Plugins";
        private const string FILE_TYPE_U3D = ".u3d";

        /// <summary>
        /// Registry path made of the vendor prefix, the brand's ProductYear and "\Plugins". It is
        /// evaluated for each instance.
        /// </summary>
        private string REG_KEY_PLUGINS = MIRILIX_SOFTWARE_UPPERCASE + UtilitiesFactory.Worker.GetBrand().ProductYear + PLUGINS_FOLDER;
        private Process _u3D2PdfProcess;
        private String _fileName;

        public PdfCreator(string u3dFileName)
        {
            _fileName = u3dFileName;
        }

        /// <summary>
        /// Returns true only after the conversion succeeds and opening the output does not throw. A
        /// failure to delete the temporary U3D file is logged and does not change the result.
        /// </summary>
        public bool Convert()
        {
            bool ok = false;
            try
            {
                PushbuttonPub.log.Begin("ConvertToPDF");
                // The stored name serves as the PDF path as it is, and with ".u3d" appended as the
                // input.
                var inpu3DFileName = _fileName + FILE_TYPE_U3D;
                ok = RunConversion(inpu3DFileName, _fileName);
                if (ok == false)
                {
                    return false;
                }
                OpenPdfFile(_fileName);
                try
                {
                    File.Delete(inpu3DFileName);
                }
                catch (Exception ex)
                {
                    PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", CoreLoc.Translated.TEMP_FILE_DELETION, ex);
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(ex);
                return false;
            }
            finally
            {
                PushbuttonPub.log.End(ok.ToString());
            }

            return true;
        }
        
        /// <summary>
        /// Returns true for exit codes 0 and 1 and false for -5. Any other code, or any exception,
        /// is logged and also gives false.
        /// </summary>
        public bool RunConversion(string inputU3DFileName, string outputPdfFileName)
        {
            try
            {
                RegistryKey reg_key;
                string U3DPDFConverter = string.Empty;
                // When the key or value is missing, the converter path stays empty or null and
                // starting the process fails into the catch below.
                reg_key = Registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS);

                if (reg_key != null)
                {
                    U3DPDFConverter = (string)reg_key.GetValue(U3D2PDF_CONVERTER);
                    reg_key.Close();
                }

                var process = Process.GetCurrentProcess();
                var appName = process.ProcessName;

                // The XML file is created here and deleted after the converter exits.
                string argumentList = SaveInput2Xml(inputU3DFileName, outputPdfFileName, appName);
                var mainWinHandle = process.MainWindowHandle;

                // Builds "<handle> \"<xml path>\"". For example, window handle 0x1A2B gives "6699"
                // followed by the quoted XML path.
                var sb = new StringBuilder();

                sb.Append(mainWinHandle.ToInt64().ToString());
                sb.Append(' ');
                sb.Append('"');
                sb.Append(argumentList);
                sb.Append('"');

                var param = sb.ToString();

                // Standard output is redirected and drained asynchronously, and standard input is
                // closed, so the converter cannot block on either pipe.
                var processStartInfo = new ProcessStartInfo(U3DPDFConverter, param)
                {
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                };

                _u3D2PdfProcess = new Process { StartInfo = processStartInfo };
                _u3D2PdfProcess.Start();
                _u3D2PdfProcess.StandardInput.Close();
                _u3D2PdfProcess.BeginOutputReadLine();

                // Busy-polls with no delay. The loop ends once the converter exits or the memory
                // check kills it.
                var isAvailableMemoryEnough = true;
                while (_u3D2PdfProcess.HasExited == false && isAvailableMemoryEnough)
                {
                    isAvailableMemoryEnough = CheckIfAvailableRAMIsEnough(_u3D2PdfProcess);
                }

                DeleteFile(argumentList);

                var exitCode = _u3D2PdfProcess.ExitCode;
                switch (exitCode)
                {
                    case 0:
                        return true;
                    case (-5):
                        return false;
                    case 1:
                        return true;
                    default:
                        // Thrown only to reach the catch below, which logs it and returns false.
                        throw new Exception("Process failed");
                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "U3D to PDF conversion error!", ex);
            }

            return false;
        }

        /// <summary>
        /// Treats a file as locked when it cannot be opened for reading with no sharing. A missing
        /// file counts as not locked.
        /// </summary>
        public bool IsFileLocked(string file)
        {
            try
            {
                if (File.Exists(file) == true)
                {
                    new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None).Close();
                }
            }
            catch (Exception)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts the output path as a process, so whichever handler the system associates with
        /// that file opens it. The Process object is disposed right away without waiting.
        /// </summary>
        private void OpenPdfFile(string fileName)
        {
            using (Process proc = new Process
            {
                StartInfo =
                {
                    FileName = fileName
                }
            })
            {
                proc.Start();
            }
        }

        /// <summary>
        /// Reads lines from a StreamReader until the stream ends or a line is exactly "end". Any
        /// other argument type makes it return at once.
        /// </summary>
        private void OutputDataReceiver(object obj)
        {
            StreamReader sOut = obj as StreamReader;
            if (sOut == null)
            {
                return;
            }

            var outLine = string.Empty;
            while (outLine != null && outLine.CompareTo("end") != 0)
            {
                outLine = sOut.ReadLine();
            }
        }

        /// <summary>
        /// Writes Root, U3DFileName, PDFFileName and APP elements, each value passed through
        /// WebUtil.BBUrlEncode, and returns the path of the XML file.
        /// </summary>
        private string SaveInput2Xml(string inputU3DFileName, string outputPdfFileName, string appName)
        {
            // GetTempFileName creates an empty file. The XML goes to that name plus ".xml", and
            // the empty original is then deleted.
            var tmpFileName = Path.GetTempFileName();
            var xmlFileName = tmpFileName + ".xml";

            var sbXmlContent = new StringBuilder();
            sbXmlContent.Append("<Root>" + Environment.NewLine);
            sbXmlContent.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            sbXmlContent.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPdfFileName) + "</PDFFileName>" + Environment.NewLine);
            sbXmlContent.Append("<APP>" + WebUtil.BBUrlEncode(appName) + "</APP>" + Environment.NewLine);
            sbXmlContent.Append("</Root>");
            var xmlContent = sbXmlContent.ToString();

            File.WriteAllText(xmlFileName, xmlContent);

            DeleteFile(tmpFileName);

            return xmlFileName;
        }

        /// <summary>
        /// Any failure to delete is ignored.
        /// </summary>
        private void DeleteFile(string fileName)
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
        /// Passes when available RAM is at least 1 percent of total. For example, 160 MB free of
        /// 16384 MB is about 0.98 percent, which fails.
        /// </summary>
        private bool CheckIfAvailableRAMIsEnough(Process currentProcess)
        {
            var computerInfo = new ComputerInfo();
            var availablePhysicalMemory = computerInfo.AvailablePhysicalMemory;
            double totalPhysicalMemory = computerInfo.TotalPhysicalMemory; // totalPhysicalMemory and availablePhysicalMemory are measured in bytes
            if (((availablePhysicalMemory / totalPhysicalMemory) * 100) >= MINIMUM_AVAILABLE_PHYSICAL_MEMORY)
            {
                return true;
            }

            // Kills the converter, shows the out-of-memory message and forces a collection. The
            // false result then ends the polling loop in RunConversion.
            currentProcess.Kill();
            MessageBox.Show(CoreLoc.Translated.ERR_STR_OUT_OF_MEMORY, CoreLoc.Translated.MIRILIX_CONVERTER, MessageBoxButtons.OK, MessageBoxIcon.Error);
            GC.Collect();
            return false;
        }
    }
}
