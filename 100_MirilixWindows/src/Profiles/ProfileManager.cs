/*
 * Keeps a folder of XML profile files (.bpx) and the one active profile, and stores every
 * registered IUserSettings owner's state as a keyed Record element inside the active file. The
 * preference manager drives it: it registers this object, forwards remote registrations into the
 * key-to-owner registry, and triggers Load after a version 1.0 preference load. Save writes all
 * registry records to a temp file, and SafeCopy then replaces the target, keeping a .bak until the
 * new file parses. Load hands each Record back to its owner and recovers from a broken file
 * through .corrupt renaming and .bak restore. Import and Export move referenced tool, hatch, line
 * and registered-module files in and out of the profile XML. Full-screen mode swaps the working
 * file for a fixed built-in one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Text;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Menu;
using Mirilix.Windows.View;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Preferences;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa.Util;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Dependencies;
using System.IO.Compression;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Redline;
using Mirilix.Redline.Support.Preferences;

namespace Mirilix.Windows.Profiles
{
    using Redline = Mirilix.Framework.Redline;
    using PreferenceManager = Mirilix.Windows.Support.Preferences.PreferenceManager;
    using DialogManageProfiles = Mirilix.Redline.Dialogs.Profiles.DialogManageProfiles;

    public class ProfileManager : IUserSettings
    {
        /// <summary>
        /// GetAnalyticsProfileName reports this value for any profile name that is not in
        /// BuiltInProfiles, so custom names never reach analytics.
        /// </summary>
        public const String CUSTOM_PROFILE_STRING_FOR_ANALYTICS = "CUSTOM";        
        /// <summary>
        /// Element name used for this manager's own profile-folder setting and also for the child
        /// element that holds a dependency's file name inside tool, hatch, line and module nodes.
        /// </summary>
        private const String KEY_PROFILE_PATH = "Path";
        private const String KEY_ACTIVE_PROFILE = "Active";
        private const String KEY_FULLSCREEN = "FullScreen";
        /// <summary>
        /// Root element name of every profile document; Load, ImportInternal and Export all look it
        /// up first.
        /// </summary>
        internal const String PROFILE_HEADER = "RevuProfile";
        /// <summary>
        /// Version written into every saved profile; ImportInternal rejects files with a higher
        /// version, while Load only logs a warning and carries on.
        /// </summary>
        private const Double PROFILE_VERSION_VALUE = 1.0;
        internal const String KEY_PROFILE_NAME = "Name";
        private const String TABLET_PROFILE = "Tablet";

        public const String PRIMARY_PROFILE_NAME = "Revu";

        public const String REVU_ADVANCED_PROFILE_NAME = "Revu Advanced";

        /// <summary>
        /// Built lazily on first access; the order of this list decides the order built-in profiles
        /// take at the head of LoadProfileList's result.
        /// </summary>
        public static ReadOnlyCollection<String> BuiltInProfiles
        {
            get
            {
                if(_builtInProfiles == null )
                {
                    _builtInProfiles = new ReadOnlyCollection<string>(new List<string>()
                    {
                        PRIMARY_PROFILE_NAME,
                        REVU_ADVANCED_PROFILE_NAME,
                        "Quantity Takeoff",
                        "Field Issues"
                    });
                }
                return _builtInProfiles;
            }
        }

        // Member data
        private String m_sProfilePath;
        /// <summary>
        /// May be null until GetCurrentProfileFilename or CurrentProfileDisplayName fills in the
        /// primary profile in the current folder.
        /// </summary>
        private ProfileItem m_oActiveProfileItem;
        /// <summary>
        /// Replaced by a new list on every LoadProfileList call, with built-in profiles first and
        /// custom ones after.
        /// </summary>
        private List<ProfileItem> m_oProfiles;
        /// <summary>
        /// Set by FileResourceManager.TryOpenFolder; Cached blocks saving and sends reads and
        /// dependency imports to cache or temp locations, and Failure makes
        /// GetCurrentProfileFilename fall back to the default location.
        /// </summary>
        private FileResourceManager.FileResourceStatusEnum m_eLoadStatus;
        /// <summary>
        /// Owners keyed by Record Key; Save writes one Record per entry in dictionary enumeration
        /// order, and Load skips records whose key is not here.
        /// </summary>
        private Dictionary<String, IUserSettings> m_oPreferenceRegistryRemote;
        /// <summary>
        /// Keyed by the manager name, which must equal a Record's Key attribute for Export and
        /// ImportInternal to process that record's items through the tracker.
        /// </summary>
        private Dictionary<String, DependencyTracker> m_oModuleDependencies;

        /// <summary>
        /// Key is the element name of each item inside the record, Header is the element name of
        /// the embedded dependency content, and ReloadHandler runs after an import overwrote one of
        /// that module's files.
        /// </summary>
        private class DependencyTracker
        {
            public String Manager { get; private set; }
            public String Key { get; private set; }
            public String Header { get; private set; }
            public DradeZa.Handler ReloadHandler { get; private set; }

            public DependencyTracker(String pManager, String pKey, String pHeader, DradeZa.Handler pReloadHandler)
            {
                Manager = pManager;
                Key = pKey;
                Header = pHeader;
                ReloadHandler = pReloadHandler;
            }
        }

        // Member events
        public event EventHandler ActiveProfileChanged;
        public event EventHandler FullScreenToggled;

        /// <summary>
        /// Registers this object under "ProfileManager" through RegisterLocalLast, so its own
        /// LoadUserSettings and SaveUserSettings are called by the preference manager; the two
        /// event subscriptions then let that manager trigger Load and add remote owners.
        /// </summary>
        public ProfileManager(PreferenceManager pPreferenceManager, IAnalytics pAnalytics, IShowMessage messageManager)
        {
            m_oActiveProfileItem = null;

            m_oProfiles = new List<ProfileItem>();

            m_eLoadStatus = FileResourceManager.FileResourceStatusEnum.Online;

            m_oPreferenceRegistryRemote = new Dictionary<String, IUserSettings>();
            m_oModuleDependencies = new Dictionary<String, DependencyTracker>();

            _preferenceManager = pPreferenceManager;
            _preferenceManager.RegisterLocalLast("ProfileManager", this);
            _preferenceManager.OnLoaded += this.PreferenceManager_OnLoaded;
            _preferenceManager.OnRemoteRegister += this.PreferenceManager_OnRemoteRegister;

            _analytics = pAnalytics;
            _messageManager = messageManager;
        }

        /// <summary>
        /// Each manager name may be registered once; a second registration with the same name
        /// throws rather than replacing the tracker.
        /// </summary>
        public void RegisterDependency(String pManager, String pKey, String pHeader, DradeZa.Handler pReloadHandler)
        {
            if (m_oModuleDependencies.ContainsKey(pManager))
            {
                throw new Exception("Module Already Registered");
            }

            m_oModuleDependencies[pManager] = new DependencyTracker(pManager, pKey, pHeader, pReloadHandler);
        }

        /// <summary>
        /// Preference loads with any version other than 1.0 leave the profile unloaded.
        /// </summary>
        private void PreferenceManager_OnLoaded(Double pVersion)
        {
            if (pVersion == 1.0)
            {
                this.Load();
            }
        }

        /// <summary>
        /// Returns false when the key is already taken, so the first owner registered for a key
        /// keeps it.
        /// </summary>
        private Boolean PreferenceManager_OnRemoteRegister(String pKey, IUserSettings pUserSettings)
        {
            return Register(pKey, pUserSettings);
        }

        /// <summary>
        /// Works out which file Load and Save use, and as a side effect fills in a default folder
        /// and, when none is set, the primary profile, raising ActiveProfileChanged. For example,
        /// folder C:\P, active "Field Issues" and status Online give C:\P\Field Issues.bpx.
        /// </summary>
        private String GetCurrentProfileFilename()
        {
            if (m_sProfilePath == null)
            {
                m_sProfilePath = PreferenceCan.PREFERENCE_LOCATION_PATH;
            }

            if (m_oActiveProfileItem == null)
            {
                m_oActiveProfileItem = new ProfileItem(m_sProfilePath, ProfileManager.PRIMARY_PROFILE_NAME);
                ActiveProfileChanged?.Invoke(this, EventArgs.Empty);
            }

            // The full-screen check comes before the load-status switch, so while full screen is
            // on every status resolves to the built-in FullScreen.bpx in the default location.
            if (m_bFullScreen)
            {
                return PreferenceCan.PREFERENCE_LOCATION_PATH + "\\_BuiltIn\\FullScreen.bpx";
            }

            switch (m_eLoadStatus)
            {
                case FileResourceManager.FileResourceStatusEnum.Cached:
                    // Cached status reads the profile from the local cache copy of the folder that
                    // FileResourceManager builds.
                    return Path.Combine(FileResourceManager.BuildCachePath(m_sProfilePath), m_oActiveProfileItem.ProfileName + ".bpx");

                case FileResourceManager.FileResourceStatusEnum.Failure:

                    // On Failure the active item is reset to the primary profile in the default
                    // location on each call, and ActiveProfileChanged fires each time.
                    m_oActiveProfileItem = new ProfileItem(PreferenceCan.PREFERENCE_LOCATION_PATH, ProfileManager.PRIMARY_PROFILE_NAME);
                    if (ActiveProfileChanged != null)
                    {
                        ActiveProfileChanged(this, EventArgs.Empty);
                    }
                    return Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, m_oActiveProfileItem.ProfileName + ".bpx");

                default:
                    return Path.Combine(m_sProfilePath, m_oActiveProfileItem.ProfileName + ".bpx");
            }
        }

        /// <summary>
        /// Supplies the Name attribute that Save writes; in full screen this is the localized
        /// feature name rather than the profile's own display name.
        /// </summary>
        private String CurrentProfileDisplayName
        {
            get
            {
                if (m_bFullScreen)
                {
                    return CoreLoc.Translated.StrFeatureFullScreen;
                }

                if (m_sProfilePath == null)
                {
                    m_sProfilePath = PreferenceCan.PREFERENCE_LOCATION_PATH;
                }

                if (m_oActiveProfileItem == null)
                {
                    m_oActiveProfileItem = new ProfileItem(m_sProfilePath, ProfileManager.PRIMARY_PROFILE_NAME);
                    ActiveProfileChanged?.Invoke(this, EventArgs.Empty);
                }

                return m_oActiveProfileItem.DisplayName;
            }
        }

        /// <summary>
        /// The setter always goes through SetActiveProfile without forcing and with full-screen
        /// clearing, so assigning the current item does nothing and assigning any other item leaves
        /// full-screen mode.
        /// </summary>
        internal ProfileItem ActiveProfile
        {
            get
            {
                return m_oActiveProfileItem;
            }
            set
            {
                SetActiveProfile(value, false, true);
            }
        }

        public bool IsCached
        {
            get 
            {
                return m_eLoadStatus == FileResourceManager.FileResourceStatusEnum.Cached;
            }
        }

        private bool m_bFullScreen;

        /// <summary>
        /// Acts only on a real change. The order of Save, flag change and Load matters: leaving
        /// full screen saves while the flag is still true, so the state goes into FullScreen.bpx
        /// and then Load reads the normal profile; entering saves the normal profile before the
        /// flag flips.
        /// </summary>
        public bool FullScreen
        {
            get
            {
                return m_bFullScreen;
            }
            set
            {
                if (m_bFullScreen != value)
                {
                    if (value)
                    {
                        // When we're going to full screen, save current settings
                        if (m_sProfilePath != null && m_oActiveProfileItem != null && Win32Util.ComparePaths(m_sProfilePath, PreferenceCan.PREFERENCE_LOCATION_PATH))
                        {
                            // Only profiles in the default location are saved, and Save(false)
                            // does not recreate a file that was deleted.
                            this.Save(false);
                        }

                        m_bFullScreen = true;
                        Load();

                        if (!Revu.Application.RevuControl.FullScreenFrame_Internal)
                        {
                            Revu.Application.RevuControl.FullScreenFrame_Internal = true;
                        }
                    }
                    else
                    {
                        // With m_bFullScreen still true here, GetCurrentProfileFilename points
                        // Save at the built-in full-screen file rather than the active profile.
                        this.Save(false);
                        m_bFullScreen = false;
                        Load();
                    }

                    // The docking layer, the core and the profiles menu are updated after Load, so
                    // they see the settings of the newly loaded file; FullScreenToggled fires
                    // last.
                    Mirilix.Framework.Dock.DockSlider.FullScreen = value;

                    Redline.Core.DoFullScreenToggle(value);
                    RefreshProfileCombo();

                    if (FullScreenToggled != null)
                    {
                        FullScreenToggled(this, EventArgs.Empty);
                    }
                }
            }
        }

        
        /// <summary>
        /// Forces a reload even though the item is unchanged, which re-reads the file and re-raises
        /// ActiveProfileChanged.
        /// </summary>
        internal void ReloadActiveProfile(Boolean pClearFullScreenMode)
        {
            SetActiveProfile(m_oActiveProfileItem, true, pClearFullScreenMode);
        }

        /// <summary>
        /// Saves the outgoing profile when it lives in the default location, then activates and
        /// loads the new one, or falls back to ForceSelectProfile when it is not in the list;
        /// ActiveProfileChanged fires in both cases.
        /// </summary>
        internal void SetActiveProfile(ProfileItem pProfile, Boolean pForceReload, Boolean pClearFullScreenMode)
        {
            if (m_oActiveProfileItem == pProfile && !pForceReload)
            {
                return;
            }

            // Save Profile
            if (m_sProfilePath != null && m_oActiveProfileItem != null && Win32Util.ComparePaths(m_sProfilePath, PreferenceCan.PREFERENCE_LOCATION_PATH))
            {
                // MarkToNotSave skips exactly one save: the flag is cleared instead of saving, so
                // the next switch away saves normally.
                if (!m_oActiveProfileItem.MarkToNotSave)
                {
                    this.Save(false);
                }
                else
                {
                    m_oActiveProfileItem.MarkToNotSave = false;
                }
            }

            // The flag is cleared before Load so that Load reads the chosen profile file instead
            // of FullScreen.bpx.
            if (pClearFullScreenMode)
            {
                m_bFullScreen = false;
            }

            // A null item or one not in the current list goes to ForceSelectProfile, which picks
            // the first listed profile or creates one.
            if (m_oProfiles.Contains(pProfile))
            {
                m_oActiveProfileItem = pProfile;
                Load();
            }
            else
            {
                ForceSelectProfile();
            }

            if (ActiveProfileChanged != null)
            {
                ActiveProfileChanged(this, EventArgs.Empty);
            }
        }

        public String ProfilePath
        {
            get
            {
                return m_sProfilePath;
            }
            // Assigning a folder rescans it at once, which also updates m_eLoadStatus, but the
            // active item and its file are not reloaded here.
            set
            {
                m_sProfilePath = value;
                this.LoadProfileList();
            }
        }

        public Boolean UsingDefaultProfilePath
        {
            // Uses plain string equality, while the save checks elsewhere compare with
            // Win32Util.ComparePaths.
            get
            {
                return m_sProfilePath == PreferenceCan.PREFERENCE_LOCATION_PATH;
            }
        }

        /// <summary>
        /// Returns the live list; after the next LoadProfileList it is no longer the list this
        /// manager uses.
        /// </summary>
        internal List<ProfileItem> Profiles
        {
            get
            {
                return m_oProfiles;
            }
        }

        /// <summary>
        /// Rebuilds the profiles drop-down from scratch: one entry per profile with the ProfileItem
        /// in Tag, checked for the active one unless full screen is on, then a separator, Save and
        /// Manage entries, and the menu is handed to the toolbar.
        /// </summary>
        public void RefreshProfileCombo()
        {
            ToolStripMenuItem menu = Revu.Application.MenuManager.EmplaceMenu(MenuManager.ProfilesMenuKey, null);
            menu.DropDownItems.Clear();

            foreach (ProfileItem item in this.Profiles)
            {
                ToolStripMenuItem profileMenu = new NorraReltripMenuItem(item.DisplayName);
                profileMenu.Tag = item;
                profileMenu.Click += this.OnProfileButtonClick;

                if ((item == this.ActiveProfile) && !this.FullScreen)
                {
                    profileMenu.Checked = true;
                }
                menu.DropDownItems.Add(profileMenu);
            }
            menu.DropDownItems.Add(new NorraReltripSeparator());
            ToolStripMenuItem saveMenu = new NorraReltripMenuItem(CoreLoc.Translated.StrSaveProfile, "SaveProfile");
            // Saving is offered only when the folder was not served from cache, matching
            // Save(bool), which returns false for Cached.
            saveMenu.Enabled = !this.IsCached;
            saveMenu.Click += OnSaveProfileButtonClick;
            menu.DropDownItems.Add(saveMenu);
            ToolStripMenuItem manageMenu = new NorraReltripMenuItem(CoreLoc.Translated.StrManageProfiles, "Profile");
            manageMenu.Click += this.OnManageProfilesButtonClick;
            menu.DropDownItems.Add(manageMenu);

            Revu.Application.ToolbarManager.SetProfileDropDown(menu.DropDown);
        }

        /// <summary>
        /// Save(true) recreates a deleted profile file; any false result (locked, read-only, cached
        /// or failed write) shows the read-only message.
        /// </summary>
        private void OnSaveProfileButtonClick(Object sender, EventArgs e)
        {
            Boolean bSuccess = this.Save(true);

            if (!bSuccess)
            {
                _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrProfileIsReadOnly, this.ActiveProfile.ProfileName));
            }
        }

        private void OnManageProfilesButtonClick(Object sender, EventArgs e)
        {
            DialogManageProfiles dlg = new DialogManageProfiles(_messageManager);
            dlg.ShowDialog(Redline.Core.ParentWindow);
        }



        /// <summary>
        /// Drawing and layout are suspended around the switch so the new profile's UI changes
        /// appear together; a null item still goes through ActiveProfile, which then falls back to
        /// ForceSelectProfile, and only non-null items are tracked.
        /// </summary>
        private void SetProfile(ProfileItem profileItem)
        {
            FormRedline mainForm = Revu.Application.RevuControl.Parent as FormRedline;

            MainWorkspaceContainerControl container = Revu.Application.MainWorkspaceContainerControl;

            User32.SuspendDrawing(mainForm);

            container.SuspendLayout();

            ActiveProfile = profileItem;

            RefreshProfileCombo();

            Redline.Core.RefreshDisplay();

            Redline.Core.ActiveDocumentCanvas.Focus();

            container.ResumeLayout();

            User32.ResumeDrawing(mainForm);

            if (profileItem != null)
                _analytics.EventTrack(AnalyticsCategory.Ui, "ProfileLoaded." + GetAnalyticsProfileName(profileItem.ProfileName));
        }

        internal void OnProfileButtonClick(Object sender, EventArgs e)
        {
            // A sender that is not a menu item, or has no ProfileItem in Tag, yields null, which
            // SetProfile turns into a forced selection.
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            ProfileItem profileItem = menuItem?.Tag as ProfileItem;
            this.SetProfile(profileItem);
        }

        internal void LoadProfileList()
        {
            // The static overload writes the folder status straight into m_eLoadStatus through the
            // out argument.
            m_oProfiles = LoadProfileList(m_sProfilePath, out m_eLoadStatus);
        }

        /// <summary>
        /// Switches by profile name, and when no profile has that name, imports the given file into
        /// the profile folder and retries once with the name read from the file's Name attribute
        /// and no file, so the retry cannot import again.
        /// </summary>
        internal void SetProfile(String profile, String profileFile)
        {
            var profileItem = m_oProfiles.Find((pi) => pi.ProfileName == profile);
            if (profileItem != null)
            {
                SetProfile(profileItem);
            }
            else if (!String.IsNullOrEmpty(profileFile) && File.Exists(profileFile))
            {
                // Load and set new profile
                String dest = Path.Combine(m_sProfilePath, Path.GetFileName(profileFile));
                String disp;

                ImportInternal(profileFile, dest, false, out disp);

                this.LoadProfileList();
                // If the imported file has no Name attribute, disp stays null, the retry finds no
                // match and, with a null file, stops.
                SetProfile(disp, null);
            }
        }

        /// <summary>
        /// Lists *.bpx files through FileResourceManager, then moves the built-in names to the
        /// front in BuiltInProfiles order and keeps the rest in folder order. For example, files
        /// "b", "Field Issues" and the primary name come back as primary, "Field Issues", "b". A
        /// folder that cannot be opened gives an empty list.
        /// </summary>
        internal static List<ProfileItem> LoadProfileList(String pProfileLocation, out FileResourceManager.FileResourceStatusEnum pStatus)
        {
            var lpi = new List<ProfileItem>();
            String[] fileResources;

            if (FileResourceManager.TryOpenFolder(pProfileLocation, "*.bpx", out fileResources, out pStatus))
            {
                for (Int32 i = 0; i < fileResources.Length; i++)
                {
                    lpi.Add(new ProfileItem(pProfileLocation, fileResources[i]));
                }
            }

            // Put the default profiles in the order specified in BuiltInProfiles
            var ret = new List<ProfileItem>();

            foreach (var builtInFile in BuiltInProfiles)
            {
                ProfileItem item = null;

                foreach (ProfileItem i in lpi)
                {
                    // Case-insensitive match; only the first file matching each built-in name
                    // moves forward, and any further match stays among the custom profiles.
                    if (String.Compare(i.ProfileName, builtInFile, true) == 0)
                    {
                        ret.Add(i);
                        item = i;
                        break;
                    }
                }

                if (item != null)
                {
                    lpi.Remove(item);
                }
            }

            // add custom profiles on the end
            if (lpi.Count > 0)
            {
                ret.AddRange(lpi);
            }

            return ret;
        }

        /// <summary>
        /// First registration wins; a duplicate key is refused and reported with false rather than
        /// an exception.
        /// </summary>
        internal System.Boolean Register(System.String pKey, IUserSettings pUserSettings)
        {
            if (m_oPreferenceRegistryRemote.ContainsKey(pKey))
            {
                return false;
            }

            m_oPreferenceRegistryRemote.Add(pKey, pUserSettings);
            return true;
        }

        /// <summary>
        /// Exposes the live registry, so entries added through it also get saved and loaded.
        /// </summary>
        internal Dictionary<string, IUserSettings> Registry { get { return m_oPreferenceRegistryRemote; } }

        /// <summary>
        /// Makes sure some profile is active: the first listed profile in the current folder, else
        /// the first in the default location, else a newly created default file; each fallback
        /// calls itself again to do the selection.
        /// </summary>
        internal void ForceSelectProfile()
        {
            LoadProfileList();
            if (m_oProfiles.Count > 0)
            {
                // Setting ActiveProfile loads the profile through SetActiveProfile; if that item
                // is already active nothing is reloaded.
                ActiveProfile = m_oProfiles[0];
            }
            else
            {
                ProfilePath = PreferenceCan.PREFERENCE_LOCATION_PATH;
                if (m_oProfiles.Count > 0)
                {
                    ForceSelectProfile();
                }
                else
                {
                    // Create One
                    String sNewName = "Revu.bpx";
                    // The created file's base name matches PRIMARY_PROFILE_NAME, so
                    // LoadProfileList sorts it first.
                    String sDest = Path.Combine(ProfilePath, sNewName);
                    if (!Add(sDest))
                    {
                        PDFUtil.Report.Err(CoreLoc.Translated.StrCouldNotCreateDefaultBPX);
                    }
                    else
                    {
                        ForceSelectProfile();
                    }
                }
                // The fallback branches return before RefreshProfileCombo because the recursive
                // call that finally selects a profile refreshes the menu itself.
                return;
            }

            RefreshProfileCombo();
        }

        /// <summary>
        /// Writes the current registry state into a new file whose Name attribute is the file's
        /// base name, creating the file even if it does not exist yet.
        /// </summary>
        internal Boolean Add(String filePath)
        {
            return this.Save(filePath, Path.GetFileNameWithoutExtension(filePath), true);
        }

        /// <summary>
        /// Copies a .bpx or .zip profile into the profile folder and activates it. For example,
        /// D:\x\Team.zip with folder C:\P gives C:\P\Team.bpx. The extension check is
        /// case-sensitive, so ".ZIP" is handled as a plain XML file. An empty folder setting falls
        /// through to the generic error.
        /// </summary>
        internal Boolean Import(String pPath, Boolean pSilent)
        {
            try
            {
                if (m_sProfilePath != null && m_sProfilePath.Length > 0)
                {
                    String dest = Path.Combine(m_sProfilePath, Path.GetFileName(pPath));
                    if (Path.GetExtension(pPath).Equals(".zip"))
                    {
                        dest = Path.ChangeExtension(dest, ".bpx");
                    }

                    if (File.Exists(dest))
                    {
                        // The path built from the active profile's name is compared with the
                        // target, so the active profile is never overwritten by an import.
                        if (Win32Util.ComparePaths(Path.Combine(m_sProfilePath, this.ActiveProfile.ProfileName + ".bpx"), dest))
                        {
                            // Trying to overwrite the current profile
                            if (!pSilent)
                            {
                                _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.StrCannotImportBecauseItAlreadyIsTheActiveProfile, Path.GetFileName(dest)));
                            }

                            return false;
                        }
                        else
                        {
                            if (!pSilent)
                            {
                                DialogQuestion dlg = new DialogQuestion();

                                dlg.SetupQuestion(CoreLoc.Translated.StrOverwriteProfile, String.Format(CoreLoc.Translated.StrProfileAlreadyExistsDoYouWantToOverwrite, Path.GetFileName(dest)), DialogQuestion.DialogQuestionEnum.Yes_No);

                                if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                                {
                                    // The existing file is deleted only after the user confirms;
                                    // answering No cancels the import.
                                    File.Delete(dest);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                PDFUtil.Report.Msg("Did not load Profile '" + Path.GetFileName(dest) + "'. File already exists");
                            }

                        }
                    }

                    // ImportInternal returning false (no root element, newer version) ends the
                    // import without showing the generic error message.
                    if (!this.ImportInternal(pPath, dest, pSilent))
                    {
                        return false;
                    }
                    this.LoadProfileList();

                    String sName = Path.GetFileNameWithoutExtension(dest);
                    // The profile is looked up by the target file's base name, not by the Name
                    // attribute inside the file.
                    this.ActivateProfile(sName);

                    return true;
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, CoreLoc.Translated.StrErrorImportingProfile);
            }

            if (!pSilent)
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.StrErrorImportingProfile);
            }

            return false;
        }
               

        /// <summary>
        /// An unknown name leaves the active profile unchanged, but the menu and display are still
        /// refreshed.
        /// </summary>
        public void ActivateProfile(String pName)
        {
            String sProfileFile = Path.Combine(m_sProfilePath, pName + ".bpx");

            ProfileItem item = this.FindProfileItem(sProfileFile);
            if (item != null)
            {
                ActiveProfile = item;
            }

            this.RefreshProfileCombo();

            // This call is for 2 reasons:
            //   1) The new profile could have new welcome viewer items
            //   2) If the new profile is FullScreen
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Rebuilds each item's expected path from the current folder and compares it with
        /// Win32Util.ComparePaths; returns the first match or null.
        /// </summary>
        internal ProfileItem FindProfileItem(String pPath)
        {
            foreach (ProfileItem item in m_oProfiles)
            {
                if (Win32Util.ComparePaths(Path.Combine(m_sProfilePath, item.ProfileName + ".bpx"), pPath))
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Cached folders are never written. The target comes from GetCurrentProfileFilename, so in
        /// full screen this writes FullScreen.bpx, and the list is rescanned whatever the result so
        /// a newly created file shows up.
        /// </summary>
        public Boolean Save(Boolean pCreateIfDeleted)
        {
            if (m_eLoadStatus == FileResourceManager.FileResourceStatusEnum.Cached)
            {
                return false;
            }

            String sFileName = GetCurrentProfileFilename();
            String sDisplayName = CurrentProfileDisplayName;

            Boolean res = this.Save(sFileName, sDisplayName, pCreateIfDeleted);
            this.LoadProfileList();
            return res;
        }

        /// <summary>
        /// Returns false without writing when the file is open by another or the same process,
        /// read-only or access is denied, or when it is missing and pCreateIfDeleted is false.
        /// Otherwise it writes a root element with Version and Name attributes holding one Record
        /// per registry key to a temp file and lets SafeCopy replace the target.
        /// </summary>
        public Boolean Save(String pFileName, String pName, Boolean pCreateIfDeleted)
        {
            FileStream tempOut = null;

            try
            {
                String dir = Path.GetDirectoryName(pFileName);

                if (!Directory.Exists(dir))
                {
                    // A missing folder is created first, so a save into a new profile location
                    // works.
                    Directory.CreateDirectory(dir);
                }

                if (File.Exists(pFileName))
                {
                    var writeResult = (BBFileAccessResult)(int)Mirilix.Utilities.BBFileAccess.GetFileAccess(pFileName);

                    // Profile is open by someone else, or read-only
                    if (writeResult == BBFileAccessResult.OpenOtherProcess
                        || writeResult == BBFileAccessResult.OpenSelfProcess
                        || writeResult == BBFileAccessResult.ReadOnly
                        || writeResult == BBFileAccessResult.AccessDenied)
                    {
                       return false;
                    }
                }
                // File has been deleted
                else if (!pCreateIfDeleted)
                {
                    return false;
                }

                String sTempFile = GetTempFileName(pFileName);
                tempOut = new FileStream(sTempFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                var xmlOut = new XmlTextWriter(tempOut, System.Text.Encoding.UTF8);

                xmlOut.Formatting = Formatting.Indented;
                xmlOut.Indentation = 2;
                xmlOut.WriteStartDocument();
                xmlOut.WriteStartElement(PROFILE_HEADER);			// Header
                // PROFILE_VERSION_VALUE 1.0 formats as "1" under the general format, and
                // ImportInternal and Load parse it back with the same format provider.
                xmlOut.WriteAttributeString("Version", PROFILE_VERSION_VALUE.ToString(PDFUtil.NFI));	// Version
                xmlOut.WriteAttributeString(KEY_PROFILE_NAME, pName);

                foreach (String key in m_oPreferenceRegistryRemote.Keys)
                {
                    xmlOut.WriteStartElement("Record");
                    xmlOut.WriteAttributeString("Key", key);
                    // Each owner writes its own content inside its Record; an exception from any
                    // owner aborts the whole save into the catch below, so the target file is left
                    // untouched.
                    m_oPreferenceRegistryRemote[key].SaveUserSettings(xmlOut);
                    xmlOut.WriteEndElement();
                }

                xmlOut.WriteEndElement();
                xmlOut.WriteEndDocument();

                // Closing flushes and releases the temp stream before SafeCopy opens the temp file
                // to validate and copy it.
                xmlOut.Close();

                Boolean bCopyTest = SafeCopy(sTempFile, pFileName);

                return bCopyTest;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, CoreLoc.Translated.StrErrorSavingUserPreference + " " + pFileName);
                try
                {
                    // The stream is closed only on the error path; the temp file itself stays in
                    // place.
                    if (tempOut != null)
                    {
                        tempOut.Close();
                    }
                }
                catch { }
            }

            return false;
        }


        /// <summary>
        /// Without dependencies the source is copied as is, after SafeCopy checks it parses. With
        /// dependencies each known record's items get the referenced files embedded through
        /// ExportDependency, and the changed document is written to a temp file and then copied.
        /// Only that path is tracked in analytics.
        /// </summary>
        public bool Export(string pSource, string pDestination, bool pIncludeDependencies)
        {
            if (pIncludeDependencies)
            {
                XmlDocument export = new XmlDocument();
                export.Load(pSource);

                var exportHeader = export.SelectSingleNode(PROFILE_HEADER);

                if (exportHeader == null)
                {
                    return false;
                }

                var exportRecords = exportHeader.SelectNodes("Record");

                if (exportRecords == null)
                {
                    return false;
                }

                XmlNode folder = null;

                foreach (XmlNode exportRecord in exportRecords)
                {
                    String key = exportRecord.Attributes.GetNamedItem("Key").Value;

                    switch (key)
                    {
                        case "ToolSetManager":
                            foreach (XmlNode exportTool in exportRecord.SelectNodes("ToolSet"))
                            {
                                folder = exportTool.SelectSingleNode(KEY_PROFILE_PATH);
                                String fileName = folder.FirstChild.Value;

                                // Every tool set loses its FromTopLevel element in the exported
                                // copy, including the ones whose files are not embedded.
                                folder = exportTool.SelectSingleNode("FromTopLevel");
                                if (folder != null)
                                {
                                    exportTool.RemoveChild(folder);
                                }

                                // The two listed tool sets stay as bare references and their files
                                // are not embedded.
                                if (fileName != "My Tools.btx" && fileName != "Recent Tools")
                                {
                                    this.ExportDependency(export, exportTool, "MirilixRevuToolSet");
                                }
                            }
                            break;

                        case "HatchSetManager":
                            foreach (XmlNode exportHatch in exportRecord.SelectNodes("HatchSet"))
                            {
                                this.ExportDependency(export, exportHatch, "MirilixRevuHatchSet");
                            }
                            break;

                        case "LineSetManager":
                            foreach (XmlNode exportLine in exportRecord.SelectNodes("LineSet"))
                            {
                                this.ExportDependency(export, exportLine, "MirilixRevuLineStyleSet");
                            }
                            break;

                        default:
                            DependencyTracker tracker;

                            // Records whose key is neither a built-in set manager nor a registered
                            // module are exported unchanged.
                            if (m_oModuleDependencies.TryGetValue(key, out tracker))
                            {
                                foreach (XmlNode exportModule in exportRecord.SelectNodes(tracker.Key))
                                {
                                    this.ExportDependency(export, exportModule, tracker.Header);
                                }
                            }
                            break;
                    }
                }

                String sTempPath = GetTempFileName(pDestination);

                export.Save(sTempPath);

                _analytics.EventTrack(AnalyticsCategory.Ui, "ExportProfile");

                return SafeCopy(sTempPath, pDestination);

            }
            else
            {
                return SafeCopy(pSource, pDestination);
            }
        }

        /// <summary>
        /// Embeds a dependency file into an export node when its Path is relative or points into
        /// the profile folder. For example, Path C:\P\Set1.xml with folder C:\P becomes "Set1.xml",
        /// and the file's pHeaderKey element is appended to the node. Files outside the folder, or
        /// missing ones, are left as plain references.
        /// </summary>
        private void ExportDependency(XmlDocument pExportDoc, XmlNode pExportNode, String pHeaderKey)
        {
            XmlNode pathNode = pExportNode.SelectSingleNode(KEY_PROFILE_PATH);
            if (pathNode == null)
            {
                return;
            }

            String sourceFile = pathNode.FirstChild.Value;

            if (!Path.IsPathRooted(sourceFile) || 
                Win32Util.ComparePaths(m_sProfilePath, Path.GetDirectoryName(sourceFile)))
            {

                String sFileName = Path.GetFileName(sourceFile);
                // Only the file name is kept, so a relative path with subfolders is looked up
                // directly in the profile folder.
                String sSourcePath = Path.Combine(m_sProfilePath, Path.GetFileName(sourceFile));
                if (File.Exists(sSourcePath))
                {
                    // Make sure we have a _profile relative name
                    pathNode.FirstChild.Value = sFileName;

                    // load up that file and grab source node
                    XmlDocument source = new XmlDocument();
                    source.Load(sSourcePath);
                    XmlNode depNode = source.SelectSingleNode(pHeaderKey);
                    XmlNode importNode = pExportDoc.ImportNode(depNode, true);
                    pExportNode.AppendChild(importNode);
                }
            }
        }

        /// <summary>
        /// Same as the four-argument overload, with the display name dropped.
        /// </summary>
        public bool ImportInternal(string pSource, string pDestination, bool pSilent)
        {
            String disp;
            return ImportInternal(pSource, pDestination, pSilent, out disp);
        }


        /// <summary>
        /// Loads a profile from a .bpx file or from the first .bpx entry of a .zip, rejects files
        /// without the root element or with a newer version, and writes each embedded dependency to
        /// its own file next to the destination. It saves the stripped profile to pDestination and
        /// then tells the affected managers to refresh.
        /// </summary>
        public bool ImportInternal(string pSource, string pDestination, bool pSilent, out String pDisplayName)
        {
            pDisplayName = null;
            XmlDocument importDoc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the imported file are not
            // fetched.
            importDoc.XmlResolver = null;

            if (Path.GetExtension(pSource).Equals(".zip"))
            {
                Boolean found = false;
                using(ZipArchive archive = ZipFile.OpenRead(pSource))
                {
                    foreach(ZipArchiveEntry entry in archive.Entries)
                    {
                        if(entry.FullName.EndsWith(".bpx", StringComparison.OrdinalIgnoreCase))
                        {
                            // The entry stream is read while the archive is still open inside the
                            // using block.
                            importDoc.Load(entry.Open());
                            found = true;
                            break;
                        }
                    }
                }

                // A zip without a .bpx entry leaves importDoc empty, so the root lookup below
                // fails and the method returns false.
                if (!found && !pSilent)
                    _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.WarnZipFileNoProfile, Revu.Application.Title));
            }
            else
            {
                importDoc.Load(pSource);
            }

            XmlNode header = importDoc.SelectSingleNode(PROFILE_HEADER);
            if (header == null)
            {
                return false;
            }

            if (Double.Parse(header.Attributes.GetNamedItem("Version").Value, PDFUtil.NFI) > PROFILE_VERSION_VALUE)
            {
                if (!pSilent)
                {
                    _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.ErrStrProfileRequiresNewerVersion, Revu.Application.Title));
                }
                return false;
            }

            var records = header.SelectNodes("Record");

            if (records == null)
            {
                return false;
            }

            // pDisplayName stays null when the file has no Name attribute, which
            // SetProfile(String, String) relies on to stop retrying.
            var nameAtt = header.Attributes.GetNamedItem(KEY_PROFILE_NAME);
            if (nameAtt != null)
            {
                pDisplayName = nameAtt.Value;
            }

            // A set, so each module's ReloadHandler runs once even when several of its files were
            // overwritten.
            var loadRecords = new HashSet<string>();
            // Dependency files go to the destination's folder, not necessarily m_sProfilePath.
            var directory = Path.GetDirectoryName(pDestination);
            var toolSetModified = false;
            var hatchSetModified = false;
            var lineSetModified = false;

            XmlNode dependency = null;
            foreach (XmlNode record in records)
            {

                String key = record.Attributes.GetNamedItem("Key").Value;
                switch (key)
                {
                    case "ToolSetManager":
                        foreach (XmlNode node in record.SelectNodes("ToolSet"))
                        {
                            dependency = node.SelectSingleNode("MirilixRevuToolSet");
                            if (dependency != null)
                            {
                                Boolean wasReloaded;
                                this.ImportDependency(node, dependency, pSilent, out wasReloaded, directory);
                                // Any overwritten tool set file marks the tool sets for a sync
                                // after the profile is saved.
                                toolSetModified |= wasReloaded;
                            }
                        }
                        break;

                    case "HatchSetManager":
                        foreach (XmlNode node in record.SelectNodes("HatchSet"))
                        {
                            dependency = node.SelectSingleNode("MirilixRevuHatchSet");
                            if (dependency != null)
                            {
                                Boolean wasReloaded;
                                this.ImportDependency(node, dependency, pSilent, out wasReloaded, directory);
                                hatchSetModified |= wasReloaded;
                            }
                        }
                        break;

                    case "LineSetManager":
                        foreach (XmlNode node in record.SelectNodes("LineSet"))
                        {
                            dependency = node.SelectSingleNode("MirilixRevuLineStyleSet");
                            if (dependency != null)
                            {
                                Boolean wasReloaded;
                                this.ImportDependency(node, dependency, pSilent, out wasReloaded, directory);
                                lineSetModified |= wasReloaded;
                            }
                        }
                        // Making this known for Line styles to tell linestyle.cs they need to reset options
                        Revu.Application.LineSetManager.ClearLineStyleOptionsLoaded();
                        break;
                    
                    default:
                        DependencyTracker tracker;

                        if (!m_oModuleDependencies.TryGetValue(key, out tracker))
                        {
                            break;
                        }

                        // Each item element named by the tracker's Key is checked for an embedded
                        // element named by its Header.
                        foreach (XmlNode node in record.SelectNodes(tracker.Key))
                        {
                            dependency = node.SelectSingleNode(tracker.Header);
                            if (dependency != null)
                            {
                                Boolean wasReloaded;
                                this.ImportDependency(node, dependency, pSilent, out wasReloaded, directory);

                                if (wasReloaded)
                                {
                                    loadRecords.Add(key);
                                }
                            }
                        }
                        break;                        
                }
            }

            // By now ImportDependency has removed every embedded dependency node, so the saved
            // profile only holds file-name references.
            String sTempPath = GetTempFileName(pDestination);
            importDoc.Save(sTempPath);

            SafeCopy(sTempPath, pDestination);

            // These refreshes run after the profile and dependency files are written, so managers
            // reload from the new files.
            if (toolSetModified)
            {
                // The tool chest's view model holds the tool sets the tab shows; their time
                // stamps are updated at once.
                Revu.Application.ToolSetManager.DockTabToolChestViewModel.SyncNow();
            }

            if (hatchSetModified)
            {
                Revu.Application.HatchSetManager.UnloadSets();
            }

            if (lineSetModified)
            {
                Revu.Application.LineSetManager.UnloadSets();
            }

            foreach (var record in loadRecords)
            {
                // Handlers run only for modules whose target file already existed before the
                // import, which is what wasReloaded reports.
                m_oModuleDependencies[record].ReloadHandler();
            }

            _analytics.EventTrack(AnalyticsCategory.Ui, "ImportProfile");

            return true;
        }

        /// <summary>
        /// Uses the profile folder as the target for the dependency file.
        /// </summary>
        internal void ImportDependency(XmlNode pImportNode, XmlNode pDependencyNode, Boolean pSilent, out Boolean pReload)
        {
            ImportDependency(pImportNode, pDependencyNode, pSilent, out pReload, m_sProfilePath);
        }
        /// <summary>
        /// Turns one embedded dependency into a file: Path is cut to the file name, the dependency
        /// element is written as its own XML document to a temp file, and that file is copied to
        /// the target. For example, Path D:\shared\Set1.xml with pImportPath C:\P becomes
        /// "Set1.xml" and the target is C:\P\Set1.xml. With Cached status the target is in the
        /// system temp folder.
        /// </summary>
        internal void ImportDependency(XmlNode pImportNode, XmlNode pDependencyNode, Boolean pSilent, out Boolean pReload, String pImportPath)
        {
            pReload = false;

            // pull out node we want ready for write export

            XmlNode pathNode = pImportNode.SelectSingleNode(KEY_PROFILE_PATH);
            String sFile = Path.GetFileName(pathNode.FirstChild.Value);
            pathNode.FirstChild.Value = sFile;

            String sFullPath = Path.Combine(pImportPath, sFile);
            if (m_eLoadStatus == FileResourceManager.FileResourceStatusEnum.Cached)
            {
                sFullPath = Path.Combine(Path.GetTempPath(), sFile);
            }

            // The temp copy lets the existing target be compared with the new content before
            // anything is overwritten.
            String sTempPath = AFileSource.GetTempFile(sFullPath, Path.GetExtension(sFullPath));

            FileStream importStream = new FileStream(sTempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            XmlTextWriter xmlOut = new XmlTextWriter(importStream, System.Text.Encoding.UTF8);

            xmlOut.Formatting = Formatting.Indented;
            xmlOut.Indentation = 2;
            xmlOut.WriteStartDocument();
            pDependencyNode.WriteTo(xmlOut);
            xmlOut.WriteEndDocument();
            xmlOut.Close();

            // Existing identical files are left alone; differing ones are replaced only after the
            // user confirms, and in silent mode they are kept and a message is logged. Missing
            // targets are copied straight in, and the temp file is always deleted.
            Action tmpWork = () =>
            {
                if (File.Exists(sFullPath))
                {
                    if (!Mirilix.Utilities.BBFileAccess.IsEqual(sFullPath, sTempPath, true))
                    {
                        if (!pSilent)
                        {
                            DialogQuestion dlg = new DialogQuestion();

                            dlg.SetupQuestion(CoreLoc.Translated.StrOverwrite, String.Format(CoreLoc.Translated.StrFileAlreadyExistsDoYouWantToOverwrite, Path.GetFileName(sFullPath)), DialogQuestion.DialogQuestionEnum.Yes_No);

                            if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                            {
                                File.Delete(sFullPath);
                                File.Copy(sTempPath, sFullPath);
                            }
                        }
                        else
                        {
                            PDFUtil.Report.Msg("Did not load file '" + Path.GetFileName(sFullPath) + "'. File already exists");
                        }
                    }
                }
                else
                {
                    File.Copy(sTempPath, sFullPath);
                }

                File.Delete(sTempPath);
            };

            // We're overriding it, so let the application know that the file has been replaced
            if (pReload = File.Exists(sFullPath))
            {
                Redline.Core.DoAction(tmpWork);
            }
            else
            {
                tmpWork();
            }

            // Removing the embedded node keeps the profile saved afterwards from carrying the
            // file's content as well.
            pImportNode.RemoveChild(pDependencyNode);
        }
        internal void ImportDependency(XElement pImportXel, XElement pDependencyXel, Boolean pSilent, out Boolean pReload)
        {
            ImportDependency(pImportXel, pDependencyXel, pSilent, out pReload, m_sProfilePath);
        }
        /// <summary>
        /// XElement form of the same steps; Path is read and reset through XElement.Value and the
        /// dependency element detaches itself with Remove.
        /// </summary>
        internal void ImportDependency(XElement pImportXel, XElement pDependencyXel, Boolean pSilent, out Boolean pReload, String pImportPath)
        {
            pReload = false;

            // pull out node we want ready for write export

            XElement pathXel = pImportXel.Element(KEY_PROFILE_PATH);
            String sFile = Path.GetFileName(pathXel.Value);
            pathXel.Value = sFile;

            String sFullPath = Path.Combine(pImportPath, sFile);
            if (m_eLoadStatus == FileResourceManager.FileResourceStatusEnum.Cached)
            {
                sFullPath = Path.Combine(Path.GetTempPath(), sFile);
            }

            String sTempPath = AFileSource.GetTempFile(sFullPath, Path.GetExtension(sFullPath));

            FileStream importStream = new FileStream(sTempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            XmlTextWriter xmlOut = new XmlTextWriter(importStream, System.Text.Encoding.UTF8);

            xmlOut.Formatting = Formatting.Indented;
            xmlOut.Indentation = 2;
            xmlOut.WriteStartDocument();
            pDependencyXel.WriteTo(xmlOut);
            xmlOut.WriteEndDocument();
            xmlOut.Close();

            Action tmpWork = () =>
            {
                if (File.Exists(sFullPath))
                {
                    if (!Mirilix.Utilities.BBFileAccess.IsEqual(sFullPath, sTempPath, true))
                    {
                        if (!pSilent)
                        {
                            DialogQuestion dlg = new DialogQuestion();

                            dlg.SetupQuestion(CoreLoc.Translated.StrOverwrite, String.Format(CoreLoc.Translated.StrFileAlreadyExistsDoYouWantToOverwrite, Path.GetFileName(sFullPath)), DialogQuestion.DialogQuestionEnum.Yes_No);

                            if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.Yes)
                            {
                                File.Delete(sFullPath);
                                File.Copy(sTempPath, sFullPath);
                            }
                        }
                        else
                        {
                            PDFUtil.Report.Msg("Did not load file '" + Path.GetFileName(sFullPath) + "'. File already exists");
                        }
                    }
                }
                else
                {
                    File.Copy(sTempPath, sFullPath);
                }

                File.Delete(sTempPath);
            };

            // We're overriding it, so let the application know that the file has been replaced
            if (pReload = File.Exists(sFullPath))
            {
                Redline.Core.DoAction(tmpWork);
            }
            else
            {
                tmpWork();
            }

            pDependencyXel.Remove();
        }

        /// <summary>
        /// Rescans the folder, resolves the active file and, if it is missing, lets
        /// ForceSelectProfile choose or create one. It then gives each registered Record to its
        /// owner and writes the document back if an owner changed it. Any failure moves the file
        /// aside and tries a .bak copy or the deployed profiles.
        /// </summary>
        public void Load()
        {
            this.LoadProfileList();

            String sFileName = GetCurrentProfileFilename();

            try
            {
                if (!File.Exists(sFileName))
                {
                    this.ForceSelectProfile();
                }
                else
                {
                    XDocument xDoc = null;
                    try
                    {
                        xDoc = XDocument.Load(sFileName);
                    }
                    catch (XmlException)
                    {
                        // Default profiles may hold characters that cause parsing errors
                        var xmlReaderSettings = new XmlReaderSettings() {CheckCharacters = false};

                        using (var xmlReader = XmlReader.Create(sFileName, xmlReaderSettings))
                        {
                            xmlReader.MoveToContent();
                            xDoc = XDocument.Load(xmlReader);
                        }
                    }

                    XElement xelProfile = xDoc.Element(PROFILE_HEADER);

                    Double d = 0.0;
                    if (xelProfile != null)
                    {
                        d = Double.Parse(xelProfile.Attribute("Version").Value, PDFUtil.NFI);
                    }

                    // A newer file is still loaded, unlike ImportInternal, which refuses it.
                    if (d > PROFILE_VERSION_VALUE)
                    {
                        PDFUtil.Report.Msg("Warning: Newer version of profile found: " + d.ToString());
                    }

                    var xelRecords = xelProfile?.Elements("Record");

                    // A document without the profile root element gives null here and loads
                    // nothing.
                    if (xelRecords == null)
                    {
                        return;
                    }

                    bool bIsDirty = false;
                    foreach (XElement xel in xelRecords)
                    {
                        String key = xel.Attribute("Key").Value;

                        if (m_oPreferenceRegistryRemote.ContainsKey(key))
                        {
                            try
                            {
                                // Changes are detected by comparing the length of the record's
                                // text content before and after the owner loads, so only edits
                                // that change the text length mark the file for rewriting.
                                int l = xel.Value.Length;
                                m_oPreferenceRegistryRemote[key].LoadUserSettings(xel);
                                bIsDirty |= xel.Value.Length != l;
                            }
                            catch (Exception exce)
                            {
                                // A failing owner is logged and skipped so the other records still
                                // load.
                                PDFUtil.Report.Err(exce, "Error loading user settings key: " + key);
                            }
                        }
                    }
                    if (bIsDirty)
                    {
                        // The rewrite uses the same temp file and SafeCopy path as Save, so the
                        // file keeps a .bak while it is replaced.
                        String tempName = GetTempFileName(sFileName);
                        xDoc.Save(tempName);
                        SafeCopy(tempName, sFileName);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e, CoreLoc.Translated.StrErrorLoadingProfile + " " + sFileName);

                try
                {
                    // The unreadable file is moved to a .corrupt name so the .bak restore or a
                    // fresh profile can take its place.
                    var sNewName = Path.ChangeExtension(sFileName, ".corrupt");
                    var i = 1;
                    while (File.Exists(sNewName))
                    {
                        sNewName = Path.Combine(Path.GetDirectoryName(sNewName), Path.GetFileNameWithoutExtension(sNewName) + i + ".corrupt");
                    }
                    File.Move(sFileName, sNewName);

                    var sBackupProfile = Path.ChangeExtension(sFileName, ".bak");

                    if (File.Exists(sBackupProfile) && IsValidXmlFile(sBackupProfile))
                    {
                        // A parsing backup becomes the profile and Load runs again on it.
                        File.Move(sBackupProfile, sFileName);
                        Load();
                    }
                    else
                    {
                        // no usable backup, so merge the deployed profile back in and reload
                        var deploymentProfile = _preferenceManager.Provider.Find(PreferenceType.Profiles);

                        _preferenceManager.MergeDeploymentFiles(deploymentProfile);

                        this.Load();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Maps a profile path to a file of the same name in a temp folder under the system temp
        /// path, keyed by the brand's ProductYear and created on demand; files with the same name
        /// from different folders share one temp path.
        /// </summary>
        private String GetTempFileName(String pFileName)
        {
            String sTempDir = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Temp");

            if (!Directory.Exists(sTempDir))
            {
                Directory.CreateDirectory(sTempDir);
            }

            sTempDir = Path.Combine(sTempDir, Path.GetFileName(pFileName));
            return sTempDir;
        }

        // Copies from specified source to specified destination only if source is valid
        // and only if the destination is different from the existing file
        private bool SafeCopy(string pSource, string pDestination)
        {
            String sBackup = String.Empty;
            if (File.Exists(pDestination) && IsValidXmlFile(pDestination))
            {
                sBackup = Path.ChangeExtension(pDestination, ".bak");
                File.Copy(pDestination, sBackup, true);
            }
            if (File.Exists(pSource))
            {
                if (IsValidXmlFile(pSource))
                {
                    File.Copy(pSource, pDestination, true);
                    // Case-sensitive prefix test; temp files from GetTempFileName sit under
                    // Path.GetTempPath and are removed, while sources elsewhere (such as Export
                    // without dependencies) are kept.
                    if (pSource.StartsWith(Path.GetTempPath()))
                    {
                        File.Delete(pSource);
                    }
                }
                else
                {
                    PDFUtil.Report.Err(CoreLoc.Translated.StrErrorSavingUserPreference + " " + pDestination);
                    return false;
                }
            }
            else
            {
                PDFUtil.Report.Err(CoreLoc.Translated.StrErrorSavingUserPreference + " " + pDestination);
                return false;
            }
            try
            {
                // A destination that fails to parse after the copy keeps its .bak, which Load's
                // recovery can restore.
                if (!String.IsNullOrEmpty(sBackup) && File.Exists(sBackup) && IsValidXmlFile(pDestination))
                {
                    File.Delete(sBackup);
                }
            }
            catch
            {
                PDFUtil.Report.Err(CoreLoc.Translated.StrErrorSavingUserPreference + " " + pDestination);
                return false;
            }
            return true;
        }

        // Returns true if we can properly load the given file
        internal bool IsValidXmlFile(string pFileName)
        {
            try
            {
                XmlDocument dom = new XmlDocument();
                dom.Load(pFileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads this manager's own record from the preference file: the profile folder (migrated,
        /// or the default when empty), the active profile name and the full-screen flag.
        /// Boolean.Parse throws on anything other than true or false, in any letter case. The flag
        /// goes to the docking layer and core before Load so Load reads the matching file.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            XElement profXE = pXel.Element(KEY_PROFILE_PATH);

            if (profXE != null && String.IsNullOrEmpty(profXE.Value) == false)
            {
                m_sProfilePath = PreferenceCan.MigratePath(profXE.Value);
            }
            else
            {
                m_sProfilePath = PreferenceCan.PREFERENCE_LOCATION_PATH;
            }

            profXE = pXel.Element(KEY_ACTIVE_PROFILE);
            String activeProfile = profXE != null ? profXE.Value : null;

            profXE = pXel.Element(KEY_FULLSCREEN);
            m_bFullScreen = (profXE != null) ? Boolean.Parse(profXE.Value) : false;

            Mirilix.Framework.Dock.DockSlider.FullScreen = m_bFullScreen;
            Redline.Core.DoFullScreenInitialLoad(m_bFullScreen);

            if (activeProfile == null)
            {
                // A missing Active entry leaves the item null, so GetCurrentProfileFilename later
                // picks the primary profile.
                m_oActiveProfileItem = null;
            }
            else
            {
                m_oActiveProfileItem = new ProfileItem(m_sProfilePath, activeProfile);
            }
            ActiveProfileChanged?.Invoke(this, EventArgs.Empty);

            this.Load();
        }

        /// <summary>
        /// Writes this manager's own record for the preference file, first saving the active
        /// profile when it lives in the default location.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            if (Win32Util.ComparePaths(m_sProfilePath, PreferenceCan.PREFERENCE_LOCATION_PATH))
	    	{
	    		// only save the default profile so users don't get temp profiles
            	this.Save(true);
	    	}

	        // GetCurrentProfileFilename fills in the active item when it is null, so the
	        // ProfileName read below always has an item; in full screen it checks FullScreen.bpx,
	        // yet Active still names the normal profile.
	        if (File.Exists(GetCurrentProfileFilename()))
	    	{
				// Save the current values as well
	            pXmlTextWriter.WriteElementString(KEY_PROFILE_PATH, m_sProfilePath);
	            pXmlTextWriter.WriteElementString(KEY_ACTIVE_PROFILE, m_oActiveProfileItem.ProfileName);
	    	}

            // The flag is written only when true; LoadUserSettings treats a missing element as
            // false.
            if (m_bFullScreen)
            {
                pXmlTextWriter.WriteElementString(KEY_FULLSCREEN, true.ToString());
            }
        }

        // Static Methods
        public static String GetAnalyticsProfileName(String profileName)
        {
            if (!BuiltInProfiles.Contains(profileName))
            {
                profileName = CUSTOM_PROFILE_STRING_FOR_ANALYTICS;
            }

            return profileName.Replace(" ", ""); //take out spaces so it looks ok in the DB
        }

        private static ReadOnlyCollection<string> _builtInProfiles;

        /// <summary>
        /// Set once in the constructor and used for analytics events in SetProfile, Export and
        /// ImportInternal.
        /// </summary>
        private readonly IAnalytics _analytics;
        /// <summary>
        /// Shows the user-facing errors for save, import and zip problems; silent imports do not
        /// use it.
        /// </summary>
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// Supplies the deployment profile merge used by Load's recovery path after a corrupt file.
        /// </summary>
        private readonly PreferenceManager _preferenceManager;
    }
}
