using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using Mirilix.Windows.Utilities.Interop;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Text;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.Utilities.Server
{
    public static class ServerUtil
    {
        #region Constants

        #region Registry Konstants

        /// <summary>
        /// The registry key branch from which the printer client settings are read (also from HKCU).
        /// </summary>
        public const string KEY_REG_PRINT_CLIENT_BRANCH = @"Software\Mirilix Software\2019\Brewery\V45\BBPrintClient";

        public const string KEY_REG_DEBUG_BRANCH        = @"Software\Mirilix Software";

        /// <summary>
        /// The key name for the hostname setting.
        /// </summary>
        public const string KEY_HOSTNAME                = "serverName";
        /// <summary>
        /// The key name for the port setting.
        /// </summary>
        public const string KEY_PORT                    = "portNumber";
        /// <summary>
        /// The key name for the overwrite file setting.
        /// </summary>
        public const string KEY_SKIP_OVERWRITE          = "overwritePrompt";
        public const string KEY_OPEN_VIEWER             = "OpenInViewer";
        public const string KEY_COMPRESSION_LEVEL       = "CompressionLevel";
        public const string KEY_TEMP_FOLDER             = "TempFolder";
        public const string KEY_BBSERVICE_REMOTING_PORT = "bbservremotingport";
        public const string KEY_API_REMOTING_PORT       = "apiremotingport";
        public const string KEY_DEBUG                   = "DEBUG";
        #endregion Registry Konstants
        #region Server List Konstants

        /// <summary>
        /// This is appended to the CommonApplicationData folder path.
        /// </summary>
        private const string SERVER_LIST_PATH_SUFFIX    = @"\Mirilix Software\Server";
        public const string SERVER_LIST_FILENAME        = "BbServerList.xml";

        private const string XML_SERVER_LIST    = "ServerList";
        private const string XML_SERVER_INFO    = "ServerInfo";
        private const string XML_SERVER_NAME    = "ServerName";
        private const string XML_RANDOM_ACCESS  = "RandomAccess";
        private const string XML_PORT           = "Port";
        #endregion Server List Konstants

        #region Additional Konstants

        public const string LNK_SERVER_STOP = "Mirilix Q Stop.lnk";
        public const string LNK_SERVER_START = "Mirilix Q Start.lnk";
        public const string LNK_SERVER_START_QUIET = "Mirilix Q Start - Quiet.lnk";
		public const string LNK_SERVER_START_DISPLAY = "Mirilix Q Start - Display.lnk";

        public const string MIRILIX_SOFTWARE = "\\Mirilix Software";
        public const string BASE_SERVER_KEY = "SOFTWARE\\Mirilix Software\\Server";

        private const string ALL_USERS_PROFILE = "ALLUSERSPROFILE";
        private const string SHELL_FOLDERS_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders";
        private const string COMMON_PROGRAMS = "Common Programs";

        private static string m_sBbStartMenuPath = "";

        private const string SPECIAL_LOGGING_KEY = "additionaldebuglogging";

        /// <summary>
        /// -1 means the value has not been read yet. Once 0 or 1, it is cached for the life of the
        /// process.
        /// </summary>
        private static int m_iSpecialServerLoggingEnabled = -1;

        #endregion Additional Konstants

        #endregion Constants

        #region Properties

        public static bool SpecialServerLoggingEnabled
        {
            get
            {
                if (m_iSpecialServerLoggingEnabled < 0)
                {
                    try
                    {
                        RegistryKey pServer = Registry.LocalMachine.OpenSubKey(ServerUtil.BASE_SERVER_KEY);

                        if (pServer != null)
                        {
                            // The value must be a DWORD, because any other type throws on the cast
                            // and turns logging off. When the key is missing the field stays -1,
                            // so the next call reads the registry again.
                            object oValue = pServer.GetValue(ServerUtil.SPECIAL_LOGGING_KEY);
                            if (oValue != null)
                                m_iSpecialServerLoggingEnabled = ((int)oValue != 0) ? 1 : 0;

                            pServer.Close();
                        }

                        return m_iSpecialServerLoggingEnabled == 1;
                    }
                    catch
                    {
                        m_iSpecialServerLoggingEnabled = 0;
                        return false;
                    }
                }
                else
                {
                    return m_iSpecialServerLoggingEnabled == 1;
                }
            }
        }

        public static string BbStartMenuPath
        {
            get
            {
                // The path is cached before its folder is created. After a creation failure this
                // call returns null and clears the cache, so later calls try again.
                if (m_sBbStartMenuPath == "")
                {
                    string sFriendly = "";
                    RegistryKey pShPath = Registry.LocalMachine.OpenSubKey(SHELL_FOLDERS_KEY);

                    if (pShPath != null)
                    {
                        sFriendly = (string)pShPath.GetValue(COMMON_PROGRAMS);
                        pShPath.Close();
                    }

                    // test for null or empty because XP OS does not have Shell Folder registry key
                    if (string.IsNullOrEmpty(sFriendly))
                    {
                        // use generic folder path (substitute with correct language string equivalent)
                        string sProgramsEnglish = Environment.GetFolderPath(Environment.SpecialFolder.Programs);

                        // This takes the last two segments of the per-user Programs path (for
                        // example "Start Menu\Programs") and roots them under the all-users
                        // profile.
                        string sStartElement = Path.GetFileName(Path.GetDirectoryName(sProgramsEnglish)) + "\\" +
                                               Path.GetFileName(sProgramsEnglish);

                        sFriendly = Environment.GetEnvironmentVariable(ALL_USERS_PROFILE) + "\\" + sStartElement;
                    }

                    // check if we found a valid path
                    if (sFriendly == "")
                    {
                        return null;
                    }

                    m_sBbStartMenuPath = sFriendly + MIRILIX_SOFTWARE;

                    if (!Directory.Exists(m_sBbStartMenuPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(m_sBbStartMenuPath);
                        }
                        catch
                        {
                            m_sBbStartMenuPath = "";
                            return null;
                        }
                    }
                }
                return m_sBbStartMenuPath;
            }
        }

        /// <summary>
        /// The shortcut properties use the cached field directly. If BbStartMenuPath has not been
        /// read first, the result starts with a bare backslash.
        /// </summary>
        public static string BbServerStopShortcut
        {
            get
            {
                return string.Format("{0}\\{1}", m_sBbStartMenuPath, LNK_SERVER_STOP);
            }
        }

        public static string BbServerStartShortcut
        {
            get
            {
                return string.Format("{0}\\{1}", m_sBbStartMenuPath, LNK_SERVER_START);
            }
        }

        public static string BbServerStartQuietShortcut
        {
            get
            {
                return string.Format("{0}\\{1}", m_sBbStartMenuPath, LNK_SERVER_START_QUIET);
            }
        }

		public static string BbServerStartDisplayShortcut
        {
            get
            {
                return string.Format("{0}\\{1}", m_sBbStartMenuPath, LNK_SERVER_START_DISPLAY);
            }
        }

        #endregion Properties

        #region Public Methods
        #region Static Methods
        #region Process Querying/Manipulation

        /// <summary>
        /// Checks for running instances of the current process.
        /// Returns true if a process (other than itself) is found.
        /// </summary>
        /// <returns></returns>
        public static bool CheckExistingProcesses()
        {
            try
            {
                List<Process> myProcesses = new List<Process>();
                // If another process is already running, bring it to the top and set focus.
                Process appProcess = Process.GetCurrentProcess();
                string appProcessName = appProcess.ProcessName;
                
                myProcesses.AddRange(Process.GetProcessesByName(appProcessName));
                if (myProcesses.Count > 1)
                {
                    // bring process bbserver.exe to top.
                    Process p = null;
                    foreach (Process pr in myProcesses)
                    {
                        // Only an instance other than the current one qualifies. True is returned
                        // only when such a window was brought forward, and any failure gives
                        // false.
                        if (appProcess.Id != pr.Id && pr.StartInfo.Arguments.Length == 0)
                        {
                            p = pr;
                            break;
                        }
                    }

                    if (p != null)
                    {
                        // 1 = SW_SHOWNORMAL
                        User32.ShowWindow(p.MainWindowHandle, 1);
                        User32.SetForegroundWindow(p.MainWindowHandle);
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        #endregion Process Querying/Manipulation

        #region file related methods

        /// <summary>
        /// A trailing slash is removed so a folder path yields its last name; for example,
        /// "\\srv\share\out\" gives "out". If GetFileName throws, the whole string is filtered
        /// instead, and its separators are dropped as invalid characters. An empty result becomes
        /// "New File".
        /// </summary>
        public static string SanitizeFilename(string pFilename)
        {
            StringBuilder sb = new StringBuilder(pFilename.Length);

            string sFilename = pFilename;
            if (sFilename.EndsWith("\\") || sFilename.EndsWith("/"))
            {
                sFilename = sFilename.Substring(0, sFilename.Length - 1);
            }

            // For UNC paths -- the filename is the last slash marked part of the string
            try
            {
                // Invalid characters '<', '>', '|', '"' 
                sFilename = Path.GetFileName(sFilename);
            }
            catch
            {
                // Do nothing
            }

            // Get the list of invalid chars
            List<char> lInvalidChars = new List<char>(Path.GetInvalidFileNameChars());

            for (int i = 0; i < sFilename.Length; i++)
            {
                if (!lInvalidChars.Contains(sFilename[i]))    // This character isn't in the list of invalid Filename(!) chars
                {
                    sb.Append(sFilename[i]);
                }
            }

            if (sb.Length == 0)
            {
                return "New File";
            }
            else
            {
                return sb.ToString();
            }
        }

        #endregion file related methods

        #region Control Behavior Helpers

        /// <summary>
        /// Returns whether or not the KeyEvent is a numeric input, and should not be suppressed
        /// </summary>
        /// <param name="e">KeyEventArgs from a KeyDown handler</param>
        public static bool IsNumericInput(KeyEventArgs e, bool pDecimalAllowed)
        {
            // Shifted number keys produce symbols, so any key held with Shift is rejected.
            if (e.Shift)
                return false;

            // Allow delete and backspace
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
                return true;

            // Allow arrow keys
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                return true;

            if (pDecimalAllowed)
            {
                // allow decimal point
                if (e.KeyValue == 190 ||    // normal decimal point
                    e.KeyValue == 110)      // numeric pad decimal point
                {
                    return true;
                }
            }

            // Allow normal numbers
            if (e.KeyValue >= 48 && e.KeyValue <= 57)
                return true;

            // Allow numer pad numbers
            if (e.KeyValue >= 96 && e.KeyValue <= 105)
                return true;

            return false;
        }

        #endregion Control Behavior Helpers

        #region Client/Server Security Changes

        /// <summary>
        /// Adds an ACL entry on the specified directory for the specified account.
        /// </summary>
        public static void AddDirectorySecurity(string FileName, string Account, FileSystemRights Rights)
        {
            // Create a new DirectoryInfo object.
            DirectoryInfo dInfo = new DirectoryInfo(FileName);
            // Get a DirectorySecurity object that represents the 
            // current security settings.
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            // Add the FileSystemAccessRule to the security settings.
            dSecurity.AddAccessRule(new FileSystemAccessRule(Account,
                                                            Rights,
                                                            InheritanceFlags.ObjectInherit,
                                                            PropagationFlags.None,
                                                            AccessControlType.Allow));
            // Set the new access settings.
            dInfo.SetAccessControl(dSecurity);
        }

        #endregion Client/Server Security Changes

        #region Server List
        /// <summary>
        /// The XML server list configuration file full path
        /// </summary>
        private static string m_sXmlServerListFile = null;

        /// <summary>
        /// Returns the XML configuration file full path, creates its directory if it doesn't exist
        /// </summary>
        private static string XmlServerListFile
        {
            get
            {
                // A failure returns null without caching it, so the next access tries again.
                if (m_sXmlServerListFile == null)
                {
                    string sBeDirectory = "";
                    try
                    {
                        sBeDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + ServerUtil.SERVER_LIST_PATH_SUFFIX;
                        if (!Directory.Exists(sBeDirectory))
                        {
                            Directory.CreateDirectory(sBeDirectory);
                        }

                        m_sXmlServerListFile = Path.Combine(sBeDirectory, ServerUtil.SERVER_LIST_FILENAME);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return m_sXmlServerListFile;
            }
        }

        /// <summary>
        /// Saves the given server names and ports in an XML file. If another set exists in the XML already
        ///     and bOverwrite is false, stops and returns false. Overwrites otherwise.
        /// </summary>
        /// <param name="pServerNames">List of server names</param>
        /// <param name="pPorts">List of ports</param>
        /// <param name="bOverwrite">Whether or not to overwrite the XML server list file if it exists</param>
        /// <param name="bRandomize">Whether or not to randomize the list</param>
        /// <returns></returns>
        public static bool SaveXmlServerList(List<string> pServerNames, List<string> pPorts, bool bOverwrite, bool bRandomize)
        {
            try
            {
                if (XmlServerListFile == null)
                {
                    return false;
                }

                // Without overwrite, an existing file is left untouched and false is returned.
                if (!bOverwrite)
                {
                    if (File.Exists(XmlServerListFile))
                    {
                        return false; // Don't overwrite if the user doesn't simply want to overwrite the file
                    }
                }

                using (Stream writer = File.Open(ServerUtil.XmlServerListFile, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    XmlWriterSettings xWrtSet = new XmlWriterSettings();
                    xWrtSet.Indent = true;
                    xWrtSet.IndentChars = "   ";
                    xWrtSet.Encoding = System.Text.Encoding.UTF8;
                    using (System.Xml.XmlWriter xWriter = System.Xml.XmlWriter.Create(writer, xWrtSet))
                    {
                        xWriter.WriteStartDocument();

                        xWriter.WriteStartElement(ServerUtil.XML_SERVER_LIST);
                        xWriter.WriteAttributeString(ServerUtil.XML_RANDOM_ACCESS, bRandomize.ToString().ToLower());
                        // pPorts needs at least as many entries as pServerNames; extra ports are
                        // ignored. If it is shorter, the exception gives false after the file has
                        // already been truncated by FileMode.Create.
                        for (int i = 0; i < pServerNames.Count; i++)
                        {
                            WriteSingleServerInfo(xWriter, pServerNames[i], pPorts[i]);
                        }
                        xWriter.WriteEndElement();
                        xWriter.Flush();
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one server info (server name and port) as an xml to the given writer
        /// </summary>
        /// <param name="xWriter">XmlWriter to write the xml to</param>
        /// <param name="pServerName">Name of the server</param>
        /// <param name="pPort">Utilized port</param>
        private static void WriteSingleServerInfo(System.Xml.XmlWriter xWriter, string pServerName, string pPort)
        {
            xWriter.WriteStartElement(ServerUtil.XML_SERVER_INFO);
            xWriter.WriteElementString(ServerUtil.XML_SERVER_NAME, pServerName);
            xWriter.WriteElementString(ServerUtil.XML_PORT, pPort);
            xWriter.WriteEndElement();
        }

        /// <summary>
        /// Loads the server name and port lists from the XML server list
        /// </summary>
        /// <param name="pServerNames">List of server names, returned from the XML</param>
        /// <param name="pPorts">List of port numbers, returned from the XML</param>
        /// <param name="pRandomize">Whether or not to randomize the list</param>
        /// <returns>True if no error happened</returns>
        public static bool LoadXmlServerList(out List<string> pServerNames, out List<string> pPorts, out bool pRandomize)
        {
            pServerNames = null;
            pPorts = null;
            pRandomize = false;
            try
            {
                if ((XmlServerListFile == null) || (!File.Exists(XmlServerListFile)))
                {
                    return false;
                }

                XmlDocument xDoc = new XmlDocument();
                // No external entities or DTDs are resolved while loading.
                xDoc.XmlResolver = null;
                xDoc.Load(XmlServerListFile);

                // ChildNodes[0] is -technically- the version tag.
                XmlNode xRoot = xDoc.ChildNodes[1];
                
                pServerNames = new List<string>();
                pPorts = new List<string>();

                foreach (XmlAttribute xAttr in xRoot.Attributes)
                {
                    if (xAttr.Name == ServerUtil.XML_RANDOM_ACCESS)
                    {
                        // A missing or unparsable attribute leaves randomizing off.
                        bool.TryParse(xAttr.Value, out pRandomize);
                        break;
                    }
                }

                // Names and ports are collected into separate lists. An entry missing one of its
                // two elements shifts the pairing of every entry after it.
                foreach(XmlNode xNode in xRoot.ChildNodes)
                {
                    foreach (XmlNode xChild in xNode)
                    {
                        switch (xChild.Name)
                        {
                            case ServerUtil.XML_SERVER_NAME:
                                pServerNames.Add(xChild.InnerText);
                                break;
                            case ServerUtil.XML_PORT:
                                pPorts.Add(xChild.InnerText);
                                break;
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion Server List

        #endregion Static Methods
        #endregion Public Methods
    }
}
