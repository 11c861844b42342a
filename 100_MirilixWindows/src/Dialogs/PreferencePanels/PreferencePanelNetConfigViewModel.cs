/*
 * Exposes network folder locations for text stamps and email templates to a preference panel,
 * backed by a ManageNetConfig loaded at construction. Each command opens a folder browser through
 * NetSetFolder, lets the user choose how existing files are copied, and hands the new folder to
 * ManageNetConfig. The panel then rereads the stored path into its property. UpdateSettings saves
 * the network configuration, and writes the stamp folder to Keg only if the stamp path changed
 * after loading.
 */
using Mirilix.Admin.Library;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI;
using DradeZa.APreferences;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using System;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelNetConfigViewModel : WindowViewModel
    {

        #region Private Data

        /// <summary>
        /// Set only by the TextStampLocationPath setter. LoadSettings assigns the field directly,
        /// so loading never sets this flag.
        /// </summary>
        private bool _stampLocationUpdated;
        private string _textStampLocationPath;
        private string _emailTemplatesPath;
        private ManageNetConfig _manageNetConfig;

        #endregion Private Data

        #region Constructor

        /// <summary>
        /// The commands are created before LoadSettings runs, and LoadSettings fills both paths.
        /// </summary>
        public PreferencePanelNetConfigViewModel()
        {
            NetTextStampLocationCommand = new RelayCommand<Object>(_ => netTextStampLocation(), null);
            NetEmailTemplatesCommand = new RelayCommand<Object>(_ => netEmailTemplates(), null);

            LoadSettings();
        }

        #endregion Constructor

        #region Events

        public void UpdateSettings()
        {
            _manageNetConfig.Save();

            if (_stampLocationUpdated)
            {
                // Only the stamp path is copied into Keg. The email template path is stored solely
                // through the network configuration Save.
                DradeZa.APreferences.Keg.StampFolder = _textStampLocationPath;
            }
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Set Net Folder (networking file locations)
        /// </summary>
        public RelayCommand<Object> NetTextStampLocationCommand { get; }

        /// <summary>
        /// Set Net Folder (networking file locations)
        /// </summary>
        public RelayCommand<Object> NetEmailTemplatesCommand { get; }

        /// <summary>
        /// Text Stamp Location Path
        /// </summary>
        public String TextStampLocationPath
        {
            get => _textStampLocationPath;
            set
            {
                // Assigning the current value changes nothing, so the flag stays false and
                // UpdateSettings leaves Keg untouched.
                if (_textStampLocationPath != value)
                {
                    _textStampLocationPath = value;
                    _stampLocationUpdated = true;
                    RaisePropertyChanged(nameof(TextStampLocationPath));
                }
            }
        }

        /// <summary>
        /// Email Templates Path
        /// </summary>
        public String EmailTemplatesPath
        {
            get => _emailTemplatesPath;
            set
            {
                if (_emailTemplatesPath != value)
                {
                    _emailTemplatesPath = value;
                    RaisePropertyChanged(nameof(EmailTemplatesPath));
                }
            }
        }

        #endregion Properties

        private void LoadSettings()
        {
            AdminManager adminManager = new AdminManager(null);
            _manageNetConfig = adminManager.ManageNetConfig;
            AdminManager.StaticInit();
            _manageNetConfig.Load();

            // Keg's stamp folder takes priority, and the network configuration value is used only
            // when Keg's is null. Because the field is set directly, no notification or update
            // flag is raised.
            _textStampLocationPath = Keg.StampFolder ?? _manageNetConfig.NetTextStampLocation;
            // Goes through the setter, which raises a change notification. This path has no update
            // flag.
            EmailTemplatesPath = _manageNetConfig.NetEmailTemplates;
        }

        private void netTextStampLocation()
        {
            // The shown path is reread from the network configuration only after a successful
            // change. A cancelled or failed change keeps the current path and does not mark the
            // stamp location updated.
            if (NetSetFolder(7, "Text Stamp", "*.brx", "*.pdf"))
                TextStampLocationPath = _manageNetConfig.NetTextStampLocation;
        }

        private void netEmailTemplates()
        {
            // Unlike the stamp command, the result is ignored, and the path is reread from the
            // configuration even when the change was cancelled or failed.
            NetSetFolder(4, "Email Template", "*.xml");
            EmailTemplatesPath = _manageNetConfig.NetEmailTemplates;
        }

        /// <summary>
        /// Returns true only when the user picks a different folder and ManageNetConfig accepts it.
        /// Cancelling, choosing the same folder, or an exception all return false.
        /// </summary>
        private bool NetSetFolder(int pTextItemID, string pFileDescription, params string[] pFileMask)
        {
            try
            {
                BBFolderBrowserDialog dialog = new BBFolderBrowserDialog();
                string strFolder = _manageNetConfig.GetNetFolder(pTextItemID);
                dialog.SelectedPath = strFolder;
                // Choosing the folder already configured counts as no change. For example, if the
                // current folder is "C:\A" and the user picks "C:\A" again, no copy prompt is
                // shown and the method returns false.
                if (dialog.ShowDialog(null) == System.Windows.Forms.DialogResult.OK && dialog.SelectedPath != strFolder)
                {
                    // Asks how existing files should be handled for the new folder, and passes
                    // that choice on to ManageNetConfig.
                    CopyFilesEnum copyFiles = FormCopyFiles.ProcessShow(null, pFileDescription, dialog.SelectedPath);

                    // A trailing backslash is appended to the chosen path, and the file masks
                    // limit which files the copy step considers.
                    return _manageNetConfig.NetSetFolder(pTextItemID, dialog.SelectedPath + @"\", copyFiles, pFileMask);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the configuration are reported and swallowed, and the
                // method falls through to return false.
                PDFUtil.Report.Err(ex);
            }

            return false;
        }
    }
}
