using DradeZa;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    /// The markups list's preferences: zoom to a picked markup, rich text and word wrap of its
    /// comments, the dimming of filtered markups, and what exports and grouped columns take.
    /// </summary>
    public class PreferencePanelMarkupsTabViewModel : WindowViewModel
    {
        private bool _useRichText;
        private bool _wordWrap;

        public PreferencePanelMarkupsTabViewModel()
        {
            LoadSettings();
        }

        public bool ZoomFit { get; set; }

        /// <summary>
        /// Rich text always wraps, so turning it on turns word wrap on too.
        /// </summary>
        public bool UseRichText
        {
            get { return _useRichText; }
            set
            {
                if (_useRichText != value)
                {
                    _useRichText = value;
                    RaisePropertyChanged(nameof(UseRichText));
                    RaisePropertyChanged(nameof(IsWordWrapEnabled));
                    if (_useRichText)
                        WordWrap = true;
                }
            }
        }

        public bool WordWrap
        {
            get { return _wordWrap; }
            set
            {
                if (_wordWrap != value)
                {
                    _wordWrap = value;
                    RaisePropertyChanged(nameof(WordWrap));
                }
            }
        }

        /// <summary>
        /// Word wrap can be changed only without rich text.
        /// </summary>
        public bool IsWordWrapEnabled
        {
            get { return !_useRichText; }
        }

        /// <summary>
        /// How far filtered-out markups are dimmed, in percent.
        /// </summary>
        public int DimPercent { get; set; }

        public bool ExcludeFilteredMarkups { get; set; }

        public bool GroupColumnsFromDominant { get; set; }

        private void LoadSettings()
        {
            ZoomFit = APreferences.Keg.MarkupTabZoomFit;
            _wordWrap = APreferences.Keg.MarkupTabWordWrap;
            UseRichText = APreferences.Keg.MarkupTabUseRichText;
            DimPercent = APreferences.Keg.MarkupDimPercent;
            ExcludeFilteredMarkups = APreferences.Keg.MarkupExportExcludeFilteredMarkups;
            GroupColumnsFromDominant = APreferences.Keg.MarkupGroupColumnsFromDominant;
        }

        public void UpdateSettings()
        {
            APreferences.Keg.MarkupTabZoomFit = ZoomFit;
            APreferences.Keg.MarkupTabUseRichText = UseRichText;
            APreferences.Keg.MarkupTabWordWrap = WordWrap;
            APreferences.Keg.MarkupDimPercent = DimPercent;
            APreferences.Keg.MarkupExportExcludeFilteredMarkups = ExcludeFilteredMarkups;
            APreferences.Keg.MarkupGroupColumnsFromDominant = GroupColumnsFromDominant;
        }
    }
}
