/*
 * Registers and unregisters external applications in a Revit ini file through the Win32
 * private-profile functions, all under the ExternalApplications section. Each entry is a pair of
 * keys, EAClassName and EAAssembly, sharing one number, and a separate EACount key holds the
 * count. ReadExternalApplicationNodes scans numbers 1 up to MaxExternalAppCount minus one and
 * stores the highest number and the lowest free number in fields. WriteExternalApplication then
 * uses those fields, so a scan must run before a write picks a slot. Static helpers search the
 * Windows uninstall registry for installed Revit products to locate their ini files or name the
 * package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix;
using System.Runtime.InteropServices;

namespace Mirilix.Admin.Library.Plugin.RevitIniIO
{
    /// <summary>
    /// Summary description for RevitIniFileIO.
    /// </summary>
    public class RevitIniFileIO
    {
        // The name of the INI file used by the program.  Set in the constructor.

        protected string m_sRevitIniFile = string.Empty;
        /// <summary>
        /// Count last read from or written to EACount; it changes only when the count is read or
        /// when a register or unregister call adjusts it.
        /// </summary>
        protected int m_iExternalAppCount;

        /// <summary>
        /// Exclusive upper bound on the entry numbers scanned; it also sizes the slot array, so
        /// with the default the numbers 1 to 99 are used.
        /// </summary>
        protected int m_iMaxExternalAppCount = 100;

        /// <summary>
        /// Highest entry number found by the last scan, or 0 when none was found.
        /// </summary>
        protected int m_iLastNodeID;

        /// <summary>
        /// Lowest unused entry number from the last scan; it is the slot used by the next write.
        /// </summary>
        protected int m_iNextAvailableNodeID;

        public RevitIniFileIO()
        {
            // A bare file name; the Win32 profile functions look for such a name in the Windows
            // directory, not the working folder.
            m_sRevitIniFile = "Revit.ini";
        }

        public RevitIniFileIO(string revitIniFilePath)
        {
            m_sRevitIniFile = revitIniFilePath;
        }

        /// <summary>
        /// A null value deletes the key and a null key deletes the section; a zero return means
        /// failure.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Auto)]
        public static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Auto)]
        public static extern int WritePrivateProfileSection(string section, string sectionString, string filePath);

        /// <summary>
        /// Returns the given default when the key is missing.
        /// </summary>
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileInt(string section, string key, int def, string filePath);

        /// <summary>
        /// Copies at most size characters, cutting longer values, and gives the default when the
        /// key is missing.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileString(string section, string key, string defaultValue, System.Text.StringBuilder result, int size, string filePath);

        public string RevitIniFile
        {
            set { m_sRevitIniFile = value; }
            get { return m_sRevitIniFile; }
        }

        public int MaxExternalAppCount
        {
            get { return m_iMaxExternalAppCount; }
            set { m_iMaxExternalAppCount = value; }
        }

        public int ExternalAppCount
        {
            get { return m_iExternalAppCount; }
        }

        public int LastNodeID
        {
            get { return m_iLastNodeID; }
        }

        /// <summary>
        /// Reads every slot one at a time, so a gap does not stop the scan. A slot counts as
        /// present when either of its keys is non-empty. Besides returning the entries, it resets
        /// LastNodeID and the next free slot, and WriteExternalApplication depends on that side
        /// effect.
        /// </summary>
        public List<ExternalApplicationNode> ReadExternalApplicationNodes()
        {

            int[] nodeID = new int[m_iMaxExternalAppCount];
            for (int i = 0; i < m_iMaxExternalAppCount; i++)
            {
                nodeID[0] = 0;
            }

            m_iLastNodeID = 0;

            List<ExternalApplicationNode> externalAppNodes = new List<ExternalApplicationNode>();

            ExternalApplicationNode eaNode = null;

            m_iNextAvailableNodeID = 1;

            // Slot 0 is never read; entry numbering starts at 1.
            for (int i = 1; i < m_iMaxExternalAppCount; i++)
            {
                eaNode = ReadExternalApplicationNode(i);
                if (eaNode != null)
                {
                    externalAppNodes.Add(eaNode);
                    if (m_iLastNodeID < eaNode.ID)
                    {
                        m_iLastNodeID = eaNode.ID;
                    }

                    if (eaNode.ID < m_iMaxExternalAppCount)
                    {
                        nodeID[eaNode.ID] = 1;
                    }
                }
            }

            // This picks the lowest free ID, not LastNodeID + 1. With nodes 1, 2 and 4 present,
            // the result is 3, so a new entry fills the gap. If every slot from 1 to 99 is taken,
            // the value stays at 1, which is set before the scan, and WriteExternalApplication
            // then writes nothing.
            for (int i = 1; i < m_iMaxExternalAppCount; i++)
            {
                if (nodeID[i] == 0)
                {
                    m_iNextAvailableNodeID = i;
                    break;
                }
            }

            return externalAppNodes;
        }

        /// <summary>
        /// Runs a full scan for its side effect and returns only the highest ID; the list itself is
        /// dropped.
        /// </summary>
        public int GetLastExternalApplicationNodeID()
        {
            List<ExternalApplicationNode> appNodes = ReadExternalApplicationNodes();
            return m_iLastNodeID;
        }

        public int ReadExternalApplicationCount()
        {
            int iExternalAppCount = 0;

            // EACount is taken as stored and is not checked against the entries actually present.
            iExternalAppCount = GetPrivateProfileInt("ExternalApplications", "EACount", 0, m_sRevitIniFile);

            m_iExternalAppCount = iExternalAppCount;

            return iExternalAppCount;
        }

        public bool WriteExternalApplicationCount()
        {
            // Writes the cached count, so callers must set m_iExternalAppCount first.
            return WritePrivateProfileString("ExternalApplications", "EACount", Convert.ToString(m_iExternalAppCount), m_sRevitIniFile) != 0;
        }

        /// <summary>
        /// Treats an exact existing match on class and assembly as success. Otherwise it rereads
        /// the count and slots, and refuses if the chosen slot is occupied, which happens when all
        /// slots are full. It then raises and writes EACount before writing the two keys. For
        /// example, with entries 1, 2 and 4 and EACount 3, the new entry goes to slot 3 and EACount
        /// becomes 4.
        /// </summary>
        public bool WriteExternalApplication(string eaClassName, string eaAssembly)
        {
            bool externalAppExists = ExternalApplicationExists(eaClassName, eaAssembly);

            if (externalAppExists)
            {
                return true;
            }

            ReadExternalApplicationCount();
            ReadExternalApplicationNodes();
            if (ReadExternalApplicationNode(m_iNextAvailableNodeID) != null)
            {
                return false;
            }

            m_iExternalAppCount++;

            if (!WriteExternalApplicationCount())
            {
                return false;
            }

            if (m_iNextAvailableNodeID == m_iLastNodeID)
            {
                m_iLastNodeID++;
            }

            return WriteExternalApplicationNode(eaClassName, eaAssembly, m_iNextAvailableNodeID);
        }

        public bool ExternalApplicationExists(string eaClassName, string eaAssembly)
        {
            List<ExternalApplicationNode> externalApplications = ReadExternalApplicationNodes();

            if (externalApplications == null || externalApplications.Count == 0)
            {
                return false;
            }

            foreach (ExternalApplicationNode eaNode in externalApplications)
            {
                // Matching is exact and case-sensitive on both values, unlike the lookups in the
                // XML manifest reader.
                if (eaNode.EAAssembly == eaAssembly && eaNode.EAClassName == eaClassName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same search as ExternalApplicationExists, but it returns the entry itself, whose ID is
        /// needed to clear its keys.
        /// </summary>
        public ExternalApplicationNode FindExternalApplicationNode(string eaClassName, string eaAssembly)
        {
            List<ExternalApplicationNode> externalApplications = ReadExternalApplicationNodes();
            if (externalApplications == null || externalApplications.Count == 0)
            {
                return null;
            }

            foreach (ExternalApplicationNode eaNode in externalApplications)
            {
                if (eaNode.EAAssembly == eaAssembly && eaNode.EAClassName == eaClassName)
                {
                    return eaNode;
                }
            }

            return null;
        }

        public bool RegisterExternalApplication(string eaClassName, string eaAssembly)
        {
            bool success = WriteExternalApplication(eaClassName, eaAssembly);
            return success;
        }

        /// <summary>
        /// Clears the first matching entry by writing null to both of its keys, which deletes them,
        /// then rereads EACount and writes it back one lower. Returns false when no entry matches
        /// or a write fails. The freed slot becomes the lowest free number at the next scan, so it
        /// can be reused.
        /// </summary>
        public bool UnregisterExternalApplication(string eaClassName, string eaAssembly)
        {
            bool success = true;
            ExternalApplicationNode eaNode = FindExternalApplicationNode(eaClassName, eaAssembly);
            if (eaNode == null)
            {
                return false;
            }

            success = WriteExternalApplicationNode((string)null, (string)null, eaNode.ID);

            if (!success)
            {
                return false;
            }

            ReadExternalApplicationCount();
            m_iExternalAppCount -= 1;
            success = WriteExternalApplicationCount();

            return success;
        }

        /// <summary>
        /// Removes every entry with the given class name, whatever its assembly. It returns true
        /// when nothing matches. Because success is and-ed after each call, every match is still
        /// tried, and any single failure makes the result false.
        /// </summary>
        public bool UnregisterExternalApplication(string eaClassName)
        {
            bool success = true;

            List<ExternalApplicationNode> externalApplications = ReadExternalApplicationNodes();

            if (externalApplications == null || externalApplications.Count == 0)
            {
                return true;
            }

            foreach (ExternalApplicationNode eaNode in externalApplications)
            {
                if (eaNode.EAClassName != eaClassName)
                {
                    continue;
                }

                success = UnregisterExternalApplication(eaNode.EAClassName, eaNode.EAAssembly) && success;
            }

            return success;
        }

        /// <summary>
        /// Looks for installs whose display name contains 2010.
        /// </summary>
        public static string[] GetRevitINIFilePath()
        {
            return GetRevitINIFilePath("2010");
        }

        /// <summary>
        /// Walks the uninstall keys under HKLM, both the Wow6432Node view and the native one. It
        /// keeps each product whose lowercased display name contains revit and the version text,
        /// and whose InstallLocation plus Program\revit.ini exists. Returns null, not an empty
        /// array, when nothing is found. The version is matched against a lowercased name, so any
        /// letters in it must be lowercase to match.
        /// </summary>
        public static string[] GetRevitINIFilePath(string version)
        {
            string[] subkeyPath = 
            {
                @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall"
            };

            string[] revitIniPaths = null;

            List<string> tempRevitIniPaths = new List<string>();

            foreach (string subkeyString in subkeyPath)
            {
                Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkeyString);

                if (subKey != null)
                {
                    string[] appKeyNames = subKey.GetSubKeyNames();

                    foreach (string appKeyName in appKeyNames)
                    {
                        Microsoft.Win32.RegistryKey revitKey = subKey.OpenSubKey(appKeyName);

                        if (revitKey != null)
                        {
                            string displayName = (string)revitKey.GetValue("DisplayName");
                            string revitInstallFolder = (string)revitKey.GetValue("InstallLocation");

                            if (!string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(revitInstallFolder))
                            {
                                displayName = displayName.ToLower();
                                if (displayName.Contains("revit") && displayName.Contains(version))
                                {
                                    // found revit forge!
                                    string revitIniFilePath = string.Empty;
                                    // Adds a separator only when the folder lacks one, so both
                                    // C:\Revit and C:\Revit\ give C:\Revit\Program\revit.ini.
                                    if (!revitInstallFolder.EndsWith(@"\"))
                                    {
                                        revitIniFilePath += @"\";
                                    }

                                    revitIniFilePath = revitInstallFolder + revitIniFilePath + @"Program\revit.ini";

                                    if (System.IO.File.Exists(revitIniFilePath))
                                    {
                                        tempRevitIniPaths.Add(revitIniFilePath);
                                    }
                                }
                            }
                            // Each opened product key is closed here, whether or not it matched.
                            revitKey.Close();
                        }
                    }

                    subKey.Close();
                }
            }

            if (tempRevitIniPaths.Count > 0)
            {
                revitIniPaths = tempRevitIniPaths.ToArray();
            }

            return revitIniPaths;
        }

        /// <summary>
        /// Builds a reader for the given file and returns the assembly of the first entry with
        /// exactly that class name, or null when none matches.
        /// </summary>
        public static string GetExternalApplicationAssemblyPath(string className, string iniFile)
        {
            string assemblyPath = null;
            RevitIniFileIO revitIniFileIO = new RevitIniFileIO(iniFile);
            List<ExternalApplicationNode> eaNodes = revitIniFileIO.ReadExternalApplicationNodes();
            foreach (var node in eaNodes)
            {
                if (node.EAClassName == className)
                {
                    assemblyPath = node.EAAssembly;
                    break;
                }
            }
            return assemblyPath;
        }

        /// <summary>
        /// Shortcut for GetExternalApplicationAssemblyPath with a fixed class name.
        /// </summary>
        public static string GetRevitAddinAssemblyPath(string iniFile)
        {
            return GetExternalApplicationAssemblyPath("Mirilix.WelvoDor.RevitAddin", iniFile);
        }

        /// <summary>
        /// Finds which installed 2010 or 2011 product owns the given ini file by rebuilding each
        /// candidate's path and comparing both sides lowercased. It names the product as Revit, the
        /// year, and Architecture, MEP or Structure, taken from the display name. A match with none
        /// of those three words is passed over and the scan goes on. It returns at the first named
        /// match after closing both keys, or null when there is none. A name containing both years
        /// is treated as 2011.
        /// </summary>
        public static string GetRevitPackageName(string inputIniFileName)
        {
            string packageVersion = null;
            string[] subkeyPath = 
            {
                @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall"
            };

            foreach (string subkeyString in subkeyPath)
            {
                Microsoft.Win32.RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkeyString);

                if (subKey != null)
                {
                    string[] appKeyNames = subKey.GetSubKeyNames();

                    foreach (string appKeyName in appKeyNames)
                    {
                        Microsoft.Win32.RegistryKey revitKey = subKey.OpenSubKey(appKeyName);

                        if (revitKey != null)
                        {
                            string displayName = (string)revitKey.GetValue("DisplayName");
                            string revitInstallFolder = (string)revitKey.GetValue("InstallLocation");

                            if (!string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(revitInstallFolder))
                            {
                                displayName = displayName.ToLower();
                                if (displayName.Contains("revit"))
                                {
                                    if (displayName.Contains("2010") || displayName.Contains("2011"))
                                    {
                                        // found revit forge!
                                        string revitIniFilePath = string.Empty;
                                        if (!revitInstallFolder.EndsWith(@"\"))
                                        {
                                            revitIniFilePath += @"\";
                                        }

                                        revitIniFilePath = revitInstallFolder + revitIniFilePath + @"Program\revit.ini";

                                        revitIniFilePath = revitIniFilePath.ToLower();

                                        if (System.IO.File.Exists(revitIniFilePath) && inputIniFileName.ToLower() == revitIniFilePath)
                                        {
                                            string ryear = "2010";
                                            if (displayName.Contains("2011"))
                                            {
                                                ryear = "2011";
                                            }
                                            if (displayName.Contains("architecture"))
                                            {
                                                packageVersion = "Revit " + ryear + " Architecture";
                                            }
                                            else if (displayName.Contains("mep"))
                                            {
                                                packageVersion = "Revit " + ryear + " MEP";
                                            }
                                            else if (displayName.Contains("structure"))
                                            {
                                                packageVersion = "Revit " + ryear + " Structure";
                                            }
                                        }
                                    }
                                }
                            }
                            revitKey.Close();
                            if (packageVersion != null)
                            {
                                subKey.Close();
                                return packageVersion;
                            }
                        }
                    }

                    subKey.Close();
                }
            }

            return packageVersion;
        }

        /// <summary>
        /// Reads both keys of one slot into a 255-character buffer that is reused for the second
        /// read. The slot counts as empty only when both keys come back empty, so an entry with
        /// just one key still counts as present.
        /// </summary>
        private ExternalApplicationNode ReadExternalApplicationNode(int nodeID)
        {
            ExternalApplicationNode appNode = null;
            string externalAppClassName = string.Empty;
            string externalAppAssembly = string.Empty;

            int length = 255;
            StringBuilder temp = new StringBuilder(length);

            GetPrivateProfileString("ExternalApplications", "EAClassName" + nodeID.ToString(), "", temp, length, m_sRevitIniFile);

            externalAppClassName = temp.ToString();
            GetPrivateProfileString("ExternalApplications", "EAAssembly" + nodeID.ToString(), "", temp, length, m_sRevitIniFile);

            externalAppAssembly = temp.ToString();
            if (string.IsNullOrEmpty(externalAppClassName) && string.IsNullOrEmpty(externalAppAssembly))
            {
                return null;
            }

            appNode = new ExternalApplicationNode();
            appNode.EAAssembly = externalAppAssembly;
            appNode.EAClassName = externalAppClassName;
            appNode.ID = nodeID;

            return appNode;
        }

        /// <summary>
        /// Writes both keys even when the first write fails and reports success only if both
        /// succeed; passing nulls deletes both keys.
        /// </summary>
        private bool WriteExternalApplicationNode(string eaClassName, string eaAssembly, int nodeNumber)
        {
            bool ok = WritePrivateProfileString("ExternalApplications", "EAClassName" + nodeNumber.ToString(), eaClassName, m_sRevitIniFile) != 0;
            ok = WritePrivateProfileString("ExternalApplications", "EAAssembly" + nodeNumber.ToString(), eaAssembly, m_sRevitIniFile) != 0 && ok;
            return ok;
        }

        private bool WriteExternalApplicationNode(ExternalApplicationNode eaNode)
        {
            if (eaNode == null)
            {
                return false;
            }

            return WriteExternalApplicationNode(eaNode.EAClassName, eaNode.EAAssembly, eaNode.ID);
        }

    }
}
