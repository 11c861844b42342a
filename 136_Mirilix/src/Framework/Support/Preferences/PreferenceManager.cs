/*
 * Keeps user preferences in one XML file whose root holds one Record element per registered key.
 * Callers register IUserSettings objects by key before Load. Load first deploys default files from
 * the common location, then parses the preference file and hands each Record node to its
 * registered settings, applying delayed ones after all others, and raises the loaded events with
 * the file's Version. Save backs up the current file, writes every local registration to a temp
 * file and moves that file into place. Records whose keys are in the migration list are kept so a
 * caller can take each once through TryProcessMigration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using DradeZa;

namespace Mirilix.Framework.Support.Preferences
{
    #region Class PreferenceManager

    public class PreferenceManager : Mirilix.Types.Core.Interfaces.IPreferenceManagerBase
    {
        #region Constants

        /// <summary>
        /// Appended to both the output and the common source directory when deploying .bpx
        /// defaults; it starts with a backslash because it is joined by string concatenation rather
        /// than Path.Combine.
        /// </summary>
        public const string BUILT_IN_SUFFIX = "\\_BuiltIn";

        public const string CATEGORIES_SUFFIX = "\\Categories";

        #endregion Constants

        public delegate void HandlerPreferenceManager(PreferenceManager pPreferenceManager);

        /// <summary>
        /// Raised from every instance constructor before the load-complete hook is attached, so
        /// handlers can register settings on the new manager before Load.
        /// </summary>
        public static event HandlerPreferenceManager OnConstructed;

        /// <summary>
        /// Runs PreferenceCan.Touch once, before the type is first used.
        /// </summary>
        static PreferenceManager()
        {
            Mirilix.Utilities.Redline.PreferenceCan.Touch();
        }

        public PreferenceManager()
        {
            if (OnConstructed != null)
                OnConstructed(this);
            // This subscription lets a save requested through SetSaveAfterLoad run when the
            // Redline load-complete event fires.
            Redline.Core.OnRedlineLoadComplete += new DradeZa.Handler(OnRedlineLoadComplete);
        }

        /// <summary>
        /// Requests a single Save on the next Redline load-complete event.
        /// </summary>
        public void SetSaveAfterLoad()
        {
            mSaveAfterLoad = true;
        }

        void OnRedlineLoadComplete()
        {
            if (mSaveAfterLoad)
                try
                {
                    Save();
                }
                finally
                {
                    // Clearing the flag in finally makes the request one-shot even if Save throws;
                    // later events do nothing until SetSaveAfterLoad is called again.
                    mSaveAfterLoad = false;
                }
        }

        /// <summary>
        /// Registers the settings locally and also records them as delayed, so Load feeds their
        /// record only after every other record. A duplicate key returns false and leaves the
        /// delayed map unchanged. Save still writes them through mLocalRegistrations.
        /// </summary>
        public bool RegisterLocalLast(string pKey, IUserSettings pUserSettings)
        {
            if (!Register(pKey, pUserSettings, true))
                return false;
            mLocalDelayedRegistrations[pKey] = pUserSettings;
            return true;
        }

        /// <summary>
        /// RegisterLocalLast for settings that read their record as an XElement.
        /// </summary>
        public bool RegisterLocalLast(string pKey, Mirilix.Types.Core.Interfaces.IUserSettings pUserSettings)
        {
            return RegisterLocalLast(pKey, new ElementUserSettings(pUserSettings));
        }

        /// <summary>
        /// Must be called before Load, which sets mLoaded even if loading then fails. Local
        /// registrations, or any registration when no OnRemoteRegister handler is attached, go to
        /// the local map, where a duplicate key returns false and keeps the first. Otherwise the
        /// remote handler decides the result and nothing is stored here, so Load and Save never see
        /// that key.
        /// </summary>
        public bool Register(string pKey, IUserSettings pUserSettings, bool pLocal)
        {
            if (mLoaded)
                throw new Exception("All registration must take place before loading!");
            if (pLocal || OnRemoteRegister == null)
            {
                if (mLocalRegistrations.ContainsKey(pKey))
                    return false;
                mLocalRegistrations.Add(pKey, pUserSettings);
            }
            else
            {
                return OnRemoteRegister(pKey, pUserSettings);
            }
            return true;
        }

        /// <summary>
        /// Registers settings that read their record as an XElement and write it through an XmlWriter;
        /// they load and save with the others. Without pLocal they are not local.
        /// </summary>
        public bool Register(string pKey, Mirilix.Types.Core.Interfaces.IUserSettings pUserSettings, bool pLocal = false)
        {
            return Register(pKey, new ElementUserSettings(pUserSettings), pLocal);
        }

        /// <summary>
        /// Hands the record node to the settings as an XElement.
        /// </summary>
        private class ElementUserSettings : IUserSettings
        {
            private readonly Mirilix.Types.Core.Interfaces.IUserSettings mUserSettings;

            public ElementUserSettings(Mirilix.Types.Core.Interfaces.IUserSettings pUserSettings)
            {
                mUserSettings = pUserSettings;
            }

            public void LoadUserSettings(XmlNode pXmlNode)
            {
                // A null node stays null; otherwise the node is read through an XmlNodeReader into
                // a new XElement.
                mUserSettings.LoadUserSettings(pXmlNode == null ? null : System.Xml.Linq.XElement.Load(new XmlNodeReader(pXmlNode)));
            }

            public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
            {
                // The writer is positioned inside the open Record element when this is called.
                mUserSettings.SaveUserSettings(pXmlTextWriter);
            }
        }

        #region Deploy Methods

        /// <summary>
        /// Ensures the preference directory exists and copies the default UserPreferences.xml only
        /// when no preference file exists, recording that as a first launch. It then copies default
        /// files of several patterns without overwriting existing ones. Any exception is reported
        /// and swallowed, so Load still tries to read the file.
        /// </summary>
        private void Deploy()
        {
            try {
                string outputDir = Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);

                // make sure the directory exists
                if (!Directory.Exists(outputDir))
                    Directory.CreateDirectory(outputDir);

                if (!File.Exists(PreferenceCan.PREFERENCE_LOCATION)) {
                    // copy the UserPreferences file
                    string sourcePath = Path.Combine(PreferenceCan.COMMON_FILES_LOCATION, "UserPreferences.xml");
                    LocalizationUtil.CopyLocalizedFile(sourcePath, PreferenceCan.PREFERENCE_LOCATION);

                    // Load's recovery reads this flag: a file that fails to load right after being
                    // copied is retried only if a backup exists.
                    mFirstLaunch = true;
                } else {
                    mFirstLaunch = false;
                }

                // copy the rest of the defaults
                DeployDefaultFiles(outputDir, "*.xml", string.Empty);
                DeployDefaultFiles(outputDir, "*.xml", CATEGORIES_SUFFIX);
                DeployDefaultFiles(outputDir, "*.btx", string.Empty);
                DeployDefaultFiles(outputDir, "*.bpx", string.Empty);
                DeployDefaultFiles(outputDir, "*.bpx", BUILT_IN_SUFFIX);

                DeployDefaultFiles(outputDir, "*.bhx", string.Empty);
                DeployDefaultFiles(outputDir, "*.blx", string.Empty);
            } catch (Exception error) {
                PDFUtil.Report.Err(error, Properties.Resources.StrErrorDeployingDefaults);
            }
        }

        /// <summary>
        /// Copies each source file matching pattern from the common location (plus folder) into
        /// outputDir (plus folder) unless a file of the same lower-cased name is already there.
        /// Returns true only if at least one source matched and every one was copied. Example:
        /// sources a.xml and b.xml with a.xml already present copy only b.xml and return false.
        /// Deploy ignores the result.
        /// </summary>
        private bool DeployDefaultFiles(string outputDir, string pattern, string folder)
        {
            // append any extra folders
            if (!string.IsNullOrEmpty(folder)) {
                outputDir += folder;
                try {
                    // make sure that folder exists
                    if (!Directory.Exists(outputDir))
                        Directory.CreateDirectory(outputDir);
                } catch (Exception error) {
                    PDFUtil.Report.Err(error);
                }
            }

            string[] fileNames = Directory.GetFiles(outputDir, pattern);
            if (fileNames != null) {
                // lower case the file names
                for (int i = 0; i < fileNames.Length; i++)
                    fileNames[i] = Path.GetFileName(fileNames[i].ToLower());
            }

            string sourceDir = PreferenceCan.COMMON_FILES_LOCATION;

            if (!string.IsNullOrEmpty(folder)) {
                // copy all files from the sub source dir
                sourceDir += folder;
            }

            // copy the rest of the defaults
            string[] files = Directory.GetFiles(sourceDir, pattern);
            if (files != null) {
                bool result = files.Length > 0;
                foreach (string file in files) {
                    string sourceFile = Path.GetFileName(file).ToLower();
                    if (fileNames == null || Array.IndexOf(fileNames, sourceFile) < 0) {
                        // The destination keeps the source file's original casing.
                        result &= LocalizationUtil.CopyLocalizedFile(file, Path.Combine(outputDir, Path.GetFileName(file)));
                    } else {
                        result = false;
                    }
                }
                return result;
            }

            return false;
        }

        #endregion Deploy Methods

        /// <summary>
        /// Raised with the Version attribute value after a successful load; the interface's
        /// OnLoaded handlers run right after it.
        /// </summary>
        public event HandlerDouble OnLoaded;

        /// <summary>
        /// Sets mLoaded first, so later Register calls throw even if loading fails. A file whose
        /// root is not RevuUserPreferences is deleted, and nothing is loaded or raised. An
        /// exception from one regular setting is reported, and the remaining records continue.
        /// </summary>
        public void Load()
        {
            mLoaded = true;
            // make sure the defaults exist in the output directory
            try {
                Deploy();

                // grab the file
                XmlDocument document = new XmlDocument();

                document.Load(PreferenceCan.PREFERENCE_LOCATION);

                XmlNode mainNode = document.SelectSingleNode("RevuUserPreferences");
                if (mainNode == null) {
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    return;
                }

                XmlNode versionNode = mainNode.Attributes.GetNamedItem("Version");
                // Parsed with the same PDFUtil.NFI format that Save uses to write the version.
                double version = double.Parse(versionNode.Value, PDFUtil.NFI);

                XmlNodeList records = mainNode.SelectNodes("Record");

                if (records == null) {
                    return;
                }

                // Delayed records are collected during the pass and applied after it, so every
                // regular setting has loaded first; a repeated delayed Key makes Add throw into
                // the recovery below.
                Dictionary<string, XmlNode> localDelayedRegistrationKeys = new Dictionary<string, XmlNode>();

                foreach (XmlNode node in records) {
                    string key = node.Attributes.GetNamedItem("Key").Value;

                    VerifyMigrations(key, node);

                    // Delayed keys are also in mLocalRegistrations, so this check must come first
                    // or they would load in the regular pass.
                    if (mLocalDelayedRegistrations.ContainsKey(key)) {
                        localDelayedRegistrationKeys.Add(key, node);
                    } else if (mLocalRegistrations.ContainsKey(key)) {
                        try {
                            mLocalRegistrations[key].LoadUserSettings(node);
                        } catch (Exception exception) {
                            PDFUtil.Report.Err(exception, "Error loading user settings key: " + key);
                        }
                    }
                }
                // Load local delayed registrations
                foreach (string key in localDelayedRegistrationKeys.Keys)
                    mLocalDelayedRegistrations[key].LoadUserSettings(localDelayedRegistrationKeys[key]);
                if (OnLoaded != null)
                    OnLoaded(version);
                if (mLoadedHandlers != null)
                    mLoadedHandlers(version);
            } catch (Exception error) {
                PDFUtil.Report.Err(error, Properties.Resources.StrErrorLoadingUserPreferences);

                // Recovery deletes the broken file and promotes the backup, then loads again; if
                // no backup exists, Deploy copies the default file again on the retry, unless the
                // failed file was itself that default copy. The empty catch keeps recovery
                // failures from escaping.
                try {
                    bool retry = File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP) || (File.Exists(PreferenceCan.PREFERENCE_LOCATION) && !mFirstLaunch);
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                        File.Move(PreferenceCan.PREFERENCE_LOCATION_BACKUP, PreferenceCan.PREFERENCE_LOCATION);

                    // try loading the data again
                    if (retry)
                        Load();
                } catch {
                }
            }
        }

        /// <summary>
        /// Stores the node for any key in MigrationKeys; a later record with the same key replaces
        /// an earlier one.
        /// </summary>
        private void VerifyMigrations(string key, XmlNode node)
        {
            foreach (string migrationKey in MigrationKeys) {
                if (migrationKey == key)
                    mMigrationNodes[key] = node;
            }
        }

        /// <summary>
        /// Backs the interface's explicit OnLoaded event, separate from the public HandlerDouble
        /// event of the same name.
        /// </summary>
        private Mirilix.Types.Core.Interfaces.PreferenceManagerLoadedHandler mLoadedHandlers;

        event Mirilix.Types.Core.Interfaces.PreferenceManagerLoadedHandler Mirilix.Types.Core.Interfaces.IPreferenceManagerBase.OnLoaded
        {
            add { mLoadedHandlers += value; }
            remove { mLoadedHandlers -= value; }
        }

        /// <summary>
        /// Converts a found node to a new XElement and yields null when none is found; removal
        /// follows the XmlNode overload.
        /// </summary>
        bool Mirilix.Types.Core.Interfaces.IPreferenceManagerBase.TryProcessMigration(string pKey, out System.Xml.Linq.XElement pNode)
        {
            XmlNode node;
            bool found = TryProcessMigration(pKey, out node);
            pNode = node == null ? null : System.Xml.Linq.XElement.Load(new XmlNodeReader(node));
            return found;
        }

        /// <summary>
        /// Each migration node can be taken only once: a successful lookup removes it, so a second
        /// call for the same key returns false with a null node.
        /// </summary>
        public bool TryProcessMigration(string pKey, out XmlNode pNode)
        {
            pNode = null;

            if (mMigrationNodes.TryGetValue(pKey, out pNode)) {
                mMigrationNodes.Remove(pKey);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes every local registration, delayed ones included, as a Record under a root
        /// carrying Version 2. The steps run in this order: create the directory, back up the
        /// current file, write the temp file, then replace the preference file with it. Errors are
        /// reported, not thrown.
        /// </summary>
        public void Save()
        {
            // Declared outside the try so the cleanup below can close the stream if writing failed
            // before writer.Close.
            FileStream stream = null;
            try {
                // make sure the file directory exists, if not then create it
                if (!Directory.Exists(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION)))
                    Directory.CreateDirectory(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION));

                // make a copy of the preference file
                try {
                    // The current file is copied to the backup before writing, so a failed write
                    // still leaves the previous settings in the backup for Load to recover.
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION)) {
                        if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                            File.Delete(PreferenceCan.PREFERENCE_LOCATION_BACKUP);
                        File.Copy(PreferenceCan.PREFERENCE_LOCATION, PreferenceCan.PREFERENCE_LOCATION_BACKUP, true);
                    }
                } catch { }

                // create a temp file
                stream = new FileStream(PreferenceCan.PREFERENCE_LOCATION_TEMP, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;

                // write the start document
                writer.WriteStartDocument();

                // enter the preferences
                writer.WriteStartElement("RevuUserPreferences");
                writer.WriteAttributeString("Version", 2d.ToString(PDFUtil.NFI));

                // save all the user preferences
                foreach (string key in mLocalRegistrations.Keys) {
                    writer.WriteStartElement("Record");
                    writer.WriteAttributeString("Key", key);

                    mLocalRegistrations[key].SaveUserSettings(writer);

                    writer.WriteEndElement();
                }

                // leave the preferences
                writer.WriteEndElement();

                // write the end document
                writer.WriteEndDocument();

                // release the temp file
                writer.Close();

                // move the file to the actual place
                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP)) {
                    // always need to overwrite the preference file
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    // The existing file is deleted first because File.Move does not overwrite an
                    // existing destination.
                    File.Move(PreferenceCan.PREFERENCE_LOCATION_TEMP, PreferenceCan.PREFERENCE_LOCATION);
                }
            } catch (Exception error) {
                PDFUtil.Report.Err(error, Properties.Resources.StrErrorSavingUserPreferences);
            }

            // try to delete the file
            try {
                if (stream != null)
                    stream.Close();
                // After a successful move the temp file is gone; it remains only when writing
                // failed, and is then deleted so no partial file is left.
                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION_TEMP);
            } catch { }
        }

        #region Data Members

        /// <summary>
        /// Set by Load and never reset, so registration stays closed for the life of the instance.
        /// </summary>
        private bool mLoaded = false;
        private bool mSaveAfterLoad = false;
        private Dictionary<string, IUserSettings> mLocalRegistrations = new Dictionary<string, IUserSettings>();
        /// <summary>
        /// Subset of mLocalRegistrations whose records Load applies after all others.
        /// </summary>
        private Dictionary<string, IUserSettings> mLocalDelayedRegistrations = new Dictionary<string, IUserSettings>();

        private bool mFirstLaunch = false;

        /// <summary>
        /// Record keys whose nodes Load keeps for TryProcessMigration.
        /// </summary>
        static private readonly string[] MigrationKeys = { "PrintDialog" };

        private Dictionary<string, XmlNode> mMigrationNodes = new Dictionary<string, XmlNode>();

        internal bool FirstLaunch { get { return mFirstLaunch; } }

        /// <summary>
        /// When attached, receives every non-local registration and returns its result; when
        /// absent, non-local registrations are stored locally.
        /// </summary>
        public event HandlerStringUserSettingsRetBool OnRemoteRegister;

        #endregion Data Members
    }
    #endregion
}
