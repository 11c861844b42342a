using System;
using System.IO;
#if NETCORE
// Microsoft.Win32.Registry is not available on NETCORE and Environment.OSVersion returns the wrong thing
#else
using Microsoft.Win32;
#endif
using System.Reflection;
using System.Text;
using System.Collections;

namespace Mirilix.Core.Logger
{
    public class DiskLogger : ILogger
    {
        public const string TRIAL_SERIAL_NUMBER_STRING = "Unregistered";

        public const string WARN_FORMAT = "Warn  : {0} : {1,-45} - {2}{3}";
        public const string ERR_FORMAT = "Error : {0} : {1,-45} - {2}{3}";
        public const string MSG_FORMAT = "      : {0} : {1,-45} - {2}{3}";
        public const string DEBUG_FORMAT = "D     : {0} : {1,-45} - {2}{3}";

        private enum MsgTypeEnu { NONE, MESSAGE, WARNING, ERROR, DEBUG }

        private const string DEFAULT_ERR_EXP_CAT = "Exception";
        private const int INDENT = 1;

        private int m_iIndent;
        private string m_sIndent;
        private object m_oLock;

        private string _logFullFileName = string.Empty;
        private string _logPath = string.Empty;

        private StreamWriter m_oStreamWriter;

        private bool m_bPrecisionTiming;
        private bool m_bDebugMode;
        private Stack m_oLocationStack;

        public DiskLogger()
        {
            m_oLock = new object();
            m_oStreamWriter = null;
            m_bPrecisionTiming = false;
            m_bDebugMode = true;
            m_oLocationStack = new Stack();

            m_sIndent = "";
            m_iIndent = 0;
        }

        ~DiskLogger()
        {
            try
            {
                this.Close();
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Current open log's core folder (ie C:\Users\username\ApplicationData\Mirilix Software\Revu\v20.1.0.32). 
        /// If this cannot be determined then returns string.Empty
        /// </summary>
        public string LogFolder
        {
            get { return _logPath; }
        }

        /// <summary>
        /// Full filepath of current open log. If a log it not currently open, this will return the full filepath ofthe 
        /// last opened file. If no files has ever been opened then will return string.Empty
        /// </summary>
        public string OpenLogFilePath
        {
            get { return _logFullFileName; }
        }

        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return string.Empty;
                }

                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright ?? string.Empty;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return string.Empty;
                }

