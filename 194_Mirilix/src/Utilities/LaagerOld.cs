/*
 * Writes a session log file in a folder under the user's temp directory and tracks nested
 * Begin/End calls. Open must run first: it reads the debug flag from the registry, moves an
 * oversized old file aside, opens or creates the file, and writes a session header. Close writes a
 * footer and drops the writer, and the finalizer calls Close if the writer is still open. Begin
 * pushes a location onto a stack and End pops it, keeping depth and indent in step with the stack
 * count. Most methods take one shared lock object, and Log, Warn, Err and Debug pass each message
 * to WriteToLog with a numeric level.
 */
namespace Mirilix.Utilities
{
    using Mirilix.Utilities.Brand;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    public partial class LaagerOld
    {
        private string logDirectory;
        private string logFilePath;
        private int depth;
        private string indent;
        /// <summary>
        /// The single lock object that Open, Close, Begin, End, Err, Show, IsAvailable,
        /// SetDebugFlag and the finalizer all take. Monitor is reentrant, so Open can call
        /// SetDebugFlag, and SetDebugFlag can call Err, while the lock is already held.
        /// </summary>
        private object LyricsSync;
        /// <summary>
        /// Null until Open succeeds and again after Close. Methods that use it directly check for
        /// null first.
        /// </summary>
        private StreamWriter writer;
        private bool precisionTiming;
        private bool debugEnabled;
        /// <summary>
        /// Holds the location strings passed to Begin. Its Count is the nesting depth, and End pops
        /// them in reverse order.
        /// </summary>
        private Stack locationStack;

        /// <summary>
        /// Starts closed, with debug off and an empty stack. Nothing is written until Open creates
        /// a writer.
        /// </summary>
        public LaagerOld()
        {
            this.LyricsSync = new object();
            this.logFilePath = "";
            this.logDirectory = "";
            this.writer = null;
            this.precisionTiming = false;
            this.debugEnabled = false;
            this.locationStack = new Stack();
            this.indent = "";
            this.depth = 0;
        }

        /// <summary>
        /// Takes the lock and closes a writer that is still open, so the footer is written even
        /// when Close was never called. Any exception is swallowed, so finalization cannot fail.
        /// </summary>
        ~LaagerOld()
        {
            try
            {
                object lyricsSync;
                Monitor.Enter(lyricsSync = this.LyricsSync);
                try
                {
                    if (this.writer != null)
                    {
                        this.Close();
                    }
                }
                finally
                {
                    Monitor.Exit(lyricsSync);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Debug output is on only when the per-user value "DebugLaager" is the integer 1. A
        /// missing key leaves the flag unchanged, and a missing value falls back to 0, which turns
        /// debug off.
        /// </summary>
        private void SetDebugFlag()
        {
            object lyricsSync;
            Monitor.Enter(lyricsSync = this.LyricsSync);
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\Revu");
                if (key != null)
                {
                    try
                    {
                        // The cast to int throws if the value is stored as another type, such as a
                        // string. The catch then turns debug on and reports the failure through
                        // Err, which still runs while this method holds the lock.
                        this.debugEnabled = ((int) key.GetValue("DebugLaager", 0)) == 1;
                    }
                    catch (Exception exception)
                    {
                        this.debugEnabled = true;
                        this.Err("Mirilix.Utilities.Laager.SetDebugFlag", "", exception);
                    }
                    key.Close();
                }
            }
            finally
            {
                Monitor.Exit(lyricsSync);
            }
        }

        public void Begin(string pLocation)
        {
            object lyricsSync;
            Monitor.Enter(lyricsSync = this.LyricsSync);
            try
            {
                if (this.locationStack != null)
                {
                    if (this.debugEnabled)
                    {
                        // This is written before the push, so the Beginning line uses the indent
                        // of the enclosing level. For example, the first Begin writes with indent
                        // "" and then sets depth to 1 and indent to one space.
                        this.WriteToLog(4, pLocation, "Beginning............");
                    }
                    this.locationStack.Push(pLocation);
                    this.depth = this.locationStack.Count;
                    if (this.debugEnabled)
                    {
                        // The indent is rebuilt only in debug mode. With debug off it keeps its
                        // last value, but depth still follows the stack.
                        this.indent = new string(' ', this.depth);
                    }
                }
            }
            finally
            {
                Monitor.Exit(lyricsSync);
            }
        }

        /// <summary>
        /// The writer is tested once without the lock, to skip locking when already closed, and
        /// again inside the lock because another thread may have closed it in between.
        /// </summary>
        public void Close()
        {
            if (this.writer != null)
            {
                object lyricsSync;
                Monitor.Enter(lyricsSync = this.LyricsSync);
                try
                {
                    // Writing the footer is attempted only if the stream can still accept data.
                    // Failures are ignored, and the writer is cleared afterwards in every case, so
                    // IsAvailable reports false after this.
                    if (((this.writer != null) && (this.writer.BaseStream != null)) && this.writer.BaseStream.CanWrite)
                    {
                        try
                        {
                            this.writer.WriteLine("");
                            this.writer.WriteLine("-----------------  END  Log -----------------");
                            this.writer.WriteLine("");
                            this.writer.Close();
                        }
                        catch
                        {
                        }
                    }
                    this.writer = null;
                }
                finally
                {
                    Monitor.Exit(lyricsSync);
                }
            }
        }

        /// <summary>
        /// Pops the most recent Begin location. The indent is recomputed for the new, smaller depth
        /// before writing, so the End line gets the same indent as its Beginning line. For example,
        /// after one Begin, End returns depth to 0 and indent to "".
        /// </summary>
        public void End()
        {
            string str;
            object lyricsSync;
            Monitor.Enter(lyricsSync = this.LyricsSync);
            try
            {
                if ((this.locationStack != null) && (this.locationStack.Count > 0))
                {
                    str = (string) this.locationStack.Pop();
                    this.depth = this.locationStack.Count;
                    if (this.debugEnabled)
                    {
                        this.indent = new string(' ', this.depth);
                        this.WriteToLog(4, str, "End");
                        // The early return still runs the finally block, so the lock is released.
                        return;
                    }
                }
                else
                {
                    // An End with no matching Begin is reported at level 3 whatever the debug
                    // setting, while a balanced End in non-debug mode pops silently.
                    this.WriteToLog(3, null, "Unbalanced calls to Begin/End");
                }
            }
            finally
            {
                Monitor.Exit(lyricsSync);
            }
        }

        /// <summary>
        /// Same as End, but the popped location is logged with the result appended. A null result
        /// becomes an empty string, giving "End: ".
        /// </summary>
        public void End(string pResult)
        {
            string str;
            object lyricsSync;
            Monitor.Enter(lyricsSync = this.LyricsSync);
            try
            {
                if ((this.locationStack != null) && (this.locationStack.Count > 0))
                {
                    if (pResult == null)
                    {
                        pResult = "";
                    }
                    str = (string) this.locationStack.Pop();
                    this.depth = this.locationStack.Count;
                    if (this.debugEnabled)
                    {
                        this.indent = new string(' ', this.depth);
                        this.WriteToLog(4, str, "End: " + pResult);
                        return;
                    }
                }
                else
                {
                    this.WriteToLog(3, null, "Unbalanced calls to Begin/End");
                }
            }
            finally
            {
                Monitor.Exit(lyricsSync);
            }
        }

        /// <summary>
        /// Always writes one level-3 line. In debug mode it also writes the full exception text and
        /// any inner exception at level 4, followed by a blank line.
        /// </summary>
        public void Err(string pLocation, string pMessage, Exception pE)
        {
            string message;
            object lyricsSync;
            Monitor.Enter(lyricsSync = this.LyricsSync);
            try
            {
                // Joins the caller text and the exception message. For example, "Save failed" and
                // "Disk full" give "Save failed. Disk full". An empty but non-null message still
                // adds the separator, giving ". Disk full", and a null exception leaves only "Save
                // failed. ".
                message = ((pMessage != null) ? (pMessage + ". ") : "") + ((pE != null) ? pE.Message : "");
                this.WriteToLog(3, pLocation, message);
                if (this.debugEnabled && (pE != null))
                {
                    this.WriteToLog(4, pLocation, pE.ToString());
                    if (pE.InnerException != null)
                    {
                        this.WriteToLog(4, pLocation, pE.InnerException.ToString());
                    }
                    if (this.writer != null)
                    {
                        this.writer.WriteLine();
                    }
                }
            }
            finally
            {
                Monitor.Exit(lyricsSync);
            }
        }

        /// <summary>
        /// Log, Warn and Debug take no lock themselves and pass levels 1, 2 and 4 to WriteToLog.
        /// Debug writes only when the registry flag was on at Open.
        /// </summary>
        public void Log(string pMessage)
        {
            this.WriteToLog(1, "", pMessage);
        }

        public void Log(string pLocation, string pMessage)
        {
            this.WriteToLog(1, pLocation, pMessage);
        }

        /// <summary>
        /// Always returns true, even if no writer could be created or an exception was swallowed,
        /// so callers should use IsAvailable to check that logging works.
        /// </summary>
        public bool Open(string FileName, string AppName, string SerialNumber)
        {
            string path;
            int num2;
            FileInfo creationTime;
            object lyricsSync;
            try
            {
                int num;
                Monitor.Enter(lyricsSync = this.LyricsSync);
                try
                {
                    // A null serial number is replaced with a fixed encoded default, which then
                    // appears in the header.
                    if (SerialNumber == null)
                    {
                        SerialNumber = LookupStrings.DecodeString("ᒾᓗᓛᓎᓐᓒᓜᓝᓎᓛᓎᓍ");
                    }
                    num = 0;
                    this.SetDebugFlag();
                    // GetTempPath ends with a separator, so the folder sits directly inside the
                    // temp directory. It is created on first use.
                    this.logDirectory = Path.GetTempPath() + "Revu_Logs";
                    if (!Directory.Exists(this.logDirectory))
                    {
                        Directory.CreateDirectory(this.logDirectory);
                    }
                    this.logFilePath = this.logDirectory + @"\" + FileName;
                    // Retries up to 1000 times. Each failure, such as another process holding the
                    // file, switches to a numbered name: "app.log" becomes "app_1.log", then
                    // "app_2.log".
                    while ((this.writer == null) && (num < 0x3e8))
                    {
                        try
                        {
                            if (File.Exists(this.logFilePath))
                            {
                                creationTime = new FileInfo(this.logFilePath);
                                // Files larger than 1,000,000 bytes are moved aside before
                                // opening. For "app.log" the first choice is "app" plus the fixed
                                // previous-log suffix. If that exists, the count is inserted
                                // before the suffix, 1, 2 and so on, until an unused name is
                                // found.
                                if (creationTime.Length > 0xf4240L)
                                {
                                    path = this.logDirectory + @"\" + Path.GetFileNameWithoutExtension(FileName) + "RevuPrevious.log";
                                    num2 = 1;
                                    while (File.Exists(path))
                                    {
                                        path = string.Format("{0}{1}RevuPrevious.log", Path.Combine(this.logDirectory, Path.GetFileNameWithoutExtension(FileName)), num2++);
                                    }
                                    File.Move(this.logFilePath, path);
                                }
                            }
                            // The banner header is written only when the file is new, including
                            // right after a rollover. An existing smaller file is appended to and
                            // receives only the BEGIN block below.
                            if (!File.Exists(this.logFilePath))
                            {
                                this.writer = File.CreateText(this.logFilePath);
                                string str2 = BrandManager.CompanyNameLong.ToUpper();
                                this.writer.WriteLine("//////////////////////////////////////////////////////////////////////////////////////");
                                this.writer.WriteLine(LookupStrings.DecodeString("ᒓᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒓ"));
                                this.writer.WriteLine("///////////////////////////////////// " + str2 + " /////////////////////////////////////////");
                                this.writer.WriteLine("/////////////////////////////// http://www.mirilix.com ///////////////////////////////////");
                                this.writer.WriteLine(LookupStrings.DecodeString("ᒓᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒓ"));
                                this.writer.WriteLine(LookupStrings.DecodeString("ᒓᒉᒉᒉᒬᓘᓙᓢᓛᓒᓐᓑᓝᒉᒛᒙᒙᒛᒖᒛᒙᒚᒞᒉᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᒕᒉᒲᓗᓌᒗᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒓ"));
                                this.writer.WriteLine(LookupStrings.DecodeString("ᒓᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒉᒓ"));
                                this.writer.WriteLine("//////////////////////////////////////////////////////////////////////////////////////");
                            }
                            else
                            {
                                this.writer = File.AppendText(this.logFilePath);
                            }
                        }
                        catch (Exception)
                        {
                            num++;
                            this.logFilePath = this.logDirectory + @"\" + Path.GetFileNameWithoutExtension(FileName) + "_" + num.ToString() + Path.GetExtension(FileName);
                        }
                    }
                    // The session block is written only when the loop produced a writer. After
                    // 1000 failures, Open quietly leaves logging unavailable.
                    if (this.writer != null)
                    {
                        string str3 = "";
                        try
                        {
                            // Reads the Version value from two machine registry keys and joins
                            // them. For example, "1.0" and "2.0" give "1.0 - 2.0". Any registry
                            // failure is ignored, which leaves the string empty, so no Build line
                            // is written.
                            StringBuilder builder = new StringBuilder();
                            RegistryKey key2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx\Revu_DEV", false);
                            if (key2 != null)
                            {
                                builder.Append((string) key2.GetValue("Version"));
                                key2.Close();
                            }
                            key2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\.NETFramework\v2.0.50727\AssemblyFoldersEx\Revu_DEV\3D_BUILD", false);
                            if (key2 != null)
                            {
                                if (builder.Length > 0)
                                {
                                    builder.Append(" - ");
                                }
                                builder.Append((string) key2.GetValue("Version"));
                                key2.Close();
                            }
                            str3 = builder.ToString();
                        }
                        catch
                        {
                        }
                        this.writer.WriteLine("");
                        this.writer.WriteLine("//////////////////////////////////  BEGIN  Log ////////////////////////////////");
                        this.writer.WriteLine("");
                        this.writer.WriteLine(String.Format("Start Time:      {0}",       DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));
                        this.writer.WriteLine(String.Format("Application:     {0}",       AppName));
                        this.writer.WriteLine(String.Format("Serial Number:   {0}",       SerialNumber));
                        // The bitness comes from pointer size: IntPtr.Size of 4 means a 32-bit
                        // process, and any other size is reported as 64-bit.
                        this.writer.WriteLine(String.Format("Environment:     Windows {0} .NET {1} {2} {3}", VersionUtil.OSVersionString, 
                                                                                                             Environment.Version.ToString(), 
                                                                                                             Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE").ToString(), 
                                                                                                             (IntPtr.Size == 4) ? "(32-bit)" : "(64-bit)"));
                        if (!string.IsNullOrEmpty(str3))
                        {
                            this.writer.WriteLine(String.Format("Build:     {0}", str3));
                        }
                        this.writer.WriteLine("////////////////////////////////////////////////////////////////////////////");
                        // Flushing here puts the session header on disk right away rather than
                        // waiting for the next buffered write.
                        this.writer.Flush();
                    }
                }
                finally
                {
                    Monitor.Exit(lyricsSync);
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// A null or empty name opens the current log file, and any other name is taken as relative
        /// to the log directory. Returns true only when the file exists and the editor process was
        /// started.
        /// </summary>
        public bool Show(string FileName)
        {
            string fileName = "";
            object lyricsSync;
            try
            {
                Monitor.Enter(lyricsSync = this.LyricsSync);
                try
                {
                    fileName = "";
                    if ((FileName == null) || (FileName == ""))
                    {
                        fileName = this.logFilePath;
                    }
                    else
                    {
                        fileName = this.logDirectory + @"\" + FileName;
                    }
                    if (File.Exists(fileName))
                    {
                        bool flag = false;
                        if (!flag)
                        {
                            using Process process = new Process();
                            // Disposing the Process object at the end of the block releases only
                            // its handle, so the started editor keeps running.
                            process.StartInfo.FileName = "notepad.exe";
                            process.StartInfo.Arguments = "\"" + fileName + "\"";
                            process.Start();
                        }
                        return true;
                    }
                }
                finally
                {
                    Monitor.Exit(lyricsSync);
                }
            }
            catch (Exception)
            {
            }
            // Reached when the file does not exist or an exception was swallowed, such as a
            // failure to start the editor.
            return false;
        }

        public bool IsAvailable()
        {
            // Locked so that Close on another thread cannot clear the writer between the check
            // and its use.
            lock (this.LyricsSync)
            {
                return ((this.writer != null) && this.writer.BaseStream.CanWrite);
            }
        }

        public void Warn(string pLocation, string pMessage)
        {
            this.WriteToLog(2, pLocation, pMessage);
        }

        public void Debug(string pLocation, string pMessage)
        {
            if (this.debugEnabled)
            {
                this.WriteToLog(4, pLocation, pMessage);
            }
        }

        public bool EnablePrecisionTiming
        {
            get
            {
                return this.precisionTiming;
            }
            set
            {
                this.precisionTiming = value;
            }
        }

        /// <summary>
        /// Stays false until Open reads the registry flag and keeps that value until the next Open.
        /// </summary>
        public bool IsDebugingOn
        {
            get
            {
                return this.debugEnabled;
            }
        }
    }
}
