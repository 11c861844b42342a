using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core.Analytics;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Properties;
using DradeZa.Spaces;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Framework.Dock;

namespace Mirilix.Windows.Tabs
{
	using Redline = Mirilix.Framework.Redline;
	using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;

	public partial class DockTabSearch2 : DockTab, Mirilix.Windows.UI.WinForms.Controls.ICollapsePanelContainer
	{
		/// <summary>
		/// One SearchInItem per search mode, held in static fields, so every DockTabSearch2
		/// instance shares the same eight objects. Their labels are not fixed, because ToString is
		/// evaluated on each call.
		/// </summary>
		private static SearchInItem CURRENT_FILE_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentFile);
		private static SearchInItem CURRENT_PAGE_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentPage);
		private static SearchInItem SELECTED_PAGES_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.SelectedPages);
		private static SearchInItem ALL_FILES_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.AllFiles);
		private static SearchInItem CURRENT_SET_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.CurrentSet);
		private static SearchInItem FOLDER_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.Folder);
		private static SearchInItem RECENT_FILES_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.RecentFiles);
		private static SearchInItem STUDIO_PROJECT_ITEM = new SearchInItem(SearchManager.SearchModeItem.SearchModeEnum.StudioProject);

		/// <summary>
		/// Pairs a search mode with a localized display label, which ToString builds for that mode.
		/// </summary>
		private class SearchInItem
		{
			private readonly SearchManager.SearchModeItem.SearchModeEnum m_eMode;
			public SearchInItem(SearchManager.SearchModeItem.SearchModeEnum pMode)
			{
				m_eMode = pMode;
			}
			public SearchManager.SearchModeItem.SearchModeEnum Mode
			{
				get {
					return m_eMode;
				}
			}
			/// <summary>
			/// True only for CurrentPage and SelectedPages, the two modes whose ToString label
			/// includes state read from the active document. Their text can change whenever the
			/// active page or page selection changes.
			/// </summary>
			public bool Dynamic
			{
				get
				{
					switch (m_eMode)
					{
						case SearchManager.SearchModeItem.SearchModeEnum.CurrentPage:
						case SearchManager.SearchModeItem.SearchModeEnum.SelectedPages:
							return true;
					}

					return false;
				}
			}
			public override string ToString()
			{
				// Any mode without its own case falls back to the current-document label.
				switch (m_eMode)
				{
					case SearchManager.SearchModeItem.SearchModeEnum.CurrentFile: return CoreLoc.Translated.StrCurrentDocument;
					case SearchManager.SearchModeItem.SearchModeEnum.CurrentPage:
                    {
                        // Starts from the plain translated label and adds the page label in
                        // parentheses only when there is both an active document context and an
                        // active page. For example, a page label of "iv" yields the translated
                        // text followed by " (iv)".
                        string strCurrentPage = CoreLoc.Translated.StrCurrentPage;
                        var documentContext = Redline.Core.ActiveDocumentContext;
                        if (documentContext != null && documentContext.ActivePage != null)
                            strCurrentPage = strCurrentPage + " (" + documentContext.ActivePage.PageLabel(true) + ")";
                    return strCurrentPage;
                    }
					case SearchManager.SearchModeItem.SearchModeEnum.SelectedPages:
					{
						string strSelectedPages = CoreLoc.Translated.StrSelectedPages;
						// The null-conditional returns null when there is no active document
						// context, and then the plain label is returned. A non-null list, even an
						// empty one, still gets parentheses around whatever ParsePageListToRanges
						// produces.
						List<int> selectedPagesList = Redline.Core.ActiveDocumentContext?.GetSelectedPages(true);
						if (selectedPagesList != null)
							strSelectedPages = strSelectedPages + " (" + PageRangeHelper.ParsePageListToRanges(selectedPagesList) + ")";
						return strSelectedPages;
					}
					case SearchManager.SearchModeItem.SearchModeEnum.AllFiles: return CoreLoc.Translated.StrAllOpenDocuments;
					case SearchManager.SearchModeItem.SearchModeEnum.CurrentSet: return CoreLoc.Translated.StrCurrentSet;
					case SearchManager.SearchModeItem.SearchModeEnum.Folder: return CoreLoc.Translated.StrFolder;
					case SearchManager.SearchModeItem.SearchModeEnum.RecentFiles: return CoreLoc.Translated.StrRecents;
					case SearchManager.SearchModeItem.SearchModeEnum.StudioProject: return CoreLoc.Translated.StrCurrentStudioProject;
					default: return CoreLoc.Translated.StrCurrentDocument;
				}
			}
		}

		public delegate bool ValidateDocumentHandler(Document pDoc);
        /// <summary>
        /// Wraps a SearchProcessorHandler given at construction. The handler can be read only
        /// within the assembly and cannot be replaced afterwards.
        /// </summary>
        public class SearchProcessor
		{
			public SearchProcessor(SearchProcessorHandler pHandler)
			{
				Handler = pHandler;
			}

			internal SearchProcessorHandler Handler { get; }
		}

		public delegate void ProcessAnnotateHandler(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pBounds, bool pIsNewDoc);

		/// <summary>
		/// The argument tells the handler whether it is acting on checked items or selected items.
		/// </summary>
		public delegate void SearchProcessorHandler(ProcessModeEnum pProcessMode);
		private delegate void RemoveProcssedNodesHandler(List<TLNode> pNodes);

		public enum ProcessModeEnum
		{
			Checked,
			Selected
		}
		private enum StatusEnum
		{
            /// <summary>
            /// Search is running
            /// </summary>
            InProgress,

            /// <summary>
            /// Search was stopped prematurely
            /// </summary>
            Cancelled,

            /// <summary>
            /// Search has finished
            /// </summary>
            Completed
        }

        /// <summary>
        /// Holds search-option checkbox states. In a default instance every field is false, so
        /// isCached being false means the remaining fields have not been filled in.
        /// </summary>
        private struct CachedSearchSettingsValues
		{
			public bool isCached;
			public bool checkBoxSearchFilenames;
			public bool checkBoxSearchFileProperties;
			public bool checkBoxSearchFormFields;
			public bool checkBoxSearchMarkups;
			public bool checkBoxSearchPages;
			public bool checkBoxWholeWordsOnly;
		}
	}
}
