/*
 * Backs the export options preferences panel. The constructor loads, from Keg, whether to open a
 * file after export and which recovery type applies, and UpdateSettings writes both back.
 */
#region

using System.Collections.Generic;
using static DradeZa.APreferences;
using Mirilix.Revu.ViewModel.Core;
using static Mirilix.Core.Localization.Properties.Translated.Resources;

#endregion
namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    /// ViewModel for Export Options Preferences Panel
    /// </summary>
    public class PreferencePanelExportOptionsViewModel : WindowViewModel
    {
        #region Loading Preferences

        /// <summary>
        /// Load export settings from file
        /// </summary>
        private void LoadSettings()
        {
            OpenFileAfterExport = Keg.ExportImageOpenInViewer;
            // Find returns the first item whose Value equals the stored setting, or null if none
            // does. UpdateSettings reads SelectedRecoveryType.Value, so a selection must be
            // present before saving.
            SelectedRecoveryType = _recoveryType.Find
                (item => item.Value == Keg.ExportOfficeOcrUsage);
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Save settings to preference file.
        /// </summary>
        public void UpdateSettings()
        {
            Keg.ExportImageOpenInViewer = OpenFileAfterExport;
            Keg.ExportOfficeOcrUsage = SelectedRecoveryType.Value;
        }
        #endregion
        #region Open File After Export

        /// Determines whether to open export file after completion.
        public bool OpenFileAfterExport { get; set; }
        #endregion
        #region Recovery Types

        /// <summary>
        /// Three fixed choices, exposed unchanged through RecoveryType so that the view's selected
        /// item is one of these instances.
        /// </summary>
        private readonly List<DropDownItem<RecoveryTypeEnu>> _recoveryType
            = new List<DropDownItem<RecoveryTypeEnu>>
            { new DropDownItem<RecoveryTypeEnu>
                    (RecoveryTypeEnu.ProcessScannedContentOnly, StrProcessScannedContentOnly),
                new DropDownItem<RecoveryTypeEnu>
                    (RecoveryTypeEnu.ProcessAllContent, StrProcessAllContent),
                new DropDownItem<RecoveryTypeEnu>
                    (RecoveryTypeEnu.DoNotProcess, StrDoNotProcess) };

        public List<DropDownItem<RecoveryTypeEnu>> RecoveryType => _recoveryType;
        public DropDownItem<RecoveryTypeEnu> SelectedRecoveryType { get; set; }
        #endregion
        #region Constructor

        public PreferencePanelExportOptionsViewModel()
        {
            // Runs after field initializers, so _recoveryType is already populated when
            // LoadSettings searches it.
            LoadSettings();
        }
        #endregion
    }
}
