/*
 * Selecting, searching and showing results for the search tab: Search checks the inputs, builds a
 * SearchModeItem scope from the "search in" choice and starts a text or visual search on
 * m_oSearchManager, unless a search is already running, in which case it cancels it. Batches of
 * results come back through the manager's events, are moved to the UI thread, and are grouped
 * under one tree node per document using m_oLastSearchedDoc and m_iCount, which Search resets. A
 * visual search needs a page and rectangle, which buttonVisualSelect_Click captures and
 * GenerateSelection turns into a colour list and a preview bitmap. SelectResult then shows a
 * chosen result in its document according to the result's type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Features;
using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.Tabs.Search.SearchManager;
using Mirilix.PreferencesManager.Utilities;
using Mirilix.Windows.UI.Themes;
using Mirilix.PreferencesManager;
using Mirilix.Core.Application;
using Mirilix.Core.Localization;
using Mirilix.Windows.View;
using DradeZa;
using Mirilix.Rexlib;
using Mirilix.Core.Utilities.Strings;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering.VisualSearch;
using System.IO;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.Annotations;
using Mirilix.Core.Services;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Input.Get;
using DradeZa.PDFGraphics;
using DradeZa.Remote;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Core.Application.Studio;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Windows.Tabs {
   public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer {
      /// <summary>
      /// Studio results go to the other overload. Other results first have their document
      /// activated, then are handled by type: text matches are selected and scrolled to, markups
      /// are jumped to and made active, form fields are focused, and visual matches are outlined. A
      /// result of any other type does nothing once its document is active.
      /// </summary>
      private void SelectResult( APDFSearchResult pSearchResult ) {
         if ( pSearchResult is StudioSearchResult studioSearchResult ) {
            SelectResult( studioSearchResult );
            return;
         }

         // Nothing is selected while HasResults is false, even though a result object was passed
         // in.
         if ( !HasResults ) return;

         // The document is taken from the result's page, so activation below targets the file the
         // result came from, not whatever is active now.
         var doc = pSearchResult.Page.Document;

         //! Try to activate document if it's in a tab somewhere.
         m_oSearchManager.TryActivateNewDocument( doc );

         // Acitvate the doc in the view.
         Redline.Core.ActivateDocument( doc, false );

         // If for some reason the doc still isn't active, just get out of here.
         if ( Redline.Core.ActiveDocument != doc ) return;

         // The context is read only after activation, so it belongs to the result's document.
         var context = Redline.Core.ActiveDocumentContext;

         // Some of the searched-for pages may now have been deleted by the user — we don't want to crash if they select a result from one of these.
         if ( pSearchResult.Page.Document == Redline.Core.ActiveDocument ) {
            // A disposed page is reported and skipped before its Index or bounds are read.
            if ( pSearchResult.Page.Disposed ) {
               _messageManager.DoWarningMessage( CoreLoc.Translated.StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists );
               return;
            }

            if ( pSearchResult is PDFTextResult textResult ) {
               // The view is moved to the matching page before its characters are selected and the
               // view jumps to them.
               context.SetPage( pSearchResult.Page.Index, false );

               // Records whether the page already had selected text. If it did, that text is
               // cleared so only this match stays selected. If it did not, the text refresh at the
               // end is what draws the new selection.
               bool wasSelected = pSearchResult.Page.IsTextSelected;

               if ( wasSelected ) {
                  _inputManager.DeselectAllText();
               }

               // Each character in the match is flagged as selected, so the whole matched run
               // lights up.
               foreach ( var c in textResult.Match ) {
                  c.Selected = true;
               }

               context.JumpToRectangle( pSearchResult.Page, pSearchResult.GetBounds(), false, true );

               if ( !wasSelected ) {
                  Redline.Core.DoViewRefresh( pSearchResult.Page.Document, RefreshFlags.Text );
               }
            }
            else if ( pSearchResult is PDFAnnotationResult annotResult ) {
               Annotation target = annotResult.Annotation;

               // If the annotation is a note, we really want to look at the root of the note chain so we jump to the highest place in the note chain.
               if ( target is AnnotationText && ( ( AnnotationText )target ).State != null ) {
                  target = ( ( AnnotationMarkup )target ).InReplyTo;
               }

               if ( target != null ) {
                  context.JumpToMarkup( target );
                  context.ActiveAnnotation = target; // JumpToMarkup does this as well, but seems to be required here for some reason.
                  Redline.Core.DoViewRefresh( context.Document );
               }
            }
            else if ( pSearchResult is PDFFormFieldResult fieldResult ) {
               // The field is jumped to, focused and redrawn, then the timer is started. Its tick
               // moves keyboard focus to the canvas later instead of now.
               AnnotationWidget formField = fieldResult.Widget;
               context.JumpToMarkup( formField );
               context.SetFocusedAnnotation( formField, false );
               Redline.Core.DoViewRefresh( context.Document );

               //! (AR1324095) delay focus after update - jump into field treated as click and deselects searched text.
               m_oDelayFocusTimer.Start();
            }
            else if ( pSearchResult is VisualSearchResult vResult ) {
               // Earlier generic selections on the page are cleared first, so only this match's
               // rectangle is outlined.
               BBRectangleF rSearch = vResult.GetBounds();
               vResult.Page.ClearGenericSelections();
               vResult.Page.AddGenericSelection( rSearch );
               context.JumpToRectangle( vResult.Page, rSearch, false, true );
               Redline.Core.DoViewRefresh( context.Document, RefreshFlags.Text );
            }
         }
      }

      /// <summary>
      /// Returns without action when the result has no project id, when there are no results, or
      /// when the project is not among the active projects. Otherwise it expands the tree along
      /// ResultString, looks up the node for m_ID starting from the root, and runs the open command
      /// on it.
      /// </summary>
      private void SelectResult( StudioSearchResult pSearchResult ) {
         if ( string.IsNullOrEmpty( pSearchResult.ProjectId ) ) return;

         if ( !HasResults ) return;

         if ( !StudioManager.Instance.StudioViewModel.ActiveProjects.TryGetValue( pSearchResult.ProjectId, out StudioProjectViewModel projVM ) ) {
            return;
         }

         projVM.FileTree.ExpandPath( pSearchResult.ResultString );
         IProjectFileNode node = projVM.FileTree.GetFileNodeForId( pSearchResult.m_ID, projVM.FileTree.RootNode );
         projVM.OpenProjectFileCommand.ExecuteAsync( node, false );
      }

      /// <summary>
      /// The timer stops itself on its first tick, so each Start gives exactly one focus change to
      /// the active canvas.
      /// </summary>
      private void m_oDelayFocusTimer_Tick( object sender, EventArgs e ) {
         m_oDelayFocusTimer.Stop();
         Redline.Core.ActiveDocumentCanvas.Focus();
      }

      /// <summary>
      /// Typing search terms switches the tab to text mode and resizes the criteria panel to fit
      /// that mode.
      /// </summary>
      private void textBoxSearchTerms_TextChanged( object sender, EventArgs e ) {
         toolStripButtonText.Checked = true;
         AdjustCriteriaPanelHeight();
      }

      /// <summary>
      /// Passing false, as Search does while a search runs, disables the controls below. Passing
      /// true enables them again, subject to their own conditions. In Studio project mode only the
      /// clear-results button is updated and every other control is left as it is.
      /// </summary>
      private void ProcessEnabled( bool pDoneSearching ) {
         // Clearing results also needs results to exist, so it stays disabled after a search that
         // found nothing.
         toolStripButtonClearSearchResults.Enabled = pDoneSearching && HasResults;

         if ( comboBoxSearchIn.SelectedItem == STUDIO_PROJECT_ITEM ) return;

         toolStripButtonText.Enabled = pDoneSearching;
         // The visual toggle also needs the visual search feature to be on.
         toolStripButtonVisual.Enabled = _isVisualSearchFeatureEnabled && pDoneSearching;

         textBoxSearchTerms.Enabled = pDoneSearching;
         buttonClearSearch.Enabled = pDoneSearching;

         buttonVisualSelect.Enabled = pDoneSearching;
         checkBoxFilterColors.Enabled = pDoneSearching;
         checkBoxFilterLargeObjects.Enabled = pDoneSearching;
         checkBoxFineTune.Enabled = pDoneSearching;
         checkBoxVisualSearchMarkups.Enabled = pDoneSearching;
         checkBoxSearchRotated.Enabled = pDoneSearching;
         // Fine-tuning only applies when colour filtering is checked.
         buttonFineTune.Enabled = pDoneSearching && checkBoxFilterColors.Checked;
         trackBarSensitivity.Enabled = pDoneSearching;

         checkBoxSearchPages.Enabled = pDoneSearching;
         // Filename matching is offered only when searching a folder or the recent files.
         checkBoxSearchFilenames.Enabled = pDoneSearching &&
              ( comboBoxSearchIn.SelectedItem == FOLDER_ITEM || comboBoxSearchIn.SelectedItem == RECENT_FILES_ITEM );
         checkBoxSearchFileProperties.Enabled = pDoneSearching;
         checkBoxSearchFormFields.Enabled = pDoneSearching;
         checkBoxSearchMarkups.Enabled = pDoneSearching;
         checkBoxCaseSensitive.Enabled = pDoneSearching;
         checkBoxWholeWordsOnly.Enabled = pDoneSearching;
         // Replace also needs the replace-text feature and must not be in view mode.
         toolStripButtonReplaceChecked.Enabled = pDoneSearching && Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.REPLACETEXT ) && !m_bIsViewMode;

         // The folder box, browse button and both subfolder checkboxes are usable only in folder
         // mode when no search is running.
         bool bFolder = ( comboBoxSearchIn.SelectedItem == FOLDER_ITEM ) & pDoneSearching;
         textBoxFolder.Enabled = bFolder;
         buttonBrowse.Enabled = bFolder;
         checkBoxIncludeSubFolders.Enabled = bFolder;
         checkBoxIncludeSubFoldersVisual.Enabled = bFolder;
      }

      /// <summary>
      /// When word differs from the current text, the TextChanged handler checks the text toggle,
      /// so the search that follows runs as a text search.
      /// </summary>
      internal void Search( string word ) {
         this.textBoxSearchTerms.Text = word;
         Search();
      }

      private void Search() {
         //! End any editing interactions, as some of the below stuff can't coexist.
         if ( _inputManager.CurrentInteraction is AEditRichText || _inputManager.CurrentInteraction is GetPDFRectangle ) {
            _inputManager.SetDefaultInteraction();
         }

         bool isText = toolStripButtonText.Checked;

         // Text mode needs non-empty terms, and visual mode needs a captured template page.
         // Failing either shows an error and leaves the current results untouched.
         if ( ( isText && string.IsNullOrEmpty( textBoxSearchTerms.Text ) ) || ( !isText && m_oVisualSearchPage == null ) ) {
            _messageManager.DoErrorMessage( CoreLoc.Translated.ErrStrNoSearchTermsDefined );
            return;
         }

         toolStripCheckBox.Checked = false;
         toolStripCheckBox.ToolTipText = CoreLoc.Translated.StrFeatureSelectAll;

         // The selected item is cast to SearchInItem, so every entry in the combo must be one.
         SearchModeItem.SearchModeEnum mode = ( ( SearchInItem )comboBoxSearchIn.SelectedItem ).Mode;

         // A folder search with a path that does not exist is rejected before any results are
         // cleared.
         if ( mode == SearchModeItem.SearchModeEnum.Folder && !Directory.Exists( textBoxFolder.Text ) ) {
            _messageManager.DoErrorMessage( string.Format( CoreLoc.Translated.ErrStrCouldNotFindFolder, textBoxFolder.Text ) );
            return;
         }

         if ( m_oSearchManager.Searching ) {
            m_oSearchManager.CancelSearch();
            return;
         }

         // Old results are cleared and the criteria controls are disabled for as long as the new
         // search runs.
         ClearResults();
         tlView.Enabled = true;
         ProcessEnabled( false );

         // Resetting the count and the last document makes the first incoming batch create a new
         // document node.
         m_iCount = 0;
         m_oLastSearchedDoc = null;

         if ( m_oSearchManager != null ) {
            m_bDefaultSearchIsText = isText;

            SearchModeItem preset = null;

            m_eDefaultMode = mode;

            switch ( m_eDefaultMode ) {
               // Lists every page index of the active document. For example, a 3-page file gives
               // [0, 1, 2].
               case SearchModeItem.SearchModeEnum.CurrentFile: {
                  var list = new List<int>();
                  var doc = Redline.Core.ActiveDocument;
                  for ( int i = 0; i < doc.DocCatalog.Pages.Count; i++ ) {
                     list.Add( i );
                  }
                  preset = new SearchModeItem( SearchModeItem.SearchModeEnum.CurrentFile, list );
                  break;
               }
               case SearchModeItem.SearchModeEnum.CurrentPage: {
                  var con = Redline.Core.ActiveDocumentContext;
                  // Only the active page index is searched.
                  preset = new SearchModeItem( SearchModeItem.SearchModeEnum.CurrentPage, new List<int>() { con.ActivePageIndex } );
                  break;
               }

               case SearchModeItem.SearchModeEnum.SelectedPages: {
                  var context = Redline.Core.ActiveDocumentContext;
                  // The pages currently selected in the active document's context are searched.
                  preset = new SearchModeItem( SearchModeItem.SearchModeEnum.SelectedPages, context.GetSelectedPages( true ) );
                  break;
               }

               case SearchModeItem.SearchModeEnum.AllFiles:
               case SearchModeItem.SearchModeEnum.CurrentSet:
               case SearchModeItem.SearchModeEnum.RecentFiles:
                  // A null page list leaves the scope to the mode itself rather than to a set of
                  // pages.
                  preset = new SearchModeItem( m_eDefaultMode, ( List<int> )null );
                  break;

               case SearchModeItem.SearchModeEnum.Folder:
                  // The folder scope carries the path and whether to go into subfolders.
                  preset = new SearchModeItem( m_eDefaultMode, textBoxFolder.Text, checkBoxIncludeSubFolders.Checked );
                  break;

               case SearchModeItem.SearchModeEnum.StudioProject:
                  preset = new SearchModeItem( m_eDefaultMode, ( List<int> )null );
                  break;
            }

            if ( m_bDefaultSearchIsText ) {
               // The terms are kept in m_sSearchTerms, and the checkboxes choose case, whole-word
               // matching and which content kinds are searched.
               m_sSearchTerms = textBoxSearchTerms.Text;

               m_oSearchManager.Search( preset, m_sSearchTerms, checkBoxCaseSensitive.Checked, checkBoxWholeWordsOnly.Checked, checkBoxSearchPages.Checked, checkBoxSearchMarkups.Checked, checkBoxSearchFormFields.Checked, checkBoxSearchFilenames.Checked, checkBoxSearchFileProperties.Checked );
            }
            else {
               // The visual settings are written to the manager's configuration before Search, so
               // this run uses the current checkbox states.
               m_oSearchManager.VisualSearch2 = checkBoxVisualSearch2.Checked;
               m_oSearchManager.VisualSearchConfiguration.SearchRotatedSymbols = checkBoxSearchRotated.Checked;
               m_oSearchManager.VisualSearchConfiguration.FilterLargeObjects = checkBoxFilterLargeObjects.Checked;
               m_oSearchManager.VisualSearchConfiguration.FilterColors = checkBoxFilterColors.Checked;

               // The captured page and rectangle, the sensitivity slider value and the fixed
               // resolution define the visual query.
               m_oSearchManager.Search( preset, m_oVisualSearchPage, m_rVisualSearchRect, trackBarSensitivity.Value, VISUAL_SEARCH_RESOLUTION );
            }

            buttonSearch.Text = CoreLoc.Translated.StrCancel;

            // The results panel is expanded so incoming batches are visible.
            resultCollapsePanel.Collapsed = false;
         }
      }

      /// <summary>
      /// Always drops the template page and clears the results. The preview is disposed, the
      /// fine-tune button hidden and the panel repainted only if a preview exists.
      /// </summary>
      private void ClearVisualSelection() {
         // Clear any stored voodoo from previous searches
         m_oVisualSearchPage = null;

         if ( m_oVisualSearchPreview != null ) {
            m_oVisualSearchPreview.Dispose();
            m_oVisualSearchPreview = null;

            buttonFineTune.Visible = false;
            panelVisualPreview.Invalidate();
         }

         ClearResults();
      }

      /// <summary>
      /// Sort order for template colours. Brightness above 225 comes first, then below 50, then the
      /// middle band, and near-greys come last. Bright and dark colours are ordered by hue, then by
      /// saturation on ties. The middle band uses a weighted score of 0.85 hue, 0.10 saturation and
      /// 0.05 brightness.
      /// </summary>
      private int CompareColors( BBColor x, BBColor y ) {

         // A colour counts as grey when G and B are each within 2 of R. For example, (100, 101,
         // 102) is grey, and greys are ordered by R alone.
         bool bnXIsGray = Math.Abs( x.R - x.G ) < 3 && Math.Abs( x.R - x.B ) < 3;
         bool bnYIsGray = Math.Abs( y.R - y.G ) < 3 && Math.Abs( y.R - y.B ) < 3;

         if ( bnXIsGray && bnYIsGray ) {
            return x.R.CompareTo( y.R );
         }

         if ( bnXIsGray ) {
            return 1;
         }

         if ( bnYIsGray ) {
            return -1;
         }

         // Dividing both hues by 10 keeps their order, so the hue comparison decides just as raw
         // hue would.
         double bnbX = x.GetBrightness();
         double bnbY = y.GetBrightness();

         int bnRet;

         if ( bnbX > 225 ) {
            if ( bnbY > 225 ) {
               bnRet = ( x.GetHue() / 10f ).CompareTo( y.GetHue() / 10f );

               if ( bnRet == 0 ) {
                  return x.GetSaturation().CompareTo( y.GetSaturation() );
               }
               return bnRet;
            }
            return -1;
         }
         else if ( bnbX < 50 ) {
            if ( bnbY > 225 ) {
               return 1;
            }
            else if ( bnbY < 50 ) {
               bnRet = ( x.GetHue() / 10f ).CompareTo( y.GetHue() / 10f );

               if ( bnRet == 0 ) {
                  return x.GetSaturation().CompareTo( y.GetSaturation() );
               }
               return bnRet;
            }
            return -1;
         }
         else {
            if ( bnbY > 225 ) {
               return 1;
            }
            else if ( bnbY < 50 ) {
               return 1;
            }
            else {
               double bnv1 = x.GetHue() * 0.85 + x.GetSaturation() * 0.10 + x.GetBrightness() * 0.05;
               double bnv2 = y.GetHue() * 0.85 + y.GetSaturation() * 0.10 + y.GetBrightness() * 0.05;

               return bnv1.CompareTo( bnv2 );
            }
         }
      }

      /// <summary>
      /// Renders the selected area twice. The first render collects its colour set, longest length
      /// and image flag into the shared visual configuration. The second render uses that updated
      /// configuration to produce the preview bitmap, sized to fit panelVisualPreview.
      /// </summary>
      protected void GenerateSelection( PDF.Page page, BBRectangleF rectangleSelection ) {
         float fHeight = rectangleSelection.Height,
         fwWdith = rectangleSelection.Width;

         //if page is rotated, need to lie about the h/w dimensions.
         int nRotate = page.Rotate % 360;
         if ( nRotate == 90 ||
            nRotate == 270 ) {
            fHeight = rectangleSelection.Width;
            fwWdith = rectangleSelection.Height;
         }

         float fpScale, dPanelSize, dRoatationRatio;

         dPanelSize = 0;
         // With a zero panel width, dPanelSize stays 0, so the width branch is taken for any
         // positive selection ratio.
         if ( panelVisualPreview.Width != 0 ) {
            dPanelSize = ( float )panelVisualPreview.Height / ( float )panelVisualPreview.Width;
         }
         // Compares the panel's height-to-width ratio with the selection's. For example, a 200x100
         // panel gives 0.5 and a 100x100 selection gives 1, so the height branch runs and the
         // scale is 100 / 100 * 72 = 72.
         dRoatationRatio = fHeight / ( float )fwWdith;

         if ( dPanelSize < dRoatationRatio ) {
            fpScale = ( float )( ( float )panelVisualPreview.Height / fHeight * 72 );
         }
         else {
            fpScale = ( float )( ( float )panelVisualPreview.Width / fwWdith * 72 );
         }

         var vsearch = new VisualSearch2();
         BBRectangleF rSelection = new BBRectangleF();

         vsearch.RenderService = Revu.Application.RenderService;

         vsearch.Configuration = m_oSearchManager.VisualSearchConfiguration;

         // This first render is used only to fill the colour set, MaxLength and HasImage; its
         // image is not kept.
         vsearch.RenderTemplate( page.Document, page.Index, rectangleSelection, ( int )fpScale, false, false, false, AnnotationContextDimInfo.CreateIfActive( page.Document ), ref rSelection );

         HashSet<BBColor> colorSet = vsearch.GetColorSet;

         // The colours are copied into a list, sorted with CompareColors, fully transparent ones
         // are dropped, and each is paired with true. A null or empty set stores null instead.
         if ( colorSet != null && colorSet.Count > 0 ) {
            var ret = new List<BBColor>();

            foreach ( BBColor colItem in colorSet ) {
               ret.Add( colItem );
            }

            ret.Sort( CompareColors );

            var retRet = new List<Tuple<BBColor, bool>>();

            foreach ( BBColor colItem in ret ) {
               if ( colItem.A != 0 ) {
                  var bbRet = new Tuple<BBColor, bool>( colItem, true );

                  retRet.Add( bbRet );
               }
            }

            m_oSearchManager.VisualSearchConfiguration.SelectedColorsVectorSpace = retRet;

         }
         else
            m_oSearchManager.VisualSearchConfiguration.SelectedColorsVectorSpace = null;

         m_oSearchManager.VisualSearchConfiguration.MaxLength = vsearch.MaxLength;
         m_oSearchManager.VisualSearchConfiguration.HasImage = vsearch.HasImage;
         //update search configs here

         if ( vsearch.HasImage ) {
            // When the template contains an image, vector colour matching is switched off for the
            // search.
            m_oSearchManager.VisualSearchConfiguration.UseVectorColors = false;
         }
         //let's get the search preview
         vsearch.Configuration = m_oSearchManager.VisualSearchConfiguration;
         // This flag makes the second render reflect the configuration just updated, so the
         // preview matches what will be searched.
         vsearch.UseSearchConfigWhenRenderingTemplate = true;
         m_oVisualSearchPreview = vsearch.RenderTemplate(
             page.Document,
             page.Index,
             rectangleSelection,
             ( int )fpScale, 
             false, false, false,
             AnnotationContextDimInfo.CreateIfActive( page.Document ), ref rSelection )

             .CopyToBitmap();

         buttonFineTune.Visible = true;
         panelVisualPreview.Invalidate();

         // Histogram bounds are reset to 0 after every new capture.
         m_oSearchManager.VisualSearchConfiguration.HistogramRight = 0;
         m_oSearchManager.VisualSearchConfiguration.HistogramLeft = 0;
      }

      /// <summary>
      /// Switches to visual mode and asks the user for a rectangle on a page. When one is picked,
      /// the old selection and results are cleared, the preview is built, and the document, page
      /// and rectangle are stored for Search. GenerateSelection must run before the selection
      /// record is made, because that record copies m_oVisualSearchPreview.
      /// </summary>
      private void buttonVisualSelect_Click( object sender, EventArgs e ) {
         toolStripButtonVisual.Checked = true;
         AdjustCriteriaPanelHeight();
         PDF.Page oSelectedPage;
         BBRectangleF rectangleSelection;

         if ( Revu.Application.GetRectangle( out oSelectedPage, out rectangleSelection, false, -1 ) ) {
            ClearVisualSelection(); // this call clears m_oVisualSearchPage and the preview
            GenerateSelection( oSelectedPage, rectangleSelection );
            m_oVisualSearchDocument = oSelectedPage.Document;
            m_oVisualSearchPage = oSelectedPage;
            m_rVisualSearchRect = rectangleSelection;

            VisualSearchSelection selection = new VisualSearchSelection()
            {
               VisualSearchDocument = m_oVisualSearchDocument,
               VisualSearchPage = m_oVisualSearchPage,
               VisualSearchPreview = new Bitmap( m_oVisualSearchPreview ),
               VisualSearchRect = m_rVisualSearchRect,
            };

            VisualSearchSelections.Add( selection );
         }
      }

      // I didn't want to derive/rewrite the TextBox to when the control gains/loses focus for drawing highlight borders, since WS_EX_CLIENTEDGE doesn't work with themes.
      private void SearchBox_FocusChanged( object sender, EventArgs e ) {
         // Invoke the parent panel's drawing event.
         textBoxSearchTerms.Parent.Invalidate();
      }

      private void criteriaTableLayoutPanel_Paint( object sender, PaintEventArgs e ) {
         // The custom border is drawn only in text mode; buttonVisualSelect is visible only in
         // visual mode.
         if ( buttonVisualSelect.Visible ) return; // Appearance is different in visual search.

         // The border spans from the search box's left edge to the clear button's right edge, so
         // both look like one field.
         Rectangle toDraw = new Rectangle( textBoxSearchTerms.Bounds.Left, textBoxSearchTerms.Bounds.Top,
            buttonClearSearch.Right - textBoxSearchTerms.Left, textBoxSearchTerms.Height );
         // It seems like textBoxSearchTerms.TextBox.Focused has the correct focus value, whether or not the toolbar is focused, so we don't need to OR with ContainsFocus.
         // I'm not sure where textBoxSearchTerms.Focused sometimes blurs the input loses focus, but it already seemed to contain a workaround in the SearchBox_FocusChanged event.
         bool bIsFocused = textBoxSearchTerms.TextBox.Focused || textBoxSearchTerms.Focused;

         DockTabSearchBoxHelper.DrawSearchBoxBorder( toDraw, textBoxSearchTerms.Enabled, bIsFocused, e );
      }

      private void panelVisualPreview_Paint( object sender, PaintEventArgs e ) {
         if ( m_oVisualSearchPreview != null ) {
            // Centres the preview. For example, a 150x80 preview in a 200x100 panel is drawn at
            // (25, 10). A preview larger than the panel gets a negative offset and is cropped on
            // both sides.
            var x = ( panelVisualPreview.Width - m_oVisualSearchPreview.Width ) / 2;
            var y = ( panelVisualPreview.Height - m_oVisualSearchPreview.Height ) / 2;
            e.Graphics.DrawImage( m_oVisualSearchPreview, new Point( x, y ) );

            // Draw a nice little black border around the preview so the user knows where the edges/margins are
            Rectangle imageSize = new Rectangle( x, y, m_oVisualSearchPreview.Width, m_oVisualSearchPreview.Height );
            // The border is clipped to the panel, one pixel narrower and shorter so the right and
            // bottom edges stay visible.
            Rectangle panelSize = new Rectangle( 0, 0, panelVisualPreview.Width - 1, panelVisualPreview.Height - 1 );
            imageSize.Intersect( panelSize );

            using ( Pen pen = new Pen( BBTheme.Theme.UIForegroundColor ) ) {
               e.Graphics.DrawRectangle( pen, imageSize );
            }
         }
      }

      private void m_oSearchManager_OnSearchResults( SearchResultDoc pDoc, List<APDFSearchResult> pSearchResults,
          int pStartPos, int pCount, bool pIsFirst ) {
         // Invoke runs the stub on the UI thread and blocks the caller until the batch is added.
         // Batches that arrive before the window handle exists are dropped.
         if ( this.IsHandleCreated ) {
            Invoke( new SearchResultsHandler( OnSearchResultsStub ), pDoc, pSearchResults, pStartPos, pCount, pIsFirst );
         }
      }

      private void m_oSearchManager_OnStudioSearchResults( List<APDFSearchResult> pSearchResults, int pDocumentsSearched ) {
         if ( this.IsHandleCreated ) {
            // Studio results are queued to the UI thread with BeginInvoke, so the caller does not
            // wait.
            BeginInvoke( new StudioSearchResultsHandler( OnStudioSearchResultsStub ), pSearchResults, pDocumentsSearched );
         }
      }

      /// <summary>
      /// Adds one batch of results to the tree. A batch from a new SearchResultDoc gets a new node
      /// labelled with its quoted file name. A batch from the same document as the last one is
      /// added to the last child of tlView.Nodes[0], which must be that document's node.
      /// </summary>
      private void OnSearchResultsStub( SearchResultDoc pResult, List<APDFSearchResult> pSearchResults, int pStartPos,
          int pCount, bool pIsFirst ) {
         // An empty batch creates no node and leaves m_oLastSearchedDoc unchanged.
         if ( pCount == 0 ) return;

         TLNode node;
         bool isFromAnotherDoc = false;

         if ( m_oLastSearchedDoc != pResult ) {
            isFromAnotherDoc = true;

            node = new TLNode( true, false ) {
               Tag = pResult
            };

            string nodeString = System.IO.Path.GetFileName( pResult.FileName );
            var doc = pResult.Document;

            if ( doc.RemoteDocument is StudioRemoteDocument ) {
               // For Studio remote documents, the label comes from the document's own FileName
               // instead of the result's.
               nodeString = System.IO.Path.GetFileName( doc.FileName );
            }

            // In a folder search that includes subfolders, files outside the chosen folder get
            // their path relative to it as a prefix. The directories are compared
            // case-insensitively, and an empty directory name gets no prefix.
            if ( comboBoxSearchIn.SelectedItem == FOLDER_ITEM && checkBoxIncludeSubFolders.Checked ) {
               string activeDirString = textBoxFolder.Text;
               var subDirString = System.IO.Path.GetDirectoryName( doc.BaseFileName );

               if ( string.Compare( activeDirString, subDirString, true ) != 0 && !string.IsNullOrEmpty( subDirString ) ) {
                  var subDirs = Win32Util.GetRelativePath( activeDirString, subDirString );

                  StringBuilder sb = new StringBuilder();
                  sb.Append( subDirs );sb.Append( '\\' );sb.Append(nodeString);
                  nodeString = sb.ToString();
               }

            }

            node.AddSubItem( new TLSubItemTextbox( "\'" + nodeString + "\'", false ) );
            m_oLastSearchedDoc = pResult;
         }
         else {
            node = tlView.Nodes[0].Children[tlView.Nodes[0].Children.Count - 1];
         }

         // m_iCount keeps the total number of results shown across all batches since Search reset
         // it.
         m_iCount += pCount;

         node.DrawsHierarchy = true;

         // Takes pCount results starting at pStartPos. For example, a start of 10 and a count of 5
         // adds indices 10 to 14, which must exist in pSearchResults.
         for ( int i = pStartPos; i < pStartPos + pCount; i++ ) {
            APDFSearchResult result = pSearchResults[i];

            var childNode = new TLNode( true, false );
            childNode.AddSubItem( new TLSubItemSearchResult( false, result ) );
            node.AddChild( childNode );
            childNode.DrawsHierarchy = true;
         }

         // The handler is removed before subscribing, so it stays subscribed exactly once.
         tlView.OnSubItemCheckBoxCheckChanged -= tlView_OnSubItemCheckBoxCheckChanged;
         tlView.OnSubItemCheckBoxCheckChanged += tlView_OnSubItemCheckBoxCheckChanged;

         // A new document node is attached only after its children are added, and a reused node is
         // already attached.
         if ( isFromAnotherDoc ) {
            _parentNode.AddChild( node );
         }

         // Layout is rebuilt after every batch so new rows get positions before painting.
         tlView.RebuildLocations( true );

         if ( pIsFirst ) {
            // Workaround for Bug #55060. Ideally, we want to refresh the rulers only, but there's a bad bug where some of the rulers won't paint properly unless complete refresh is forced.
            Redline.Core.RefreshDisplay();
            // The tab's own display is refreshed after the core display, and both happen only for
            // the first batch of a search.
            RefreshDisplay();
         }
      }
   }
}
