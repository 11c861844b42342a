/*
 * Edits JavaScript preferences: two switches and a list of trusted locations, loaded from
 * APreferences.Keg at construction and written back by UpdateSettings. An Add menu with File and
 * Folder entries opens the matching dialog. Every chosen path goes through AddItem, which shows an
 * alert on a duplicate instead of adding it. Delete removes the selected entry and is enabled only
 * while something is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelJavaScriptViewModel : WindowViewModel
    {
        /// <summary>
        /// Limits the open-file dialog to PDF files; built once for the type.
        /// </summary>
        private static readonly FileDialogFilter[] OPEN_FILE_FILTERS = new FileDialogFilter[]
        {
            new FileDialogFilter(CoreLoc.Translated.StrPDFFiles, CoreLoc.Regional.StrPDFSuffix),
        };

        public bool EnableJavaScript { get; set; }

        public bool TrustCertified { get; set; }

        public RelayCommand<object> OpenFileCommand { get; }

        public RelayCommand<object> OpenFolderCommand { get; }

        public RelayCommand<object> DeleteCommand { get; }

        public ObservableCollection<string> ListViewLocations { get; } = new ObservableCollection<string>();

        private string selectedListViewLocation;

        /// <summary>
        /// Raising CanExecuteChanged on each set refreshes the delete button's enabled state;
        /// DeleteCommand must already be assigned when this setter runs.
        /// </summary>
        public string SelectedListViewLocation
        {
            get { return selectedListViewLocation; }
            set
            {
                selectedListViewLocation = value;
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<MenuItemModel> AddMenuItems { get; } = new ObservableCollection<MenuItemModel>();

        public PreferencePanelJavaScriptViewModel()
        {
            // Runs before the commands are created; it touches only the switches and the list, not
            // DeleteCommand.
            LoadSettings();

            OpenFileCommand = new RelayCommand<object>(param => OpenFile());
            OpenFolderCommand = new RelayCommand<object>(param => OpenFolder());
            DeleteCommand = new RelayCommand<object>(param => Delete(), param => CanDelete());

            var subItems = new ObservableCollection<MenuItemModel>
            {
                new MenuItemModel(CoreLoc.Translated.StrFile, command: OpenFileCommand),
                new MenuItemModel(CoreLoc.Translated.StrFolder, command: OpenFolderCommand),
            };

            // A single top-level Add item whose two children hold the file and folder commands.
            AddMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrAdd, subItems));
        }

        public void LoadSettings()
        {
            EnableJavaScript = APreferences.Keg.EnableJavaScript;
            TrustCertified = APreferences.Keg.JavaScriptTrustCertified;

            // A null array leaves the list as it is; entries are appended to whatever the list
            // already holds.
            string[] locations = APreferences.Keg.JavaScriptTrustedLocations;

            if (locations != null)
            {
                foreach (string location in locations)
                {
                    ListViewLocations.Add(location);
                }
            }
        }

        private void OpenFile()
        {
            OpenFileClosedEventArgs result = DialogService.ShowOpenFile(null, null, OPEN_FILE_FILTERS);

            if (result.Result == BBDialogResult.OK)
            {
                // A multi-path result adds each path separately, so one duplicate doesn't block
                // the rest.
                foreach (var path in result.Paths)
                {
                    AddItem(path);
                }
            }
        }

        private void OpenFolder()
        {
            OpenFolderClosedEventArgs result = DialogService.ShowOpenFolder(null);

            if (result.Result == BBDialogResult.OK)
            {
                foreach (var path in result.Paths)
                {
                    AddItem(path);
                }
            }
        }

        private void AddItem(string pPath)
        {
            // Uses exact string equality, so the same folder written with different case or with a
            // trailing backslash counts as a new entry.
            if (ListViewLocations.Contains(pPath))
            {
                DialogService.ShowAlert(CoreLoc.Translated.StrMirilixRevu,
                    string.Format(CoreLoc.Translated.StrAlreadyExists, pPath), AlertButtons.Ok, AlertIcons.Information);

                return;
            }

            ListViewLocations.Add(pPath);
        }

        private void Delete()
        {
            // Removes the first matching entry; CanDelete keeps this from running with a null
            // selection.
            ListViewLocations.Remove(SelectedListViewLocation);
        }

        private bool CanDelete()
        {
            return SelectedListViewLocation != null;
        }

        internal void UpdateSettings()
        {
            APreferences.Keg.EnableJavaScript = EnableJavaScript;
            APreferences.Keg.JavaScriptTrustCertified = TrustCertified;

            // An empty list is stored as null rather than an empty array, matching the null case
            // LoadSettings accepts; with two entries the array holds them in list order.
            string[] locations = null;
            if (ListViewLocations.Count > 0)
            {
                locations = new string[ListViewLocations.Count];
                for (int i = 0; i < ListViewLocations.Count; i++)
                {
                    locations[i] = ListViewLocations[i];
                }
            }

            APreferences.Keg.JavaScriptTrustedLocations = locations;
        }
    }
}
