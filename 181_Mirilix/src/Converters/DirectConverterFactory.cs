/*
 * Creates DirectConverter instances and holds the shared logic they call: type checks, building a
 * headless Microsoft Edge print-to-PDF command, and polling for a finished output file. Configure
 * sets the three timing fields, putting back the default for any zero, and each converter reads
 * them through its reference to this factory. GetCommand and WaitForFile are static and work only
 * on the values passed to them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Diagnostics.CodeAnalysis;

using Mirilix.Configuration;
using Mirilix.Core.Logger;
using static Mirilix.Converters.Logger;
using Mirilix.Core.Localization;
using System.Linq;
using System.Threading;

namespace Mirilix.Converters
{
    /// <summary>
    /// Class used by pdfcentral DriverCore to instiate a converter interface for a given file type.
    /// </summary>
    public class DirectConverterFactory : MarshalByRefObject, IConverterFactory, IConfigurable
    {
        /// <summary>
        /// All in milliseconds: WaitTime caps the wait for process exit (600000 is ten minutes),
        /// AfterExitWaitTime caps file polling, and CheckInterval is the pause between polls.
        /// </summary>
        internal int           WaitTime          = 600000;
        internal int           AfterExitWaitTime = 10000;
        internal int           CheckInterval     = 500;

        public int ConvertTimeout { get; set; }
        public string Name
        {
            get { return "Direct Converter Module"; }
        }


        public string ProductName
        {
            get { return CoreLoc.Translated.SubProductDirectConverter; }
        }

        public int Priority
        {
            get { return 255; }
        }

        public string LastError
        {
            get { return null; }
        }

        public DirectConverterFactory()
        {
            SysLog.Debug("DirectConverterFactory", "DirectConverterFactory", "Begin");            
        }

        public IConverter CreateConverter()
        {                       
              SysLog.Debug("DirectConverterFactory", "CreateConverter", "Begin");
              return new DirectConverter(this);
        }

        public bool SupportsInputType(string type)
        {
            return SupportsInputTypeStatic(type);
        }

        public bool SupportsOutputType(string type)
        {
            return SupportsOutputTypeStatic(type);
        }

        public static bool SupportsInputTypeStatic(string type)
        {
            // Contains uses the default case-sensitive comparison, so "HTML" is rejected;
            // DirectConverter lowercases before GetCommand, but SupportsInputType passes the
            // caller's text unchanged.
            var inputType = new[] { "htm", "html", "mht", "mhtml", "xml" };
            return inputType.Contains(type);
        }

        public static bool SupportsOutputTypeStatic(string type)
        {
            // Case-insensitive, so "PDF" and "pdf" both match; null does not.
            return string.Compare(type, "pdf", true) == 0;
        }

        public List<string> InputTypes()
        {
            return null;
        }

        public List<string> OutputTypes()
        {
            return new List<string>(new string[]{"pdf"});
        }

        public bool Configure(IConfiguration config)
        {
          SysLog.Debug("MimeConverterFactory", "Configure", "Begin");
          // A zero falls back to the default for each setting; for CheckInterval this also keeps
          // WaitForFile from dividing by zero. Non-zero values, negative ones included, are kept.
          WaitTime = config.GetInteger("WaitTime");
          if (WaitTime == 0)
            WaitTime = 600000;

          AfterExitWaitTime = config.GetInteger("AfterExitWaitTime");
          if (AfterExitWaitTime == 0)
              AfterExitWaitTime = 10000;

          CheckInterval = config.GetInteger("CheckInterval");
          if (CheckInterval == 0)
              CheckInterval = 500;

          return true;
        }
        /// <summary>
        /// The return string will contain the correct way to execute for any given file.
        /// </summary>
        /// <param name="inputExtension">The extension of input file</param>
        public static ConvertCommand GetCommand(string inputExtension)
        {
            // Unsupported types are rejected before the disk is searched for the browser.
            if (!SupportsInputTypeStatic(inputExtension))
            {
                return new ConvertCommand() { Error = $"{nameof(DirectConverterFactory)}, GetCommand : Not supported files of type " + inputExtension };
            }
            // The ProgramFiles folder is tried first, then ProgramFilesX86; if neither holds the
            // executable the returned command carries an error.
            string edgeExeName = @"Microsoft\Edge\Application\msedge.exe";
            string fullExeEdgeName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), edgeExeName);
            if (!File.Exists(fullExeEdgeName))
            {
                fullExeEdgeName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), edgeExeName);
            }
            if (!File.Exists(fullExeEdgeName))
            {
                return new ConvertCommand() { Error = $"{nameof(DirectConverterFactory)}, GetCommand : Microsoft Edge not found" };
            }
            const string othersOptions = @"--headless --run-all-compositor-stages-before-draw --pdf-no-header-footer --disable-gpu";
            var pdfOption = othersOptions + @" --print-to-pdf=""%3"" ""file:///%1""";
            // Error stays null to mark success; WindowStyle keeps its Minimized default and
            // CreateNoWindow stays false.
            var cmd = new ConvertCommand()
            {
                Arguments       = pdfOption,
                ExeName         = fullExeEdgeName,
                UseShellExecute = false,
            };
            return cmd;
        }

        internal static bool WaitForFile(string outputFileName, int wait, int checkInterval)
        {
            // count is the number of sleeps allowed, e.g. 10000 / 500 = 20. The file is checked
            // before each decrement, so a ready file exits with count at zero or more; if it never
            // becomes ready, the post-decrement on the last failed check leaves count at -1,
            // marking the timeout. A wait shorter than checkInterval gives one check and no sleep.
            var count = wait / checkInterval;
            while (!IsFileReady(outputFileName) && count-- > 0 )
            {
                Thread.Sleep(checkInterval);
            }
            
            var timedOut = (count < 0);

            if (timedOut)
            {
                SysLog.Debug("DirectConverter", "Convert", $"Wait Timeout {outputFileName} {wait}");
                return false;
            }
            return true;
        }

        private static bool IsFileReady(string filePath)
        {
            // Ready means the file exists, opens for reading with FileShare.None, which fails
            // while another handle is open on it, and is not empty. Any exception, such as a
            // sharing violation, gives false so polling continues.
            if (!File.Exists(filePath))
                return false;
            try
            {   using (FileStream inputStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    var fileInfo = new FileInfo(filePath);
                    if (fileInfo.Length > 0) return true;
                }
            }
            catch (Exception) {}            
            return false;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes of the converter factory.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Framework internal behavior")]
        public void Dispose()
        {
        }

        #endregion
    }
}
