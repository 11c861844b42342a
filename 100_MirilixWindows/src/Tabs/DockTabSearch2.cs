/*
 * Runs text and visual searches from a docked panel through the shared search manager, and turns a
 * picked result into navigation and selection in the active document or in a studio project.
 * Search reads the criteria controls, builds a SearchModeItem naming the pages or files to scan,
 * and hands it to m_oSearchManager. While that runs, ProcessEnabled(false) locks the criteria and
 * the search button reads Cancel, so pressing it again cancels. For visual search,
 * buttonVisualSelect_Click captures a page rectangle, and GenerateSelection renders it to derive
 * the color filters and a preview bitmap. The stored page and rectangle then become the template
 * that Search passes on. Manager callbacks are marshalled onto the control's thread before results
 * are shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Mirilix.Core.Localization;

using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.VisualSearch;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Features;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Search;
using static Mirilix.Windows.Tabs.Search.SearchManager;
using Mirilix.Windows.View;

using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Core.Application;
using Mirilix.Windows.Tabs.Studio;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using Mirilix.Framework.Dock;
    public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
    {
        #region Events
        private void SelectResult(APDFSearchResult pSearchResult)
        {
            // Studio results take a separate route through project files; every other kind needs
            // its document to become the active one first.
            if (pSearchResult is StudioSearchResult result)
            {
                SelectResult(result);
                return;
            }
            // Once the results are cleared, a late selection of an old entry is ignored.
            if (!HasResults)
            {
                return;
            }

            Document oDoc = pSearchResult.Page.Document;
            // Activation is asked of both the search manager and the core. If the document is
            // still not active afterwards, the method stops, because the context read next belongs
            // to whichever document is active.
            m_oSearchManager.TryActivateNewDocument(oDoc);
            Redline.Core.ActivateDocument(oDoc, false);
            if (!ReferenceEquals(Redline.Core.ActiveDocument, oDoc))
            {
                return;
            }

            DocumentContext oContext = Redline.Core.ActiveDocumentContext;

            if (ReferenceEquals(pSearchResult.Page.Document, Redline.Core.ActiveDocument))
            {
                // A result keeps its page object, so that page may have been disposed since the
                // search ran.
                if (pSearchResult.Page.Disposed)
                {
                    _messageManager.DoWarningMessage(CoreLoc.Translated.StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists);
                    return;
                }
                if (pSearchResult is PDFTextResult oTextResult)
                {
                    // Switch to the match's page before its characters are selected and the view
                    // jumps to them.
                    oContext.SetPage(pSearchResult.Page.Index, false);

                    // Any earlier text selection is cleared so that only the match stays selected.
                    // The explicit page refresh at the end runs only when nothing was deselected
                    // here.
                    bool bOldSelection = pSearchResult.Page.IsTextSelected;
                    if (bOldSelection)
                    {
                        _inputManager.DeselectAllText();
                    }

                    // The selection is stored on the character objects themselves, one flag per
                    // matched character.
                    foreach (PDFTextChar oChar in oTextResult.Match)
                    {
                        oChar.Selected = true;
                    }
                    oContext.JumpToRectangle(pSearchResult.Page, pSearchResult.GetBounds(), false, true);
                    if (!bOldSelection)
                    {
                        Redline.Core.DoViewRefresh(pSearchResult.Page.Document, GraphicsUtil.RefreshFlags.Page);
                    }
                }
                else if (pSearchResult is PDFAnnotationResult oAnnotationResult)
                {
                    Annotation oMarkup = oAnnotationResult.Annotation;

                    // A text annotation that has a State is handled as a reply: navigation goes to
                    // the annotation it replies to, and nothing happens if that is null.
                    if (oMarkup is AnnotationText oText && oText.State != null)
                    {
                        oMarkup = oText.InReplyTo;
                    }

                    if (oMarkup != null)
                    {
                        oContext.JumpToMarkup(oMarkup);
                        oContext.ActiveAnnotation = oMarkup;
                        Redline.Core.DoViewRefresh(oContext.Document);
                    }
                }
                else if (pSearchResult is PDFFormFieldResult oFormFieldResult)
                {
                    AnnotationWidget oWidget = oFormFieldResult.Widget;
                    oContext.JumpToMarkup(oWidget);
                    oContext.SetFocusedAnnotation(oWidget, false);
                    Redline.Core.DoViewRefresh(oContext.Document);
                    // Keyboard focus goes to the canvas through the timer rather than at once. The
                    // tick handler stops the timer, so each Start focuses only once.
                    m_oDelayFocusTimer.Start();
                }
                else if (pSearchResult is VisualSearchResult visualSearchResult)
                {
                    // A visual match is shown as a generic selection rectangle. Clearing first
                    // leaves only this match highlighted on the page.
                    BBRectangleF rBounds = visualSearchResult.GetBounds();
                    visualSearchResult.Page.ClearGenericSelections();
                    visualSearchResult.Page.AddGenericSelection(rBounds);
                    oContext.JumpToRectangle(visualSearchResult.Page, rBounds, false, true);
                    Redline.Core.DoViewRefresh(oContext.Document, GraphicsUtil.RefreshFlags.Page);
                }
            }
        }

        private void SelectResult(StudioSearchResult pSearchResult)
        {
            // Results with no project id, or a cleared result list, are ignored. A project that is
            // not among the active projects is skipped as well.
            if (string.IsNullOrEmpty(pSearchResult.ProjectId) || !HasResults)
            {
                return;
            }

            StudioManager manager = StudioManager.Instance;
            StudioProjectViewModel project;
            if (!manager.StudioViewModel.ActiveProjects.TryGetValue(pSearchResult.ProjectId, out project))
            {
                return;
            }

            // The tree is expanded along ResultString before the node is looked up by id from the
            // root, and that node is then opened.
            project.FileTree.ExpandPath(pSearchResult.ResultString);
            var fileNode = project.FileTree.GetFileNodeForId(pSearchResult.m_ID, project.FileTree.RootNode);
            project.OpenProjectFileCommand.ExecuteAsync(fileNode, false);
        }
        private void m_oDelayFocusTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot for each Start call.
            m_oDelayFocusTimer.Stop();
            Redline.Core.ActiveDocumentCanvas.Focus();
        }

        private void textBoxSearchTerms_TextChanged(object sender, EventArgs e)
        {
            // Typing terms switches the panel to text mode, and the criteria panel is resized to
            // match.
            toolStripButtonText.Checked = true;
            AdjustCriteriaPanelHeight();
        }

        private void ProcessEnabled(bool pDoneSearching)
        {
            // pDoneSearching is false while a search runs and true afterwards. Clearing results
            // also requires results to exist.
            toolStripButtonClearSearchResults.Enabled = pDoneSearching && HasResults;
            // In studio project mode only the clear button is updated, and all other controls keep
            // their current state.
            if (comboBoxSearchIn.SelectedItem == STUDIO_PROJECT_ITEM)
            {
                return;
            }

            toolStripButtonText.Enabled = pDoneSearching;
            toolStripButtonVisual.Enabled = _isVisualSearchFeatureEnabled && pDoneSearching;

            textBoxSearchTerms.Enabled = pDoneSearching;
            buttonClearSearch.Enabled = pDoneSearching;
            buttonVisualSelect.Enabled = pDoneSearching;
            checkBoxFilterColors.Enabled = pDoneSearching;
            checkBoxFilterLargeObjects.Enabled = pDoneSearching;
            checkBoxFineTune.Enabled = pDoneSearching;
            checkBoxVisualSearchMarkups.Enabled = pDoneSearching;
            checkBoxSearchRotated.Enabled = pDoneSearching;
            // Fine-tuning only applies when color filtering is checked.
            buttonFineTune.Enabled = pDoneSearching && checkBoxFilterColors.Checked;
            trackBarSensitivity.Enabled = pDoneSearching;

            checkBoxSearchPages.Enabled = pDoneSearching;
            // Filename matching is offered only when searching a folder or the recent files.
            checkBoxSearchFilenames.Enabled = pDoneSearching && (comboBoxSearchIn.SelectedItem == FOLDER_ITEM || comboBoxSearchIn.SelectedItem == RECENT_FILES_ITEM);

            checkBoxSearchFileProperties.Enabled = pDoneSearching;
            checkBoxSearchFormFields.Enabled = pDoneSearching;
            checkBoxSearchMarkups.Enabled = pDoneSearching;
            checkBoxCaseSensitive.Enabled = pDoneSearching;
            checkBoxWholeWordsOnly.Enabled = pDoneSearching;
            // Replace also requires the ModifyContent feature and a panel that is not in view
            // mode.
            toolStripButtonReplaceChecked.Enabled = pDoneSearching && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.ModifyContent) && !m_bIsViewMode;

            // The folder path, browse and subfolder controls are live only in folder mode when no
            // search is running.
            bool bFolder = comboBoxSearchIn.SelectedItem == FOLDER_ITEM & pDoneSearching;
            textBoxFolder.Enabled = bFolder;
            buttonBrowse.Enabled = bFolder;
            checkBoxIncludeSubFolders.Enabled = bFolder;
            checkBoxIncludeSubFoldersVisual.Enabled = bFolder;

            // ProcessEnabled runs on every state change, so removing the handler before adding it
            // keeps exactly one KeyDown subscription.
            buttonSearch.KeyDown -= ButtonSearch_KeyDown;
            buttonSearch.KeyDown += ButtonSearch_KeyDown;
        }

        private void ButtonSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // block keys that we want to use for a different purpose
            switch (e.KeyCode)
            {
                // These four keys are left unhandled so the button keeps its own behaviour for
                // them. Every other key goes to the input manager and is marked handled, so editor
                // shortcuts still work while the button has focus.
                case Keys.Tab:
                case Keys.Enter:
                case Keys.Space:
                case Keys.Escape:
                    break;
                default:
                    _inputManager.KeyDown(e);
                    e.Handled = true;
                    break;
            }
        }

        internal void Search(string word)
        {
            // If the text changes, setting it raises TextChanged, which also switches the panel to
            // text mode.
            textBoxSearchTerms.Text = word;
            Search();
        }
        #endregion Events

        #region Methods
        /// <summary>
        /// Performs the search using the current criteria.
        /// </summary>
        private void Search()
        {
            // A rich text edit or rectangle pick still in progress is ended by restoring the
            // default interaction.
            if (_inputManager.CurrentInteraction is Mirilix.Framework.View.Input.Edit.AEditRichText ||
                _inputManager.CurrentInteraction is Mirilix.Framework.View.Input.Get.GetPDFRectangle)
            {
                _inputManager.SetDefaultInteraction();
            }

            bool bText = toolStripButtonText.Checked;
            // Text mode needs non-empty terms. Visual mode needs a template page captured by
            // buttonVisualSelect_Click.
            if ((bText && string.IsNullOrEmpty(textBoxSearchTerms.Text)) || (!bText && m_oVisualSearchPage == null))
            {
                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrNoSearchTermsDefined);
                return;
            }

            // The select-all toggle is reset for the new result set.
            toolStripCheckBox.Checked = false;
            toolStripCheckBox.ToolTipText = CoreLoc.Translated.StrFeatureSelectAll;

            // The selected combo entry is cast to SearchInItem, so every entry in comboBoxSearchIn
            // must be one.
            SearchModeItem.SearchModeEnum eMode = ((SearchInItem)comboBoxSearchIn.SelectedItem).Mode;

            if (eMode == SearchModeItem.SearchModeEnum.Folder && !Directory.Exists(textBoxFolder.Text))
            {
                _messageManager.DoErrorMessage(String.Format(CoreLoc.Translated.ErrStrCouldNotFindFolder, textBoxFolder.Text));
                return;
            }

            // While a search is running, the same button acts as Cancel: this call cancels and
            // returns, leaving the current results in place.
            if (m_oSearchManager.Searching)
            {
                m_oSearchManager.CancelSearch();
                return;
            }

            // Old results are cleared and the criteria locked. Focus moves to the search button so
            // its KeyDown forwarding applies during the search.
            ClearResults();
            tlView.Enabled = true;

            ProcessEnabled(false);
            buttonSearch.Focus();

            m_iCount = 0;
            m_oLastSearchedDoc = null;
            if (m_oSearchManager != null)
            {
                // The chosen mode and search type are remembered as defaults in fields.
                m_bDefaultSearchIsText = bText;
                SearchModeItem item = null;
                m_eDefaultMode = eMode;
                switch (m_eDefaultMode)
                {
                    case SearchModeItem.SearchModeEnum.CurrentFile:
                        // Every page index is listed, so a three-page document gives {0, 1, 2}.
                        List<int> rCurrentFileIndices = new List<int>();
                        Document oDoc = Redline.Core.ActiveDocument;
                        for (int i = 0; i < oDoc.DocCatalog.Pages.Count; ++i)
                        {
                            rCurrentFileIndices.Add(i);
                        }
                        item = new SearchModeItem(SearchModeItem.SearchModeEnum.CurrentFile, rCurrentFileIndices);
                        break;
                    case SearchModeItem.SearchModeEnum.CurrentPage:
                        DocumentContext oContext = Redline.Core.ActiveDocumentContext;
                        // Only the active page index is passed.
                        item = new SearchModeItem(SearchModeItem.SearchModeEnum.CurrentPage, new List<int>() { oContext.ActivePageIndex });
                        break;
                    case SearchModeItem.SearchModeEnum.SelectedPages:
                        oContext = Redline.Core.ActiveDocumentContext;
                        // The page indices come from the active context's page selection.
                        item = new SearchModeItem(SearchModeItem.SearchModeEnum.SelectedPages, oContext.GetSelectedPages(true));
                        break;
                    case SearchModeItem.SearchModeEnum.CurrentSet:
                    case SearchModeItem.SearchModeEnum.RecentFiles:
                    case SearchModeItem.SearchModeEnum.AllFiles:
                        // These modes pass no page list.
                        item = new SearchModeItem(m_eDefaultMode, null);
                        break;
                    case SearchModeItem.SearchModeEnum.Folder:
                        // Folder mode carries the path and the subfolder flag instead of page
                        // indices.
                        item = new SearchModeItem(m_eDefaultMode, textBoxFolder.Text, checkBoxIncludeSubFolders.Checked);
                        break;
                    case SearchModeItem.SearchModeEnum.StudioProject:
                        item = new SearchModeItem(m_eDefaultMode, null);
                        break;
                }

                if (m_bDefaultSearchIsText)
                {
                    m_sSearchTerms = textBoxSearchTerms.Text;
                    // The terms are kept in m_sSearchTerms, and each checkbox selects a matching
                    // option or the content kinds to search.
                    m_oSearchManager.Search(item,
                                            m_sSearchTerms,
                                            checkBoxCaseSensitive.Checked,
                                            checkBoxWholeWordsOnly.Checked,
                                            checkBoxSearchPages.Checked,
                                            checkBoxSearchMarkups.Checked,
                                            checkBoxSearchFormFields.Checked,
                                            checkBoxSearchFilenames.Checked,
                                            checkBoxSearchFileProperties.Checked);
                }
                else
                {
                    // The checkbox settings are written into the shared configuration, the same
                    // object GenerateSelection filled with colors, before the visual search
                    // starts.
                    m_oSearchManager.VisualSearch2 = checkBoxVisualSearch2.Checked;
                    m_oSearchManager.VisualSearchConfiguration.SearchRotatedSymbols = checkBoxSearchRotated.Checked;
                    m_oSearchManager.VisualSearchConfiguration.FilterLargeObjects = checkBoxFilterLargeObjects.Checked;
                    m_oSearchManager.VisualSearchConfiguration.FilterColors = checkBoxFilterColors.Checked;
                    // The template comes from the stored page and rectangle. Sensitivity comes
                    // from the track bar, and resolution is the fixed VISUAL_SEARCH_RESOLUTION.
                    m_oSearchManager.Search(item,
                                            m_oVisualSearchPage,
                                            m_rVisualSearchRect,
                                            trackBarSensitivity.Value,
                                            VISUAL_SEARCH_RESOLUTION);
                }

                // From here on, the button reads Cancel and the results panel is expanded.
                buttonSearch.Text = CoreLoc.Translated.StrCancel;
                resultCollapsePanel.Collapsed = false;
            }
        }
        private void ClearVisualSelection()
        {
            // The preview bitmap is disposed and released here, the fine-tune button is hidden and
            // the panel repainted. Results are cleared even when no preview existed.
            m_oVisualSearchPage = null;
            if (m_oVisualSearchPreview != null)
            {
                m_oVisualSearchPreview.Dispose();
                m_oVisualSearchPreview = null;
                buttonFineTune.Visible = false;
                panelVisualPreview.Invalidate();
            }
            ClearResults();
        }

        /// <summary>
        /// Sort order for the template colors: bright colors first, then dark, then mid colors by
        /// weighted hue, with grays last ordered by red.
        /// </summary>
        private int CompareColors(BBColor x, BBColor y)
        {
            // A color counts as gray when G and B each lie within 2 of R, so (128, 129, 127) is
            // gray.
            bool xIsGray = Math.Abs(x.R - x.G) < 3 && Math.Abs(x.R - x.B) < 3;
            bool yIsGray = Math.Abs(y.R - y.G) < 3 && Math.Abs(y.R - y.B) < 3;
            if ((xIsGray && yIsGray))
            {
                return x.R.CompareTo(y.R);
            }
            if (xIsGray)
            {
                return 1;
            }
            if (yIsGray)
            {
                return -1;
            }

            double xB = x.GetBrightness();
            double yB = y.GetBrightness();

            int iCompareValue;
            // When both colors are bright they are ordered by hue, and by saturation on a tie. A
            // bright x precedes any y that is not bright.
            if (xB > 225)
            {
                if (yB > 225)
                {
                    iCompareValue = (x.GetHue() / 10f).CompareTo(y.GetHue() / 10f);
                    if (iCompareValue == 0)
                    {
                        return x.GetSaturation().CompareTo(y.GetSaturation());
                    }

                    return iCompareValue;
                }

                return -1;
            }
            // A dark x follows a bright y, is ordered among dark colors by hue then saturation,
            // and precedes a mid-range y.
            if (xB < 50)
            {
                if (yB > 225)
                {
                    return 1;
                }
                if (yB < 50)
                {
                    iCompareValue = (x.GetHue() / 10f).CompareTo(y.GetHue() / 10f);
                    if (iCompareValue == 0)
                    {
                        return x.GetSaturation().CompareTo(y.GetSaturation());
                    }

                    return iCompareValue;
                }

                return -1;
            }
            // Here x is mid-range, so it follows any bright or dark y.
            if (yB > 225)
            {
                return 1;
            }
            if (yB < 50)
            {
                return 1;
            }
            // Mostly hue with small parts of saturation and brightness. For example, hue 200,
            // saturation 0.5 and brightness 100 give 170 + 0.05 + 5 = 175.05.
            double xHue = x.GetHue() * .85 + x.GetSaturation() * .1 + x.GetBrightness() * .05;
            double yHue = y.GetHue() * .85 + y.GetSaturation() * .1 + y.GetBrightness() * .05;
            return xHue.CompareTo(yHue);
        }

        /// <summary>
        /// Generates the search selection, based on the selection rectangle on a page.
        /// </summary>
        protected void GenerateSelection(Page page, BBRectangleF rectangleSelection)
        {
            float fHeight = rectangleSelection.Height;
            float fWidth = rectangleSelection.Width;

            /* transposing the dimensions to not switch width and height
             * in cases where we have an intentionally rotated selection rectangle */
            int iRotation = page.Rotate % 360;
            // On pages rotated 90 or 270 degrees, the width and height are swapped before fitting
            // the preview.
            if (iRotation == 90 || iRotation == 270)
            {
                fHeight = rectangleSelection.Width;
                fWidth = rectangleSelection.Height;
            }

            float fScale;

            // A zero panel width leaves the aspect at 0, which sends the scale calculation to the
            // width branch.
            float fPanelAspect = 0;
            if (panelVisualPreview.Width != 0)
            {
                fPanelAspect = (float)panelVisualPreview.Height / (float)panelVisualPreview.Width;
            }
            float fPageAspect = fHeight / fWidth;

            // Fit by the dimension that limits the preview. For example, a 200×100 panel (aspect
            // 0.5) and a 144×144 selection (aspect 1) give scale 100/144×72 = 50, so 144×50/72
            // fills the 100-pixel height.
            if (fPanelAspect < fPageAspect)
            {
                fScale = ((float)panelVisualPreview.Height / fHeight) * 72f;
            }
            else
            {
                fScale = ((float)panelVisualPreview.Width / fWidth) * 72f;
            }

            // The first render only gathers the color set, MaxLength and HasImage. A second
            // render, using the updated configuration, produces the preview.
            VisualSearch2 oVisualSearch = new VisualSearch2();
            BBRectangleF rTemplateSearchBounds = new BBRectangleF();

            oVisualSearch.RenderService = Revu.Application.RenderService;
            oVisualSearch.Configuration = m_oSearchManager.VisualSearchConfiguration;
            oVisualSearch.RenderTemplate(page.Document,
                                                    page.Index,
                                                    rectangleSelection,
                                                    (int)fScale,
                                                    false,
                                                    false,
                                                    false,
                                                    AnnotationContextDimInfo.CreateIfActive(page.Document),
                                                    ref rTemplateSearchBounds);

            HashSet<BBColor> colorSet = oVisualSearch.GetColorSet;
            // Colors are sorted by CompareColors. Fully transparent ones (alpha 0) are dropped,
            // and each remaining color starts out flagged true.
            if (colorSet != null && colorSet.Count > 0)
            {
                List<BBColor> colorList = new List<BBColor>();
                foreach (BBColor bbColor in colorSet)
                {
                    colorList.Add(bbColor);
                }

                colorList.Sort(CompareColors);
                List<Tuple<BBColor, bool>> selectedVectorColors = new List<Tuple<BBColor, bool>>();

                foreach (BBColor bbColor in colorList)
                {
                    if (bbColor.A != 0)
                    {
                        var Color = new Tuple<BBColor, bool>(bbColor, true);
                        selectedVectorColors.Add(Color);
                    }
                }
                m_oSearchManager.VisualSearchConfiguration.SelectedColorsVectorSpace = selectedVectorColors;
            }
            else
            {
                // With no colors collected, the color list is reset to null rather than kept from
                // an earlier template.
                m_oSearchManager.VisualSearchConfiguration.SelectedColorsVectorSpace = null;
            }
            m_oSearchManager.VisualSearchConfiguration.MaxLength = oVisualSearch.MaxLength;
            m_oSearchManager.VisualSearchConfiguration.HasImage = oVisualSearch.HasImage;
            // A template that contains an image turns vector color matching off.
            if (oVisualSearch.HasImage)
            {
                m_oSearchManager.VisualSearchConfiguration.UseVectorColors = false;
            }
            oVisualSearch.Configuration = m_oSearchManager.VisualSearchConfiguration;
            // Because the second render uses the search configuration, the preview shows the
            // effect of the color settings. CopyToBitmap turns the result into the bitmap the
            // panel paints.
            oVisualSearch.UseSearchConfigWhenRenderingTemplate = true;
            m_oVisualSearchPreview = oVisualSearch.RenderTemplate(page.Document,
                                        page.Index,
                                        rectangleSelection,
                                        (int)fScale,
                                        false, false, false,
                                        AnnotationContextDimInfo.CreateIfActive(page.Document),
                                        ref rTemplateSearchBounds).CopyToBitmap();

            buttonFineTune.Visible = true;
            panelVisualPreview.Invalidate();

            // The histogram bounds are reset to 0 for each new template.
            m_oSearchManager.VisualSearchConfiguration.HistogramRight = 0;
            m_oSearchManager.VisualSearchConfiguration.HistogramLeft = 0;
        }

        /// <summary>
        /// Generates a visual search selection preview.
        /// </summary>
        private void buttonVisualSelect_Click(object sender, EventArgs e)
        {
            // The panel switches to visual mode before the user is asked for a rectangle.
            toolStripButtonVisual.Checked = true;
            AdjustCriteriaPanelHeight();
            Page oPage;
            BBRectangleF rRectangle;

            // If no rectangle is obtained, the existing template and preview are left unchanged.
            if (Revu.Application.GetRectangle(out oPage, out rRectangle, false, -1, false))
            {
                _analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.VisualSearch, "VSGotRectangle");
                // Clearing must come before GenerateSelection, because it disposes
                // m_oVisualSearchPreview and nulls the page. Doing it afterwards would discard the
                // new template.
                ClearVisualSelection();
                GenerateSelection(oPage, rRectangle);
                m_oVisualSearchDocument = oPage.Document;
                m_oVisualSearchPage = oPage;
                m_rVisualSearchRect = rRectangle;

                // The history entry gets its own Bitmap copy, so later disposal of
                // m_oVisualSearchPreview does not affect it.
                VisualSearchSelection visualSearchSelection = new VisualSearchSelection()
                {
                    VisualSearchDocument = m_oVisualSearchDocument,
                    VisualSearchPage = m_oVisualSearchPage,
                    VisualSearchPreview = new Bitmap(m_oVisualSearchPreview),
                    VisualSearchRect = m_rVisualSearchRect
                };
                VisualSearchSelections.Add(visualSearchSelection);
            }
        }

        private void SearchBox_FocusChanged(object sender, EventArgs e)
        {
            // The parent is repainted so the custom border drawn in its Paint handler follows the
            // focus change.
            textBoxSearchTerms.Parent.Invalidate();
        }

        private void criteriaTableLayoutPanel_Paint(object sender, PaintEventArgs e)
        {
            // The border is drawn only when the visual select button is hidden. It spans from the
            // text box's left edge to the clear button's right edge.
            if (buttonVisualSelect.Visible) return;

            var rect = new Rectangle(
                textBoxSearchTerms.Bounds.Left,
                textBoxSearchTerms.Bounds.Top,
                buttonClearSearch.Right - textBoxSearchTerms.Left,
                textBoxSearchTerms.Height);

            // Focus on either the hosted TextBox or the wrapper counts as focus for the border.
            var hasFocus = textBoxSearchTerms.TextBox.Focused || textBoxSearchTerms.Focused;
            DockTabSearchBoxHelper.DrawSearchBoxBorder(rect, textBoxSearchTerms.Enabled, hasFocus, e);
        }

        private void panelVisualPreview_Paint(object sender, PaintEventArgs e)
        {
            if (m_oVisualSearchPreview != null)
            {
                // The preview is centered in the panel. For example, a 200×100 panel and a 150×80
                // preview give x = 25 and y = 10.
                var x = (this.panelVisualPreview.Width - m_oVisualSearchPreview.Width) / 2;
                var y = (this.panelVisualPreview.Height - m_oVisualSearchPreview.Height) / 2;

                e.Graphics.DrawImage(m_oVisualSearchPreview, new Point(x, y));

                Rectangle rectangle = new Rectangle(x, y, m_oVisualSearchPreview.Width, m_oVisualSearchPreview.Height);
                // The outline is clipped to the panel inset by one pixel, so its right and bottom
                // edges stay visible when the preview fills the panel.
                Rectangle panel = new Rectangle(0, 0, panelVisualPreview.Width - 1, panelVisualPreview.Height - 1);
                rectangle.Intersect(panel);
                using (var pen = new Pen(BBTheme.Theme.UIForegroundColor))
                {
                    e.Graphics.DrawRectangle(pen, rectangle);
                }
            }
        }

        private void m_oSearchManager_OnSearchResults(SearchResultDoc pDoc, List<APDFSearchResult> pSearchResults, int pStartPos, int pCount, bool pIsFirst)
        {
            // Results are marshalled to the control's thread, and Invoke blocks the caller until
            // OnSearchResultsStub finishes. Nothing happens before the window handle exists.
            if (this.IsHandleCreated)
            {
                this.Invoke(new SearchResultsHandler(OnSearchResultsStub), new object[] { pDoc, pSearchResults, pStartPos, pCount, pIsFirst });
            }
        }

        private void m_oSearchManager_OnStudioSearchResults(List<APDFSearchResult> pSearchResults, int pDocumentsSearched)
        {
            if (this.IsHandleCreated)
            {
                // Studio results use BeginInvoke instead, so the caller returns without waiting
                // for the stub to run.
                this.BeginInvoke(new StudioSearchResultsHandler(OnStudioSearchResultsStub), new object[] { pSearchResults, pDocumentsSearched });
            }
        }
        #endregion Events
    }
}
