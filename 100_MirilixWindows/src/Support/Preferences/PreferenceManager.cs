/*
 * Reads and writes the user preference XML by passing each Record element, matched by its Key
 * attribute, to the IUserSettings object registered under that key. Every Register call must come
 * before Load, because Load sets m_bLoaded and later registrations throw. Load first runs
 * CheckDeployment, which supplies a default preference file if none exists and merges the default
 * files of every Provider item. It then dispatches the records, holding records for "local last"
 * keys until all the others are done. Save moves the current file to a backup, writes a temporary
 * file and swaps it into place. A failed Load falls back to that backup once per process.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Redline;
using DradeZa;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Workflows;
using System;
using System.Linq;
using System.IO.Compression;
using Mirilix.Windows.Dialogs.Workflows;

namespace Mirilix.Windows.Support.Preferences
{
    using Redline = Mirilix.Framework.Redline;

    public class PreferenceManager : PreferenceManagerStaticEventBase, IPreferenceManagerBase
    {
        /// <summary>
        /// Records with these keys are captured during Load whether or not they are registered, and
        /// can be taken later through TryProcessMigration.
        /// </summary>
        private static readonly string[] MIGRATION_KEYS = { "PrintDialog" };

        private Dictionary<string, IUserSettings> m_oPreferenceRegistryLocal;
        /// <summary>
        /// Holds a subset of m_oPreferenceRegistryLocal, because RegisterLocalLast registers in
        /// both. Save therefore writes these keys like any other, while Load reads them only after
        /// every other record.
        /// </summary>
        private Dictionary<string, IUserSettings> m_oPreferenceRegistryLocalLast;
        private bool m_bSaveAfterLoad = false;
        /// <summary>
        /// Static, so the fallback to the backup happens at most once per process across all
        /// instances. This also bounds the recursive Load call in the error path.
        /// </summary>
        private static bool _revertedToBackup = false;
        bool m_bLoaded;
        private Dictionary<string, XElement> m_oMigrationNodes;
        public PreferenceDeploymentProvider Provider { get; }

        public event PreferenceManagerLoadedHandler OnLoaded;

        public void SetSaveAfterLoad() => m_bSaveAfterLoad = true;

        public event HandlerStringUserSettingsRetBool OnRemoteRegister;

        static PreferenceManager()
        {
			PreferenceCan.Touch();
        }

        /// <summary>
        /// OnConstructed fires before Load can run, which lets subscribers register settings in
        /// time. The load-complete hook is attached only if Redline.Core exists at construction.
        /// </summary>
        public PreferenceManager(PreferenceDeploymentProvider provider)
        {
            m_oPreferenceRegistryLocal = new Dictionary<string, IUserSettings>();
            m_oPreferenceRegistryLocalLast = new Dictionary<string, IUserSettings>();

            Provider = provider ?? throw new System.ArgumentNullException(nameof(provider));
            m_bLoaded = false;
            m_oMigrationNodes = new Dictionary<string, XElement>();
            RaiseOnConstructed(this);

            if ( Redline.Core != null )
                Redline.Core.OnRedlineLoadComplete += Core_OnRedlineLoadComplete;
        }

        private void Core_OnRedlineLoadComplete()
        {
            if (m_bSaveAfterLoad)
            {
                try
                {
                    Save();
                }
                finally
                {
                    // The flag is cleared in finally, so a single request causes at most one save
                    // even if Save throws.
                    m_bSaveAfterLoad = false;
                }
            }
        }

        public bool RegisterLocalLast(string pKey, IUserSettings pUserSettings)
        {
            // A key that is already registered returns false and leaves the local-last set
            // unchanged.
            if (!Register(pKey, pUserSettings, true))
                return false;
            m_oPreferenceRegistryLocalLast[pKey] = pUserSettings;
            return true;
        }

        /// <summary>
        /// When the key is local or no remote handler exists, a duplicate key returns false and the
        /// first registration is kept. Otherwise the result comes entirely from OnRemoteRegister.
        /// </summary>
        public bool Register(string pKey, IUserSettings pUserSettings, bool pLocal)
        {
            if (m_bLoaded)
                throw new System.Exception("All registration must take place before loading!");

            if (pLocal || OnRemoteRegister == null)
            {
                if (m_oPreferenceRegistryLocal.ContainsKey(pKey))
                    return false;
                m_oPreferenceRegistryLocal.Add(pKey, pUserSettings);
            }
            else
                return OnRemoteRegister(pKey, pUserSettings);
            
            return true;
        }

        void CheckDeployment()
        {
            try
            {
                // Copy is called with overwrite set to false, so an existing user preference file
                // is never replaced here.
                if (!File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    File.Copy(
                        LocalizationUtil.GetLocalePath(PreferenceCan.COMMON_FILES_LOCATION,
                        UtilitiesFactory.Worker.GetBrand().UserPreferences), PreferenceCan.PREFERENCE_LOCATION, false);

                // An exception from any item is reported once and skips the items after it in the
                // provider's order.
                foreach (IPreferenceDeploymentItem item in Provider)
                {
                    MergeDeploymentFiles(item);
                }
            }
            catch (System.Exception pEx)
            {
                PDFUtil.Report.Err(pEx, CoreLoc.Translated.StrErrorDeployingDefaults);
            }
        }

        /// <summary>
        /// Example: a source of C:\Src\Intro.wfw with target D:\Workflows gives D:\Workflows\Intro.
        /// </summary>
        private string GetTutorialDirectory(string source, string targetDir)
        {
            var fileName = Path.GetFileName(source);
            return Path.Combine(targetDir, Path.GetFileNameWithoutExtension(fileName));
        }

        private bool DeployZipFile(string source, string destination)
        {
            // The recursive delete sits outside the try, so a failure to delete propagates. Only
            // extraction errors are turned into false.
            if (Directory.Exists(destination))
                Directory.Delete(destination, true); // delete and re-create
            try
            {
                ZipFile.ExtractToDirectory(source, destination);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Existing target files are never overwritten. Names are compared without regard to case:
        /// with A.xml and b.XML in the source and B.xml in the target, only A.xml is copied.
        /// </summary>
        public void MergeDeploymentFiles(IPreferenceDeploymentItem item)
        {
            var sourceFiles = item.GetSourceFiles();
            if (!sourceFiles.Any())
                return;

            // Workflows need special processing. We only copy the new ones, so need a different approach than the other
            // preference files, which we can just mass-copy over.
            if (item.Type == PreferenceType.Workflows)
            {
                foreach (var sfile in sourceFiles)
                {
                    if (ShouldOverwriteTutorial(sfile, item.TargetDirectory))
                        DeployTutorialBundle(sfile, item.TargetDirectory, item.SourceDirectory);
                }
                return;
            }

            // mass-copy everything that's not already there into the target preferences dir
            var targetFiles = item.GetTargetFiles();
            var sourceFileNames = sourceFiles.Select(f => Path.GetFileName(f)).ToArray();
            var targetFileNames = targetFiles.Select(f => Path.GetFileName(f)).ToArray();
            foreach (var newFileName in sourceFileNames.Except(targetFileNames, StringComparer.InvariantCultureIgnoreCase).ToArray())
            {
                // The copy rebuilds the source path from item.SourceDirectory and the bare file
                // name, so only files listed directly in that folder are handled.
                File.Copy(Path.Combine(item.SourceDirectory, newFileName),
                    Path.Combine(item.TargetDirectory, newFileName), false);
            }
        }

        /// <summary>
        /// Unzips the bundle into a folder named after it. Then, for a non-English locale where
        /// extraction left at most one file, it reads the workflow from that folder, finds its
        /// DataSource archive in the source folder and extracts that archive's entries into the
        /// same folder, keeping their relative paths.
        /// </summary>
        private void DeployTutorialBundle(string localizedFilename, string directoryTarget, string tutorialSourceDir)
        {
            var dir = GetTutorialDirectory(localizedFilename, directoryTarget);
            DeployZipFile(localizedFilename, dir);

            // if we have an English tutorial then we don't necessarily know what to name the subject files, just unzip
            // everything; otherwise, find the corresponding subject files and regenerate them with the proper localized
            // filenames.
            if (LocalizationUtil.IsEnglish || BBDirectory.GetFilesSafe(dir).Length > 1)
                return;

            var workflow = WorkflowManager.CreateWorkflowFromDirectory(dir);

            var subjFile = workflow?.DataSource;
            if (subjFile == null)
                return;

            var subjFilePath = Path.Combine(tutorialSourceDir, subjFile);
            if (!File.Exists(subjFilePath))
                return;

            using var zip = ZipFile.OpenRead(subjFilePath);

            // Entries named workflow.json at any depth are skipped, so the manifest already
            // extracted is kept. ExtractToFile without overwrite throws when the target file
            // exists.
            foreach (var file in zip.Entries.Where(entry => entry.Name != "workflow.json"))
            {
                var target = Path.Combine(dir, file.FullName);
                var parent = Path.GetDirectoryName(target);
                if (!Directory.Exists(parent)) Directory.CreateDirectory(parent);
                file.ExtractToFile(target);
            }
        }

        private Workflow ExtractWorkflowFromBundle(string tutorialBundle)
        {
            try
            {
                Workflow workflow = null;
                using (ZipArchive zip = ZipFile.OpenRead(tutorialBundle))
                {
                    // Only an entry whose full path is exactly workflow.json counts, so a manifest
                    // inside a subfolder is not found and the result is null. Any read or parse
                    // error also gives null.
                    ZipArchiveEntry manifestFile = zip.Entries.FirstOrDefault(e => e.FullName == "workflow.json");
                    if (manifestFile == null) return null;
                    using (var stream = manifestFile.Open())
                        workflow = WorkflowManager.CreateWorkflowFromManifest(new StreamReader(stream).ReadToEnd(), "");
                }
                return workflow;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool ShouldOverwriteTutorial(string tutorialBundle, string workflowsDirectory)
        {
            // we're dealing with tutorials - replace them if we have a newer version
            var filename = Path.GetFileName(tutorialBundle);
            // The checks run in this order: missing folder deploys; unreadable bundle manifest
            // skips; unreadable folder deploys; different Key skips; different LanguageCode
            // deploys; newer version deploys; anything else skips.
            var tutorialDirectory = Path.Combine(workflowsDirectory, Path.GetFileNameWithoutExtension(filename));

            // if it doesn't exist, deploy it
            if (!Directory.Exists(tutorialDirectory)) return true;

            // we can't get manifest file info if it doesn't exist, don't bother deploying it
            var bundleWorkflow = ExtractWorkflowFromBundle(tutorialBundle);
            if (bundleWorkflow == null) return false;

            var directoryWorkflow = WorkflowManager.CreateWorkflowFromDirectory(tutorialDirectory);
            if (directoryWorkflow == null) return true;

            // if the keys are different, don't deploy, it's not our workflow
            if (bundleWorkflow.Key != directoryWorkflow.Key) return false;
            
            // if we want a different language than the one we already have, replace it
            if (bundleWorkflow.LanguageCode != directoryWorkflow.LanguageCode) return true;
            
            // if the new tutorial is a newer version than the one we have, it takes precedence
            if (bundleWorkflow.IsNewerVersionThan(directoryWorkflow)) return true;

            return false;
        }

        public void Load()
        {
            // The flag is set before anything is read, so any Register call made during loading
            // throws.
            m_bLoaded = true;
            try
            {
                CheckDeployment();

                var doc = XDocument.Load(PreferenceCan.PREFERENCE_LOCATION).Element("RevuUserPreferences");

                // A root element other than RevuUserPreferences deletes the file and returns
                // without raising OnLoaded. The next Load then gets a default copy through
                // CheckDeployment.
                if (doc == null)
                {
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    return;
                }

                // A missing Version attribute or an unparsable value throws, which sends the load
                // into the backup fallback below.
                double ver = double.Parse(doc.Attribute("Version").Value, PDFUtil.NFI);

                var records = doc.Elements("Record");
                if (records == null)
                    return;

                if (ver <= 2.0)
                    APreferences.TransitionDirectionConversionNeeded = true;

                Dictionary<string, XElement> localLastData = new Dictionary<string, XElement>();
                
                foreach (var rec in records)
                {
                    // Records whose keys are not registered are skipped, and Save writes only
                    // registered keys. A record with no Key attribute throws and abandons the
                    // whole pass.
                    string key = rec.Attribute("Key").Value;
                    CheckMigration(key, rec);
                    if (m_oPreferenceRegistryLocalLast.ContainsKey(key))
                        localLastData.Add(key, rec);
                    else if (m_oPreferenceRegistryLocal.ContainsKey(key))
                    {
                        try
                        {
                            // Errors are caught per key here, so one bad record does not stop the
                            // others. The local-last loop below has no such catch, so an error
                            // there fails the whole load.
                            m_oPreferenceRegistryLocal[key].LoadUserSettings(rec);
                        }
                        catch (System.Exception pEx)
                        {
                            PDFUtil.Report.Err(pEx, "Error loading user settings key: " + key);
                        }
                    }
                }

                foreach (var key in localLastData.Keys)
                    m_oPreferenceRegistryLocalLast[key].LoadUserSettings(localLastData[key]);

                Revu.Application?.WorkflowManager.Load(false);

                // The handler receives the version read from the file, for example 2.0 for an
                // older file; Save always writes 3.0.
                OnLoaded?.Invoke(ver);
            }
            catch (System.Exception pEx)
            {
                PDFUtil.Report.Err(pEx, CoreLoc.Translated.StrErrorLoadingUserPreferences);
                // Trace: the load fails, the current file is deleted, the backup is renamed into
                // its place, and Load runs again. If no backup exists, that second Load deploys
                // the default file. Because the flag is static, a second failure only gets
                // reported.
                if (!_revertedToBackup)
                {
                    _revertedToBackup = true;
                    try
                    {
                        // lets try loading from the previous version of the preferences, since that is presumable safe (as opposed to loading the one that failed)
                        if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                            File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                        if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                            File.Move(PreferenceCan.PREFERENCE_LOCATION_BACKUP, PreferenceCan.PREFERENCE_LOCATION);
                        Load();
                    }
                    catch { } // ignore errors
                }
            }
        }

        /// <summary>
        /// When several records share a migration key, the last one read is the one kept.
        /// </summary>
        void CheckMigration(string pKey, XElement pXel)
        {
            foreach (string s in MIGRATION_KEYS)
                if (s == pKey)
                    m_oMigrationNodes[pKey] = pXel;
        }

        /// <summary>
        /// Each captured node can be taken only once, because it is removed once it is returned.
        /// </summary>
        public bool TryProcessMigration(string pKey, out XElement pXel)
        {
            pXel = null;
            if (m_oMigrationNodes.TryGetValue(pKey, out pXel))
            {
                m_oMigrationNodes.Remove(pKey);
                return true;
            }
            return false;
        }

        public void Save()
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION)))
                    Directory.CreateDirectory(Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION));

                try
                {
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                    {
                        if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                            File.Delete(PreferenceCan.PREFERENCE_LOCATION_BACKUP);
                        // The current file becomes the backup before writing begins, so a failed
                        // write still leaves the previous preferences on disk.
                        File.Move(PreferenceCan.PREFERENCE_LOCATION, PreferenceCan.PREFERENCE_LOCATION_BACKUP);
                    }
                }
                catch
                {
                    // just continue on - we don't want any errors to result in lost preference data
                }

                using XmlTextWriter xmlTextWriter = new XmlTextWriter(new FileStream(PreferenceCan.PREFERENCE_LOCATION_TEMP,
                    FileMode.Create, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8)
                {
                    Formatting = Formatting.Indented,
                    Indentation = 2
                };

                xmlTextWriter.WriteStartDocument();
                xmlTextWriter.WriteStartElement("RevuUserPreferences");
                xmlTextWriter.WriteAttributeString("Version", 3.0.ToString(PDFUtil.NFI));

                foreach (var key in m_oPreferenceRegistryLocal.Keys)
                {
                    xmlTextWriter.WriteStartElement("Record");
                    xmlTextWriter.WriteAttributeString("Key", key);
                    m_oPreferenceRegistryLocal[key].SaveUserSettings(xmlTextWriter);
                    xmlTextWriter.WriteEndElement();
                }

                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();

                // The writer is closed explicitly so the temp file is released before it is moved.
                // The using declaration would only dispose it when the method ends.
                xmlTextWriter.Close();

                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                {
                    if (File.Exists(PreferenceCan.PREFERENCE_LOCATION))
                        File.Delete(PreferenceCan.PREFERENCE_LOCATION);
                    File.Move(PreferenceCan.PREFERENCE_LOCATION_TEMP, PreferenceCan.PREFERENCE_LOCATION);
                }
            }
            catch (System.Exception pEx)
            {
                PDFUtil.Report.Err(pEx, CoreLoc.Translated.StrErrorSavingUserPreference);
            }

            try
            {

                // Cleanup runs even when saving failed. Example: the write throws partway through,
                // the partial temp file is deleted, and because the main file was already moved
                // away, the backup is copied back as the main file.
                if (File.Exists(PreferenceCan.PREFERENCE_LOCATION_TEMP))
                    File.Delete(PreferenceCan.PREFERENCE_LOCATION_TEMP);

                if (!File.Exists(PreferenceCan.PREFERENCE_LOCATION) && File.Exists(PreferenceCan.PREFERENCE_LOCATION_BACKUP))
                    File.Copy(PreferenceCan.PREFERENCE_LOCATION_BACKUP, PreferenceCan.PREFERENCE_LOCATION, false);
            }
            catch { }
        }
    }
}
