using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using DradeZa;

namespace Mirilix.Windows.Dialogs.Bookmarks
{
    /// <summary>
    /// The CSV report options: open the file after it is made, overwrite an existing file, file names
    /// as hyperlinks and, where the report has them, column headers. Read from and saved to the
    /// preferences; only OK saves.
    /// </summary>
    public class DialogCSVSettingsViewModel : WindowViewModel
    {
        public DialogCSVSettingsViewModel(bool pShowColumnHeaders)
        {
            ShowColumnHeaders = pShowColumnHeaders;

            OpenFileAfterCreation = APreferences.Keg.CompareReportOpenFile;
            OverwriteExisting = APreferences.Keg.CompareReportOverwrite;
            IncludeHyperlinks = APreferences.Keg.CompareReportCreateHyperlinks;
            IncludeColumnHeaders = APreferences.Keg.CompareReportUseHeaders;
        }

        public override string Title => CoreLoc.Translated.StrCSVSettings;

        /// <summary>
        /// False when the report has no header row: the option is not shown and its preference is
        /// neither read back nor saved.
        /// </summary>
        public bool ShowColumnHeaders { get; }

        public bool OpenFileAfterCreation { get; set; }

        public bool OverwriteExisting { get; set; }

        public bool IncludeHyperlinks { get; set; }

        public bool IncludeColumnHeaders { get; set; }

        protected override void OnOkExecute(object arg)
        {
            APreferences.Keg.CompareReportOpenFile = OpenFileAfterCreation;
            APreferences.Keg.CompareReportOverwrite = OverwriteExisting;
            APreferences.Keg.CompareReportCreateHyperlinks = IncludeHyperlinks;
            if (ShowColumnHeaders)
            {
                APreferences.Keg.CompareReportUseHeaders = IncludeColumnHeaders;
            }

            base.OnOkExecute(arg);
        }
    }
}
