/*
 * Edits a set of document options stored on Keg. LoadSettings, run from the constructor, copies
 * them into bindable properties, and UpdateSettings writes the edited values back. Drop-down
 * choices come from four static option lists, and each selection is the item whose Value equals
 * the stored setting. The maximum zoom is held multiplied by 100 while editing and divided by 100
 * on save. UpdateSettings also tracks analytics events for two specific changes, comparing against
 * Keg values before overwriting them.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using static DradeZa.APreferences;
using static DradeZa.Document;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelDocumentViewModel : WindowViewModel
    {
        /// <summary>
        /// Set once in the constructor and may be null; both uses go through ?., so a missing
        /// analytics service only suppresses events.
        /// </summary>
        protected IAnalytics _analytics;

        /// <summary>
        /// Static, so the list and its translated labels are built once when the type initializes
        /// and are shared by every instance. Each SaveTypeEnum value appears once, which keeps the
        /// SingleOrDefault lookup in LoadSettings from throwing.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<SaveTypeEnum>> _saveMode = new List<DropDownItem<SaveTypeEnum>>()
        {
            new DropDownItem<SaveTypeEnum>(SaveTypeEnum.IncrimentalUpdate, CoreLoc.Translated.StrMaintainRevisions),
            new DropDownItem<SaveTypeEnum>(SaveTypeEnum.Publish, CoreLoc.Translated.StrPublishWithoutRevisions),
            new DropDownItem<SaveTypeEnum>(SaveTypeEnum.PublishCompressed_1_5, CoreLoc.Translated.StrPublishCompressed15),
            new DropDownItem<SaveTypeEnum>(SaveTypeEnum.PublishCompressed_1_6, CoreLoc.Translated.StrPublishCompressed16),
            new DropDownItem<SaveTypeEnum>(SaveTypeEnum.PublishCompressed_1_7, CoreLoc.Translated.StrPublishCompressed17)
        };

        /// <summary>
        /// Holds the same three options as _documentContinuousDisplay, but in a separate list
        /// instance.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<DocumentDisplayEnum>> _documentSingleDisplay = new List<DropDownItem<DocumentDisplayEnum>>()
        {
            new DropDownItem<DocumentDisplayEnum>(DocumentDisplayEnum.FitPage, CoreLoc.Translated.StrFitPage),
            new DropDownItem<DocumentDisplayEnum>(DocumentDisplayEnum.FitWidth, CoreLoc.Translated.StrFitWidth),
            new DropDownItem<DocumentDisplayEnum>(DocumentDisplayEnum.ActualSize, CoreLoc.Translated.StrActualSize)
        };

        private static readonly IEnumerable<DropDownItem<DocumentDisplayEnum>> _documentContinuousDisplay = new List<DropDownItem<DocumentDisplayEnum>>()
        {
            new DropDownItem<DocumentDisplayEnum>(DocumentDisplayEnum.FitPage, CoreLoc.Translated.StrFitPage),
            new DropDownItem<DocumentDisplayEnum>(DocumentDisplayEnum.FitWidth, CoreLoc.Translated.StrFitWidth),
            new DropDownItem<DocumentDisplayEnum>(DocumentDisplayEnum.ActualSize, CoreLoc.Translated.StrActualSize)
        };

        /// <summary>
        /// Six layout options, each value listed once; a stored layout outside these leaves
        /// SelectedPageLayout at its default.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<DocumentPageLayoutEnum>> _pageLayout = new List<DropDownItem<DocumentPageLayoutEnum>>()
        {
            new DropDownItem<DocumentPageLayoutEnum>(DocumentPageLayoutEnum.SinglePage, CoreLoc.Translated.StrSinglePage),
            new DropDownItem<DocumentPageLayoutEnum>(DocumentPageLayoutEnum.Continuous, CoreLoc.Translated.StrContinuous),
            new DropDownItem<DocumentPageLayoutEnum>(DocumentPageLayoutEnum.SideBySide, CoreLoc.Translated.StrSideBySide),
            new DropDownItem<DocumentPageLayoutEnum>(DocumentPageLayoutEnum.ContinuousSideBySide, CoreLoc.Translated.StrContinuousSideBySide),
            new DropDownItem<DocumentPageLayoutEnum>(DocumentPageLayoutEnum.DocumentBased, CoreLoc.Translated.StrDocumentBased),
            new DropDownItem<DocumentPageLayoutEnum>(DocumentPageLayoutEnum.AutoDetectByPageSize, CoreLoc.Translated.StrAutoDetectByPageSize1)
        };

        /// <summary>
        /// Each Selected* item is found by matching Value against the stored enum. SingleOrDefault
        /// yields the default when no item matches and would throw only if two items shared a
        /// value. UpdateSettings reads .Value from each selection, so each must hold an item before
        /// saving.
        /// </summary>
        private void LoadSettings()
        {
            // These evaluate to 12800 and 6400, on the same ×100 scale as MaximumZoom; this class
            // only assigns them and never reads them.
            ZoomMaxValue         = 128 * 100;
            ZoomMinValue         = 64 * 100;

            EnableDocumentRecovery                     = Keg.DocumentRecovery;
            RotateAllPagesByDefault                    = Keg.DocumentRotateAllPagesByDefault;
            AutomaticallyReorderBookmarks              = Keg.DocumentAutoReorderBookmarks;
            RedirectLinksAndBookmarksFromSlipsheetInsert = Keg.BatchMatchSlipSheetInsertRedirectDestinations;
            PromptUserIfFileIsLocked                   = Keg.DocumentPromptLockedFiles;
            FindHyperlinksInPDFContent                 = Keg.FindHyperlinksInPDF;
            RememberLastPage                           = Keg.DocumentOpenToLastPagePostion;
            SelectedSaveMode                           = SaveMode.SingleOrDefault(x => x.Value == Keg.DocumentSaveMode);
            SelectedDocumentSingleDisplay              = DocumentSingleDisplay.SingleOrDefault(x => x.Value == Keg.DocumentSingleDisplay);
            SelectedDocumentContinuousDisplay          = DocumentContinuousDisplay.SingleOrDefault(x => x.Value == Keg.DocumentContinuousDisplay);
            SelectedPageLayout                         = PageLayout.SingleOrDefault(x => x.Value == Keg.DocumentPageLayout);
            // Scales the stored value by 100, so a stored 1.5 becomes 150; UpdateSettings divides
            // by 100 to restore 1.5.
            MaximumZoom                                = (decimal)(Keg.MaximumZoom * 100);
        }

        /// <summary>
        /// Analytics is fetched before LoadSettings; it stays null when no worker is registered,
        /// and UpdateSettings then skips the EventTrack calls.
        /// </summary>
        public PreferencePanelDocumentViewModel()
        {
            _analytics = UtilitiesFactory.Worker?.GetAnalytics();
            LoadSettings();
        }

        /// <summary>
        /// Writes the properties back to Keg, mirroring LoadSettings; ZoomMaxValue and ZoomMinValue
        /// are not saved.
        /// </summary>
        public void UpdateSettings()
        {
            // Captured before DocumentSaveMode is overwritten below, so the final check can tell
            // whether the mode changed.
            SaveTypeEnum oldSaveType = Keg.DocumentSaveMode;

            Keg.DocumentRotateAllPagesByDefault          = RotateAllPagesByDefault;
            // Compared against Keg before the assignment that follows, so an event is tracked only
            // when the user flipped this option; if the check ran after the write it would never
            // fire.
            if(RedirectLinksAndBookmarksFromSlipsheetInsert != Keg.BatchMatchSlipSheetInsertRedirectDestinations)
            {
                _analytics?.EventTrack(AnalyticsCategory.Document, RedirectLinksAndBookmarksFromSlipsheetInsert ? "EnabledSlipsheetInsertLinkRedirects" : "DisabledSlipsheetInsertLinkRedirects");
            }
            Keg.BatchMatchSlipSheetInsertRedirectDestinations  = RedirectLinksAndBookmarksFromSlipsheetInsert;
            Keg.DocumentAutoReorderBookmarks             = AutomaticallyReorderBookmarks;
            Keg.DocumentPromptLockedFiles                = PromptUserIfFileIsLocked;
            Keg.FindHyperlinksInPDF                      = FindHyperlinksInPDFContent;
            Keg.DocumentOpenToLastPagePostion            = RememberLastPage;
            Keg.DocumentSaveMode                         = SelectedSaveMode.Value;
            Keg.DocumentSingleDisplay                    = SelectedDocumentSingleDisplay.Value;
            Keg.DocumentContinuousDisplay                = SelectedDocumentContinuousDisplay.Value;
            Keg.DocumentPageLayout                       = SelectedPageLayout.Value;
            // Undoes the ×100 scaling, so 150 becomes 1.5f; the decimal is cast to float first, so
            // the division is done in float.
            Keg.MaximumZoom                              = (float)MaximumZoom / 100.0f;
            Keg.DocumentRecovery                         = EnableDocumentRecovery;

            // Tracks an event only on a switch into IncrimentalUpdate from another mode. Saving
            // with it already selected, or switching to any publish mode, sends nothing.
            if (Keg.DocumentSaveMode == SaveTypeEnum.IncrimentalUpdate && oldSaveType != Keg.DocumentSaveMode)
            {
                _analytics?.EventTrack(AnalyticsCategory.PreferencesChanged, "MaintainRevisions");
            }
        }

        public bool EnableDocumentRecovery { get; set; }
        public bool RotateAllPagesByDefault { get; set; }
        public bool AutomaticallyReorderBookmarks { get; set; }
        public bool RedirectLinksAndBookmarksFromSlipsheetInsert { get; set; }
        public bool PromptUserIfFileIsLocked { get; set; }
        public bool FindHyperlinksInPDFContent { get; set; }
        public bool RememberLastPage { get; set; }

        /// <summary>
        /// Holds the stored maximum zoom multiplied by 100.
        /// </summary>
        public decimal MaximumZoom { get; set; }
        public decimal ZoomMaxValue { get; set; }
        public decimal ZoomMinValue { get; set; }

        /// <summary>
        /// These selections may be the default when the stored value has no matching item in its
        /// list.
        /// </summary>
        public DropDownItem<SaveTypeEnum> SelectedSaveMode { get; set; }
        public DropDownItem<DocumentDisplayEnum> SelectedDocumentSingleDisplay { get; set; }
        public DropDownItem<DocumentDisplayEnum> SelectedDocumentContinuousDisplay { get; set; }
        public DropDownItem<DocumentPageLayoutEnum> SelectedPageLayout { get; set; }

        /// <summary>
        /// Each getter returns the shared static list, so all instances expose the same item
        /// objects.
        /// </summary>
        public IEnumerable<DropDownItem<SaveTypeEnum>>         SaveMode                     { get { return _saveMode; }}
        public IEnumerable<DropDownItem<DocumentDisplayEnum>>  DocumentSingleDisplay        { get { return _documentSingleDisplay; }}
        public IEnumerable<DropDownItem<DocumentDisplayEnum>>  DocumentContinuousDisplay    { get { return _documentContinuousDisplay; }}
        public IEnumerable<DropDownItem<DocumentPageLayoutEnum>> PageLayout                 { get { return _pageLayout; }}
    }
}