                return ((AssemblyCompanyAttribute)attributes[0]).Company ?? string.Empty;
            }
        }

        /// <summary>
        /// Opens a log file. The fileName to open must be an absolute filepath
        /// that exists and be writeable by this program
        /// </summary>        
        public bool Open(string fileName, string companyName, string productYear, string fullProductName, string buildNumber, Tuple<string, string>[] additionalHeaderNameValues, bool debugMode = true)
        {
            try
            {
                lock (m_oLock)
                {
                    m_bDebugMode = debugMode;

                    // Make a log files if one has not already been created and opened
                    uint numDupFile = 0;
                    _logFullFileName = fileName;
                    _logPath = Path.GetDirectoryName(_logFullFileName);
                    string baseFilePath = Path.GetFileNameWithoutExtension(_logFullFileName);
                    string extension = Path.GetExtension(_logFullFileName);

                    // Make the directory for logging and a new file to log into
                    if (!Directory.Exists(LogFolder))
                    {
                        Directory.CreateDirectory(LogFolder);
                    }

                    while (m_oStreamWriter == null && numDupFile < 1000)
                    {
                        try
                        {
                            // If the file is too big, create a new log
                            if (File.Exists(_logFullFileName))
                            {
                                FileInfo logInfo = new FileInfo(_logFullFileName);
                                if (logInfo.Length > 1000000)
                                {
                                    // it's too big - create a new log file
                                    int i = 0;
                                    string newLogName = "";
                                    do
                                    {
                                        string fileFragment = string.Format("{0}.old_{1}{2}", baseFilePath, i++, extension);
                                        newLogName = Path.Combine(LogFolder, fileFragment);
                                    }
                                    while (File.Exists(newLogName));

                                    File.Move(_logFullFileName, newLogName);
                                }
                            }


                            // Since we are starting a new log we will stamp it with some key information
                            if (!File.Exists(_logFullFileName))
                            {
                                m_oStreamWriter = File.CreateText(_logFullFileName);

                                string companyStr = "*   " + AssemblyCompany.PadRight(58, ' ') + "*";
                                string copyrightStr = "*   " + AssemblyCopyright.PadRight(58, ' ') + "*";
                                m_oStreamWriter.WriteLine("***************************************************************");
                                m_oStreamWriter.WriteLine("*                                                             *");
                                m_oStreamWriter.WriteLine(companyStr);
                                m_oStreamWriter.WriteLine("*   All Rights Reserved.                                      *");
                                m_oStreamWriter.WriteLine("*                                                             *");
                                m_oStreamWriter.WriteLine(copyrightStr);
                                m_oStreamWriter.WriteLine("*                                                             *");
                                m_oStreamWriter.WriteLine("***************************************************************");
                            }
                            else
                            {
                                m_oStreamWriter = File.AppendText(_logFullFileName);
                            }
                        }
                        catch (Exception)                        
                        {
                            numDupFile++;
                            string newFileName = string.Format("{0}_{1}{2}", baseFilePath, numDupFile, extension);
                            _logFullFileName = Path.Combine(LogFolder, newFileName);
                        }
                    }

                    if (m_oStreamWriter != null)
                    {
                        m_oStreamWriter.WriteLine("");
                        m_oStreamWriter.WriteLine("************************* START EVENT *************************");
                        m_oStreamWriter.WriteLine("");
                        m_oStreamWriter.WriteLine("Open Log File            = " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                        m_oStreamWriter.WriteLine("Timezone                 = " + TimeZoneInfo.Local.DisplayName);
                        m_oStreamWriter.WriteLine("Product                  = " + fullProductName);
                        m_oStreamWriter.WriteLine("Build                    = " + buildNumber);
                        m_oStreamWriter.WriteLine("OS                       = " + GetOSVersion() + " - " + Environment.Version + " " +  GetArchitecture());

                        if (additionalHeaderNameValues != null)
                        {
                            foreach (Tuple<string, string> pair in additionalHeaderNameValues)
                            {
                                const int NAME_FIELD_LEN = 24;
                                string name = pair.Item1;
                                int padding = NAME_FIELD_LEN - name.Length;
                                m_oStreamWriter.Write(name);
                                while (padding-- > 0)
                                {
                                    m_oStreamWriter.Write(" ");
                                }
                                m_oStreamWriter.WriteLine(" = " + pair.Item2);
                            }
                        }

                        m_oStreamWriter.WriteLine("---------------------------------------------------------------");
                        m_oStreamWriter.Flush();
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public void Close()
        {
            if (m_oStreamWriter != null)
            {
                lock (m_oLock)
                {
                    // m_oStreamWriter maybe non-null with a closed stream (depends on where and when a crash occurred) so 
                    // check its BaseStream to know if it is closed or not
                    if (m_oStreamWriter != null && m_oStreamWriter.BaseStream != null && m_oStreamWriter.BaseStream.CanWrite)
                    {
                        try
                        {
                            m_oStreamWriter.WriteLine("");
                            m_oStreamWriter.WriteLine("********************  END EVENT  *******************");
                            m_oStreamWriter.WriteLine("");
                            m_oStreamWriter.Close();
                        }
                        catch
                        {
                        }
                    }

                    m_oStreamWriter = null;
                }
            }
        }

        public bool EnablePrecisionTiming
        {
            get { return m_bPrecisionTiming; }
            set { m_bPrecisionTiming = value; }
        }

        /// <summary>
        /// Begin a log stack block (with indented nested output)
        /// </summary>
        /// <param name="pLocation">typically the calling function name</param>
        public void Begin(string pLocation)
        {
            lock (m_oLock)
            {
                if (m_oLocationStack != null)
                {
                    if (m_bDebugMode)
                    {
                        WriteToStream(MsgTypeEnu.DEBUG, pLocation, "Begin...");
                    }

                    m_oLocationStack.Push(pLocation);
                    m_iIndent = m_oLocationStack.Count;
                    if (m_bDebugMode)
                    {
                        m_sIndent = new string(' ', m_iIndent);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the end of block with a "Result" that typically is an OK/NOTOK
        /// </summary>
        /// <param name="pResult">A simple OK or NOTOK but could be a result code</param>
        public void End(string pResult)
        {
            lock (m_oLock)
            {
                if (m_oLocationStack != null && m_oLocationStack.Count > 0)
                {                    
                    if (pResult == null)
                    {
                        pResult = "";
                    }

                    string sLoc = (string)m_oLocationStack.Pop();
                    m_iIndent = m_oLocationStack.Count;


                    if (m_bDebugMode)
                    {
                        m_sIndent = new string(' ', m_iIndent);
                        WriteToStream(MsgTypeEnu.DEBUG, sLoc, "End : Result = " + pResult);
                    }
                }
                else
                {
                    WriteToStream(MsgTypeEnu.ERROR, null, "Begin and End mismatch!");
                }
            }
        }

        /// <summary>
        /// Logs the end of a block 
        /// </summary>
       public void End()
       {
            lock (m_oLock)
            {
                if (m_oLocationStack != null && m_oLocationStack.Count > 0)
                {
                    string sLoc = (string)m_oLocationStack.Pop();
                    m_iIndent = m_oLocationStack.Count;

                    if (m_bDebugMode)
                    {
                        m_sIndent = new string(' ', m_iIndent);
                        WriteToStream(MsgTypeEnu.DEBUG, sLoc, "End");
                    }
                }
                else
                {
                    WriteToStream(MsgTypeEnu.ERROR, null, "Begin and End mismatch!");
                }
            }
        }


        /// <summary>
        /// Logs a simple general use message.
        /// 
        /// You can think of this like the Application.Exit method which logs some general information but is not a
        /// warning or error.
        /// </summary>
        public void Log(string pMessage)
        {
            WriteToStream(MsgTypeEnu.MESSAGE, "", pMessage);
        }

        public void Log(string pLocation, string pMessage)
        {
            WriteToStream(MsgTypeEnu.MESSAGE, pLocation, pMessage);
        }

        /// <summary>
        /// Logs an exception
        /// </summary>
        /// <param name="pE"> The exception to be logged or NULL.</param>
        public void Err(Exception pE)
        {
            Err(DEFAULT_ERR_EXP_CAT, null, pE);
        }

        /// <summary>
        /// Logs an exception
        /// </summary>
        /// <param name="pLocation">The function where error occurred.</param>
        /// <param name="pMessage">The error message specific to this exception or NULL if not required.</param>
        /// <param name="pE">The exception to be logged or NULL.</param>
        public void Err(string pLocation, string pMessage, Exception pE)
        {
            lock (m_oLock)
            {
                string sMesExc = (pMessage != null ? pMessage + "  " : "") + (pE != null ? pE.Message : "");
                WriteToStream(MsgTypeEnu.ERROR, pLocation, sMesExc);
                if (m_bDebugMode && pE != null)
                {
                    WriteToStream(MsgTypeEnu.DEBUG, pLocation, pE.ToString());
                    if (pE.InnerException != null)
                    {
                        WriteToStream(MsgTypeEnu.DEBUG, pLocation, pE.InnerException.ToString());
                    }

                    if (m_oStreamWriter != null)
                    {
                        m_oStreamWriter.WriteLine();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the logger instance is available for writing.
        /// </summary>
        /// <returns></returns>
        public bool IsAvailable()
        {
            lock (m_oLock)
            {
                return m_oStreamWriter != null && m_oStreamWriter.BaseStream.CanWrite;
            }
        }

        /// <summary>
        /// Logs a warning
        /// </summary>
        /// <param name="pLocation">The function of warning occurrence.</param>
        /// <param name="pMessage">The error warning message.</param>
        public void Warn(string pLocation, string pMessage)
        {
            WriteToStream(MsgTypeEnu.WARNING, pLocation, pMessage);
        }

        /// <summary>
        ///  Log a debug message
        /// </summary>
        /// <param name="pLocation"></param>
        /// <param name="pMessage"></param>
        public void Debug(string pLocation, string pMessage)
        {
            if (m_bDebugMode)
            {
                WriteToStream(MsgTypeEnu.DEBUG, pLocation, pMessage);
            }
        }

        public bool IsDebuggingOn
        {
            get { return m_bDebugMode; }
        }

        /// <summary>
        /// Writes a message without category encoding to the streamwriter.
        /// </summary>
        /// <param name="pMsgType">MessageType</param>
        /// <param name="pLocation">location</param>
        /// <param name="pMessage">message</param>
        private void WriteToStream(MsgTypeEnu pMsgType, string pLocation, string pMessage)
        {
            lock (m_oLock)
            {
                if (m_oStreamWriter != null)
                {
                    string sNow = m_bPrecisionTiming
                        ? DateTime.Now.ToString("MM/dd/yy HH:mm:ss fff")
                        : DateTime.Now.ToString("MM/dd/yy HH:mm:ss");

                    if (pLocation == null)
                    {
                        if (m_oLocationStack != null && m_oLocationStack.Count > 0)
                        {
                            pLocation = (string)m_oLocationStack.Peek();
                        }

                        if (pLocation == null)
                        {
                            pLocation = "";
                        }
                    }

                    if (pMessage == null)
                    {
                        pMessage = "";
                    }

                    switch (pMsgType)
                    {
                        case MsgTypeEnu.NONE:
                            m_oStreamWriter.WriteLine(pMessage);
                            break;
                        case MsgTypeEnu.WARNING:
                            m_oStreamWriter.WriteLine(WARN_FORMAT, sNow, pLocation, m_sIndent, pMessage);
                            break;
                        case MsgTypeEnu.ERROR:
                            m_oStreamWriter.WriteLine(ERR_FORMAT, sNow, pLocation, m_sIndent, pMessage);
                            break;
                        case MsgTypeEnu.MESSAGE:
                            m_oStreamWriter.WriteLine(MSG_FORMAT, sNow, pLocation, m_sIndent, pMessage);
                            break;
                        case MsgTypeEnu.DEBUG:
                            m_oStreamWriter.WriteLine(DEBUG_FORMAT, sNow, pLocation, m_sIndent, pMessage);
                            break;
                    }

                    m_oStreamWriter.Flush();
                }

            }
        }

        public static string GetOSVersion()
        {
            string sOSVersion = string.Empty;

#if NETCORE
            // Microsoft.Win32.Registry is not available on NETCORE and Environment.OSVersion returns the wrong thing
            // So return empty string for now until we decide what to do
#else
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
            if (rk != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(rk.GetValue("ProductName") ?? string.Empty);
                sb.Append(' ');
                sb.Append(rk.GetValue("CurrentVersion") ?? string.Empty);
                sb.Append('.');
                sb.Append(rk.GetValue("CurrentBuildNumber") ?? string.Empty);
                sb.Append(' ');
                sb.Append(rk.GetValue("CSDVersion") ?? string.Empty);
                sOSVersion = sb.ToString();
                rk.Close();
            }
#endif

            return sOSVersion;
        }

        public static string GetArchitecture()
        {
            return Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") + (IntPtr.Size == 4 ? " App=32-bit" : " App=64-bit");
        }

    }
}
