using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Security.Authentication;
using System.Security.Principal;
using Mirilix.Utilities;
using Mirilix.Utilities.Interop;
using AdvApi32 = Mirilix.Core.Utilities.Interop.AdvApi32;
using Kernel32 = Mirilix.Hydra.Job.WindowHandler.Kernel32;

// Library of functions which return data about the status and memory usage
// of the conversion server processes, and can kill and stop the server. Also
// contains log functions.
namespace ServerReporting
{
    /// <summary>
    /// Keeps a process table and earlier CPU times between calls, so one instance gives deltas only
    /// when it is reused.
    /// </summary>
    public class ProcessData
    {
        #region Constants and Variables

        // Constant defining what to return as the username if there was an error getting the real username
        public const string DEFAULT_USERNAME_RETURN = "_unknown_";

        private List<Process> m_oServerProcesses;
        private List<string> m_oMatchingProcessNames;
        private Hashtable m_oProcTimes;
        private DataTable m_oDataTable;

        // Global logging library
        public static Lager log = new Lager();

        #endregion Constants and Variables

        #region Static Methods

        /// <summary>
        /// Returns whether we're running on Win2k
        /// </summary>
        private static bool IsWin2k()
        {
            // OSVERSION.Version.Major returns 5 for Win2k, XP, and Win 2003.
            // All we care about here is whether Win 2k is the operating system,
            // on XP and Win 2003 the code for getting process users is totally different.
            if(Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 0)
                return true;
            // Major 5, minor 0 is Windows 2000; 5.1 and 5.2 take the WTS path.
            return false;
        }

        #endregion Static Methods

        #region Constructor

