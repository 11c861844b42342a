/*
 * Finds a stamp processor executable through the StampLib registry value and exchanges line-based
 * messages with it as one long-running child process. The process is started on the first request
 * and kept in a static field shared by every instance, and a lock guards that field. The Exited
 * handler clears the field, so the next request starts a new process. Each request writes one JSON
 * line to standard input and reads output lines until one starts with the result marker.
 */
using System;
using System.Diagnostics;
using System.IO;
using Mirilix.Core.Utilities.Stamp;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Windows.Utilities.IO;
using Microsoft.Win32;

namespace Mirilix.Windows.Utilities.Stamp
{
    public class BrxToPdfConverter : ABrxToPdfConverter
    {
        /// <summary>
        /// Null means no process is running; a failed start or the Exited handler sets it back to
        /// null.
        /// </summary>
        private static Process            m_oStampProcessor;
        private static object             m_oStampProcessorLock = new object();
        
        /// <summary>
        /// Returns an empty string rather than null when the key or its StampLib value is missing.
        /// </summary>
        protected override string GetStampProcessorPath()
        {
            string sExePath = string.Empty;
            var oCompanyKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\2019\\Revu");
            if (oCompanyKey != null)
            {
                var sStampLibDir = oCompanyKey.GetValue("StampLib") as string;
                oCompanyKey.Close();

                if (!string.IsNullOrEmpty(sStampLibDir))
                {
                    sExePath = Path.Combine(sStampLibDir, "Mirilix.Stamp.Processor.exe");
                }
            }

            return sExePath;
        }

        protected override int RunStampProcessorProcess(string pExePath, string pJsonData)
        {
            string sStampProcOut = null;
            lock (m_oStampProcessorLock)
            {
                if (m_oStampProcessor == null)
                {
                    var sStampStartInfo = new ProcessStartInfo(pExePath)
                    {
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                    };

                    m_oStampProcessor = new Process()
                    {
                        EnableRaisingEvents = true,
                        StartInfo = sStampStartInfo,
                    };
                    m_oStampProcessor.Exited += m_oStampProcessor_Exited;
                    try
                    {
                        m_oStampProcessor.Start();
                    }
                    catch
                    {
                        // Clearing the field after a failed start lets the next call try again;
                        // the caller gets 0.
                        m_oStampProcessor = null;
                        return 0;
                    }
                    // The first output line after start-up is read and discarded, so the response
                    // loop reads only what follows it.
                    m_oStampProcessor.StandardOutput.ReadLine();
                }

                m_oStampProcessor.StandardInput.WriteLine(pJsonData);
                m_oStampProcessor.StandardInput.Flush();

                //Wait for response
                do
                {
                    // Lines without the marker are skipped; null means standard output closed, for
                    // example because the process exited, and the call returns 0.
                    sStampProcOut = m_oStampProcessor.StandardOutput.ReadLine();
                }
                while (sStampProcOut != null && !sStampProcOut.StartsWith("stamp.processor.code"));
                if (sStampProcOut == null)
                {
                    return 0;
                }
            }

            // For an output line "stamp.processor.code|3", the second '|' field gives 3.
            return int.Parse(sStampProcOut.Split('|')[1]);
        }

        /// <summary>
        /// EnableRaisingEvents makes this run when the process exits; taking the same lock means it
        /// waits for any request in progress.
        /// </summary>
        private static void m_oStampProcessor_Exited(object sender, EventArgs e)
        {
            lock (m_oStampProcessorLock)
            {
                m_oStampProcessor = null;
            }
        }
    }
}
