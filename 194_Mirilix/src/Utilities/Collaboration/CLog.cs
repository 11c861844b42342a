/*
 * Appends text lines to a log file kept in a fixed subfolder of the system temp directory. The
 * static constructor creates that folder and sets a default file name, and assigning LogFileName
 * later points the path at another file in the same folder. Each Append takes a shared lock, opens
 * the file for appending or creates it, writes and flushes every line, then closes it, swallowing
 * any I/O exception. AppendWithDate stamps each line before handing the lines to Append.
 */
using System;
using System.IO;



namespace Mirilix.Utilities.Collaboration
{
    /// <summary>
    /// Write logs in the special log file.
    /// </summary>
    public class CLog
    {

        #region Static init

        /// <summary>
        /// Full path that every Append opens afresh; it is set by the static constructor and by the
        /// LogFileName setter.
        /// </summary>
        private static string fFullLogFilePath = null;
        private readonly static Object fLock = new Object();

        protected static string logFileName = String.Empty;

        /// <summary>
        /// Get and set a log file name.
        /// Set a file name will change a Temp path dynamically.
        /// </summary>
        public static string LogFileName
        {
            get
            {
                return logFileName;
            }
            set
            {
                logFileName = value;

                // Rebuilds the path under the same temp subfolder as the static constructor; the
                // folder itself is only created there.
                var appTempPath = Path.GetTempPath() + StringDecoder.Decode("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ");

                fFullLogFilePath = Path.Combine(appTempPath, LogFileName);
            }
        }



        

        #endregion         
       
        #region Init

        static CLog()
        {
            var appTempPath = Path.GetTempPath() + StringDecoder.Decode("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ");
            // Any exception while creating the folder is swallowed, and Append's own catch then
            // absorbs a failed open.
            try
            {
                if (!Directory.Exists(appTempPath))
                {
                    Directory.CreateDirectory(appTempPath);
                }
            }
            catch
            {
            }

                                           
            fFullLogFilePath = Path.Combine(appTempPath, StringDecoder.Decode("ᒬᓘᓕᓕᓊᓋᓘᓛᓊᓝᓒᓘᓗᒗᓕᓘᓐ"));
            
        }

       


        #endregion

        #region Write region


        /// <summary>
        /// Writer shared by all calls, opened by Init and closed by Close within each Append while
        /// fLock is held.
        /// </summary>
        private static StreamWriter writer;


        protected static void Init()
        {
            try
            {
                // Appends to an existing file and otherwise creates a new one.
                if (File.Exists(CLog.fFullLogFilePath))
                    writer = File.AppendText(fFullLogFilePath);
                else
                    writer = File.CreateText(fFullLogFilePath);
            }
            catch       // file might be locked by vista (and windows in general)... shouldn't stop the app
            {
            }
        }


        protected static void Close()
        {
            if (writer != null)
                writer.Close();
        }

        /// <summary>
        /// Lock and write logs.        
        /// </summary>
        public static void Append(params String[] pLines)
        {
            lock (fLock)
            {
                // Opening and closing the file on each call means no handle stays open between
                // writes.
                Init();

                try
                {
                    if (writer != null)
                    {

                        foreach (string line in pLines)
                            writer.WriteLine(line);

                        writer.Flush();

                    }
                }
                catch     // file might be locked by vista (and windows in general)... shouldn't stop the app
                {
                }
                finally
                {
                    try
                    {
                        Close();
                    }
                    catch
                    {
                    }
                }
            }
        }


        public static void AppendWithDate(params String[] pLines)
        {
            // Prefixes each entry in place with the current UTC time and a separator, so the
            // caller's array is changed.
            for (int i = 0; i < pLines.Length; i++)
            {
                pLines[i] = DateTime.UtcNow + StringDecoder.Decode("ᒣ") + pLines[i];
            }

            CLog.Append(pLines);
        }

        #endregion       



    }   
}
