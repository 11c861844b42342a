/*
 * Backs the JavaScript preference panel by copying the JavaScript settings in APreferences.Keg
 * into bindable properties and three string lists: trusted locations, trusted hosts and blocked
 * hosts. The view edits these through relay commands, and nothing is written back until
 * UpdateSettings is called. Locations come from the file and folder dialogs, and hosts come from
 * an input box. Each delete command is enabled only while its matching Selected property is
 * non-null. Adding a trusted host removes one matching entry from the blocked list, and adding a
 * blocked host removes one from the trusted list.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System.Collections.ObjectModel;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelJavaScriptViewModel : WindowViewModel
    {
        /// <summary>
        /// Backing fields for the two response options; the setters below keep at most one of them
        /// true, and both start false.
        /// </summary>
        private bool _defaultImport;
        private bool _defaultSaveas;
        /// <summary>
        /// Current selections in the three list views; null means nothing is selected and disables
        /// the matching delete command.
        /// </summary>
        private string selectedListViewLocation;
        private string selectedListViewHost;
        private string selectedListViewBlockedHost;
        /// <summary>
        /// Open-file dialog filter holding a single entry, for files with the localized PDF suffix.
        /// </summary>
        private static readonly FileDialogFilter[] OPEN_FILE_FILTERS = new FileDialogFilter[]
        {
            new FileDialogFilter(CoreLoc.Translated.StrPDFFiles, new string[] { CoreLoc.Regional.StrPDFSuffix})
        };

        public bool EnableJavaScript { get; set; }

        public bool TrustCertified { get; set; }

        /// <summary>
        /// Setting true clears DefaultSaveAs and notifies the view so its checkbox updates; setting
        /// false leaves DefaultSaveAs unchanged, and no notification is raised for DefaultImport
        /// itself.
        /// </summary>
        public bool DefaultImport
        {
            get => _defaultImport;
            set
            {
                _defaultImport = value;

                if (value == true)
                {
                    _defaultSaveas = false;
                    RaisePropertyChanged(nameof(DefaultSaveAs));
                }
            }
        }

        /// <summary>
        /// Mirror of DefaultImport: setting true clears DefaultImport and raises its change
        /// notification.
        /// </summary>
        public bool DefaultSaveAs
        {
            get => _defaultSaveas;
            set
            {
                _defaultSaveas = value;

                if (value == true)
                {
                    _defaultImport = false;
                    RaisePropertyChanged(nameof(DefaultImport));
                }
            }
        }

        public bool DisableDefaultStyleOnJavascriptControls { get; set; }

        public RelayCommand<object> OpenFileCommand { get; }
        public RelayCommand<object> OpenFolderCommand { get; }
        public RelayCommand<object> DeleteCommand { get; }
        public RelayCommand<object> NewHostCommand { get; }
        public RelayCommand<object> DeleteHostCommand { get; }
        public RelayCommand<object> NewBlockedHostCommand { get; }
        public RelayCommand<object> DeleteBlockedHostCommand { get; }

        /// <summary>
        /// Each selection setter re-queries its delete command's CanExecute, so the button's
        /// enabled state follows the selection.
        /// </summary>
        public string SelectedListViewLocation
        {
            get => selectedListViewLocation;
            set
            {
                selectedListViewLocation = value;
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }
        public string SelectedListViewHost
        {
            get => selectedListViewHost;
            set
            {
                selectedListViewHost = value;
                DeleteHostCommand.RaiseCanExecuteChanged();
            }
        }
        public string SelectedListViewBlockedHost
        {
            get => selectedListViewBlockedHost;
            set
            {
                selectedListViewBlockedHost = value;
                DeleteBlockedHostCommand.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Bound lists edited in place by the commands; UpdateSettings copies them into arrays for
        /// storage.
        /// </summary>
        public ObservableCollection<string> ListViewLocations { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> ListViewHosts { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> ListViewBlockedHosts { get; } = new ObservableCollection<string>();
        /// <summary>
        /// Holds one top-level Add menu whose two children run OpenFileCommand and
        /// OpenFolderCommand; it is filled in the constructor.
        /// </summary>
        public ObservableCollection<MenuItemModel> AddMenuItems { get; } = new ObservableCollection<MenuItemModel>();

        public PreferencePanelJavaScriptViewModel()
        {
            // LoadSettings runs before the commands are assigned. It sets no Selected property, so
            // the setters that call RaiseCanExecuteChanged on those commands are not reached while
            // they are still null.
            LoadSettings();

            OpenFileCommand = new RelayCommand<object>(_ => OpenFile());
            OpenFolderCommand = new RelayCommand<object>(_ => OpenFolder());
            DeleteCommand = new RelayCommand<object>(_ => Delete(), _ => CanDelete());
            NewHostCommand = new RelayCommand<object>(_ => CreateHost());
            DeleteHostCommand = new RelayCommand<object>(_ => DeleteHost(), _ => CanDeleteHost());
            NewBlockedHostCommand = new RelayCommand<object>(_ => CreateBlockedHost());
            DeleteBlockedHostCommand = new RelayCommand<object>(_ => DeleteBlockedHost(), _ => CanDeleteBlockedHost());

            // The File and Folder entries both end in AddItem and differ only in which dialog
            // supplies the paths.
            ObservableCollection<MenuItemModel> menuItemModels = new()
            {
                new MenuItemModel(CoreLoc.Translated.StrFile, null, OpenFileCommand, null),
                new MenuItemModel(CoreLoc.Translated.StrFolder, null, OpenFolderCommand, null),
            };

            AddMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrAdd, menuItemModels, null, null));
        }

        /// <summary>
        /// Reads each stored value into its property or list. The lists are appended to without
        /// being cleared first, and a null stored array leaves its list as it was.
        /// </summary>
        public void LoadSettings()
        {
            EnableJavaScript = APreferences.Keg.EnableJavaScript;
            TrustCertified = APreferences.Keg.JavaScriptTrustCertified;
            // Order matters: if both stored flags are true, DefaultImport is set true first, then
            // setting DefaultSaveAs true clears it, so DefaultSaveAs wins.
            DefaultImport = APreferences.Keg.JavaScriptAutoOpenResponse;
            DefaultSaveAs = APreferences.Keg.JavaScriptAutoSaveAsResponse;
            DisableDefaultStyleOnJavascriptControls = APreferences.Keg.JavaScriptDisableDefaultFormFieldStyles;

            var locations = APreferences.Keg.JavaScriptTrustedLocations;
            if (locations != null)
            {
                foreach(string str in locations)
                    ListViewLocations.Add(str);
            }

            var hosts = APreferences.Keg.JavaScriptTrustedHosts;
            if (hosts != null)
            {
                foreach (string str in hosts)
                    ListViewHosts.Add(str);
            }

            var blockedHosts = APreferences.Keg.JavaScriptBlockedHosts;
            if (blockedHosts != null)
            {
                foreach (string str in blockedHosts)
                    ListViewBlockedHosts.Add(str);
            }
        }

        /// <summary>
        /// Only an OK result adds anything, and each returned path goes through AddItem's duplicate
        /// check.
        /// </summary>
        private void OpenFile()
        {
            OpenFileClosedEventArgs args = DialogService.ShowOpenFile(null, null, OPEN_FILE_FILTERS);

            if (args.Result == Core.Utilities.GUI.BBDialogResult.OK)
            {
                foreach (string str in args.Paths)
                    AddItem(str);
            }
        }

        private void OpenFolder()
        {
            OpenFolderClosedEventArgs args = DialogService.ShowOpenFolder(null, null);

            if (args.Result == Core.Utilities.GUI.BBDialogResult.OK)
            {
                foreach (string str in args.Paths)
                    AddItem(str);
            }
        }

        /// <summary>
        /// Adds a path to the trusted locations, or shows an alert naming it if it is already
        /// listed. Contains uses default string equality, which is case-sensitive, so C:\Docs and
        /// c:\docs are both accepted.
        /// </summary>
        private void AddItem(string pPath)
        {
            if (ListViewLocations.Contains(pPath))
            {
                DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu, string.Format(CoreLoc.Translated.StrAlreadyExists, pPath),
                                        AlertButtons.OK, AlertIcons.None);
            }
            else
            {
                ListViewLocations.Add(pPath);
            }
        }

        /// <summary>
        /// Removes the first entry equal to the selection and does nothing if none matches;
        /// CanDelete keeps this from running with a null selection.
        /// </summary>
        private void Delete()
        {
            ListViewLocations.Remove(SelectedListViewLocation);
        }

        /// <summary>
        /// Prompts for a host name and ignores a cancelled dialog or blank or whitespace input; the
        /// name is stored as typed, without trimming.
        /// </summary>
        private void CreateHost()
        {
            InputBoxViewModel vm = new InputBoxViewModel(CoreLoc.Translated.StrAddTrustedHost, "", CoreLoc.Translated.StrHostNameColon, true);
            if (vm.DialogService.ShowModal(vm) == Core.Utilities.GUI.BBDialogResult.OK && !string.IsNullOrWhiteSpace(vm.Value))
            {
                if (!ListViewHosts.Contains(vm.Value))
                    ListViewHosts.Add(vm.Value);

                //If we're here, then we manually added the host which means it cannot be blocked
                ListViewBlockedHosts.Remove(vm.Value);
            }
        }

        private void DeleteHost()
        {
            ListViewHosts.Remove(SelectedListViewHost);
        }

        /// <summary>
        /// Uses the same prompt and blank-input rule as CreateHost, but targets the blocked list.
        /// </summary>
        private void CreateBlockedHost()
        {
            InputBoxViewModel vm = new InputBoxViewModel(CoreLoc.Translated.StrAddBlockedHost, "", CoreLoc.Translated.StrHostNameColon, true);
            if (vm.DialogService.ShowModal(vm) == Core.Utilities.GUI.BBDialogResult.OK && !string.IsNullOrWhiteSpace(vm.Value))
            {
                //Trust will always take precedence over blocked any time a blocked host is added, just remove from trust
                ListViewHosts.Remove(vm.Value);
                ListViewBlockedHosts.Add(vm.Value);
            }
        }

        private void DeleteBlockedHost()
        {
            ListViewBlockedHosts.Remove(SelectedListViewBlockedHost);
        }

        /// <summary>
        /// Only null disables deletion; an empty-string selection still counts as selected.
        /// </summary>
        private bool CanDelete()
        {
            return SelectedListViewLocation != null;
        }

        private bool CanDeleteHost()
        {
            return SelectedListViewHost != null;
        }

        private bool CanDeleteBlockedHost()
        {
            return SelectedListViewBlockedHost != null;
        }

        /// <summary>
        /// Writes every panel value back to APreferences.Keg.
        /// </summary>
        internal void UpdateSettings()
        {
            APreferences.Keg.EnableJavaScript = EnableJavaScript;
            APreferences.Keg.JavaScriptTrustCertified = TrustCertified;
            APreferences.Keg.JavaScriptAutoOpenResponse = DefaultImport;
            APreferences.Keg.JavaScriptAutoSaveAsResponse = DefaultSaveAs;
            APreferences.Keg.JavaScriptDisableDefaultFormFieldStyles = DisableDefaultStyleOnJavascriptControls;

            // An empty list is stored as null rather than as an empty array; LoadSettings treats
            // null as no entries, so either form reads back as an empty list.
            string[] safeFiles = null;
            if (ListViewLocations.Count > 0)
            {
                safeFiles = new string[ListViewLocations.Count];
                for (int i = 0; i < ListViewLocations.Count; i++)
                    safeFiles[i] = ListViewLocations[i];
            }
            APreferences.Keg.JavaScriptTrustedLocations = safeFiles;

            string[] hosts = null;
            if (ListViewHosts.Count > 0)
            {
                hosts = new string[ListViewHosts.Count];
                for (int i = 0; i < ListViewHosts.Count; i++)
                    hosts[i] = ListViewHosts[i];
            }
            APreferences.Keg.JavaScriptTrustedHosts = hosts;

            string[] blockedHosts = null;
            if (ListViewBlockedHosts.Count > 0)
            {
                blockedHosts = new string[ListViewBlockedHosts.Count];
                for (int i = 0; i < ListViewBlockedHosts.Count; i++)
                    blockedHosts[i] = ListViewBlockedHosts[i];
            }
            APreferences.Keg.JavaScriptBlockedHosts = blockedHosts;
        }
    }
}
