using System;
using System.Collections.Generic;
using System.Text;
using DradeZa;
using Mirilix.Utilities.Redline;
using System.Xml;
using Mirilix.Redline;
using Mirilix.Registration;
using System.IO;
using DradeZa.Util;
using Mirilix;
using Mirilix.Utilities;

namespace Mirilix.Redline.Support.Preferences
{
    /// <summary>
    /// This class manages user preferences for a Redline object
    /// </summary>
    internal class PreferenceManager
    {
        //Used to store print and page setup info from older versions
        private static readonly string[] RETIRED_KEYS = new string[] { "PrintDialog" };

        /// <summary>
        /// Both keyed tables are filled by Register before Load runs; only keys already present
        /// when Load reads the file get their settings applied.
        /// </summary>
        private Redline _redline;
        private Dictionary<String, IRedlineControl> _localPreferenceData;
        private ProfileManager _profileManager;
        private bool _firstUse;
        private Dictionary<string, XmlNode> _oldPreferenceData; //Used to store old preferences in memory to process later

        /// <summary>
        /// This class manages user preferences for a Redline object
        /// </summary>
        /// <param name="pRedline">redline object</param>
        public PreferenceManager(Redline pRedline)
        {
            _redline = pRedline;
            _localPreferenceData = new Dictionary<String, IRedlineControl>();
            _profileManager = new ProfileManager(_redline);
            _firstUse = false;
            _oldPreferenceData = new Dictionary<String, XmlNode>();
        }

        /// <summary>
        /// Touching PreferenceCan here forces its static setup to run before any instance reads its
        /// file locations.
        /// </summary>
        static PreferenceManager()
        {
            PreferenceCan.Touch();
        }

        /// <summary>
        /// Gets the profile manager.
        /// </summary>
        internal ProfileManager ProfileManager
        {
            get
            {
                return _profileManager;
            }
        }

        /// <summary>
        /// Registers a key for preferences.
        /// </summary>
        /// <param name="pKey">The key to use for preferences.  Must be unique.</param>
        /// <param name="pRedlineControl">The control to associate with the key.</param>
        /// <param name="pLocal">true - User preference for a particular instance/tab in Redline;
        /// false - user preference for all Redline instances.</param>
        /// <returns>true if the registration was successful</returns>
        public bool Register(string pKey, IRedlineControl pRedlineControl, bool pLocal)
        {
            // Local keys are kept in this object; non-local keys are handed to the profile
            // manager, which decides duplicates itself.
            if (pLocal)
            {
                // A duplicate local key is refused rather than replaced, so the first control to
                // register a key keeps it.
                if (_localPreferenceData.ContainsKey(pKey))
                    //attempted to add duplicate key
                    return false;
                _localPreferenceData.Add(pKey, pRedlineControl);
            }
            else
            {
                return _profileManager.Register(pKey, pRedlineControl);
            }
            return true;
        }

        internal bool FirstUse
        {
            get
            {
                return _firstUse;
            }
        }

        /// <summary>
        /// Manages the preferences files.  Checks for their existance and if they don't exist
        /// then sets defaults and copies over ones from 
        /// (Common Documents)\Mirilix Software\Mirilix PDF\Data.
        /// </summary>
        private void ManagePreferenceFiles()
        {
            try
            {
                string directory = Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Only a missing preferences file marks first use; an existing but unreadable file
                // is handled by Load's recovery path instead.
                if (!File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                {
                    string sourcePath = Path.Combine(PreferenceCan.COMMON_FILES_LOCATION, "UserPreferences.xml");
                    LocalizationUtil.CopyLocalizedFile(sourcePath, PreferenceCan.PREFERENCE_LOCATION);
                    _firstUse = true;
                }
                else
                    _firstUse = false;

                // Each pattern copies common data files the user directory lacks, so files the
                // user already has are never overwritten.
                MoveDataFiles(directory, "*.btx");
                MoveDataFiles(directory, "*.bpx");
                MoveDataFiles(directory, "*.bhx");
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources._1011_MANAGE_PREFERENCE_FILE);
            }
        }

        private void MoveDataFiles(string productDataDirectory, string extension)
        {
            // File names are lowered on both sides so the comparison ignores case, matching how
            // Windows treats file names.
            string[] currentFiles = Directory.GetFiles(productDataDirectory, extension);
            if (currentFiles != null)
            {
                for (int i = 0; i < currentFiles.Length; ++i)
                    currentFiles[i] = Path.GetFileName(currentFiles[i].ToLower());
            }
            string[] filesInCommonDataDir = Directory.GetFiles(PreferenceCan.COMMON_FILES_LOCATION, extension);

            if (filesInCommonDataDir != null)
            {
                foreach (string oldFile in filesInCommonDataDir)
                {
                    string lowerFile = Path.GetFileName(oldFile).ToLower();
                    // Copies keep the original casing of the name even though the match was done
                    // in lower case.
                    if ((currentFiles == null) || (Array.IndexOf<string>(currentFiles, lowerFile) < 0))
                        LocalizationUtil.CopyLocalizedFile(oldFile, Path.Combine(productDataDirectory, Path.GetFileName(oldFile)));
                }

            }
        }

