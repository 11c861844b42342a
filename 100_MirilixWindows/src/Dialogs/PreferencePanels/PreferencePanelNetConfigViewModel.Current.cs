/*
 * Edits the network locations for text stamps and email templates held by a ManageNetConfig
 * object. Each command opens a folder browser on the current location, asks how to handle existing
 * files, and hands the new folder to the config object; the displayed path is then refreshed from
 * that object. UpdateSettings saves the config. Only if the stamp path changed after loading does
 * it also write the path to the StampFolder preference, which takes priority over the config value
 * on load.
 */
#region Namespaces
using System;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Core.Utilities.UI;
using System.Windows.Forms;
using Mirilix.Admin.Library;
using DradeZa;
using DradeZa.Util;
using Mirilix.Windows.Dialogs.PreferencePanels;

#endregion


namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelNetConfigViewModel : WindowViewModel
    {
        #region Fields
        /// <summary>
        /// Item IDs passed to the config object's GetNetFolder and NetSetFolder to pick which
        /// location is read or changed.
        /// </summary>
        private const int TEXT_STAMP_FOLDER_ITEM = 7;
        private const int EMAIL_TEMPLATE_FOLDER_ITEM = 4;

        /// <summary>
        /// Set only by the TextStampLocationPath setter on an actual change; LoadSettings writes
        /// the backing field directly, so loading alone never marks it.
        /// </summary>
        private bool _stampLocationUpdated;
        private string _textStampLocationPath;
        private string _emailTemplatesPath;
        private ManageNetConfig _manageNetConfig;
        #endregion
        #region Constructor
        public PreferencePanelNetConfigViewModel()
        {
            NetTextStampLocationCommand = new RelayCommand<object> ((param) =>
            {
                netTextStampLocation();
            });

            NetEmailTemplatesCommand = new RelayCommand<object> ((param) =>
            {
                netEmailTemplates();
            });

            LoadSettings();
        }
        #endregion
        #region Properties
        public RelayCommand<object> NetTextStampLocationCommand { get; }
        public RelayCommand<object> NetEmailTemplatesCommand { get; }

        public string TextStampLocationPath
        {
            get { return _textStampLocationPath; }
            set
            {
                if (_textStampLocationPath != value)
                {
                    _textStampLocationPath = value;
                    _stampLocationUpdated = true;
                    RaisePropertyChanged("TextStampLocationPath");
                }
            }
        }

        public string EmailTemplatesPath
        {
            get { return _emailTemplatesPath; }
            set
            {
                if (_emailTemplatesPath != value)
                {
                    _emailTemplatesPath = value;
                    RaisePropertyChanged("EmailTemplatesPath");
                }
            }
        }

        #endregion
        #region Private Methods
        private void LoadSettings()
        {
            _manageNetConfig = new AdminManager(null).ManageNetConfig;
            AdminManager.StaticInit();
            _manageNetConfig.Load();
            // The ?? falls back only on null; an empty StampFolder string is kept as it is.
            _textStampLocationPath = APreferences.Keg.StampFolder ?? _manageNetConfig.NetTextStampLocation;
            // Set through the property, which raises a change notification; no flag depends on
            // this path.
            EmailTemplatesPath = _manageNetConfig.NetEmailTemplates;
        }

        private void netTextStampLocation()
        {
            // Reads the value back from the config only after a successful change, so a cancelled
            // or failed folder change leaves the path as it was.
            if (NetSetFolder(TEXT_STAMP_FOLDER_ITEM, @"Text Stamp", @"*.brx", "*.pdf"))
                TextStampLocationPath = _manageNetConfig.NetTextStampLocation;
        }

        private void netEmailTemplates()
        {
            // The result is ignored and the path is re-read regardless; the setter notifies only
            // when the value differs.
            NetSetFolder(EMAIL_TEMPLATE_FOLDER_ITEM, @"Email Template", @"*.xml");
            EmailTemplatesPath = _manageNetConfig.NetEmailTemplates;
        }

        private bool NetSetFolder(int pTextItemID, string pFileDescription, params string[] pFileMask)
        {
            try
            {
                BBFolderBrowserDialog folderDialog = new BBFolderBrowserDialog();
                string currentFolder = _manageNetConfig.GetNetFolder(pTextItemID);
                folderDialog.SelectedPath = currentFolder;
                // Returns false when the dialog is cancelled, when the same folder is chosen, or
                // after any exception. For example, picking D:\Stamps passes "D:\Stamps\" to the
                // config along with the user's copy choice and the file masks.
                if (folderDialog.ShowDialog((IWin32Window)null) == System.Windows.Forms.DialogResult.OK && folderDialog.SelectedPath != currentFolder)
                {
                    CopyFilesEnum copyFiles = FormCopyFiles.ProcessShow((IWin32Window)null, pFileDescription, folderDialog.SelectedPath);
                    return _manageNetConfig.NetSetFolder(pTextItemID, folderDialog.SelectedPath + "\\", copyFiles, pFileMask);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return false;
        }
        #endregion
        #region Public Methods

        public void UpdateSettings()
        {
            _manageNetConfig.Save();
            if (_stampLocationUpdated)
            {
                APreferences.Keg.StampFolder = _textStampLocationPath;
            }

        }
        #endregion
    }
}
