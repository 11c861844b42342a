#region

using static DradeZa.APreferences;
using Mirilix.Revu.ViewModel.Core;

#endregion
namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    /// ViewModel for PowerPoint Preferences Panel
    /// </summary>
    public class PreferencePanelExportPowerPointViewModel : WindowViewModel
    {
        #region Loading Preferences

        /// <summary>
        /// Load export settings from file
        /// </summary>
        private void LoadSettings()
        {
            // The preference covers list detection; the property name also mentions tables but
            // maps to this single flag.
            DetectListAndTables = Keg.ExportPptDetectLists;
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Settings are read once at construction; later Keg changes need a new instance.
        /// </summary>
        public PreferencePanelExportPowerPointViewModel()
        {
            LoadSettings();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Save settings to preference file.
        /// </summary>
        public void UpdateSettings()
        {
            Keg.ExportPptDetectLists = DetectListAndTables;
        }
        #endregion
        #region Detect List and Tables

        /// <summary>
        /// Detect List and Tables.
        /// </summary>
        public bool DetectListAndTables { get; set; }
        #endregion
    }
}
