/*
 * Process-wide singleton that appends timestamped lines to a log file. setLoggerId must run first
 * to create the folder and open the file; until then write drops messages silently. EndLogging,
 * also run by the finalizer, closes the file and turns writing off.
 */
using System;
using System.IO;
using System.Text;

namespace CalvoNia.Utils
{
    public class Logger
    {
        /// <summary>
        /// volatile so the unlocked null check in Instance never sees a partly built instance.
        /// </summary>
        private static volatile Logger instance;
        private static object syncRoot = new Object();
        private TextWriter textWriter;
        private bool bIsInitialized;
        // Log folder name
        private string logFolderName;
        // Log file identifier
        private string loggerId;
        // log file fullname
        private string logfilename;

        //Constructor
        private Logger()
        {
        }

        // Destructor
        ~Logger()
        {
            EndLogging();
        }

        // Singleton Pattern
        public static Logger Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // The second check stops two threads that both saw null from each creating
                        // an instance.
                        if (instance == null)
                            instance = new Logger();
                    }
                }

                return instance;
            }
        }


        //Initialize Log component
        public void setLoggerId(string logFolderName, string loggerId)
        {
            this.logFolderName = logFolderName;
            this.loggerId = loggerId;
            string brootFolder = @"C:\ProgramData\Mirilix";
            if (!System.IO.Directory.Exists(brootFolder))
            {
                System.IO.Directory.CreateDirectory(brootFolder);
            }
            string foldername = brootFolder + @"\" + logFolderName;
            if (!System.IO.Directory.Exists(foldername))
            {
                System.IO.Directory.CreateDirectory(foldername);
            }
            string pathname = foldername + @"\" + loggerId + "_" + DateTime.Now.ToString("MM_dd_yy---HH_mm_ss") + "_assimilation.log";
            System.Console.WriteLine("INFO : Log file:  " + pathname);
            logfilename = pathname;
            lock (syncRoot)
            {
                // A repeated setLoggerId closes the previous file before opening the new one.
                if (textWriter != null) textWriter.Close();
                textWriter = new StreamWriter(pathname);
                bIsInitialized = true;
            }
        }

        // Write message in log file
        public void write(string msgType, string msg)
        {
            if (!bIsInitialized) return;
            // The line "timestamp ---- type ---- message" is built outside the lock.
            StringBuilder sb = new StringBuilder(DateTime.Now.ToString("MM_dd_yy---HH_mm_ss"));
            sb.Append(" ---- ");
            sb.Append(msgType);
            sb.Append(" ---- ");
            sb.Append(msg);
            lock (syncRoot)
            {
                // Re-checked under the lock because EndLogging may have closed the writer since
                // the first check.
                if (!bIsInitialized) return;
                textWriter.WriteLine(sb);
                textWriter.Flush();
            }
        }

        // stop logging and close log file
        public void EndLogging()
        {
            lock (syncRoot)
            {
                bIsInitialized = false;
                // Exceptions are swallowed so this also completes when no file was ever opened or
                // it is already closed.
                try
                {
                    textWriter.Flush();
                    textWriter.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        // Get Log file fullname
        public string GetLogFileFullName()
        {
            return logfilename;
        }
    }
}