        public ProcessData()
        {
            m_oServerProcesses = new List<Process>();

            m_oMatchingProcessNames = new List<String>();
            // Names are matched against the lower-cased ProcessName, which has no extension, so
            // entries must be lower case and have no ".exe".
            m_oMatchingProcessNames.AddRange(new string[] {"bbserver", "bbprintsvc", "portmonitor",
                    "acad", "sldworks", "winword", "excel", "powerpnt", "bbservicemime", "bbservicedwf",
                    "bbserviceimage", "bbservicepostscript", "bbserviceacad", "bbservicesolidworks",
                    "bbserviceword", "bbserviceexcel", "bbservicepowerpoint"});

            m_oProcTimes = new Hashtable();
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Builds a table of the server processes with their cpu and memory usage
        /// </summary>
        internal DataTable GetProcessTableData()
        {
            // Refreshes the snapshot first; if enumeration fails the list is empty and every
            // existing row is removed.
            GetProcesses();

            if (m_oDataTable == null)
                InitDataTable();

            List<DataRow> di = new List<DataRow>();
            List<Int32> goodProcs = new List<Int32>();

            // Rows are copied to a list first because removing rows while enumerating Rows throws.
            foreach (DataRow r in m_oDataTable.Rows)
                di.Add(r);

            // Remove data rows for processes that are no longer running
            foreach (DataRow r in di)
            {
                bool bMatchFound = false;

                // Go through all the real processes to find the one for this row
                foreach (Process p in m_oServerProcesses)
                {
                    try
                    {
                        // Matches on pid and a live process; an exception while checking counts as
                        // no match, so the row is dropped.
                        if (p.Id == (Int32)r["pid"] && !p.HasExited)
                        {
                            bMatchFound = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError("GetProcessTableData", null, ex);
                    }
                }

                if (!bMatchFound)
                    m_oDataTable.Rows.Remove(r);
            }

            foreach (Process p in m_oServerProcesses)
            {
                try
                {
                    DataRow workRow = null;
                    bool bFoundData = false;
                    // The pid counts as live even if reading its values fails below, so its CPU
                    // sample is kept.
                    goodProcs.Add(p.Id);

                    // Go through and find the pertinent row if it exists
                    foreach (DataRow r in m_oDataTable.Rows)
                    {
                        if (p.Id == (Int32)r["pid"])
                        {
                            workRow = r;
                            bFoundData = true;
                            break;
                        }
                    }

                    // Set Values
                    Int64 lMem = p.WorkingSet64 / 1024;
                    // Working sets are shown in kilobytes with group separators, for example
                    // 52428800 bytes gives "51,200 K".
                    Int64 lPeakMem = p.PeakWorkingSet64 / 1024;
                    string sMem = lMem.ToString("n0") + " K";
                    string sPeakMem = lPeakMem.ToString("n0") + " K";
                    string sCpu;
                    try
                    {
                        // This can errors sometimes like access denied
                        sCpu = GetCpuUsage(p.Id, p.TotalProcessorTime);
                    }
                    catch
                    {
                        // "--" marks an unreadable CPU value, the same marker GetCpuUsage gives
                        // for values over 100.
                        sCpu = "--";
                    }

                    // If it is a new one add it
                    if (!bFoundData)
                    {
                        // Create a new row
                        DataRow newRow = m_oDataTable.NewRow();

                        newRow["procName"] = p.ProcessName;
                        newRow["pid"] = p.Id;
                        newRow["cpu"] = sCpu;
                        newRow["mem"] = sMem;
                        newRow["peakMem"] = sPeakMem;
                        // The owner is looked up only when the row is created, because the lookup
                        // goes through Win32 calls.
                        newRow["username"] = GetProcessUsername(p.Id);

                        m_oDataTable.Rows.Add(newRow);
                    }
                    else
                    {
                        // Update only if the values have changed
                        if ((string)workRow["cpu"] != sCpu)
                            workRow["cpu"] = sCpu;
                        if ((string)workRow["mem"] != sMem)
                            workRow["mem"] = sMem;
                        if ((string)workRow["peakMem"] != sPeakMem)
                            workRow["peakMem"] = sPeakMem;
                    }
                }
                catch (Exception ex)
                {
                    LogError("GetProcessTableData", "Error updating GridView", ex);
                }
            }

            // Remove extra cpu / mem values from the hash table
            Int32[] sKeys = new Int32[m_oProcTimes.Keys.Count];
            // Keys are copied first because the Hashtable cannot be changed while its key
            // collection is enumerated.
            m_oProcTimes.Keys.CopyTo(sKeys, 0);

            foreach (Int32 surf in sKeys)
            {
                if (!goodProcs.Contains(surf))
                    m_oProcTimes.Remove(surf);
            }

            return m_oDataTable;
        }

        internal bool stopProcess(string pServerUser, string pProcName, string pPid)
        {
            try
            {
                // Creates a file for the bbserver to read - kills the process with the specified pid
                string sTmpDir = GetServerTempPath(pServerUser);
                // Marker file read by the server; FileMode.Create replaces an older request that
                // has not yet been picked up.
                Stream ostrm = File.Open(sTmpDir + @"\" + "processkill.now", FileMode.Create,
                    FileAccess.Write, FileShare.Read);

                StreamWriter writer = new StreamWriter(ostrm);
                // Format is "name:pid", for example "winword:1234".
                writer.Write("{0}:{1}", pProcName, pPid);
                writer.Close();
            }
            catch (Exception e)
            {
                LogError("stopProcess", "Unable to kill process", e);
                return false;
            }

            return true;
        }

        internal bool stopRestartServer(string pServerUser, bool pRestart)
        {
            try
            {
                string sTmpDir = GetServerTempPath(pServerUser);
                string sFile;

                // If the pRestart variable is true, create a file for the bbserver to read -
                // containing a restart command. Otherwise it will create a file containing
                // a stop command.
                if (pRestart)
                    sFile = sTmpDir + @"\" + "restartserver.now";
                else
                    sFile = sTmpDir + @"\" + "stopserver.now";

                // An empty file is enough; the server acts on the file name alone.
                FileStream fs = File.Create(sFile);
                fs.Close();
            }
            catch (Exception e)
            {
                LogError("stopRestartServer", "Unable to start / restart server", e);
                return false;
            }

            return true;
        }

        internal bool testProcessControl(string pServerUser)
        {
            FileStream fs = null;

            try
            {
                string sTmpDir = GetServerTempPath(pServerUser);

                // Creates a file by constructing a random filename.
                string sFile = sTmpDir + @"\" + Path.GetFileName(Path.GetRandomFileName());
                // Tests write access with a random name so no real control file is created by
                // mistake.
                fs = File.Create(sFile);
                fs.Close();

                // If ASP.NET has permissions to create and delete files in the temp directory,
                // it should be able to stop and start the service
                if (File.Exists(sFile))
                {
                    try { File.Delete(sFile); }
                    catch { }
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                // Close may already have run; a second Close is wrapped in its own try.
                if (fs != null)
                {
                    try { fs.Close(); }
                    catch { }
                }
                return false;
            }
        }

        internal static void LogError(string pFunc, string pMsg, Exception pException)
        {
            // Opens and closes the shared logger for each message.
            log.Open("ServerReporting.log", "Mirilix Conversion Server", "N/A");
            log.Err(pFunc, pMsg, pException);
            log.Close();
        }

        internal static void LogDebug(string pFunc, string pMsg)
        {
            log.Open("ServerReporting.log", "Mirilix Conversion Server", "N/A");
            log.Debug(pFunc, pMsg);
            log.Close();
        }

        internal static string GetServerUsername()
        {
            try
            {
                // Get the bbserver process, and determine what user owns it
                Process[] procs = Process.GetProcessesByName("bbserver");
                // If no bbserver is running, procs[0] throws and the guess below is used.
                int pid = procs[0].Id;
                string sUser = GetProcessUsername(pid);
                
                if (sUser == DEFAULT_USERNAME_RETURN)
                    sUser = GuessUsername();
                return sUser;
            }
            catch
            {
                return GuessUsername();
            }
        }

        // If we fail to find the right username by directly examining the bbserver.exe Process,
        // we default to guessing based on which username temp directory has the most log files
        internal static string GuessUsername()
        {
            try
            {
                // Two levels up from the common application data folder is the folder holding
                // every profile, so each subfolder name is taken as a user name.
                string sDir = Path.GetDirectoryName(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)));
                string[] dirs = Directory.GetDirectories(sDir);

                int nMostLogs = 0;
                string sUsernameWithMostLogs = String.Empty;
                List<String> specialFolders = new List<string>();
                // Built-in profile folders, skipped because they are not real accounts.
                specialFolders.Add("All Users");
                specialFolders.Add("Default User");
                specialFolders.Add("LocalService");
                specialFolders.Add("NetworkService");

                for (int i = 0; i < dirs.Length; i++)
                {
                    string sFolderName = Path.GetFileName(dirs[i]);

                    // Ignore these folder names, they aren't user accounts
                    if (!specialFolders.Contains(sFolderName))
                    {
                        // See how many log files there are in the user temp folder
                        string sLogDir = GetServerTempPath(sFolderName);
                        if (Directory.Exists(sLogDir))
                        {
                            int nLogCount = Directory.GetFiles(sLogDir, "*.log", SearchOption.TopDirectoryOnly).Length;
                            // Strictly greater: ties keep the first folder found, and if no folder
                            // has any log the result is the empty string.
                            if (nLogCount > nMostLogs)
                            {
                                nMostLogs = nLogCount;
                                sUsernameWithMostLogs = sFolderName;
                            }
                        }
                    }
                }
                return sUsernameWithMostLogs;
            }
            catch (Exception e)
            {
                log.Err("GuessUsername", null, e);
                return String.Empty;
            }
        }

        // This function inits the table
        private void InitDataTable()
        {
            m_oDataTable = new DataTable();

            m_oDataTable.Columns.Add(new DataColumn("procName", Type.GetType("System.String")));
            m_oDataTable.Columns.Add(new DataColumn("pid", Type.GetType("System.Int32")));
            m_oDataTable.Columns.Add(new DataColumn("cpu", Type.GetType("System.String")));
            m_oDataTable.Columns.Add(new DataColumn("mem", Type.GetType("System.String")));
            m_oDataTable.Columns.Add(new DataColumn("peakMem", Type.GetType("System.String")));
            m_oDataTable.Columns.Add(new DataColumn("username", Type.GetType("System.String")));
        }

        // Find the cpu usage by comparing a running process with it's last check...
        private string GetCpuUsage(Int32 pProcId, TimeSpan pProcTimeTotal)
        {
            Int32 n = 0;
            try
            {
                TimeSpan lastProcTime;

                if (m_oProcTimes.ContainsKey(pProcId))
                    lastProcTime = (TimeSpan)m_oProcTimes[pProcId];
                else
                {
                    lastProcTime = pProcTimeTotal;
                    // The first sample stores the current total, so a new process shows "00".
                    m_oProcTimes.Add(pProcId, pProcTimeTotal);
                }

                // Figure out cpu usage
                TimeSpan diff = pProcTimeTotal.Subtract(lastProcTime);
                m_oProcTimes[pProcId] = pProcTimeTotal;

                // The whole difference in milliseconds is used; for example 1.25 s gives
                // 1250 / 10 = 125.
                n = (Int32)(diff.TotalMilliseconds / 10);
            }
            catch (Exception e)
            {
                LogError("GetCpuUsage", null, e);
            }
            // Values above 100 can't be shown as a percentage, so "--" is returned.
            if (n > 100)
                return "--";
            else
                return n.ToString("00");
        }
        
        // Go through (repeated) window titles and strip the document name.  Not All window titles actually have the document name...
        private string ParseDocumentName(string pApp, string pTitle)
        {
            string res = "N/A";

            switch(pApp.ToLower())
            {
                case "winword":
                    if (pTitle.Contains("-"))
                    {
                        // Keeps the text before the last "-" and drops the space before it; a
                        // title starting with "-" would give -1 and throw.
                        int sn = pTitle.LastIndexOf("-") - 1;
                        res = pTitle.Substring(0, sn);
                    }
                    break;
                case "excel":
                    if (pTitle.Contains("-"))
                    {
                        int sn = pTitle.IndexOf("-") + 2;
                        res = pTitle.Substring(sn, pTitle.Length - sn);
                    }
                    break;
                case "powerpnt":
                    if (pTitle.Contains("-"))
                    {
                        // Skips "- " and one more character after the first dash and drops the
                        // last character of the title.
                        int sn = pTitle.IndexOf("-") + 3;
                        res = pTitle.Substring(sn, pTitle.Length - sn - 1);
                    }
                    break;
                case "acad":
                    if (pTitle.Contains("-"))
                    {
                        // Takes the text inside the last pair of square brackets, then keeps only
                        // the file name.
                        int sn = pTitle.IndexOf("[") + 1;
                        res = pTitle.Substring(sn, pTitle.Length - sn - 1);
                        res = Path.GetFileName(res);
                    }
                    break;
                case "sldworks":
                    if (pTitle.Contains("-"))
                    {
                        int sn = pTitle.IndexOf("-") + 3;
                        res = pTitle.Substring(sn, pTitle.Length - sn - 1);
                    }
                    break;
            }

            return res;
        }

        /// <summary>
        /// Gets the username that owns the process with the given process ID
        /// </summary>
        private static string GetProcessUsername(int pProcId)
        {
            IntPtr hProcess = IntPtr.Zero;
            IntPtr hToken = IntPtr.Zero;
            IntPtr pSid = IntPtr.Zero;

            AdvApi32.TOKEN_USER tokenUser;

            IntPtr pTokenInformationPointer = IntPtr.Zero;

            // Fixed 256-byte buffer for TOKEN_USER; a larger token makes GetTokenInformation fail
            // and the default name is returned.
            int nBufferSize = 256;
            int nUsernameSize = 0;
            int nDomainNameSize = 0;
            int nSidNameUse = 0;

            StringBuilder sbUsername = null;
            StringBuilder sbDomainName = null;

            try
            {
                // Windows 2000 has a slightly different way of getting process users
                if (IsWin2k())
                {
                    hProcess = Kernel32.OpenProcess(Kernel32.OpenProcessEnum.PROCESS_QUERY_INFORMATION, false, (uint)pProcId);

                    // Attempt to get access token
                    if (AdvApi32.OpenProcessToken(hProcess, AdvApi32.TOKEN_DESIRED_ACCESS.TOKEN_QUERY, ref hToken) == 0)
                    {
                        // Get the Win32 error code
                        int nErrorCode = Marshal.GetLastWin32Error();

                        return DEFAULT_USERNAME_RETURN;
                    }
                
                    // Allocate memory for the buffer and get the Token info.
                    pTokenInformationPointer = Marshal.AllocHGlobal(nBufferSize);

                    // Actually gets the token info
                    if (AdvApi32.GetTokenInformation(hToken,
                        AdvApi32.TOKEN_INFORMATION_CLASS.TokenUser,
                        pTokenInformationPointer, nBufferSize,
                        ref nBufferSize) == 0)
                    {
                        // Win32 Error Code
                        int nErrorCode = Marshal.GetLastWin32Error();
                        return DEFAULT_USERNAME_RETURN;
                    }

                    // Create the structure object from the token and store the SID
                    tokenUser = (AdvApi32.TOKEN_USER)Marshal.PtrToStructure(pTokenInformationPointer, 
                        typeof(AdvApi32.TOKEN_USER));

                    // The SID points into the token buffer, so it is used before the finally block
                    // frees that buffer.
                    pSid = tokenUser.User.Sid;
                }

                // XP/2003 way of querying process owners
                else
                {
                    pTokenInformationPointer = WinXPGetSid(pProcId);
                    pSid = pTokenInformationPointer;
                }

                // Determine buffer size.
                AdvApi32.LookupAccountSid(null, pSid, sbUsername, ref nUsernameSize,
                    sbDomainName, ref nDomainNameSize, ref nSidNameUse);

                // Create required StringBuilder Object
                sbUsername = new StringBuilder(nUsernameSize);
                sbDomainName = new StringBuilder(nDomainNameSize);

                // Actually get the user based on the SID
                if (AdvApi32.LookupAccountSid(null, pSid, sbUsername, ref nUsernameSize,
                    sbDomainName, ref nDomainNameSize, ref nSidNameUse) == 0)
                {
                    // Get the Win32 error code
                    int nErrorCode = Marshal.GetLastWin32Error();
                    return DEFAULT_USERNAME_RETURN;
                }
            }
            catch (Exception e)
            {
                // When an exception comes before the builders are created, sbUsername stays null
                // and the default name is returned below.
                LogError("GetProcessUsername", null, e);
            }
            finally
            {
                // Clean up handles
                try
                {
                    // Handles that were never opened are still zero here; the whole cleanup is
                    // wrapped in try so any error from it is ignored.
                    Kernel32.CloseHandle(hProcess);
                    Kernel32.CloseHandle(hToken);
                    Marshal.FreeHGlobal(pTokenInformationPointer);
                }
                catch { }
            }

            // Only reached with builders created by a successful lookup, or null after an
            // exception.
            if (sbUsername == null)
                return DEFAULT_USERNAME_RETURN;
            return sbUsername.ToString();
        }

        // Uses SID lookup instead of grabbing the SID directly from the process
        private static IntPtr WinXPGetSid(int pProcID)
        {
            IntPtr hServer = IntPtr.Zero;
            IntPtr pTokenInformationPointer = IntPtr.Zero;
            IntPtr pTokenOriginalPointer = IntPtr.Zero;

            WtsApi32.WTSProcessInfo oProcInfo;

            uint nCount = 0;
            long nIterator = 0;

            try
            {
                hServer = WtsApi32.WTSOpenServer(Environment.MachineName);
                if (hServer == IntPtr.Zero)
                {
                    Console.WriteLine(Marshal.GetLastWin32Error());
                    return IntPtr.Zero;
                }

                // Level 0 and version 1 ask for the plain WTS_PROCESS_INFO array.
                if (WtsApi32.WTSEnumerateProcesses(hServer, 0, 1, ref pTokenInformationPointer, ref nCount))
                {
                    // Move anchor to beginning of the list
                    pTokenOriginalPointer = pTokenInformationPointer;

                    // Loop through the list
                    for (int i = 0; i < nCount; i++)
                    {
                        // Get the process info
                        oProcInfo = (WtsApi32.WTSProcessInfo)Marshal.PtrToStructure(pTokenInformationPointer,
                            typeof(WtsApi32.WTSProcessInfo));

                        // Get the next process info in the structure
                        nIterator = pTokenInformationPointer.ToInt64() +
                            Marshal.SizeOf(oProcInfo);

                        pTokenInformationPointer = new IntPtr(nIterator);

                        // If this is the right process, get the SID..
                        if (oProcInfo.ProcessId == pProcID)
                            return CopySid(oProcInfo.pUserSid);
                    }
                }
            }
            catch (Exception e)
            {
                LogError("WinXPGetSid", null, e);
            }
            finally
            {
                // Clean up handles
                WtsApi32.WTSFreeMemory(pTokenOriginalPointer);
                WtsApi32.WTSCloseServer(hServer);
            }

            // Failed
            return IntPtr.Zero;
        }

        // Copies a SID into memory from AllocHGlobal, to be released with FreeHGlobal
        private static IntPtr CopySid(IntPtr pSid)
        {
            if (pSid == IntPtr.Zero)
                return IntPtr.Zero;
            SecurityIdentifier oSid = new SecurityIdentifier(pSid);
            byte[] abSid = new byte[oSid.BinaryLength];
            oSid.GetBinaryForm(abSid, 0);
            IntPtr pCopy = Marshal.AllocHGlobal(abSid.Length);
            Marshal.Copy(abSid, 0, pCopy, abSid.Length);
            return pCopy;
        }

        // Save processes that the bbserver uses for instantaneous snapshot
        private void GetProcesses()
        {
            try
            {
                m_oServerProcesses.Clear();

                Process[] ps = Process.GetProcesses();
                foreach (Process p in ps)
                {
                    // Process names are lowered so they match the lower-case list.
                    if (m_oMatchingProcessNames.Contains(p.ProcessName.ToLower()))
                        m_oServerProcesses.Add(p);
                }
            }
            catch (Exception e)
            {
                LogError("GetProcesses", null, e);
            }
        }

        /// <summary>
        /// This function returns the special directory where the internal bbserver creates its temp files. The parameter
        /// pServerUser is the username of the user that the bbserver.exe is running under. The directory is derived from
        /// the temp path of this (ASP.NET worker) process by substituting the machine name and username with the
        /// bbserver username.
        /// </summary>
        public static string GetServerTempPath(string pServerUser)
        {
            // Usual location - appdata / mirilix
            string sTemp = Path.GetTempPath() + @"Mirilix Software\";

            // The path is derived by putting the server user's name in place of this worker's own
            // user name in its temp path.
            string sMachine = Environment.MachineName;
            string sUsername = Environment.UserName;
            
            // Windows 2003 has a special TEMP folder location.
            if (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 2)
            {
                try
                {
                    // On Windows 2003 (5.2), the path is built from the profiles root instead of
                    // from text replacement.
                    sTemp = Path.GetDirectoryName(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)));
                    return String.Format(@"{0}\{1}\Local Settings\Temp\{2}",
                        sTemp, pServerUser, @"Mirilix Software\");
                }
                catch { }
            }

            // Win2k / XPPro - the SYSTEM temp directory
            string sRes = sTemp.Replace(sMachine + @"\" + sUsername, pServerUser).Replace(sUsername, pServerUser);
            return sRes;
        }

        #endregion Public Methods
    }
}