        /// <summary>
        /// Loads user preference settings from the predefined location
        /// </summary>
        public void Load()
        {
            try
            {
                ManagePreferenceFiles();

                XmlDocument doc = new XmlDocument();

                doc.Load(PreferenceCan.PREFERENCE_LOCATION);

                // Load the user settings file
                XmlNode root = doc.SelectSingleNode("RevuUserPreferences");

                // A file without the expected root element is deleted so the next Load starts
                // again from the default copy.
                if (root == null)
                {
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    return;
                }

                //Format of this file is double
                XmlNode node = root.Attributes.GetNamedItem("Version");
                // Parsed with the invariant-style format so a saved "2.0" reads the same under
                // locales that use a comma decimal separator.
                double version = double.Parse(node.Value, PDFUtil.NFI);

                XmlNodeList users = root.SelectNodes("Record");

                if (users == null)
                    return;

                foreach (XmlNode cUserPrefNode in users)
                {
                    string key = cUserPrefNode.Attributes.GetNamedItem("Key").Value;
                    // Retired keys are kept for migration even when no control is registered for
                    // them.
                    StoreOldPreference(key, cUserPrefNode);
                    if (_localPreferenceData.ContainsKey(key))
                        try
                        {
                            _localPreferenceData[key].LoadUserSettings(cUserPrefNode);
                        }
                        catch (Exception ex)
                        {
                            // bug 80017
                            //
                            // Catch exceptions here so that any user preferences that are not set properly
                            // will not override more user preferences that follow them
                            PDFUtil.Report.Err(ex, "Error loading user settings key: " + key);
                        }
                }

                //profile manager loads all the profiles and marks one as the current profile
                if (version == 1.0d)
                    _profileManager.Load();


                //check product welcome.
                _profileManager.ProcessWelcome();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources._1012_LOAD_PREFERENCE_FILE);

                // Recovery drops the broken file, promotes the backup made by Save and loads
                // again. If there is no backup, the next Load copies the default file, unless the
                // broken file was that default copy. The nested catch stops a second failure from
                // escaping.
                try
                {
                    bool retry = File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP) || (File.Exists(PreferenceCan.PREFERENCE_LOCATION) && !_firstUse);
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);

                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                        File.Move(PreferenceCan.PREFERENCE_LOCATION_BACKUP, PreferenceCan.PREFERENCE_LOCATION);

                    if (retry)
                        Load();
                }
                catch { }
            }
        }

        /// <summary>
        /// If we know the settings stored by this key need to be migrated, store them in memory to be processed later.
        /// </summary>
        /// <param name="pKey">The preference key</param>
        /// <param name="pNode">The node</param>
        private void StoreOldPreference(string pKey, XmlNode pNode)
        {
            // A later record with the same retired key replaces the node stored earlier.
            foreach (String key in RETIRED_KEYS)
            {
                if (key == pKey)
                    _oldPreferenceData[pKey] = pNode;
            }
        }

        /// <summary>
        /// Gets an old preference - typically for migration purposes, or for backwards compatibility reasons
        /// </summary>
        /// <param name="pKey">The preference key</param>
        /// <param name="pNode">The preference data if it exists</param>
        /// <returns>True if the preference data exists; false otherwise</returns>
        public bool TryProcessMigration(string pKey, out XmlNode pNode)
        {
            pNode = null;
            // Each stored node can be taken only once; it is removed on success so migration is
            // not repeated.
            if (_oldPreferenceData.TryGetValue(pKey, out pNode))
            {
                _oldPreferenceData.Remove(pKey);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Saves user prefenece settings to the predefined location
        /// </summary>
        public void Save()
        {
            FileStream stream = null;
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION)))
                    Directory.CreateDirectory(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION));

                // The current file is copied to the backup before writing, so Load can restore it
                // if this save leaves a broken file. A failure here is ignored and the save still
                // goes ahead.
                try
                {
                    // bug 80017
                    //
                    // Store a backup copy of the user preferences before saving to disk
                    // This way, if we fail miserably, we can restore the user preferences 
                    // to what they used to be.
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                        {
                            File.Delete(PreferenceCan.PREFERENCE_LOCATION_BACKUP);
                        }
                        File.Copy(PreferenceCan.PREFERENCE_LOCATION, PreferenceCan.PREFERENCE_LOCATION_BACKUP, true);
                    }
                }
                catch { }



                // Writing goes to a temp file first, so the live file is replaced only after the
                // whole document was written.
                stream = new FileStream(PreferenceCan.PREFERENCE_LOCATION_TEMP, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);

                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;

                writer.WriteStartDocument();
                // BEGIN USER TOOLS STATE FILE
                writer.WriteStartElement("RevuUserPreferences");
                // Version 2.0 tells Load not to run the old profile load.
                writer.WriteAttributeString("Version", 2.0d.ToString(PDFUtil.NFI));
                //number format is in case local russian currency uses "," instead of "."


                //iterate through preference data
                foreach (String key in _localPreferenceData.Keys)
                {
                    writer.WriteStartElement("Record");
                    writer.WriteAttributeString("Key", key);
                    // Each control writes its own child content inside its Record element; a throw
                    // here skips the file swap below and leaves the backup in place.
                    _localPreferenceData[key].SaveUserSettings(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                // END USER TOOLS STATE FILE
                writer.WriteEndDocument();
                writer.Close();

                // The live file is deleted before the move because File.Move fails when the target
                // exists.
                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                {
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    File.Move(PreferenceCan.PREFERENCE_LOCATION_TEMP, PreferenceCan.PREFERENCE_LOCATION);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Properties.Resources._1013_SAVE_PREFERENCE_FILE);
            }
            finally
            {
                // A temp file left by a failed write is removed, so the next save starts fresh.
                try
                {
                    if (stream != null)
                        stream.Close();
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION_TEMP);
                }
                catch
                { }
            }
        }

    }
}
