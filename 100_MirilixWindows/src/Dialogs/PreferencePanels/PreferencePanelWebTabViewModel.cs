using DradeZa;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    /// The web tab's preferences: where new tabs and URI actions open, split view for web PDFs,
    /// the shared favorites file and script error reports.
    /// </summary>
    public class PreferencePanelWebTabViewModel : WindowViewModel
    {
        private bool _useStandardFavorites;

        public PreferencePanelWebTabViewModel()
        {
            LoadSettings();
        }

        public bool FocusOnNewTab { get; set; }

        public bool OpenActionURIInWebTab { get; set; }

        public bool OpenWebPdfsSplitView { get; set; }

        /// <summary>
        /// Favorites are read from the shared file at StandardFavoritesPath instead of the user's
        /// own.
        /// </summary>
        public bool UseStandardFavorites
        {
            get { return _useStandardFavorites; }
            set
            {
                if (_useStandardFavorites != value)
                {
                    _useStandardFavorites = value;
                    RaisePropertyChanged(nameof(UseStandardFavorites));
                }
            }
        }

        public string StandardFavoritesPath { get; set; }

        public bool ShowScriptErrors { get; set; }

        private void LoadSettings()
        {
            FocusOnNewTab = APreferences.Keg.WebFocusOnNewTab;
            OpenActionURIInWebTab = APreferences.Keg.WebShowActionURIInTab;
            OpenWebPdfsSplitView = APreferences.Keg.WebOpenPDFSplitView;
            UseStandardFavorites = APreferences.Keg.WebUseStandardFavorites;
            StandardFavoritesPath = APreferences.Keg.WebStandardFavoritesPath;
            ShowScriptErrors = APreferences.Keg.WebShowScriptErrors;
        }

        public void UpdateSettings()
        {
            APreferences.Keg.WebFocusOnNewTab = FocusOnNewTab;
            APreferences.Keg.WebShowActionURIInTab = OpenActionURIInWebTab;
            APreferences.Keg.WebOpenPDFSplitView = OpenWebPdfsSplitView;
            APreferences.Keg.WebUseStandardFavorites = UseStandardFavorites;
            APreferences.Keg.WebStandardFavoritesPath = StandardFavoritesPath;
            APreferences.Keg.WebShowScriptErrors = ShowScriptErrors;
        }
    }
}
