/*
 * Declares the nested helper types of the search dock tab: callback delegate shapes, a choice
 * between checked and selected items, a small holder for a processing callback, and the "search
 * in" scope options. Each scope is one shared static SearchInItem built from a single
 * SearchModeEnum value. Its ToString builds the display text from localized strings and, for the
 * current-page and selected-pages modes, appends the active document's page label or page ranges.
 * CachedSearchSettingsValues keeps a snapshot of checkbox states, with a flag that tells a filled
 * snapshot apart from an empty one.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Spaces;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;

namespace Mirilix.Windows.Tabs;

public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
{
    public delegate bool ValidateDocumentHandler(Document pDoc);

    /// <summary>
    /// Passed as the only argument of SearchProcessorHandler, so a handler knows whether to work on
    /// checked or selected items.
    /// </summary>
    public enum ProcessModeEnum
    {
        Checked,
        Selected,
    }

    public delegate void ProcessAnnotateHandler(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pBounds, bool pIsNewDoc);

    private delegate void RemoveProcssedNodesHandler(List<TLNode> pNodes);

    public delegate void SearchProcessorHandler(ProcessModeEnum pProcessMode);

    public class SearchProcessor
    {
        /// <summary>
        /// The handler is stored as given, with no null check.
        /// </summary>
        public SearchProcessor(SearchProcessorHandler pHandler)
        {
            Handler = pHandler;
        }

        /// <summary>
        /// Get-only and set only by the constructor, so a processor keeps the same handler for its
        /// whole life.
        /// </summary>
        internal SearchProcessorHandler Handler { get; }
    }

    private enum StatusEnum
    {
        InProgress,
        Cancelled,
        Completed
    }

    /// <summary>
    /// There is one shared instance per mode. Because ToString reads the active document on every
    /// call, the same instance still shows the current page text.
    /// </summary>
    private static SearchInItem CURRENT_FILE_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentFile);

    private static SearchInItem CURRENT_PAGE_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentPage);

    private static SearchInItem SELECTED_PAGES_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.SelectedPages);

    private static SearchInItem ALL_FILES_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.AllFiles);

    private static SearchInItem CURRENT_SET_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentSet);

    private static SearchInItem FOLDER_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.Folder);

    private static SearchInItem RECENT_FILES_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.RecentFiles);

    private static SearchInItem STUDIO_PROJECT_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.StudioProject);

    private class SearchInItem
    {
        private readonly SearchManager.SearchModeItem.SearchModeEnum m_eMode;

        public SearchInItem(SearchManager.SearchModeItem.SearchModeEnum pMode)
        {
            m_eMode = pMode;
        }

        public SearchManager.SearchModeItem.SearchModeEnum Mode => m_eMode;

        /// <summary>
        /// True only for CurrentPage and SelectedPages, the two modes whose ToString text depends
        /// on the active document's page state and so can change between calls.
        /// </summary>
        public bool Dynamic => m_eMode switch
        {
            SearchManager.SearchModeItem.SearchModeEnum.CurrentPage or SearchManager.SearchModeItem.SearchModeEnum.SelectedPages => true,
            _ => false,
        };

        public override string ToString()
        {
            // If there is no active document context, or it returns no page or page list, the
            // suffix is empty and only the localized label is shown. Any mode not listed,
            // including CurrentFile, falls to the current-document string.
            return m_eMode switch
            {
                SearchManager.SearchModeItem.SearchModeEnum.CurrentPage => CoreLoc.Translated.StrCurrentPage + (Redline.Core.ActiveDocumentContext?.ActivePage is { } page ? " (" + page.PageLabel(true) + ")" : ""),
                SearchManager.SearchModeItem.SearchModeEnum.SelectedPages => CoreLoc.Translated.StrSelectedPages + (Redline.Core.ActiveDocumentContext?.GetSelectedPages(true) is { } list ? " (" + PageRangeHelper.ParsePageListToRanges(list, null, null) + ")" : ""),
                SearchManager.SearchModeItem.SearchModeEnum.AllFiles => CoreLoc.Translated.StrAllOpenDocuments,
                SearchManager.SearchModeItem.SearchModeEnum.CurrentSet => CoreLoc.Translated.StrCurrentSet,
                SearchManager.SearchModeItem.SearchModeEnum.Folder => CoreLoc.Translated.StrFolder,
                SearchManager.SearchModeItem.SearchModeEnum.RecentFiles => CoreLoc.Translated.StrRecents,
                SearchManager.SearchModeItem.SearchModeEnum.StudioProject => CoreLoc.Translated.StrCurrentStudioProject,
                _ => CoreLoc.Translated.StrCurrentDocument,
            };
        }
    }

    private struct CachedSearchSettingsValues
    {
        /// <summary>
        /// A default struct has every field false, so this flag is what marks the other values as a
        /// real saved snapshot rather than unset.
        /// </summary>
        public bool isCached;
        public bool checkBoxSearchFilenames;
        public bool checkBoxSearchFileProperties;
        public bool checkBoxSearchFormFields;
        public bool checkBoxSearchMarkups;
        public bool checkBoxSearchPages;
        public bool checkBoxWholeWordsOnly;
    }
}
