/*
 * Page-level document commands of the Redline control are gathered here, together with the refresh
 * logic that redraws views and dock panes after a command changes the document. Most commands
 * follow one sequence. They reset the interaction mode through
 * SetDefaultInteractionModeAndClearInputFlags and stop if it returns false. They then build a
 * dialog and Init it with either the active page's document, index and selection, or null, 0 and
 * null when there is no active page. The dialog is shown modally, RefreshDocument runs when it
 * succeeds, and the dialog is disposed. The RefreshDocument overloads chain into each other, and
 * the print entry points share PrintDialog2 and refresh the views in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using DradeZa;
using Mirilix.Utilities.Persistence;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.Layers;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Redline.Dialogs.Link;
using Mirilix.Redline.Dialogs.PageSetup;
using Mirilix.Redline.Dialogs.Markup;
using Mirilix.Redline.Dialogs.SecurityWatermark;
using Mirilix.Redline.Dialogs.Signature;
using Mirilix.Redline.Dialogs.SnapshotTool;
using Mirilix.Redline.Dialogs.Spelling;
using Mirilix.Redline.Drawing;
using Mirilix.Redline.Dialogs.Find2;
using Mirilix.Redline.Support.FontMan;
using Mirilix.Redline.Support.FormDesigner2;
using Mirilix.Redline.Support.FormFill;
using Mirilix.Redline.Support.FormFill.Crypto.Tsp;
using Mirilix.Redline.Support.PageMan;
using Mirilix.Redline.Support.Markup;
using Mirilix.Redline.Support.Markup.Selection;
using Mirilix.Redline.Support.Software;
using Mirilix.Redline.Support.Software.AddOn;
using Mirilix.Redline.Support.Software.LayoutOption;
using Mirilix.Redline.Support.Software.MarkupDialog;
using Mirilix.Redline.Support.Software.ShowAgain;
using Mirilix.Redline.Support.Software.Text;
using Mirilix.Redline.Support.Software.Utilities;
using Mirilix.Redline.Support.Snapshot;
using Mirilix.Redline.Support.Spelling;
using Mirilix.Redline.Support.Status;
using Mirilix.Redline.Support.Status.Markup;
using Mirilix.Redline.Support.TextEdit;
using Mirilix.Redline.Support.Tooltip;
using Mirilix.Redline.Support.Watermark;
using Mirilix.Redline.Thumbnail.Drawing;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.PDFTab.ContentEditing;
using Mirilix.Redline.Dialogs.DialogDeleteMarkup;
using Mirilix.Redline.Dialogs.Markup.DialogMarkupSummary;
using Mirilix.Redline.DockTabs.Thumbnail;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Redline.Dock;
using Mirilix.Stamp;
using Mirilix.Utilities;
using Mirilix.Utilities.Features;
using Mirilix.Redline.Drawing2;
using Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter;
using Mirilix.Redline.Dialogs.PressToolbar;
using Mirilix.Redline.DockTabs.Custom;
using Mirilix.Redline.Support.Custom;
using Mirilix.Redline.Support.DialogShowAgain;
using Mirilix.Redline.Support.Text;
using Mirilix.UI;
using DradeZa.Printing;
using DradeZa.PageMan;
using DradeZa.Util;
using System.Text;
using Mirilix.Redline.Support.Document;
using DradeZa.Utilities;
using Mirilix.Redline.Support.Win7;
using Mirilix.Redline.Printing;
using Mirilix.Redline.Dialogs.PageOps;
using Mirilix.Windows;
using System.Runtime.CompilerServices;
using Mirilix.Registration2;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline {
  public partial class Redline : UserControl, IRedlineControl {

    #region Document Operations

    public void MarkForRedaction()
    {
      // This is the same feature key that DocumentApplyRedactions checks, so marking and applying
      // redactions are turned on or off together; when the feature is off the method returns
      // without a warning and without a mode change.
      if (!DradeZa.PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.ApplyRedactionsKey))
        return;

      // The warning appears before the mode switch. Its second text tells the user that this
      // dialog can be turned off in the settings menu, and "RedactionWarning" is the key passed
      // with it.
      bne.ShowDialog(Mirilix.Redline.Dialogs.DialogMessage.DialogMessageEnum.Warn, Resources.MarkRedactWarning, Resources._ThisDialogMayBeTurnedOffInTheSettingsMenu, "RedactionWarning", false);

      // After this the user draws the areas to redact in the view; nothing in the document changes
      // in this method.
      SetInteractionMode(InteractionModeEnu.AddRedact);
    }

    /// <summary>
    /// The caller's page index, selection, batch flag and saved batch list go straight to the
    /// compare dialog, and no refresh follows here.
    /// </summary>
    public void DocumentCompareDocuments(int pActivePageIndex, List<int> pSelectedPages, bool pBatch, string pSavedBatchList) {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return;
      Dialogs.PagesManagement.DialogCompareDocuments.ShowCompareDialog(this, pActivePageIndex, pSelectedPages, pBatch, pSavedBatchList);
    }

    /// <summary>
    /// Unlike the other page dialogs, Init here also receives bmy in addition to this control.
    /// </summary>
    private void DocumentHeaderFooterPageSetup(Page pActivePage, List<int> pSelectedPages)
    {
      if (!SetDefaultInteractionModeAndClearInputFlags())
        return;

      DialogHeaderFooter lHeaderFooter = new DialogHeaderFooter();
      // With no active page, the dialog is initialised with a null document, index 0 and no
      // selection, so it can still open when no page is shown.
      if (pActivePage == null)
      {
        if (lHeaderFooter.Init(this, bmy, null, 0, null))
        {
          lHeaderFooter.ShowDialog(this);
          // The refresh runs only when Init succeeded, and it runs whatever the dialog result was.
          RefreshDocument();
        }
      }
      else if (lHeaderFooter.Init(this, bmy, pActivePage.Doc, pActivePage.Index, pSelectedPages))
      {
        lHeaderFooter.ShowDialog(this);
        RefreshDocument();
      }
      // Dispose runs on every path, including when Init failed and the dialog was never shown.
      lHeaderFooter.Dispose();
    }

    /// <summary>
    /// The second ShowDialog argument is false in the branch without an active page and true in the
    /// branch with one; pCropBox is passed through unchanged in both.
    /// </summary>
    public void DocumentCropPageSetup(Page pActivePage, List<int> pSelectedPages, DialogCropPages.DialogCropPagesTab pCropPagesTab, RectangleF pCropBox) {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return;
      DialogCropPages lCropPages = new DialogCropPages();
      if (pActivePage == null) {
        if (lCropPages.Init(this, null, 0, null, pCropPagesTab)) {
          lCropPages.ShowDialog(this, false, pCropBox);
          RefreshDocument();
        }
      }
      else if (lCropPages.Init(this, pActivePage.Doc, pActivePage.Index, pSelectedPages, pCropPagesTab)) {
        lCropPages.ShowDialog(this, true, pCropBox);
        RefreshDocument();
      }
      lCropPages.Dispose();
    }

    /// <summary>
    /// Opens the crop dialog directly on its RotateSelectHorizontal tab with no selection and an
    /// empty crop box. pActivePage is dereferenced without a null branch, so callers must pass a
    /// page.
    /// </summary>
    public void DocumentCropPageSetupDeskew(Page pActivePage) {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return;
      DialogCropPages lCropPages = new DialogCropPages();
      if (lCropPages.Init(this, pActivePage.Doc, pActivePage.Index, null, DialogCropPages.DialogCropPagesTab.RotateSelectHorizontal)) {
        lCropPages.ShowDialog(this, true, RectangleF.Empty);
        RefreshDocument();
      }
      lCropPages.Dispose();
    }

    /// <summary>
    /// Unlike the header/footer and crop commands, the stamp dialog is not followed by
    /// RefreshDocument here.
    /// </summary>
    public void DocumentApplyStamp(Page pActivePage, List<int> pSelectedPages)
    {
      if (!SetDefaultInteractionModeAndClearInputFlags()) 
        return;

      DialogStamp dialogStamp = new DialogStamp();
      if (pActivePage == null)
      {
        if (dialogStamp.Init(this, null, 0, null))
          dialogStamp.ShowDialog(this);
      }
      else if (dialogStamp.Init(this, pActivePage.Doc, pActivePage.Index, pSelectedPages))
        dialogStamp.ShowDialog(this);
      dialogStamp.Dispose();
    }

    /// <summary>
    /// Same null and non-null Init split as the stamp command; the document is not refreshed
    /// afterwards.
    /// </summary>
    public void DocumentMarkupSpellingMistakes(Page pActivePage, List<int> pSelectedPages) {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogMarkupSpellingMistakes lMarkupSpellingMistakes = new DialogMarkupSpellingMistakes();
      if (pActivePage == null) {
        if (lMarkupSpellingMistakes.Init(this, null, 0, null))
          lMarkupSpellingMistakes.ShowDialog(this);
      }
      else if (lMarkupSpellingMistakes.Init(this, pActivePage.Doc, pActivePage.Index, pSelectedPages))
        lMarkupSpellingMistakes.ShowDialog(this);
      lMarkupSpellingMistakes.Dispose();
    }


    /// <summary>
    /// Follows the same pattern as the spelling command: Init on the active page's document and
    /// selection, or on null, 0 and null, then show and dispose with no refresh.
    /// </summary>
    public void DocumentCreateHyperlinksFromURLs(Page pActivePage, List<int> pSelectedPages) {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogCreateHyperlinks lCreateHyperlinks = new DialogCreateHyperlinks();
      if (pActivePage == null) {
        if (lCreateHyperlinks.Init(this, null, 0, null))
          lCreateHyperlinks.ShowDialog(this);
      }
      else if (lCreateHyperlinks.Init(this, pActivePage.Doc, pActivePage.Index, pSelectedPages))
        lCreateHyperlinks.ShowDialog(this);
      lCreateHyperlinks.Dispose();
    }

    /// <summary>
    /// The return value is false only when the interaction-mode reset is refused. It is true even
    /// when there is no active page or Init fails, so it does not report whether numbering was
    /// applied.
    /// </summary>
    public bool DocumentPageNumbering(Page pActivePage, List<int> pSelectedPages) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return false;
      
      DialogPageNumbering lPageNumbering = new DialogPageNumbering();
      // Without an active page nothing is shown at all, unlike the commands that fall back to a
      // null-document Init.
      if (pActivePage != null && lPageNumbering.Init(this, pActivePage.Doc, pActivePage.Index, pSelectedPages)) {
        lPageNumbering.ShowDialog(this);
        RefreshDocument();
      }
      lPageNumbering.Dispose();
      return true;
    }

    /// <summary>
    /// Copy, cut and paste skip the interaction-mode reset that the dialog commands perform, and
    /// act on ActiveDocument through PageClipboardUtil.
    /// </summary>
    public bool DocumentCopyPages(List<int> pSelectedPages) {
      if(PageClipboardUtil.CopyPages(this, ActiveDocument, pSelectedPages)) {
        RefreshDocument();
        return true;
      }
      return false;
    }

    /// <summary>
    /// The display is refreshed only when the cut succeeded, and the same result is returned to the
    /// caller.
    /// </summary>
    public bool DocumentCutPages(List<int> pSelectedPages) {
      if(PageClipboardUtil.CutPages(this, ActiveDocument, pSelectedPages)) {
        RefreshDocument();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Pasted pages go in at pActivePageIndex; a failed paste leaves the display untouched, and the
    /// caller gets no result.
    /// </summary>
    public void DocumentPastePages(int pActivePageIndex) {
      if(PageClipboardUtil.PastePages(this, ActiveDocument, pActivePageIndex)) {
        RefreshDocument();
      }
    }

    public void DocumentInsertBlankPages(int pActivePageIndex) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;
      
      DialogInsertBlankPage lInsertBlankPage = new DialogInsertBlankPage();
      // The refresh depends on both a successful Init and an OK result; cancelling the dialog
      // leaves the views as they were.
      if(lInsertBlankPage.Init(this, ActiveDocument, pActivePageIndex, false) && lInsertBlankPage.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lInsertBlankPage.Dispose();
    }

    public void DocumentInsertPages(int pActivePageIndex, string[] pInsertFiles) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;
      
      DialogInsertPages lInsertPages = new DialogInsertPages();
      // DocumentInsertPages and DocumentLayerPages share DialogInsertPages and differ only in the
      // last Init argument, which is false here and true in the layer variant.
      if(lInsertPages.Init(this, ActiveDocument, pActivePageIndex, pInsertFiles, false, false) && lInsertPages.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lInsertPages.Dispose();
    }

    public void DocumentLayerPages(int pActivePageIndex, string[] pInsertFiles) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogInsertPages lInsertPages = new DialogInsertPages();
      // The last argument is true here, which is the only thing that separates this call from
      // DocumentInsertPages.
      if(lInsertPages.Init(this, ActiveDocument, pActivePageIndex, pInsertFiles, false, true) && lInsertPages.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lInsertPages.Dispose();
    }

    private void DocumentInsertFromScanner(int pActivePageIndex) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogInsertFromScanner lInsertFromScanner = new DialogInsertFromScanner();
      // Insertion from a scanner follows the same Init, OK and refresh sequence as the other
      // insert dialogs.
      if(lInsertFromScanner.Init(this, ActiveDocument, pActivePageIndex) && lInsertFromScanner.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lInsertFromScanner.Dispose();
    }

    public void DocumentExtractPages(List<int> pSelectedPages) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      // When no selection is given, the active page alone becomes the selection. For example, with
      // the active page at index 4 the dialog receives the list [4].
      if (pSelectedPages == null) {
        Page lActivePage = ActivePage;
        if (lActivePage != null) {
          pSelectedPages = new List<int>();
          pSelectedPages.Add(lActivePage.Index);
        }
      }
      DialogExtractPages lExtractPages = new DialogExtractPages();
      // The Init result is not checked, so the dialog is shown whatever Init returned.
      lExtractPages.Init(this, ActiveDocument, ActivePage.Index, pSelectedPages);
      if(lExtractPages.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lExtractPages.Dispose();
    }

    public void DocumentReplacePages(int pActivePageIndex, string pReplaceFile) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogReplacePages lDialogReplacePages = new DialogReplacePages();
      // pReplaceFile is handed to the dialog as given, and the document is refreshed only on OK.
      if(lDialogReplacePages.Init(this, ActiveDocument, pActivePageIndex, pReplaceFile) && lDialogReplacePages.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lDialogReplacePages.Dispose();
    }

    public void DocumentDeletePages(List<int> pSelectedPages) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogDeletePages lDeletePages = new DialogDeletePages();
      
      // The same single-page fallback as in DocumentExtractPages is used here: a null selection
      // becomes a list holding only the active page's index.
      if(pSelectedPages == null) {
        Page lActivePage = ActivePage;
        if(lActivePage != null) {
          pSelectedPages = new List<int>();
          pSelectedPages.Add(lActivePage.Index);
        }
      }

      lDeletePages.Init(this, ActiveDocument, ActivePage.Index, pSelectedPages);
      if(lDeletePages.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lDeletePages.Dispose();
    }

    public void DocumentRotatePages(Page pActivePage, List<int> pSelectedPages, int pRotateDefault, bool pSilent) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogRotatePages lRotatePages = new DialogRotatePages();
      // With no active page, Init receives a null document and index 0 but still gets the caller's
      // selection, unlike most other commands.
      if(pActivePage == null) {
        if(lRotatePages.Init(this, null, 0, pSelectedPages, pRotateDefault)) {
          // The || operator decides whether a dialog appears. If pSilent is true and Run returns
          // true, the rotation is applied with no dialog. If pSilent is true but Run returns
          // false, the dialog is shown as a fallback. If pSilent is false, Run is skipped and only
          // the dialog is used.
          if((pSilent && lRotatePages.Run()) || (lRotatePages.ShowDialog(this) == DialogResult.OK)) {
            RefreshDocument();
          }
        }
      } else {
        // This branch passes ActiveDocument and the active page's index, or -1 when there is none,
        // rather than pActivePage's own document and index.
        if(lRotatePages.Init(this, ActiveDocument, ActivePage == null ? -1 : ActivePage.Index, pSelectedPages, pRotateDefault)) {
          if((pSilent && lRotatePages.Run()) || (lRotatePages.ShowDialog(this) == DialogResult.OK)) {
            RefreshDocument();
          }
        }
      }
      lRotatePages.Dispose();
    }

    public void DocumentReduceFileSize(Document pDocument) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      DialogReduceFileSize lReduceSize = new DialogReduceFileSize();
      // The dialog acts on the document passed in, which need not be the active one, but the
      // refresh after it targets ActiveDocument.
      if(lReduceSize.Init(this, pDocument)) {
        if(lReduceSize.ShowDialog(this) == DialogResult.OK) {
          RefreshDocument();
        }
      }
      lReduceSize.Dispose();
    }

    public void DocumentCleanseContent(Page pActivePage, List<int> pSelectedPages) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;
      
      DialogCleanseContent lCleanseContent = new DialogCleanseContent();
      // lInitFinish keeps the dialog from opening when Init fails in either branch.
      bool lInitFinish = false;
      if(pActivePage != null) {
        lInitFinish = lCleanseContent.Init(this, ActiveDocument, ActivePage.Index, pSelectedPages);
      } else {
        lInitFinish = lCleanseContent.Init(this, null, 0, null);
      }
     
      if(lInitFinish && lCleanseContent.ShowDialog(this) == DialogResult.OK) {
        RefreshDocument();
      }
      lCleanseContent.Dispose();
    }

    /// <summary>
    /// Returns true only when the dialog closed with OK; a refused mode reset, a failed Init or a
    /// cancel all give false.
    /// </summary>
    public bool DocumentFlattenMarkups(Page pActivePage, List<int> pSelectedPages) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return false;
      bool lMarkupFlattened = false;

      DialogFlattenMarkups lFlattenMarkups = new DialogFlattenMarkups();
      bool lInitFinish = false;
      if(pActivePage != null) {
        lInitFinish = lFlattenMarkups.Init(this, ActiveDocument, ActivePage.Index, pSelectedPages);
      } else {
        lInitFinish = lFlattenMarkups.Init(this, null, 0, null);
      }

      if(lInitFinish && lFlattenMarkups.ShowDialog(this) == DialogResult.OK) {
        lMarkupFlattened = true;

        // Clears the PDF view's selected annotation before refreshing, so that no annotation
        // selected before the flatten stays active. Tabs that are not PDF tabs are skipped.
        PDFDocumentTab lPDFDocumentTab = ActiveViewManager.ActiveTab as PDFDocumentTab;
        if(lPDFDocumentTab != null) {
          lPDFDocumentTab.PDFView.ActiveAnnotation = null;
        }

        RefreshDocument();
      }
      lFlattenMarkups.Dispose();
      return lMarkupFlattened;
    }

    public bool DocumentApplyRedactions(List<int> pSelectedPages) {

      // The feature check comes before the mode reset, so when the feature is off the interaction
      // mode is left as it was.
      if(!DradeZa.PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.ApplyRedactionsKey))
        return false;

      if(!SetDefaultInteractionModeAndClearInputFlags()) return false;
      bool lRedactionsApplied = false;

      DialogApplyRedactions lApplyRedactions = new DialogApplyRedactions();
      // The Init result is ignored here, so the dialog opens whatever Init returned.
      lApplyRedactions.Init(this, ActiveDocument, ActivePage.Index, pSelectedPages);

      if(lApplyRedactions.ShowDialog(this) == DialogResult.OK) {
        lRedactionsApplied = true;

        PDFDocumentTab lPDFDocumentTab = ActiveViewManager.ActiveTab as PDFDocumentTab;
        if(lPDFDocumentTab != null) {
          lPDFDocumentTab.PDFView.ActiveAnnotation = null;
        }

        RefreshDocument();
      }
      lApplyRedactions.Dispose();
      return lRedactionsApplied;
    }

    /// <summary>
    /// Has no interaction-mode reset and opens no dialog; it moves the given pages to pToLocation
    /// inside one undoable transaction.
    /// </summary>
    public bool DocumentMovePages(int pToLocation, List<int> pSelectedPages, bool pRefreshDisplay) {
      Document lDoc = ActiveDocument;
      if(lDoc == null) return false;
      // lFinish starts as false, so if PageMove throws, the finally block cancels the transaction
      // and the exception still propagates to the caller.
      bool lFinish = false;
      lDoc.TransactionStart(Resources.MovePages, DocTransRebuildEnum.TRANSREBUILD_ALL, null);
      try {
        lFinish = lDoc.DocCatalog.PageMove(pToLocation, pSelectedPages);
      } finally {
        if(lFinish) {
          lDoc.TransactionEnd();
        } else {
          // Any move that does not finish cancels the transaction, so a failed move leaves no
          // partial transaction open.
          lDoc.TransactionCancelInvoke(this, false);
        }
      }

      // The refresh depends only on pRefreshDisplay, so it also runs after a move that was
      // cancelled.
      if(pRefreshDisplay) {
        RefreshDocument();
      }
      return lFinish;
    }

    /// <summary>
    /// Printing skips the interaction-mode reset. This overload opens the dialog on ActiveDocument
    /// and uses the active page's index.
    /// </summary>
    public void DocumentPrintPages(List<int> pSelectedPages) {
      PrintDialog2 lPrintPages = new PrintDialog2();
      if(lPrintPages.Init(this, ActiveDocument, ActivePage.Index, pSelectedPages, ActiveViewManager.DocumentView.Dimmer)) {
        lPrintPages.ShowDialog(this);
      }
    }

    /// <summary>
    /// This overload can print any document; it passes -1 instead of a page index because the page
    /// need not belong to the active view.
    /// </summary>
    public void DocumentPrintPages(Document pDoc, List<int> pSelectedPages) {
      PrintDialog2 lPrintPages = new PrintDialog2();
      if(lPrintPages.Init(this, pDoc, -1, pSelectedPages, ActiveViewManager.DocumentView.Dimmer)) {
        lPrintPages.ShowDialog(this);
      }
    }

    /// <summary>
    /// Summarising is delegated to the markup dock tab. The summarizer it returns through the out
    /// parameter is not used, and nothing happens when that tab cannot be found.
    /// </summary>
    public void DocumentSummarizeMarkups(DialogMarkupSummary.SummaryTypeEnum pSummaryType, List<int> pSelectedPages) {
      DockTabMarkup lDockTabMarkups = DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
      if(lDockTabMarkups != null) {
        DockTabs.Markup.Summary.ASummarizer lSummarizer = null;
        lDockTabMarkups.Summarize(pSummaryType, pSelectedPages, out lSummarizer);
      }
    }

    public bool DocumentMigrateTypewrittenText(Page pActivePage, List<int> pSelectedPages) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return false;
      bool lTextMigrated = false;
      DialogMigrateTypewrittenText lMigrateText = new DialogMigrateTypewrittenText();
      bool lInitFinish = false;
      // Same Init split as DocumentFlattenMarkups; the method returns true only when the dialog
      // closes with OK.
      if(pActivePage != null) {
        lInitFinish = lMigrateText.Init(this, ActiveDocument, ActivePage.Index, pSelectedPages);
      } else {
        lInitFinish = lMigrateText.Init(this, null, 0, null);
      }

      if(lInitFinish && lMigrateText.ShowDialog(this) == DialogResult.OK) {
        lTextMigrated = true;

        // As after flattening, the selected annotation is cleared so the view does not keep a
        // selection from before the migration.
        PDFDocumentTab lPDFDocumentTab = ActiveViewManager.ActiveTab as PDFDocumentTab;
        if(lPDFDocumentTab != null) {
          lPDFDocumentTab.PDFView.ActiveAnnotation = null;
        }

        RefreshDocument();
      }
      lMigrateText.Dispose();
      return lTextMigrated;
    }

    /// <summary>
    /// Refreshes the active document through the overload chain and then calls RestoreControl.
    /// </summary>
    public void RefreshDocument() {
      RefreshDocument(ActiveDocument);
      RestoreControl();
    }

    /// <summary>
    /// Callers of this overload always have search results cleared; the two-argument overload can
    /// keep them.
    /// </summary>
    public void RefreshDocument(Document pDoc) {
      RefreshDocument(pDoc, true);
    }

    public void RefreshDocument(Document pDoc, bool pClearSearchResults) {
      // Every view manager that has a tab for pDoc is refreshed, not only the active one.
      foreach(ViewManager lViewManager in bfz.DocumentManager) {
        ADocumentTab lDocumentTab = lViewManager.GetTab(pDoc);
        if (lDocumentTab != null) {
          // Pending thumbnail renders are cleared only for PDF tabs; other tab types keep their
          // thumbnail data.
          ThumbnailViewInfo lThumbnailViewInfo = lDocumentTab.GetData("Thumbnails") as ThumbnailViewInfo;
          if (lThumbnailViewInfo!=null)
          {
            if (lDocumentTab is PDFDocumentTab)
            {
              lThumbnailViewInfo.ClearRenderQueue(lDocumentTab as PDFDocumentTab);
            }
          }

          // Dropping the cached "Bookmarks" data makes the tab rebuild its bookmarks rather than
          // reuse data from before the change.
          lDocumentTab.SetData("Bookmarks", null);

          lViewManager.Refresh();
        }
      }

      // The dock panes describe only the active document, so they are rebuilt only when pDoc is
      // that document.
      if(pDoc == ActiveDocument) {
        PDFDocumentTab lActivePDFDoc = ActiveViewManager.ActiveTab as PDFDocumentTab;

        // Each pane lookup is used without a null check, so every one of these dock tabs must
        // exist in DockContainer whenever the active document is refreshed.
        DockTabThumbnails lDockThumbnails = DockContainer.FindDockTab(typeof(DockTabThumbnails)) as DockTabThumbnails;
        lDockThumbnails.RefreshDisplay(lActivePDFDoc);

        DockTabMarkup lDockTabMarkups = DockContainer.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
        lDockTabMarkups.RebuildMarkupList(lActivePDFDoc);

        DockTabBookmarks lDockTabBookmarks = DockContainer.FindDockTab(typeof(DockTabBookmarks)) as DockTabBookmarks;
        lDockTabBookmarks.RebuildOutline(lActivePDFDoc, true);

        // When pClearSearchResults is false, earlier results stay in the search pane.
        if (pClearSearchResults)
        {
          DockTabSearch2 lSearchPane = DockContainer.FindDockTab(typeof(DockTabSearch2)) as DockTabSearch2;
          lSearchPane.ClearResults();
        }

        DockTabProperties lProperties = DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
        lProperties.LoadItems(pDoc);

        DockTabLayers lDockTabLayers = DockContainer.FindDockTab(typeof(DockTabLayers)) as DockTabLayers;
        lDockTabLayers.SetupSpot(pDoc);
        lDockTabLayers.RefreshHistory();

        DockTabMeasure2 lDockTabMeasure = DockContainer.FindDockTab(typeof(DockTabMeasure2)) as DockTabMeasure2;
        lDockTabMeasure.RefreshPage(ActivePage);

        // Passing false redraws the views and updates the undo/redo pane without unloading the
        // loaded pages.
        RefreshDocument(false);

        // The size is recalculated before ViewChangedInvoke, so handlers of the view-changed event
        // see the updated layout.
        ActiveViewManager.DocumentView.RefreshSize(true);
        ActiveViewManager.ViewChangedInvoke();
      }
    }

    public void RefreshDocument(bool pForceRefresh) {
			
      // A forced refresh unloads the active PDF tab's loaded pages, so they are loaded again when
      // next drawn.
      if(pForceRefresh) {
        PDFDocumentTab lPDFDocumentTab = ActiveViewManager.ActiveTab as PDFDocumentTab;
        if (lPDFDocumentTab!=null)
        {
          lPDFDocumentTab.Document.DocCatalog.Pages.UnloadPages();
        }
      }

      // While the custom thumbnail context menu is visible, the method returns before the view
      // redraw and the undo/redo update; the page unload above still takes effect.
      if (IsCustomThumbnailContextMenuVisible())
      {
        return;
      }

			foreach(ViewManager lViewManager in bfz.DocumentManager) {
				lViewManager.DocumentView.Refresh(true);  //force refresh therefore isn't reset temporarily
			}

      // The undo/redo pane is updated after every view has been redrawn.
      RefreshDockTabRedoUndoUpdater();
    }

    public bool QuickImage(Document pDocument, List<int> pSelectedPages, bool pRenderPages, string pFileName)
    {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return false;

      try
      {
        // A null document falls back to ActiveDocument.
        if (pDocument == null)
        {
          pDocument = ActiveDocument;
        }

        Printing.QuickImage lQuickImage = new Mirilix.Redline.Printing.QuickImage(this, pDocument, pSelectedPages, pRenderPages);

        // pFileName is handed unchanged to Convert.
        lQuickImage.Convert(pFileName);

        RefreshDocument(false);
        ViewChanged(ActiveViewManager);
        return true;


      }
      catch (Exception ex)
      {
        // Any exception is reported silently and turned into a false result, so callers see
        // failure only through the return value.
        PDFUtil.Report.ErrSilent(ex);
        return false;
      }
    }

    /// <summary>
    /// Prints in response to a script request carrying JSPrintParams. The result is true when there
    /// is no document or when PrintDialog2.Init fails; a dialog that is shown reports true only on
    /// OK.
    /// </summary>
    internal bool QuickImageResponse(Document pDocument, DradeZa.JavaScript.JSPrintParams jsPrintParams)
    {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return false;

      try
      {
        if (pDocument != null)
        {
          try
          {
            Printing.PrintDialog2 lPrintPages = new Mirilix.Redline.Printing.PrintDialog2();
            if (lPrintPages.Init(this, pDocument, ActivePage.Index, null, ActiveViewManager.DocumentView.Dimmer))
            {
              return lPrintPages.JSShowDialog(this, jsPrintParams) == DialogResult.OK;
            }
          }
          finally
          {
            // The finally block runs after the dialog result has been computed, so the views are
            // redrawn even when the method returns from inside the try.
            RefreshDocument(false);
            ViewChanged(ActiveViewManager);
          }
        }
      }
      catch (Exception ex)
      {
        PDFUtil.Report.ErrSilent(ex);
        return false;
      }
      return true;
    }


    /// <summary>
    /// Behaves like the JSPrintParams overload, but the print settings arrive as separate arguments
    /// and are passed to JSShowDialog unchanged.
    /// </summary>
    internal bool QuickImageResponse(Document pDocument, bool silent, int copy, int pageRange, bool printAnnotation, bool oriPortrait, bool hideChromelessAnnotation, bool greyscale, bool destDefined)
    {
      if (!SetDefaultInteractionModeAndClearInputFlags()) return false;

      try
      {
        if (pDocument != null)
        {
          try
          {
            Printing.PrintDialog2 lPrintPages = new Mirilix.Redline.Printing.PrintDialog2();
            if (lPrintPages.Init(this, pDocument, ActivePage.Index, null, ActiveViewManager.DocumentView.Dimmer))
            {
              return lPrintPages.JSShowDialog(this, silent, copy, pageRange, printAnnotation, oriPortrait, hideChromelessAnnotation, greyscale, destDefined) == DialogResult.OK;
            }
          }
          finally
          {
            RefreshDocument(false);
            ViewChanged(ActiveViewManager);
          }
        }
      }
      catch (Exception ex)
      {
        PDFUtil.Report.ErrSilent(ex);
        return false;
      }
      return true;
    }

    public void Print() {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      try {
        Document lDoc = ActiveDocument;
        if(lDoc != null) {
          // A document whose security flags forbid printing returns here without a message; the
          // finally refresh below is skipped because its try has not started yet.
          if(!lDoc.DocSecurityFlags.CanPrint)
            return;
          try {
            PrintDialog2 lPrintPages = new Mirilix.Redline.Printing.PrintDialog2();
            if(lPrintPages.Init(this, lDoc, ActivePage.Index, null, ActiveViewManager.DocumentView.Dimmer)) {
              lPrintPages.ShowDialog(this);
            }
          } finally {
            RefreshDocument(false);
            ViewChanged(ActiveViewManager);
          }
        } else {
          // With no document open, a web tab's browser print dialog is used instead; the start
          // panel tab is excluded.
          WebDocumentTab lWebDocumentTab = ActiveViewManager.DocumentView.DocumentTab as WebDocumentTab;
          if(lWebDocumentTab != null && !(lWebDocumentTab is StartPanelDocumentTab)) {
            lWebDocumentTab.GetView().WebBrowser.ShowPrintDialog();
          }
        }
      } catch(Exception ex) {
        PDFUtil.Report.ErrSilent(ex);
      }
    }

    public void ShowDocumentProperties(DialogDocumentProperties.DialogDocumentPropertiesTab pTab) {
      if(!SetDefaultInteractionModeAndClearInputFlags()) return;

      try {

        DialogDocumentProperties lDocProp = new DialogDocumentProperties();

        // The document, tab and owner control are set before ShowDialog so that the dialog opens
        // with them.
        lDocProp.Document = ActiveDocument;
        lDocProp.CurrentTab = pTab;
        lDocProp.SetRedline(this);
        lDocProp.ShowDialog(this);
        lDocProp.Dispose();

        // Watermarks are handled again and the undo/redo pane is updated once the dialog has
        // closed, so that both reflect any property changes.
        HandleWatermarks();

        RefreshDockTabRedoUndoUpdater();
      } catch(Exception ex) {
        PDFUtil.Report.ErrSilent(ex);
      }
    }

    public bool CheckClosingFiles(bool pAllFiles) {
      // Forwards to the two-argument overload with null as its second argument.
      return CheckClosingFiles(pAllFiles, null);
    }

    #endregion
  }
}
