/*
 * Keeps a registry of settings objects keyed by string and reads them from, and writes them to,
 * one XML preference file. Before reading, Load copies default files from a common location into
 * the preference directory when they are absent. It then hands each Record element to the settings
 * object registered under its Key, loading local-last objects after all others, and keeps records
 * for migration keys for one later retrieval. Register must be called before Load, which closes
 * registration; non-local registrations go to OnRemoteRegister when a handler is attached. Save
 * writes through a temporary file and a backup, and a failed Load restores that backup and
 * retries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using DradeZa;
using Mirilix.Properties;
using DradeZa.Util;
using Mirilix.Utilities;

using SysPath = System.IO.Path;
using PreferenceCan = Mirilix.Utilities.Redline.PreferenceCan;

namespace Mirilix.Framework.Support.Preferences
{
    /// <summary>
    /// Signature of OnRemoteRegister: the handler gets the key and settings object, and its bool
    /// becomes the result of Register.
    /// </summary>
    public delegate bool HandlerStringUserSettingsRetBool(string pKey, IUserSettings pUserSettings);

    /// <summary>
    /// Creates the preference file, serializes and deserializes all the registered user settings.
    /// Also provides an interface for user settings to store global preference information.
    /// </summary>
    public class PreferenceManager
    {
        /// <summary>
        /// Appended to both the preference directory and the common files location, so a directory
        /// D becomes D\_BuiltIn for built-in defaults.
        /// </summary>
        public const string BUILT_IN_SUFFIX = "\\_BuiltIn";
        /// <summary>
        /// Raised from the constructor after all fields are set, so handlers can already call
        /// Register on the new instance.
        /// </summary>
        public static event HandlerPreferenceManager OnConstructed;
        /// <summary>
        /// Receives the Version attribute of the file, parsed as a double, after every record has
        /// been handed out.
        /// </summary>
        public event HandlerDouble OnLoaded;
        public event HandlerStringUserSettingsRetBool OnRemoteRegister;

        public delegate void HandlerPreferenceManager(PreferenceManager pPreferenceManager);

        /// <summary>
        /// Keys whose records ProcessForMigration keeps so that TryProcessMigration can hand them
        /// out once.
        /// </summary>
        static readonly string[] MIGRATION_TARGETS = { "PrintDialog" };

        /// <summary>
        /// Every settings object stored here is serialized by Save and receives its record in Load,
        /// including the local-last ones.
        /// </summary>
        private Dictionary<string, IUserSettings> mUserSettings;
        /// <summary>
        /// Subset of mUserSettings registered through RegisterLocalLast; Load delays their records
        /// until all other records are loaded.
        /// </summary>
        private Dictionary<string, IUserSettings> locals;
        /// <summary>
        /// True only when the last deploy created the preference file from the default; Load uses
        /// it to decide whether a failed file is worth retrying.
        /// </summary>
        private bool preferencesInitialized;
        private bool saveAfterLoad;
        /// <summary>
        /// Set at the start of Load; from then on Register throws.
        /// </summary>
        private bool mLoaded;
        private Dictionary<string, XmlNode> migrationNodes;

        internal bool DeployedPrefs { get { return preferencesInitialized; } }

        static PreferenceManager()
        {
            PreferenceCan.Touch();
        }

        public PreferenceManager()
        {
            mUserSettings = new Dictionary<string, IUserSettings>();
            locals = new Dictionary<string, IUserSettings>();
            preferencesInitialized = false;
            saveAfterLoad = false;
            mLoaded = false;
            migrationNodes = new Dictionary<string, XmlNode>();

            if (OnConstructed != null)
            {
                OnConstructed(this);
            }

            // With this subscription, a Save requested by SetSaveAfterLoad runs when that core
            // event fires.
            Redline.Core.OnRedlineLoadComplete += OnRedlineLoadComplete;
        }

        public void SetSaveAfterLoad()
        {
            saveAfterLoad = true;
        }

        /// <summary>
        /// The flag is cleared in finally, so each SetSaveAfterLoad call yields at most one Save,
        /// even if Save throws.
        /// </summary>
        private void OnRedlineLoadComplete()
        {
            if (saveAfterLoad)
            {
                try
                {
                    Save();
                }
                finally
                {
                    saveAfterLoad = false;
                }
            }
        }

        /// <summary>
        /// Always registers as local, so OnRemoteRegister is bypassed; on a duplicate key Register
        /// fails and locals is left unchanged.
        /// </summary>
        public bool RegisterLocalLast(string pKey, IUserSettings pUserSettings)
        {
            if (!Register(pKey, pUserSettings, true))
            {
                return false;
            }

            locals[pKey] = pUserSettings;

            return true;
        }

        /// <summary>
        /// Registers an object that implements <see cref="IUserSettings"/> with <c>PreferenceManager</c>.
        /// </summary>
        /// <param name="pKey">An optional, unique string key to use in identifying the object.</param>
        /// <param name="pUserSettings">The user settings object.</param>
        /// <param name="pLocal">Specify true if the user setting is local, false if global.</param>
        /// <returns>True if the registration succeeds, false otherwise.</returns>
        public bool Register(string pKey, IUserSettings pUserSettings, bool pLocal)
        {
            if (mLoaded)
            {
                throw new Exception("All registration must take place before loading!");
            }

            // Local settings, or global ones with no handler attached, are kept here; a duplicate
            // key returns false and keeps the first object.
            if (pLocal || OnRemoteRegister == null)
            {
                if (mUserSettings.ContainsKey(pKey))
                {
                    return false;
                }
                mUserSettings.Add(pKey, pUserSettings);
            }
            else
            {
                // Settings passed to the handler are not stored here, so this class never saves or
                // loads them.
                return OnRemoteRegister(pKey, pUserSettings);
            }

            return true;
        }

        /// <summary>
        /// Exceptions are reported, not rethrown, so Load goes on to read whatever file exists.
        /// </summary>
        private void DeployDefaultPreferences()
        {
            try
            {
                string prefDir = SysPath.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);
                if (!Directory.Exists(prefDir))
                {
                    Directory.CreateDirectory(prefDir);
                }

                if (!File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                {
                    string lang = SysPath.Combine(PreferenceCan.COMMON_FILES_LOCATION, "UserPreferences.xml");
                    LocalizationUtil.CopyLocalizedFile(lang, PreferenceCan.PREFERENCE_LOCATION);
                    preferencesInitialized = true;
                }
                else
                {
                    preferencesInitialized = false;
                }

                DeployDefaultFile(prefDir, "*.xml", false);

                DeployDefaultFile(prefDir, "*.btx", false);
                DeployDefaultFile(prefDir, "*.bpx", false);

                // The .bpx mask runs twice, once for the flat directory and once for its built-in
                // subfolder.
                DeployDefaultFile(prefDir, "*.bpx", true);

                DeployDefaultFile(prefDir, "*.bhx", false);
                DeployDefaultFile(prefDir, "*.blx", false);

                // The version is set only if every .sdf source was newly copied; with two sources
                // where one already exists, the result is false and it is not set.
                if (DeployDefaultFile(prefDir, "*.sdf", false))
                {
                    PreferenceKeg.RecentFileDataBaseVersion = "4.0";
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.StrErrorDeployingDefaults);
            }
        }

        /// <summary>
        /// Returns true only when at least one source matches the mask and each one was missing in
        /// the destination and copied successfully; copying continues after the result turns false.
        /// </summary>
        private bool DeployDefaultFile(string pPreferenceLocation, string pFileMask, bool pBuiltIn)
        {
            if (pBuiltIn)
            {
                pPreferenceLocation += BUILT_IN_SUFFIX;

                try
                {
                    if (!Directory.Exists(pPreferenceLocation))
                    {
                        Directory.CreateDirectory(pPreferenceLocation);
                    }
                }
                catch (Exception ex)
                {
                    // A failed directory creation is only reported here; the GetFiles call below
                    // then throws into the caller's catch.
                    PDFUtil.Report.Err(ex);
                }
            }

            string[] testFiles = Directory.GetFiles(pPreferenceLocation, pFileMask);
            if (testFiles != null)
            {
                // we will be using a case insensitive compare, so make sure we have lower cased file names
                for (int index = 0; index < testFiles.Length; index++)
                {
                    // Names in both lists are lowercased, so "A.XML" in the destination counts as
                    // present for a source named "a.xml".
                    testFiles[index] = SysPath.GetFileName(testFiles[index].ToLower());
                }
            }

            string commonFilesLocation = PreferenceCan.COMMON_FILES_LOCATION;
            if (pBuiltIn)
            {
                commonFilesLocation += BUILT_IN_SUFFIX;
            }

            string[] deployFilesSrc = Directory.GetFiles(commonFilesLocation, pFileMask);
            if (deployFilesSrc != null)
            {
                bool retVal = deployFilesSrc.Length > 0;
                foreach (string fileSrc in deployFilesSrc)
                {
                    string testFileName = SysPath.GetFileName(fileSrc).ToLower();
                    if (testFiles == null || Array.IndexOf(testFiles, testFileName) < 0)
                    {
                        retVal &= LocalizationUtil.CopyLocalizedFile(fileSrc,
                            SysPath.Combine(pPreferenceLocation, SysPath.GetFileName(fileSrc)));
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                return retVal;
            }

            return false;
        }

        /// <summary>
        /// Loads all registered user settings from the preference file.
        /// </summary>
        public void Load()
        {
            // Set before anything can fail, so registration stays closed even when loading throws.
            mLoaded = true;

            try
            {
                this.DeployDefaultPreferences();

                // Get the file version
                XmlNode userPrefRoot;
                XmlDocument xDoc = new XmlDocument();
                // Without a resolver, external DTDs and entities in the file are not fetched.
                xDoc.XmlResolver = null;
                xDoc.Load(PreferenceCan.PREFERENCE_LOCATION);
                userPrefRoot = xDoc.SelectSingleNode("RevuUserPreferences");

                if (userPrefRoot == null)
                {
                    // A file without the expected root is deleted so the next deploy replaces it
                    // with the default; OnLoaded is not raised.
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    return;
                }

                XmlNode nodeVersion = userPrefRoot.Attributes.GetNamedItem("Version");

                // A missing Version attribute throws here and sends the load into the recovery
                // path below.
                double fileVersion = double.Parse(nodeVersion.Value, PDFUtil.NFI);

                XmlNodeList userPrefRecords = userPrefRoot.SelectNodes("Record");
                if (userPrefRecords == null)
                {
                    return;
                }

                Dictionary<string, XmlNode> postponed = new Dictionary<string, XmlNode>();

                foreach (XmlNode record in userPrefRecords)
                {
                    // A record without a Key attribute throws and abandons the whole load rather
                    // than only that record.
                    string key = record.Attributes.GetNamedItem("Key").Value;

                    // Migration records are kept whether or not any object is registered under the
                    // key.
                    ProcessForMigration(key, record);

                    if (this.locals.ContainsKey(key))
                    {
                        // A duplicate Key among local-last records makes Add throw, which goes to
                        // the recovery path.
                        postponed.Add(key, record);
                    }
                    else if (this.mUserSettings.ContainsKey(key))
                    {
                        // Errors in one record are reported and skipped, so the remaining records
                        // still load.
                        try
                        {
                            this.mUserSettings[key].LoadUserSettings(record);
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex, "Error loading user settings key: " + key);
                        }
                    }
                }

                foreach (string key in postponed.Keys)
                {
                    // Unlike the loop above, an exception here is not caught per record and
                    // triggers the recovery and retry.
                    this.locals[key].LoadUserSettings(postponed[key]);
                }

                if (OnLoaded != null)
                {
                    OnLoaded(fileVersion);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.StrErrorLoadingUserPreferences);
                try
                {
                    // Computed before any file is deleted or moved, because those steps change
                    // what File.Exists reports.
                    bool retry = File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP) || (File.Exists(PreferenceCan.PREFERENCE_LOCATION) && !preferencesInitialized);
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    }
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                    {
                        File.Move(PreferenceCan.PREFERENCE_LOCATION_BACKUP, PreferenceCan.PREFERENCE_LOCATION);
                    }
                    // The backup file is moved into place and Load is called again, unless there
                    // is no backup and the failed file was the default just deployed; mLoaded
                    // stays true, so registration is still closed during the retry, and any
                    // exception from the retry is swallowed.
                    if (retry)
                    {
                        Load();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// A later record with the same key overwrites the earlier one.
        /// </summary>
        void ProcessForMigration(string key, XmlNode record)
        {
            foreach (string migrationTarget in MIGRATION_TARGETS)
            {
                if (migrationTarget == key)
                {
                    this.migrationNodes[key] = record;
                }
            }
        }

        /// <summary>
        /// Only useful after Load; each stored node is returned once and then removed, so a second
        /// call with the same key returns false.
        /// </summary>
        public bool TryProcessMigration(string pKey, out XmlNode pNode)
        {
            pNode = null;

            if (this.migrationNodes.TryGetValue(pKey, out pNode))
            {
                this.migrationNodes.Remove(pKey);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serializes all registered user settings to the Revu preference file.
        /// </summary>
        public void Save()
        {
            FileStream fs = null;
            try
            {
                // If the directory for the prefs file doesn't exist, create it
                if (!Directory.Exists(SysPath.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION)))
                {
                    Directory.CreateDirectory(SysPath.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION));
                }

                // Save a backup of the existing file
                try
                {
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                        {
                            File.Delete(PreferenceCan.PREFERENCE_LOCATION_BACKUP);
                        }
                        // The current file is copied to the backup before the new file is
                        // written, so Load can fall back to it if the new file turns out bad.
                        File.Copy(PreferenceCan.PREFERENCE_LOCATION, PreferenceCan.PREFERENCE_LOCATION_BACKUP, true);
                    }
                }
                catch { }


                

                // Writing goes to the temporary file, so a failure during serialization leaves the
                // current preference file intact; FileShare.Read still lets others read it.
                fs = new FileStream(PreferenceCan.PREFERENCE_LOCATION_TEMP, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter xmlw = new XmlTextWriter(fs, Encoding.UTF8);
                xmlw.Formatting = Formatting.Indented;
                xmlw.Indentation = 2;
                xmlw.WriteStartDocument();

                xmlw.WriteStartElement("RevuUserPreferences");
                // The written Version is always 2, whatever version was read.
                xmlw.WriteAttributeString("Version", 2d.ToString(PDFUtil.NFI));

                foreach (string key in this.mUserSettings.Keys)
                {
                    xmlw.WriteStartElement("Record");
                    xmlw.WriteAttributeString("Key", key);
                    // Each settings object writes its own content inside its Record element, in
                    // dictionary enumeration order.
                    this.mUserSettings[key].SaveUserSettings(xmlw);
                    xmlw.WriteEndElement();
                }

                xmlw.WriteEndElement();
                xmlw.WriteEndDocument();
                // Closing the writer also closes the stream, so the temporary file is no longer
                // held open when it is moved.
                xmlw.Close();

                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                {
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        // The existing file is deleted first because File.Move does not overwrite;
                        // between these two calls only the backup holds the old data.
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    }
                    File.Move(PreferenceCan.PREFERENCE_LOCATION_TEMP, PreferenceCan.PREFERENCE_LOCATION);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.StrErrorSavingUserPreferences);
            }

            // Runs after both success and failure; after a successful move the temporary file no
            // longer exists, so only a failed save leaves one to delete.
            try
            {
                if (fs != null)
                {
                    fs.Close();
                }
                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                {
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION_TEMP);
                }
            }
            catch { }

        }

    }
}
