/*
 * PageRangeDocItemCommon holds one document and the page-range choices a dialog offers for it. The
 * constructor stores the option flags and calls Init. Init records the selection and the active
 * page, builds the drop-down options from the allowed flags, and sets the initial selected flags
 * and the current and preview page positions. The constructor then takes a unique ID from the
 * shared BASEID counter and works out a grouping directory from the DMS folder, the remote
 * document ID or the local file name. Clone goes through a private copy constructor that relies on
 * Apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using System.IO;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.Remote;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public class PageRangeDocItemCommon : PageRangeDocItemBase
    {
        /// <summary>
        /// When true, InvalidPages always reads false, whatever value was last stored.
        /// </summary>
        private readonly bool _ignoreInvalidPages;

        #region Properties

        public PageRangeOptionsDropDownData PageRangeOptionsDropDown { get; private set; }

        #endregion //Properties

        #region Construction and Finalization

        public PageRangeDocItemCommon(Document pDoc,
                                      PageRangeFlags pAllowedPageRanges,
                                      List<Int32> pSelectedPages,
                                      Int32 pActivePage,
                                      bool pShowFolderPath = true,
                                      List<int> pCustomPages = null,
                                      Boolean pAllowMultiplePageRangeFlags = false,
                                      Boolean pIgnoreInvalidPages = true)
        {
            // These fields are set before Init because the option builder it calls reads
            // _allowedPageRanges and may clear the Current and Selection bits from it.
            m_bShowFolderPath = pShowFolderPath;
            _allowedPageRanges = pAllowedPageRanges;
            _allowMultiplePageRangeFlags = pAllowMultiplePageRangeFlags;
            _ignoreInvalidPages = pIgnoreInvalidPages;

            // Custom pages are assigned before Init so the option builder can make Custom the
            // initial option. Init only creates an empty custom list when m_customSelectedPages is
            // null.
            if (pCustomPages != null)
                CustomSelectedPages = pCustomPages;

            Init(pDoc, pSelectedPages, pActivePage);

            // Assign an unique identifier.
            m_iID = PageRangeDocItemBase.BASEID++;

            //---------------------------------------
            // Figure out what the directory is so we
            // don't make different groups that are
            // really the same thing.
            //---------------------------------------

            ADMSDocument dmsDoc = pDoc.DMSDocument as ADMSDocument;
            // A DMS document takes precedence, so the remote branch is not tried even for a remote
            // document. If the DMS folder is null, Directory is left unset.
            if (dmsDoc != null) //Check DMSdocument before StudioRemoteDocument
            {
                ADMSFolder dmsFolder = dmsDoc.GetDMSFolder();
                if (dmsFolder != null)
                    Directory = dmsFolder.Path;
            }
            else if (base.Document.IsRemote)
            {
                // The directory is the directory part of the remote document ID's string form. If
                // the remote document is not a StudioRemoteDocument, Directory stays unset.
                StudioRemoteDocument remoteDoc = pDoc.RemoteDocument as StudioRemoteDocument;

                if (remoteDoc != null)
                    Directory = Path.GetDirectoryName(remoteDoc.DocumentID.ToString());
            }
            else
            {
                // Local documents group by the directory part of BaseFileName.
                Directory = Path.GetDirectoryName(pDoc.BaseFileName);
            }
        }

        /// <summary>
        /// The order matters here: SelectedPagesText and _activePageIndex must be set before the
        /// options are built, because the builder checks both. CurrentPageIndex ends up as the
        /// active page's position within Pages, or 0 when that page is absent, and the preview
        /// starts from the same position.
        /// </summary>
        protected override void Init(Document pDoc, List<Int32> pPages, Int32 pActivePage)
        {
            m_oDoc = pDoc;
            m_bPagesReversed = false;
            m_SelectedPages = pPages;
            SelectedPagesText = GetSelectedPagesText(pPages);
            _activePageIndex = pActivePage;
            CurrentPageIndex = 0;

            // The builder checks the SelectedPagesText property and uses the passed text only as
            // the label, so both must hold the same value.
            PageRangeOptionsDropDown = GeneragePageRangeOptions(pDoc, SelectedPagesText);
            SelectedFlags = PageRangeOptionsDropDown.InitialPageRangeOption.Value;

            m_rWindowRect = BBRectangleF.Empty;

            // An existing custom list and its text are kept. Only a missing list is replaced with
            // an empty one.
            if (m_customSelectedPages == null)
            {
                m_customSelectedPages = new List<int>();
                m_customSelectedPagesText = string.Empty;
            }

            List<int> pageArray = Pages;
            // For example, with active page 4 and Pages [2, 4, 6], CurrentPageIndex becomes 1.
            if (pageArray.Contains(pActivePage))
                CurrentPageIndex = pageArray.IndexOf(pActivePage);

            PreviewPageIndex = CurrentPageIndex;
        }

        /// <summary>
        /// The result is empty for a null list or an empty range string, and an empty result later
        /// removes the Selection option. Otherwise the localized "selected" word is followed by the
        /// ranges in parentheses.
        /// </summary>
        private static String GetSelectedPagesText(List<Int32> pPages)
        {
            if (pPages == null) return string.Empty;

            string selectedPagesDisplayText = PageRangeHelper.ParsePageListToRanges(pPages, null, null);

            return !string.IsNullOrEmpty(selectedPagesDisplayText) ? CoreLoc.Translated.StrSelected + @" (" + selectedPagesDisplayText + @")" : string.Empty;
        }

        /// <summary>
        /// Options are added in a fixed order: All, Current, Selection, Custom, CurrentView, Even,
        /// Odd, Left, Right, Left_DoNotSplit, Right_DoNotSplit. Each is added only when all of its
        /// bits are set in _allowedPageRanges. The initial option is Custom when custom pages
        /// exist, else Selection when offered, else the first option added.
        /// </summary>
        private PageRangeOptionsDropDownData GeneragePageRangeOptions(Document pDoc, string pSelectedPagesText = null)
        {
            var pageRangeOptions = new ObservableCollection<DropDownItem<PageRangeFlags>>();
            DropDownItem<PageRangeFlags> initialDropDownOption = null;

            if (pDoc != null)
            {
                if ((_allowedPageRanges & PageRangeFlags.All) == PageRangeFlags.All)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.All, FullLabelFromPageRange(PageRangeFlags.All)));

                // Current needs an active page index above -1. Otherwise its bit is cleared from
                // _allowedPageRanges, so it stays unavailable after this call.
                if (_activePageIndex > -1 && (_allowedPageRanges & PageRangeFlags.Current) == PageRangeFlags.Current)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Current, FullLabelFromPageRange(PageRangeFlags.Current)));
                else //Remove CurrentPage option if _activePageIndex == -1 before MenuItems were generated
                    _allowedPageRanges = _allowedPageRanges & (~PageRangeFlags.Current);

                bool initialSelectionIsSet = false;

                // Selection needs a non-empty selection text. Otherwise its bit is cleared the
                // same way as Current's.
                if (!String.IsNullOrEmpty(SelectedPagesText) && (_allowedPageRanges & PageRangeFlags.Selection) == PageRangeFlags.Selection)
                {
                    initialDropDownOption = new DropDownItem<PageRangeFlags>(PageRangeFlags.Selection, pSelectedPagesText);

                    pageRangeOptions.Add(initialDropDownOption);

                    initialSelectionIsSet = true;
                }
                else //Remove Selection option if there are no selected pages before MenuItems were generated
                    _allowedPageRanges = _allowedPageRanges & (~PageRangeFlags.Selection);

                if ((_allowedPageRanges & PageRangeFlags.Custom) == PageRangeFlags.Custom)
                {
                    var customPageRangeOption = new DropDownItem<PageRangeFlags>(PageRangeFlags.Custom, FullLabelFromPageRange(PageRangeFlags.Custom));
                    pageRangeOptions.Add(customPageRangeOption);
                    // Because this is checked after Selection, non-empty custom pages override
                    // Selection as the initial option.
                    if (CustomSelectedPages != null && CustomSelectedPages.Count > 0)
                    {
                        initialDropDownOption = customPageRangeOption;
                        initialSelectionIsSet = true;
                    }
                }

                if ((_allowedPageRanges & PageRangeFlags.CurrentView) == PageRangeFlags.CurrentView)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.CurrentView, FullLabelFromPageRange(PageRangeFlags.CurrentView)));

                if ((_allowedPageRanges & PageRangeFlags.Even) == PageRangeFlags.Even)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Even, FullLabelFromPageRange(PageRangeFlags.Even)));

                if ((_allowedPageRanges & PageRangeFlags.Odd) == PageRangeFlags.Odd)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Odd, FullLabelFromPageRange(PageRangeFlags.Odd)));

                if ((_allowedPageRanges & PageRangeFlags.Left) == PageRangeFlags.Left)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Left, FullLabelFromPageRange(PageRangeFlags.Left)));

                if ((_allowedPageRanges & PageRangeFlags.Right) == PageRangeFlags.Right)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Right, FullLabelFromPageRange(PageRangeFlags.Right)));

                if ((_allowedPageRanges & PageRangeFlags.Left_DoNotSplit) == PageRangeFlags.Left_DoNotSplit)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Left_DoNotSplit, FullLabelFromPageRange(PageRangeFlags.Left_DoNotSplit)));

                if ((_allowedPageRanges & PageRangeFlags.Right_DoNotSplit) == PageRangeFlags.Right_DoNotSplit)
                    pageRangeOptions.Add(new DropDownItem<PageRangeFlags>(PageRangeFlags.Right_DoNotSplit, FullLabelFromPageRange(PageRangeFlags.Right_DoNotSplit)));

                // Without Selection or custom pages, the first option added becomes the initial
                // one, which is All whenever All is allowed.
                if (!initialSelectionIsSet) // fall back on the default (i.e. AllPages)
                    initialDropDownOption = pageRangeOptions[0];
            }

            // With a null document, the result holds an empty list and a null initial option.
            return new PageRangeOptionsDropDownData(pageRangeOptions, initialDropDownOption);
        }

        /// <summary>
        /// For All, the label gets the page count appended, so a 12-page catalog gives the label
        /// plus " (1 - 12)". For Current, it gets the one-based active page, so index 3 gives "
        /// (4)". Custom appends CustomSelectedPagesText, and Selection returns SelectedPagesText
        /// with no simple label.
        /// </summary>
        public override String FullLabelFromPageRange(PageRangeFlags pFlags)
        {
            string simpleText = PageRangeOptionTextMapper.LabelFromPageRange(pFlags, CustomSelectedPagesText);

            switch (pFlags)
            {
                case PageRangeFlags.All:
                    return simpleText + (m_oDoc?.DocCatalog?.Pages != null ? (" (1 - " + m_oDoc?.DocCatalog?.Pages?.Count + ")") : string.Empty);
                case PageRangeFlags.Current:
                    var pageDescriptor = ActivePageIndex > -1 ? (" (" + (ActivePageIndex + 1) + ")") : string.Empty;
                    return simpleText + pageDescriptor;
                case PageRangeFlags.Custom:
                    return simpleText + CustomSelectedPagesText;
                case PageRangeFlags.Selection:
                    return SelectedPagesText;
                default:
                    return simpleText;
            }
        }

        /// <summary>
        /// _ignoreInvalidPages is readonly, so it can only be copied here in the constructor. Apply
        /// copies the remaining state.
        /// </summary>
        private PageRangeDocItemCommon(PageRangeDocItemCommon pCopy)
        {
            _ignoreInvalidPages = pCopy._ignoreInvalidPages;
            Apply(pCopy);
        }

        public override Object Clone()
        {
            return new PageRangeDocItemCommon(this);
        }

        #endregion //Construction and Finalization

        /// <summary>
        /// The WPF wrapper calls this from its own RefreshDisplay, and for this class the call has
        /// no effect.
        /// </summary>
        public override void RefreshDisplay()
        {
        }

        protected override void UpdateEmptyCustomSelectedPagesText()
        {
        }

        #region Properties

        public Int32 ActivePageIndex
        {
            get { return _activePageIndex; }
        }

        public Boolean ShowFolderPath
        {
            get { return m_bShowFolderPath; }
        }

        /// <summary>
        /// The setter always stores the flag, but the getter reports it only when invalid pages are
        /// not being ignored.
        /// </summary>
        public override Boolean InvalidPages
        {
            get { return (!_ignoreInvalidPages && _invalidPages); }
            set { _invalidPages = value; }
        }
        #endregion //Properties
    }
}
