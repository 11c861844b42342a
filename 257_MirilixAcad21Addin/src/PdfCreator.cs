/*
 * Converts a U3D model into a PDF by running an external converter whose path is read from the
 * registry, then opens the PDF and removes the U3D input. Convert drives the sequence.
 * RunConversion writes the file names and host process name into a temporary XML file, starts the
 * converter with the host window handle and that XML path, and polls until the converter exits
 * while watching free memory. It then maps the exit code to success. The running converter is kept
 * in a field so the memory check can kill it.
 */
namespace Mirilix.Acad21Addin
{
    using Autodesk.AutoCAD.Runtime;
    using Mirilix.Acad21Addin.Properties;
    using Mirilix.Core.SharedUtilities;
    using Mirilix.Core.Utilities.Dependencies;
    using Mirilix.Core.Utilities;
    using Microsoft.Win32;
    using SelviDex;
    using Microsoft.VisualBasic.Devices;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public class PdfCreator
    {
        #region Constants

        /// <summary>
        /// Registry value name under the plugins key whose data is the converter executable path.
        /// </summary>
        private const string U3D2PDF_CONVERTER = "U3D2PDFCONVERTER";
        private const string U3D_FILE_FORMAT = ".u3d";
        /// <summary>
        /// A percentage of total physical memory, not a size; below it the converter is killed.
        /// </summary>
        private const int MINIMUM_AVAILABLE_PHYSICAL_MEMORY = 1;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Built per instance from the brand's product year, so each product year reads its own
        /// plugins key under HKEY_LOCAL_MACHINE.
        /// </summary>
        private string REG_KEY_PLUGINS =
            @"SOFTWARE\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins";

        private Process _u3D2PdfProcess;

        private string _fileName;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The name is used as the PDF output path as given, and the U3D input is expected at the
        /// same name plus .u3d.
        /// </summary>
        public PdfCreator(string u3dFileName)
        {
            this._fileName = u3dFileName;
        }

        #endregion Constructors

        #region Methods

        public bool Convert()
        {
            var u3DFileName = this._fileName + U3D_FILE_FORMAT;
            var success = this.RunConversion(u3DFileName, this._fileName);
            if (!success)
            {
                return false;
            }

            // The U3D input is deleted only after a successful conversion; a failed deletion is
            // logged, but Convert still returns true.
            this.OpenPdfFile(this._fileName);
            try
            {
                File.Delete(u3DFileName);
            }
            catch (System.Exception ex)
            {
                var methodName = this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()";
                PushbuttonPub.log.Err(methodName, Resources.TEMP_FILE_DELETION, ex);
            }
            PushbuttonPub.log.End(success.ToString());
            return true;
        }

        public bool RunConversion(string inputU3DFileName, string outputPdfFileName)
        {
            try
            {
                // If the key or value is missing, the path stays empty or null, Start then throws,
                // and the catch below logs the error and returns false.
                string converterPath = string.Empty;
                var u3DDll = Registry.LocalMachine.OpenSubKey(this.REG_KEY_PLUGINS);
                if (u3DDll != null)
                {
                    converterPath = (string)u3DDll.GetValue(U3D2PDF_CONVERTER);
                    u3DDll.Close();
                }

                var currentProcess = Process.GetCurrentProcess();
                var appName = currentProcess.ProcessName;
                var appPath = this.SaveInput2Xml(inputU3DFileName, outputPdfFileName, appName);
                var windowHandle = currentProcess.MainWindowHandle;
                // Arguments are the host main window handle in decimal followed by the quoted XML
                // path; for example, handle 0x1A2B gives 6699 "<xml path>".
                var builder = new StringBuilder();
                builder.Append(windowHandle.ToInt64().ToString());
                builder.Append(' ');
                builder.Append('\"');
                builder.Append(appPath);
                builder.Append('\"');
                var procArguments = builder.ToString();
                var procStartInfo = new ProcessStartInfo(converterPath, procArguments)
                {
                    RedirectStandardOutput = true,
                    RedirectStandardInput = true,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                };

                this._u3D2PdfProcess = new Process { StartInfo = procStartInfo };
                this._u3D2PdfProcess.Start();
                // Closing the redirected input signals end of input to the converter, and
                // asynchronous reading keeps its output pipe from filling up and stalling it.
                this._u3D2PdfProcess.StandardInput.Close();
                this._u3D2PdfProcess.BeginOutputReadLine();
                // Busy-polls with an empty body: check starts true and the memory check runs after
                // each pass, so the loop ends when the converter exits or the check has killed it.
                for (bool check = true; !this._u3D2PdfProcess.HasExited && check; check = this.CheckIfAvailableRAMIsEnough(this._u3D2PdfProcess))
                {
                }

                // The XML handoff file is removed once the converter has finished with it.
                this.DeleteFile(appPath);

                // Exit codes 0 and 1 count as success and -5 as failure; any other code throws,
                // and the catch turns that into a logged false.
                switch (this._u3D2PdfProcess.ExitCode)
                {
                    case 0:
                        return true;
                    case 1:
                        return true;
                    case -5:
                        return false;
                    default:
                        throw new System.Exception("Process failed");
                }
            }
            catch (System.Exception ex)
            {
                var methodName = this.GetType().FullName + "." + new StackFrame().GetMethod().Name + "()";
                PushbuttonPub.log.Err(methodName, "U3D to PDF conversion error!", ex);
            }

            return false;
        }

        /// <summary>
        /// Tries an exclusive read open; any exception, including access denied, is reported as
        /// locked, while a missing file counts as not locked.
        /// </summary>
        public bool IsFileLocked(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None);
                    fs.Close();
                }
            }
            catch (System.Exception)
            {
                return true; //File is locked.
            }

            return false; //File is not locked.
        }

        private void OpenPdfFile(string fileName)
        {
            // Starts a process whose file name is the PDF path itself rather than a program.
            var procStartInfo = new Process
            {
                StartInfo =
                {
                    FileName = fileName,
                }
            };

            procStartInfo.Start();
        }

        private void OutputDataReceiver(object obj)
        {
            var sr = obj as StreamReader;
            if (sr == null)
            {
                return;
            }

            var str = string.Empty;
            while (str != null && str.CompareTo("end") != 0)
            {
                str = sr.ReadLine();
            }
        }

        /// <summary>
        /// Save input data to .xml.
        /// </summary>
        private string SaveInput2Xml(string inputU3DFileName, string outputPdfFileName, string appName)
        {
            // GetTempFileName creates an empty placeholder file, and the XML is written to that
            // name plus .xml, so the placeholder is deleted afterwards and only the XML path is
            // returned.
            var tempName = Path.GetTempFileName();
            var xmlFileName = tempName + ".xml";
            var builder = new StringBuilder();
            builder.Append("<Root>" + Environment.NewLine);
            builder.Append("<U3DFileName>" + WebUtil.BBUrlEncode(inputU3DFileName) + "</U3DFileName>" + Environment.NewLine);
            builder.Append("<PDFFileName>" + WebUtil.BBUrlEncode(outputPdfFileName) + "</PDFFileName>" + Environment.NewLine);
            builder.Append("<APP>" + WebUtil.BBUrlEncode(appName) + "</APP>" + Environment.NewLine);
            builder.Append("</Root>");

            var content = builder.ToString();
            File.WriteAllText(xmlFileName, content);

            this.DeleteFile(tempName);
            return xmlFileName;
        }

        /// <summary>
        /// Best effort: missing files are skipped and any deletion error is swallowed, so cleanup
        /// never fails the conversion.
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
        /// Check if available memory is enough.
        /// </summary>
        private bool CheckIfAvailableRAMIsEnough(Process currentProcess)
        {
            var inf = new ComputerInfo();
            var majorPhys = inf.AvailablePhysicalMemory;
            var minorPhys = inf.TotalPhysicalMemory;

            // Available memory divided by total memory, as a percentage; for example, 60 MB free
            // of 8192 MB is about 0.73, which is below 1, so the converter is killed and the user
            // is warned.
            if (majorPhys / (double)minorPhys * 100.0 < MINIMUM_AVAILABLE_PHYSICAL_MEMORY)
            {
                currentProcess.Kill();

                MessageBox.Show(
                    Resources.ERR_STR_OUT_OF_MEMORY,
                    Resources.MIRILIX_CONVERTER,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);

                GC.Collect();
                // Returning false ends the polling loop in RunConversion.
                return false;
            }

            return true;
        }

        #endregion Methods
    }
}
