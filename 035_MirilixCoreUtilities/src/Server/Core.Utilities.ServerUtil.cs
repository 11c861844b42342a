using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.Server
{
    public static class ServerUtil
    {
        // Registry keys for storing distributed server information
        public static readonly string KEY_REG_PRINT_CLIENT_BRANCH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\BBPrintClient";
        public const string KEY_REG_DEBUG_BRANCH = @"Software\Mirilix Software";
        public const string KEY_HOSTNAME = "serverName";
        public const string KEY_PORT = "portNumber";
        public const string KEY_SKIP_OVERWRITE = "overwritePrompt";
        public const string KEY_OPEN_VIEWER = "OpenInViewer";
        public const string KEY_COMPRESSION_LEVEL = "CompressionLevel";
        public const string KEY_TEMP_FOLDER = "TempFolder";
        public const string KEY_BBSERVICE_REMOTING_PORT = "bbservremotingport";
        public const string KEY_API_REMOTING_PORT = "apiremotingport";
        public const string KEY_DEBUG = "DEBUG";

        /// <summary>
        /// XML document server list path and filename information
        /// </summary>
        private const string SERVER_LIST_PATH_SUFFIX = @"\Mirilix Software\Server";
        public const string SERVER_LIST_FILENAME = "BbServerList.xml";
        private const string XML_SERVER_LIST = "ServerList";
        private const string XML_SERVER_INFO = "ServerInfo";
        private const string XML_SERVER_NAME = "ServerName";
        private const string XML_RANDOM_ACCESS = "RandomAccess";
        private const string XML_PORT = "Port";

        // Shortcut names
        public const string LNK_SERVER_STOP = "Mirilix Q Stop.lnk";
        public const string LNK_SERVER_START = "Mirilix Q Start.lnk";
        public const string LNK_SERVER_START_QUIET = "Mirilix Q Start - Quiet.lnk";
        public const string LNK_SERVER_START_DISPLAY = "Mirilix Q Start - Display.lnk";

        // Data for constructing shortcuts
        public const string MIRILIX_SOFTWARE = "\\Mirilix Software";
        public const string BASE_SERVER_KEY = @"SOFTWARE\Mirilix Software\Server";
        private const string ALL_USERS_PROFILE = "ALLUSERSPROFILE";
        private const string SHELL_FOLDERS_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        private const string COMMON_PROGRAMS = "Common Programs";

        private static string m_sBbStartMenuPath = "";

        /// <summary>
        /// XML server list full path filename cached internally. 
        /// </summary>
        /// <remarks>
        /// Null implies that it has not yet been tested. Once the Mirilix
        /// common application path is determined, this should never change.
        /// </remarks>
        private static string m_sXmlServerListFile = null;

        /// <summary>
        /// Special logging on the server is turned off unless this is
        /// non-zero in the machine registry hive. The "additionaldebuglogging"
        /// value is DWORD and can be set using RegEdit.
        /// </summary>
        private const string SPECIAL_LOGGING_KEY = "additionaldebuglogging";

        /// <summary>
        /// Boolean flag that indicated special logging state. (Starts at -1)
        /// </summary>
        private static int m_iSpecialServerLoggingEnabled = -1;

        /// <summary>
        /// Indicates whether the special debug logging system
        /// has been enabled for the server instance.
        /// </summary>
        /// <returns>True if additional logging is enabled, false otherwise.</returns>
        public static bool SpecialServerLoggingEnabled
        {
            get
            {
                // The value -1 means not read yet. After the first read, the cached 0 or 1 is used
                // and the registry is never read again.
                if (m_iSpecialServerLoggingEnabled >= 0)
                    return (m_iSpecialServerLoggingEnabled == 1);

                try
                {
                    // When the key is missing, the cache stays at -1, so the registry is checked
                    // again on every call.
                    RegistryKey machineRevu = Registry.LocalMachine.OpenSubKey(BASE_SERVER_KEY);
                    if (machineRevu != null)
                    {
                        // Cache locally
                        object oValue = machineRevu.GetValue(SPECIAL_LOGGING_KEY);
                        if (oValue != null)
                            m_iSpecialServerLoggingEnabled = ((int)oValue != 0) ? 1 : 0;
                        machineRevu.Close();
                    }

                    // We cannot use bool in our config reader function
                    return (m_iSpecialServerLoggingEnabled == 1);
                }
                catch
                {
                    // Flag that we cant open the key, so we can stop trying
                    m_iSpecialServerLoggingEnabled = 0;
                    return false;
                }
            }
        }

        /// <summary>
        /// The start menu path for Mirilix. Can be empty string or null.
        /// </summary>
        public static string BbStartMenuPath
        {
            get
            {
                // An empty string means not resolved. A null return is not cached, so resolution
                // is tried again next time.
                if (m_sBbStartMenuPath != "")
                    return m_sBbStartMenuPath;

                string sCommonProgramsPath = "";

                // Try resolving the common programs path
                RegistryKey revuKey = Registry.LocalMachine.OpenSubKey(SHELL_FOLDERS_KEY);
                if (revuKey != null)
                {
                    // GetValue returns "" when the value is missing, so the fallback below is used.
                    sCommonProgramsPath = (string)revuKey.GetValue(COMMON_PROGRAMS, "");
                    revuKey.Close();
                }

                if (sCommonProgramsPath == "")
                {
                    // NOTE: For some reason ALLUSERSPROFILE returns the CurrentUser
                    // folder in Windows 7 (I dont have XP to test with)
                    string strStartMenu = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
                    // This takes the last two folders of the user's Programs path, usually "Start
                    // Menu\Programs", and places them under ALLUSERSPROFILE.
                    string strFolders = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(strStartMenu)) + @"\" + System.IO.Path.GetFileName(strStartMenu);
                    sCommonProgramsPath = Environment.GetEnvironmentVariable(ALL_USERS_PROFILE) + @"\" + strFolders;
                }

                if (sCommonProgramsPath == "")
                {
                    return null;
                }

                // Build on the start menu programs path
                m_sBbStartMenuPath = sCommonProgramsPath + MIRILIX_SOFTWARE;
                if (Directory.Exists(m_sBbStartMenuPath) == false)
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

                return m_sBbStartMenuPath;
            }
        }

        /// <summary>
        /// Path to server stop shortcut. Can be empty string or null.
        /// </summary>
        public static string BbServerStopShortcut
        {
            get
            {
                // These shortcut paths read the cached field directly. They are only meaningful
                // after BbStartMenuPath has been read at least once. Before that, they begin with
                // a bare backslash.
                return string.Format(@"{0}\{1}", m_sBbStartMenuPath, LNK_SERVER_STOP);
            }
        }

        /// <summary>
        /// Path to server start visible (with "export" option, resides in availableServerApps folder)
        /// </summary>
        public static string BbServerStartShortcut
        {
            get
            {
                return string.Format(@"{0}\{1}", m_sBbStartMenuPath, LNK_SERVER_START);
            }
        }

        /// <summary>
        /// Path to server start visible (no "export" flags, resides in availableServerApps folder)
        /// </summary>
        public static string BbServerStartQuietShortcut
        {
            get
            {
                return string.Format(@"{0}\{1}", m_sBbStartMenuPath, LNK_SERVER_START_QUIET);
            }
        }

        /// <summary>
        /// Path to server start invisible (for login use, does not reside in availableServerApps folder)
        /// </summary>
        public static string BbServerStartDisplayShortcut
        {
            get
            {
                return string.Format(@"{0}\{1}", m_sBbStartMenuPath, LNK_SERVER_START_DISPLAY);
            }
        }

        /// <summary>
        /// Method checking for existing processes of the current instance.
        /// </summary>
        /// <returns></returns>
        public static bool CheckExistingProcesses()
        {
            try
            {
                // Enumerate processes
                List<Process> pList = new List<Process>();

                Process thisProc = Process.GetCurrentProcess();
                string name = thisProc.ProcessName;

                pList.AddRange(Process.GetProcessesByName(name));

                if (pList.Count > 1)
                {
                    Process otherProc = null;

                    foreach (Process p in pList)
                    {
                        // Arguments is empty for processes this code did not start, so any other
                        // process with the same name counts as the existing instance.
                        if (thisProc.Id != p.Id && p.StartInfo.Arguments.Length == 0)
                        {
                            otherProc = p;
                            break;
                        }
                    }

                    if (otherProc != null)
                    {
                        // The value 1 restores and shows the window before it is brought to the
                        // front. A process with no main window yields a zero handle.
                        User32.ShowWindow(otherProc.MainWindowHandle, 1);
                        User32.SetForegroundWindow(otherProc.MainWindowHandle);

                        // Other process found
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// Method removing invalid file name characters from a string.
        /// </summary>
        /// <param name="pFilename"></param>
        /// <returns></returns>
        public static string SanitizeFilename(string pFilename)
        {
            // A null pFilename throws here, because this line is outside the try block.
            StringBuilder sSanitizedName = new StringBuilder(pFilename.Length);
            string sRawName = pFilename;

            // Remove trailing slashes. They are illegal characters and that's the only ones left after FIPS.
            if (sRawName.EndsWith(@"\") || sRawName.EndsWith(@"/"))
            {
                // Only one trailing separator is removed, so "a\\" keeps one backslash, which the
                // invalid-character filter then drops.
                sRawName = sRawName.Substring(0, sRawName.Length - 1);
            }

            // Allow drive and path.
            try
            {
                // GetFileName can throw on invalid path characters in this framework. If it does,
                // the full string is filtered instead.
                sRawName = System.IO.Path.GetFileName(sRawName);
            }
            catch
            {
            }

            List<char> characters = new List<char>(System.IO.Path.GetInvalidFileNameChars());
            for (int i = 0; i < sRawName.Length; ++i)
            {
                if (!characters.Contains(sRawName[i]))
                {
                    sSanitizedName.Append(sRawName[i]);
                }
            }

            if (sSanitizedName.Length == 0)
            {
                // A name made only of invalid characters, or an empty name, becomes "New File" so
                // callers always get a usable name.
                return "New File";
            }

            return sSanitizedName.ToString();
        }

        /// <summary>
        /// Method checking if input is suitable for use as a number.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pDecimalAllowed"></param>
        /// <returns></returns>
        public static bool IsNumericInput(KeyEventArgs e, bool pDecimalAllowed)
        {
            // Any key held with Shift is rejected, which blocks shifted symbols on the digit row.
            if (e.Shift) { return false; }

            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                return true;
            }

            if ((e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right))
            {
                return true;
            }

            // If decimal is allowed, we check for a decimal point.
            if (pDecimalAllowed)
            {
                // These cover both decimal keys: 190 is the main-keyboard period and 110 is the
                // numeric-keypad decimal.
                if (e.KeyValue == 190 || e.KeyValue == 110)
                {
                    return true;
                }
            }

            // Check for a number key
            if (e.KeyValue >= 48 && e.KeyValue <= 57)
            {
                return true;
            }
            if (e.KeyValue >= 96 && e.KeyValue <= 105)
            {
                return true;
            }

            return false;
        }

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

        /// <summary>
        /// Gets the path to the XML server list document. Returns
        /// null if the server list folder could not be determined or created.
        /// </summary>
        private static string XmlServerListFile
        {
            get
            {
                if (m_sXmlServerListFile == null)
                {
                    string sXmlPath = "";
                    try
                    {
                        sXmlPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + SERVER_LIST_PATH_SUFFIX;
                        if (Directory.Exists(sXmlPath) == false)
                        {
                            Directory.CreateDirectory(sXmlPath);
                        }

                        m_sXmlServerListFile = System.IO.Path.Combine(sXmlPath, SERVER_LIST_FILENAME);
                    }
                    catch (Exception)
                    {
                        // A failure is not cached, so the next access tries to create the folder
                        // again.
                        return null;
                    }
                }
                return m_sXmlServerListFile;
            }
        }

        /// <summary>
        /// Creates an XML file with the server and port list.
        /// </summary>
        /// <param name="pServerNames">The server names</param>
        /// <param name="pPorts">The server ports</param>
        /// <param name="bOverwrite">Flag to overwrite existing XML file</param>
        /// <param name="bRandomize">Flag indicated to disable output ordering for random access</param>
        /// <returns></returns>
        public static bool SaveXmlServerList(List<string> pServerNames, List<string> pPorts, bool bOverwrite, bool bRandomize)
        {
            try
            {
                if (XmlServerListFile == null)
                {
                    return false;
                }

                // Without overwrite, an existing list is left untouched and false is returned.
                if (bOverwrite == false && File.Exists(XmlServerListFile))
                {
                    return false;
                }

                // FileMode.Create truncates any existing file. FileShare.Read lets readers open
                // the file while it is being written.
                using (Stream fileIO = File.Open(XmlServerListFile, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    XmlWriterSettings xSettings = new XmlWriterSettings();
                    xSettings.Indent = true;
                    xSettings.IndentChars = "\x20\x20\x20";
                    xSettings.Encoding = Encoding.UTF8;

                    using (XmlWriter xWriter = XmlWriter.Create(fileIO, xSettings))
                    {
                        xWriter.WriteStartDocument();
                        xWriter.WriteStartElement(XML_SERVER_LIST);
                        // The value is written as lowercase "true" or "false", which
                        // Boolean.TryParse accepts when the file is loaded.
                        xWriter.WriteAttributeString(XML_RANDOM_ACCESS, bRandomize.ToString().ToLower());

                        // pPorts must hold at least as many entries as pServerNames. If it holds
                        // fewer, the indexer throws, the method returns false, and a truncated
                        // file is left behind.
                        for (int i = 0; i < pServerNames.Count; i++)
                        {
                            WriteSingleServerInfo(xWriter, pServerNames[i], pPorts[i]);
                        }

                        xWriter.WriteEndElement();  // Server list
                        xWriter.Flush();
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes a single XML element in the server list.
        /// </summary>
        /// <param name="xWriter"></param>
        /// <param name="pServerName"></param>
        /// <param name="pPort"></param>
        private static void WriteSingleServerInfo(XmlWriter xWriter, string pServerName, string pPort)
        {
            xWriter.WriteStartElement(XML_SERVER_INFO);
            xWriter.WriteElementString(XML_SERVER_NAME, pServerName);
            xWriter.WriteElementString(XML_PORT, pPort);
            xWriter.WriteEndElement();
        }

        /// <summary>
        /// Loads an XML file with the server and port information
        /// </summary>
        /// <param name="pServerNames"></param>
        /// <param name="pPorts"></param>
        /// <param name="pRandomize"></param>
        /// <returns></returns>
        public static bool LoadXmlServerList(out List<string> pServerNames, out List<string> pPorts, out bool pRandomize)
        {
            // Outputs are set before the try block, so every failure leaves the lists null and the
            // flag false.
            pServerNames = null;
            pPorts = null;
            pRandomize = false;
            try
            {
                if (XmlServerListFile == null || File.Exists(XmlServerListFile) == false)
                {
                    return false;
                }

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(XmlServerListFile);

                // ChildNodes[1] assumes the XML declaration is at index 0 and ServerList at index
                // 1, which matches the files SaveXmlServerList writes.
                XmlNode xNode = xDoc.ChildNodes[1];

                pServerNames = new List<string>();
                pPorts = new List<string>();

                // Read the random access flag
                foreach (XmlAttribute xAttribute in xNode.Attributes)
                {
                    if (xAttribute.Name == XML_RANDOM_ACCESS)
                    {
                        // An attribute that fails to parse leaves pRandomize false.
                        Boolean.TryParse(xAttribute.Value, out pRandomize);
                        break;
                    }
                }

                // Names and ports are collected independently. An entry missing one child makes
                // the two lists fall out of step by index.
                foreach (XmlNode xChildNode in xNode.ChildNodes)
                {
                    foreach (XmlNode child in xChildNode)
                    {
                        switch (child.Name)
                        {
                            case XML_SERVER_NAME:
                                pServerNames.Add(child.InnerText);
                                break;
                            case XML_PORT:
                                pPorts.Add(child.InnerText);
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
    }
}
