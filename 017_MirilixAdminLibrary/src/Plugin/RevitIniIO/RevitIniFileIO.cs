/*
 * Reads and edits the ExternalApplications section of an ini file through the Win32
 * private-profile functions, where each add-in takes a numbered slot made of the keys EAClassNameN
 * and EAAssemblyN, and the key EACount holds a separate count. ReadExternalApplicationNodes scans
 * slots 1 to MaxExternalAppCount-1 and, as a side effect, records the highest used slot and the
 * first free slot in fields that WriteExternalApplication then relies on, so a scan must run
 * before any write. Registering writes a pair into the first free slot and increments EACount.
 * Unregistering deletes a pair and decrements the count read back from the file. Static helpers
 * search the machine's uninstall registry entries to find ini files and to name the installed
 * package.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using System;
using System.IO;
using Microsoft.Win32;
using Mirilix.Plugin.Localization;

namespace Mirilix.Admin.Library.Plugin.RevitIniIO
{
    /// <summary>
    /// Represents an external application entry of a Revit.ini file.
    /// </summary>
    public class ExternalApplicationNode
    {
        #region private MemberFields
        /// <summary>
        /// Assembly path read from the EAAssemblyN key of this node's slot.
        /// </summary>
        protected string m_sEAAssembly = string.Empty;

        protected string m_sEAClassName = string.Empty;

        /// <summary>
        /// Slot number N of the EAClassNameN/EAAssemblyN keys; scanned slots start at 1, so 0 means
        /// the node was never read from a slot.
        /// </summary>
        protected int m_iID = 0;

        #endregion

        #region Public Properties

        public string EAAssembly
        {
            get { return m_sEAAssembly; }
            set { m_sEAAssembly = value; }
        }

        public string EAClassName
        {
            get { return m_sEAClassName; }
            set { m_sEAClassName = value; }
        }

        public int ID
        {
            get { return m_iID; }
            set { m_iID = value; }
        }

        #endregion Public Properties

    }


    /// <summary>
    /// The count and slot fields change only when a read or register method runs, so they describe
    /// the file as of the last scan or count read, not its current contents.
    /// </summary>
    public class RevitIniFileIO
    {
        #region Private Fields

        /// <summary>
        /// Passed unchanged to every profile call; a name without a directory, such as the default
        /// one, is looked up by the Win32 profile functions in the Windows directory.
        /// </summary>
        protected string m_sRevitIniFile = string.Empty;

        /// <summary>
        /// Bounds the scan: slots 1 to this value minus 1 are read and the tracking array is sized
        /// to it, so with 100 the highest slot ever found or reused is 99.
        /// </summary>
        protected int m_iMaxExternalAppCount = 100; // Number assumption based on limit on searching function

        /// <summary>
        /// WriteExternalApplicationCount writes this cached value, so ReadExternalApplicationCount
        /// must load it from the file before it is incremented or decremented.
        /// </summary>
        protected int m_iExternalAppCount = 0; //Updated with ini value and incremented with each add

        /// <summary>
        /// Highest slot number found by the last scan; 0 when no slot held an entry.
        /// </summary>
        protected int m_iLastNodeID = 0; //This is reset with ini value and updated with each add

        protected int m_iNextAvailableNodeID = 0;  //This is reset with ini value and updated with each add

        #endregion Private Fields

        #region Public Properties

        public string RevitIniFile
        {
            get { return m_sRevitIniFile; }
            set { m_sRevitIniFile = value; }
        }

        /// <summary>
        /// A new value takes effect at the next scan, which sizes its array and loop bound from it.
        /// </summary>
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

        #endregion Public Properties

        public RevitIniFileIO()
        {
            m_sRevitIniFile = "Revit.ini";
        }

        public RevitIniFileIO(string revitIniFilePath)
        {
            m_sRevitIniFile = revitIniFilePath;
        }

        /// <summary>
        /// Reads each individual node from the sub-section 'external addins'.
        /// </summary>
        /// <returns></returns>
        public List<ExternalApplicationNode> ReadExternalApplicationNodes()
        {
            // Create an integer array that represents the available number of
            // spots to write .net assemblies that will load as revit add-ins
            int[] arrayNesting = new int[m_iMaxExternalAppCount];
            for (int i = 0; i < m_iMaxExternalAppCount; i++)
            {
                arrayNesting[i] = 0;
            }

            // Reset before the scan so the result reflects only the slots found in this pass.
            m_iLastNodeID = 0;
            List<ExternalApplicationNode> nodes = new List<ExternalApplicationNode>();
            ExternalApplicationNode node = null;
            // If slots 1 to max-1 are all taken, this default of 1 stays, and WriteExternalApplication
            // then finds slot 1 in use and writes nothing.
            m_iNextAvailableNodeID = 1; //Revit specific default setting and needed for iterator logic.

            // Slot 0 is never read, and each slot costs two profile reads.
            for (int i = 1; i < m_iMaxExternalAppCount; i++)
            {
                node = ReadExternalApplicationNode(i);
                if (node != null)
                {
                    nodes.Add(node);

                    // Track the highest node ID in use
                    if (m_iLastNodeID < node.ID)
                    {
                        m_iLastNodeID = node.ID;
                    }

                    // Mark the node ID as used
                    if (node.ID < m_iMaxExternalAppCount)
                    {
                        arrayNesting[node.ID] = 1;
                    }
                }
            }

            // Example: entries in slots 1, 2 and 4 leave LastNodeID at 4 and the next free slot at
            // 3; entries in slots 1 and 2 only give 3.
            for (int j = 1; j < m_iMaxExternalAppCount; j++)
            {
                if (arrayNesting[j] == 0)
                {
                    // sets the first unused node ID
                    m_iNextAvailableNodeID = j;
                    break;
                }
            }

            return nodes;
        }

        /// <summary>
        /// Runs a full scan only for its side effect on m_iLastNodeID; the returned list is
        /// discarded.
        /// </summary>
        public int GetLastExternalApplicationNodeID()
        {
            List<ExternalApplicationNode> nodes = ReadExternalApplicationNodes();
            return m_iLastNodeID;
        }
        /// <summary>
        ///  set by external class and used to tell how many revit plugins are active.
        /// </summary>
        /// <returns></returns>
        public int ReadExternalApplicationCount()
        {
            int eaCount = 0;
            // GetPrivateProfileInt returns the default 0 when the key or the file is missing, so a
            // fresh file counts as zero add-ins.
            eaCount = GetPrivateProfileInt("ExternalApplications", "EACount", 0, m_sRevitIniFile);
            m_iExternalAppCount = eaCount;
            return eaCount;
        }

        /// <summary>
        /// Writes the external application count.
        /// </summary>
        /// <returns></returns>
        public bool WriteExternalApplicationCount()
        {
            // WritePrivateProfileString returns nonzero on success, which is turned into the
            // boolean result here.
            return WritePrivateProfileString("ExternalApplications", "EACount", Convert.ToString(m_iExternalAppCount), m_sRevitIniFile) != 0;
        }

        /// <summary>
        /// Returns true without writing when a slot already holds exactly this class name and
        /// assembly (case-sensitive). Otherwise it refreshes the count, scans to pick the first
        /// free slot, increments and writes EACount, and only then writes the pair into that slot.
        /// </summary>
        public bool WriteExternalApplication(string eaClassName, string eaAssembly)
        {
            bool exists = ExternalApplicationExists(eaClassName, eaAssembly);
            if (exists)
            {
                return true; // Plugin already exists
            }

            ReadExternalApplicationCount();
            ReadExternalApplicationNodes();
            // Returns false and leaves the file unchanged when the chosen slot turns out to be
            // occupied.
            if (ReadExternalApplicationNode(m_iNextAvailableNodeID) != null)
            {
                return false;
            }

            // Increment only if it does not exist
            m_iExternalAppCount++;
            if (!WriteExternalApplicationCount())
            {
                return false;
            }

            // manage where the next available node is if it exists
            // skip the next available node if last available node+1 > next available node
            if (m_iNextAvailableNodeID == m_iLastNodeID)
            {
                m_iLastNodeID++;
            }

            // The overall result depends on the pair write; the count written above stays written
            // whichever way this goes.
            return WriteExternalApplicationNode(eaClassName, eaAssembly, m_iNextAvailableNodeID);
        }

        /// <summary>
        /// Matches both strings exactly and case-sensitively. Each call rescans the file and so
        /// also refreshes the slot fields.
        /// </summary>
        public bool ExternalApplicationExists(string eaClassName, string eaAssembly)
        {
            List<ExternalApplicationNode> nodes = ReadExternalApplicationNodes();
            if (nodes == null || nodes.Count == 0)
            {
                // Plugin not found
                return false;
            }

            foreach (ExternalApplicationNode node in nodes)
            {
                if (node.EAAssembly == eaAssembly && node.EAClassName == eaClassName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the match in the lowest slot when several slots hold the same pair, or null when
        /// none matches or no slot is used.
        /// </summary>
        public ExternalApplicationNode FindExternalApplicationNode(string eaClassName, string eaAssembly)
        {
            List<ExternalApplicationNode> nodes = ReadExternalApplicationNodes();
            if (nodes == null || nodes.Count == 0)
            {
                // Plugin not found
                return null;
            }

            foreach (ExternalApplicationNode node in nodes)
            {
                if (node.EAAssembly == eaAssembly && node.EAClassName == eaClassName)
                {
                    return node;
                }
            }
            return null; // not found
        }

        public bool RegisterExternalApplication(string eaClassName, string eaAssembly)
        {
            bool success = WriteExternalApplication(eaClassName, eaAssembly);
            return success;
        }

        /// <summary>
        /// Deletes the pair first, then re-reads EACount from the file rather than trusting the
        /// cached field and writes it back one lower, for example 3 becomes 2.
        /// </summary>
        public bool UnregisterExternalApplication(string eaClassName, string eaAssembly)
        {
            // Fails when the entry cannot be found or the INI file cannot be written.
            bool success = true; //Current implementation requires a write to the ini for all nodes

            ExternalApplicationNode toRemove = FindExternalApplicationNode(eaClassName, eaAssembly);
            if (toRemove == null)
            {
                return false;
            }
            // A null value makes WritePrivateProfileString delete each key, so the slot reads as
            // empty and becomes a free slot for the next registration.
            success = WriteExternalApplicationNode(null, null, toRemove.ID);
            if (!success)
            {
                return false;
            }
            ReadExternalApplicationCount();
            m_iExternalAppCount--;
            success = WriteExternalApplicationCount();
            return success;
        }

        /// <summary>
        /// Removes every entry with this class name, whatever its assembly. It returns true when no
        /// slot is used, and false if any single removal failed.
        /// </summary>
        public bool UnregisterExternalApplication(string eaClassName)
        {
            bool success = true; //Current implementation requires a write to the ini for all nodes

            List<ExternalApplicationNode> nodes = ReadExternalApplicationNodes();
            if (nodes == null || nodes.Count == 0)
            {
                return true;
            }

            foreach (ExternalApplicationNode node in nodes)
            {
                if (node.EAClassName != eaClassName)
                {
                    continue;
                }

                // The call comes before the && so an earlier failure does not skip later removals.
                // The loop walks the list read beforehand, so the rescans inside each call do not
                // disturb it.
                success = UnregisterExternalApplication(node.EAClassName, node.EAAssembly) && success;
            }

            return success;
        }
        #region Helper Methods

        public static string[] GetRevitINIFilePath()
        {
            // The no-argument form searches for entries whose name contains "2010".
            return GetRevitINIFilePath("2010");
        }

        /// <summary>
        /// Looks under both the 32-bit and native Uninstall keys of HKLM for entries whose
        /// lower-cased display name contains "revit" and the given version and that have an install
        /// location. It returns the paths of the revit.ini files under each location's Program
        /// folder that exist, or null rather than an empty array when none exist.
        /// </summary>
        public static string[] GetRevitINIFilePath(string version)
        {
            string[] appKeys = new [] {
                @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall",
            };

            string[] revitINIFiles = null;
            List<string> revitInstallDir = new List<string>();
            foreach (string appKey in appKeys)
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(appKey);
                if (key != null)
                {
                    string[] subKeyNames = key.GetSubKeyNames();
                    foreach (string k in subKeyNames)
                    {
                        RegistryKey subKey = key.OpenSubKey(k);

                        if (subKey != null)
                        {
                            string displayName = (string)subKey.GetValue("DisplayName");
                            string installLocation = (string)subKey.GetValue("InstallLocation");
                            if (!string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(installLocation))
                            {
                                displayName = displayName.ToLower();
                                // Only the display name is lower-cased, so a version string with
                                // upper-case letters never matches.
                                if (displayName.Contains("revit") && displayName.Contains(version))
                                {
                                    string installPath = installLocation;
                                    // Ensures exactly one separator, so C:\Revit and C:\Revit\
                                    // both become C:\Revit\Program\revit.ini.
                                    if (!installLocation.EndsWith("\\"))
                                    {
                                        installPath += "\\";
                                    }
                                    installPath += "Program\\revit.ini";
                                    if (System.IO.File.Exists(installPath))
                                    {
                                        revitInstallDir.Add(installPath);
                                    }
                                }
                            }
                            subKey.Close();
                        }
                    }

                    key.Close();
                }
            }

            if (revitInstallDir.Count > 0)
            {
                revitINIFiles = revitInstallDir.ToArray();
            }

            return revitINIFiles;
        }

        /// <summary>
        /// Uses its own instance, so no caller's slot fields change. It returns the assembly of the
        /// lowest slot whose class name matches exactly, or null when none does.
        /// </summary>
        public static string GetExternalApplicationAssemblyPath(string className, string iniFile)
        {
            string assemblyPath = null;
            RevitIniFileIO revitIni = new RevitIniFileIO(iniFile);
            List<ExternalApplicationNode> nodes = revitIni.ReadExternalApplicationNodes();
            foreach (ExternalApplicationNode node in nodes)
            {
                //We use the class name to look up the revit addin at this point
                //We do not access the revit API here (external assembly could not be loaded)
                if (node.EAClassName == className)
                {
                    assemblyPath = node.EAAssembly;
                    break;
                }
            }
            return assemblyPath;
        }

        public static string GetRevitAddinAssemblyPath(string iniFile)
        {
            // Looks up a fixed class name in the given file.
            return RevitIniFileIO.GetExternalApplicationAssemblyPath("Mirilix.WelvoDor.RevitAddin", iniFile);
        }

        /// <summary>
        /// Matches only uninstall entries whose display name contains "revit" and "2010" or "2011"
        /// and whose built revit.ini path equals the input (compared lower-cased). It returns a
        /// name such as "Revit 2011 MEP" for a display name containing "mep" and "2011", or null
        /// when nothing matches.
        /// </summary>
        public static string GetRevitPackageName(string inputIniFileName)
        {
            string name = null;

            string[] appKeys = new [] {
                @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall",
            };

            foreach (string appKey in appKeys)
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(appKey);
                if (key != null)
                {
                    string[] subKeyNames = key.GetSubKeyNames();
                    foreach (string k in subKeyNames)
                    {
                        RegistryKey subKey = key.OpenSubKey(k);
                        if (subKey != null)
                        {
                            string displayName = (string)subKey.GetValue("DisplayName");
                            string installLocation = (string)subKey.GetValue("InstallLocation");
                            if (!string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(installLocation))
                            {
                                displayName = displayName.ToLower();
                                if (displayName.Contains("revit"))
                                {
                                    // When the display name contains both years, the check below
                                    // picks 2011.
                                    if (displayName.Contains("2010") || displayName.Contains("2011"))
                                    {
                                        string installPath = installLocation;
                                        if (!installLocation.EndsWith("\\"))
                                        {
                                            installPath += "\\";
                                        }
                                        installPath += "Program\\revit.ini";
                                        // Both sides of the comparison are lower-cased, so
                                        // differences in path case do not prevent a match.
                                        installPath = installPath.ToLower();
                                        if (File.Exists(installPath) && inputIniFileName.ToLower() == installPath)
                                        {

                                            String year = "2010";
                                            if (displayName.Contains("2011"))
                                            {
                                                year = "2011";
                                            }

                                            // An entry of any other flavor leaves the name null
                                            // and the search moves on to the next entry.
                                            if (displayName.Contains("architecture"))
                                            {
                                                // The name is returned once subKey and key are closed.
                                                name = "Revit " + year + " Architecture";
                                            }
                                            else if (displayName.Contains("mep"))
                                            {
                                                name = "Revit " + year + " MEP";
                                            }
                                            else if (displayName.Contains("structure"))
                                            {
                                                name = "Revit " + year + " Structure";
                                            }
                                        }
                                    }
                                }

                            }

                            subKey.Close();
                            // The search stops at the first entry that yields a name, so registry
                            // enumeration order decides between equal matches.
                            if (name != null)
                            {
                                key.Close();
                                return name;
                            }
                        }
                    }

                    key.Close();
                }
            }

            return name;
        }

        #endregion Helper Methods

        #region Win API External Methods

        /// <summary>
        /// Returns nonzero on success; a null value deletes the key.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Auto)]
        public static extern int WritePrivateProfileString(string section, string key,
     string val, string filePath);

        /// <summary>
        /// Replaces every key of the section with the supplied null-separated key=value pairs.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "WritePrivateProfileSection", CharSet = CharSet.Auto)]
        public static extern int WritePrivateProfileSection(string section,
     string sectionString, string filePath);

        /// <summary>
        /// Returns the default when the key is absent or not a number.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileInt")]
        public static extern int GetPrivateProfileInt(string section, string key,
     int def, string filePath);

        /// <summary>
        /// Copies at most size-1 characters plus a terminator into result and returns the number of
        /// characters copied.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Auto)]
        public static extern int GetPrivateProfileString(string section, string key, string defaultValue,
     StringBuilder result, int size, string filePath);

        #endregion Win API External Methods

        #region Private Methods

        /// <summary>
        /// Read an external application node.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        private ExternalApplicationNode ReadExternalApplicationNode(int nodeId)
        {
            ExternalApplicationNode node = null;
            string assembly = string.Empty;
            string className = string.Empty;
            // Values longer than 254 characters come back cut off at that length.
            int max = 255;
            StringBuilder szBuff = new StringBuilder(max);
            GetPrivateProfileString("ExternalApplications", "EAClassName" + nodeId.ToString(), "", szBuff, max, m_sRevitIniFile);
            className = szBuff.ToString();
            GetPrivateProfileString("ExternalApplications", "EAAssembly" + nodeId.ToString(), "", szBuff, max, m_sRevitIniFile);
            assembly = szBuff.ToString();
            // A slot counts as used when either key has text, so a slot with only one key still
            // yields a node whose other value is empty.
            if (string.IsNullOrEmpty(className) && string.IsNullOrEmpty(assembly))
            {
                return null;
            }
            node = new ExternalApplicationNode();
            node.EAAssembly = assembly;
            node.EAClassName = className;
            node.ID = nodeId;
            return node;
        }

        /// <summary>
        /// Write a external application node.
        /// </summary>
        /// <param name="eaClassName"></param>
        /// <param name="eaAssembly"></param>
        /// <param name="nodeNumber"></param>
        /// <returns></returns>
        private bool WriteExternalApplicationNode(string eaClassName, string eaAssembly, int nodeNumber)
        {
            // Both keys are always written; the result is true only when both writes succeed.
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
            else
            {
                // Writes the node's pair back into its own slot.
                return WriteExternalApplicationNode(eaNode.EAClassName, eaNode.EAAssembly, eaNode.ID);
            }
        }

        #endregion Private Methods
    }
}
