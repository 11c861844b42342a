/*
 * Prompts the user for points, a rectangle, a region or a colour on the active document canvas.
 * Each prompt installs an input interaction, then runs a nested message loop until that
 * interaction reports a status. The page-extraction methods copy pages into new documents, rewrite
 * hyperlinks that point across the split outputs, save and close the new files, optionally upload
 * them to a DMS folder, and optionally delete the pages from the source. A layer-limited variant
 * removes the content of every layer that was not asked for. The file also runs an external
 * IFC-to-U3D converter process and forwards document destination and annotation-deactivate events
 * to the matching document context.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Resources;
using System.Windows.Forms.VisualStyles;
using System.Resources;
using System.Threading;
using System.Xml.XPath;
using System.Diagnostics.CodeAnalysis;

using ICSharpCode.SharpZipLib.Zip;

using Microsoft.Win32;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;

using Mirilix.Script;

using Mirilix.Fonts;
using Mirilix.Brand;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Graphics;
using DradeZa;
using DradeZa.Util;
using Mirilix.Printing;
using DradeZa.Annotations;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.ExtractData;
using DradeZa.Native;
using DradeZa.Styles;
using DradeZa.Profiles.ProfileData;
using DradeZa.Settings.Bookmarks;
using DradeZa.OptionalContent;
using DradeZa.Security;
using DradeZa.Hyperlinks;
using DradeZa.Import;
using DradeZa.Security.SigningProp;
using DradeZa.Native.Scripting;

using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Types.Core.Interfaces;

using Mirilix.Windows.DMS;
using Mirilix.Windows.UI;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Markup;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Get;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.View.Input.MarkupTools;
using Mirilix.Windows.View.Input.MarkupTools.Behaviours;
using Mirilix.Windows.View.Support;
using Mirilix.Windows.Transmittal;
using Mirilix.Windows.UI.Dialog;
using Mirilix.Windows.Services;
using Mirilix.Windows.Parsing.ComponentParsers;
using Mirilix.Windows.Support;
using Mirilix.Windows.Utils;
using Mirilix.Windows.Markups;
using Mirilix.Windows.Relinker;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Events;
using Mirilix.Windows.Dialogs.Security;

using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs.ViewManagement;
using DradeZa.Parsing.JS;
using Mirilix.Windows.ConvertToPdf;
using Mirilix.Windows.Widgets.Checklists;
using Mirilix.Windows.View.Input.Place;
using Mirilix.Windows.View.Input.Move;
using Mirilix.Windows.View.MarkupButtons.AttachedMarkupStyles;
using Mirilix.Windows.View.MarkupButtons.ToolsOpt;
using Mirilix.Windows.View.MarkupButtons.ToolsOpt.Measurement;
using Mirilix.Windows.View.Context;
using Mirilix.Windows.View.Input.MarkupTools.Behaviours.Extensions;
using Mirilix.Windows.View.Tools;
using Mirilix.Windows.Dialogs.FlattenFormFields;
using Mirilix.Windows.APIModels;
using Mirilix.Windows.APIModels.ExtractTaskResults;
using Mirilix.Windows.View.MirilixAI;
using Mirilix.Windows.Support.ContentSensingTools;

namespace Mirilix.Windows
{
    /// <summary>
    /// Revu main application.
    /// </summary>
    public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        /// <summary>
        /// Blocks until the user has picked pPointCount points with the GetPoints interaction or
        /// has left it. Returns true only when the interaction completes with distinct points on a
        /// document that still has a context. On every false return both out values are null.
        /// pOtherDocsPoints and pOtherDocRotation are passed to the interaction so it can show
        /// points already taken in another document.
        /// </summary>
        public bool GetPoints(int pPointCount, bool pAllowDocumentSwitching, out Page pPage, List<BBPointF> pOtherDocsPoints, int pOtherDocRotation, bool pIsDestDoc, out BBPointF[] pPoints)
        {
            // The user's own snap setting is saved here so that the finally block can restore it
            // however the method exits.
            var oldSnapToContent = APreferences.Keg.SnapToContent;
            try
            {
                // While points are being picked, snapping follows the alignment-specific
                // preference instead of the general one.
                APreferences.Keg.SnapToContent = APreferences.Keg.SnapToContentAlignment;
                pPage = null;
                pPoints = null;
                DocumentView ov = ActiveDocumentView;
                // The canvas takes focus first, so the picking interaction gets the mouse and
                // keyboard input.
                ov.DocumentCanvas.Focus();
                // The interaction is chosen by its key, and the result is then cast. If the key
                // yields some other interaction type, the cast gives null and the method fails at
                // once.
                InputManager.SetCurrentInteraction("GetPoints");
                GetPDFPoints lPoints = InputManager.CurrentInteraction as GetPDFPoints;
                if (lPoints == null)
                {
                    pPage = null;
                    pPoints = null;
                    return false;
                }
                // These settings must be in place before the loop below starts dispatching input,
                // because the interaction reads them while the user clicks.
                lPoints.PointCount = pPointCount;
                lPoints.AllowDocumentSwitching = pAllowDocumentSwitching;
                lPoints.OldPoints = pOtherDocsPoints;
                lPoints.OldRotation = pOtherDocRotation;
                // This is a nested message loop. DoEvents lets the UI handle the clicks that
                // change Status, and the 50 ms sleep keeps the wait from spinning a CPU core. The
                // method therefore does not return until the interaction moves out of None.
                while (lPoints.Status == GetStatusEnu.None)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                }
                // Any status other than Complete is treated as a failure and falls through to the
                // null results below.
                if (lPoints.Status == GetStatusEnu.Complete)
                {
                    // The view is read again because, with document switching allowed, the user
                    // may have finished in another document. The page returned is that document's
                    // active page.
                    DocumentView nv = ActiveDocumentView;
                    DocumentContext doc = nv.DocumentContext;
                    if (doc == null)
                    {
                        pPage = null;
                        pPoints = null;
                        return false;
                    }
                    pPage = doc.ActivePage;
                    // Points that coincide cannot define an alignment. The user gets a warning
                    // that can be suppressed through the show-again key, and the whole pick counts
                    // as failed.
                    if (!lPoints.PointsUnique())
                    {
                        DialogShowAgainManager.ShowDialog(
                            Mirilix.Windows.Dialogs.DialogQuestion.DialogQuestionEnum.OK,
                            Mirilix.Windows.Dialogs.DialogMessage.DialogMessageEnum.Warn,
                            CoreLoc.Translated.WarnAlignPoints,
                            KEY_OVERLAY_ALIGN_POINTS_WARNING_MSG);
                        pPage = null;
                        pPoints = null;
                        return false;
                    }
                    pPoints = lPoints.AquirePoints();
                    // Points taken on a destination page with a UserUnit other than 1 are divided
                    // by that unit. For example, with UserUnit 2 a point at (100, 50) becomes (50,
                    // 25).
                    if (pIsDestDoc && pPage != null && pPage.UserUnit != 1f)
                    {
                        float scale = 1f / doc.ActivePage.UserUnit;
                        for (int i = 0; i < pPoints.Length; ++i)
                        {
                            pPoints[i] = new BBPointF(pPoints[i].X * scale, pPoints[i].Y * scale);
                        }
                    }
                    // If picking moved the user to another view, the view that was active at the
                    // start is activated again before the method returns.
                    if (!ReferenceEquals(ov, nv))
                    {
                        DoActivate(ov);
                    }
                    return true;
                }
                pPage = null;
                pPoints = null;
                return false;
            } finally
            {
                // This restoration runs on every path, including the early returns and exceptions.
                // The default interaction is reinstated so that the canvas stops collecting
                // points.
                APreferences.Keg.SnapToContent = oldSnapToContent;
                InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Works like GetPoints, but for one rectangle. The out values are null and
        /// BBRectangleF.Empty whenever the result is false. A pSetActivePage of 0 or more first
        /// moves the active document to that page. The default of -1 leaves the page unchanged.
        /// </summary>
        public bool GetRectangle(out Page pPage, out BBRectangleF pRectangle, bool pAllowDocumentSwitching = false, int pSetActivePage = -1)
        {
            try
            {
                DocumentView ov = ActiveDocumentView;
                ov.DocumentCanvas.Focus();
                if (pSetActivePage > -1)
                {
                    ActiveDocumentContext.SetPage(pSetActivePage, true);
                }
                InputManager.SetCurrentInteraction("GetRectangle");
                GetPDFRectangle lGetRect = InputManager.CurrentInteraction as GetPDFRectangle;
                if (lGetRect == null)
                {
                    pPage = null;
                    pRectangle = BBRectangleF.Empty;
                    return false;
                }
                lGetRect.AllowDocumentSwitching = pAllowDocumentSwitching;
                // When switching is not allowed, the headers of inactive tabs are disabled so the
                // user cannot leave the document during the pick. The finally block re-enables
                // them under the same condition.
                if (!pAllowDocumentSwitching && MainWorkspaceContainerControl != null)
                {
                    MainWorkspaceContainerControl.DisableNonActiveTabHeaders();
                }
                // This nested loop dispatches UI messages every 50 ms until the rectangle
                // interaction reports a status.
                while (lGetRect.Status == GetStatusEnu.None)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                }
                if (lGetRect.Status == GetStatusEnu.Complete)
                {
                    DocumentView nv = ActiveDocumentView;
                    DocumentContext huh = nv.DocumentContext;
                    if (huh == null)
                    {
                        pPage = null;
                        pRectangle = BBRectangleF.Empty;
                        return false;
                    }
                    pPage = huh.ActivePage;
                    pRectangle = lGetRect.AquireRectangle();
                    // The starting view is reactivated if the user finished the rectangle in
                    // another document.
                    if (!ReferenceEquals(ov, nv))
                    {
                        DoActivate(ov);
                    }
                    return true;
                }
                pPage = null;
                pRectangle = BBRectangleF.Empty;
                return false;
            } finally
            {
                // The same two-part test as at the start is repeated here, so tabs are re-enabled
                // only when they could have been disabled.
                if (!pAllowDocumentSwitching && MainWorkspaceContainerControl != null)
                {
                    MainWorkspaceContainerControl.EnableAllTabHeaders();
                }
                InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Prompt the user for a rectangular region in the active PDF Document.
        /// </summary>
        /// <param name="pPage">The Page containing the returned points.</param>
        /// <param name="pPoint">Corners of the rectangular region</param>
        /// <param name="pAllowDocumentSwitching">Whether or not the underlying tools may switch to another document</param>
        /// <returns>Indication of success.</returns>
        public bool GetRegion(out Page pPage, out BBPointF[] pPoint, Boolean pAllowDocumentSwitching)
        {
            // Follows the same focus, install, poll and restore sequence as GetRectangle, using
            // the SelectRegion interaction. Unlike GetRectangle, it does not lock the tab headers.
            try
            {
                DocumentView ov = ActiveDocumentView;
                ov.DocumentCanvas.Focus();
                InputManager.SetCurrentInteraction("SelectRegion");
                SelectRegion select = InputManager.CurrentInteraction as SelectRegion;
                if (select == null)
                {
                    pPage = null;
                    pPoint = null;
                    return false;
                }
                select.AllowDocumentSwitching = pAllowDocumentSwitching;
                // Dispatches UI messages until the region selection leaves the None status.
                while (select.Status == GetStatusEnu.None)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                }
                // On completion, the page comes from whichever view is active now, and the corner
                // points come from the selection.
                if (select.Status == GetStatusEnu.Complete)
                {
                    DocumentView nv = ActiveDocumentView;
                    DocumentContext huh = nv.DocumentContext;
                    if (huh == null)
                    {
                        pPage = null;
                        pPoint = null;
                        return false;
                    }
                    pPage = huh.ActivePage;
                    pPoint = select.AquirePoints();

                    if (!ReferenceEquals(ov, nv))
                    {
                        DoActivate(ov);
                    }
                    return true;
                }
                pPage = null;
                pPoint = null;
                return false;
            }
            finally
            {
                InputManager.SetDefaultInteraction();
            }
        }

        /// <summary>
        /// Returns a color value.
        /// </summary>
        /// <param name="pColor">The picked color.</param>
        public Boolean GetColor(out BBColor pColor)
        {
            String lCurrentName = InputManager.CurrentInteraction.Key;
            try
            {
                DocumentCanvas canvas = ActiveDocumentCanvas;
                canvas.Focus();
                // Unlike the other prompts, the colour pick is finished by popping this
                // interaction in the finally block instead of resetting to the default one. The
                // interaction that was active before is therefore meant to resume afterwards.
                InputManager.SetCurrentInteraction("GetColor", true);
                // The canvas is repainted so that the colour-picking interaction's display takes
                // effect straight away.
                canvas.Invalidate();
                GetPDFColor lColor = InputManager.CurrentInteraction as GetPDFColor;
                if (lColor == null)
                {
                    pColor = BBColor.Transparent;
                    return false;
                }
                // Waits in a nested message loop, polling every 50 ms, until the colour
                // interaction leaves the None status.
                while (lColor.Status == GetStatusEnu.None)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                }
                if (lColor.Status == GetStatusEnu.Complete)
                {
                    // A pick that completes after the active view has lost its document is
                    // reported as a failure, with Transparent as the colour.
                    if (ActiveDocumentView.DocumentContext == null)
                    {
                        pColor = BBColor.Transparent;
                        return false;
                    }
                    pColor = lColor.AquireColor();
                    return true;
                }
                pColor = BBColor.Transparent;
                return false;
            }
            finally
            {
                IInteraction lInteraction = InputManager.CurrentInteraction;
                // The interaction is popped only while the colour picker is still on top, so an
                // interaction that has already replaced it is not removed.
                if (lInteraction is GetPDFColor) InputManager.PopInteraction();
                // The view refresh still runs when no document is open, and in that case it
                // receives null.
                Document lDoc = ActiveDocumentCanvas.DocumentContext != null ? ActiveDocumentCanvas.DocumentContext.Document : null;
                DoViewRefresh(lDoc);
            }
        }

        /// <summary>
        /// Extracts pages specified from the input PDF to a new document and optionally removes them from the input PDF document
        /// </summary>
        /// <param name="pDoc">Input pdf</param>
        /// <param name="pages">Pages to extract from the input pdf</param>
        /// <param name="pDMSFolder">DMS folder we will extract the pages into</param>
        /// <param name="filenames">Filenames for the new documents inside the DMS folder</param>
        /// <param name="pDeletePages">Optionally remove the extracted pages from the input pdf</param>
        /// <returns>TRUE on success</returns>
        public bool ExtractPages(DradeZa.Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<String> filenames, bool pDeletePages,
            int pProgressID, List<SplitItem> pSplitItems,
            bool pUpdateToRelativePaths, bool pUpdateExistingRelativePaths, bool pOverwriteExistingFiles, bool bCheckDigSig = true)
        {
            // Forwards to the full overload with a local cancel flag that stays false. That
            // overload's pExcludeLayersWithoutMarkup argument is false, and bCopyFileAttach keeps
            // its default of false.
            bool pCancel = false;
            return ExtractPages(pDoc, pages, pDMSFolder, filenames, pDeletePages, pProgressID, ref pCancel, pSplitItems,
                pUpdateToRelativePaths, pUpdateExistingRelativePaths, pOverwriteExistingFiles, false, bCheckDigSig);
        }

        /// <summary>
        /// Maps a page index in the source document to the index it will have once the extracted
        /// pages are deleted. The loop stops at the first larger index, so pOriginalPages must be
        /// sorted ascending. For example, with destination 5 and deleted pages [1, 3, 7], two
        /// earlier pages are counted and the result is 3. With destination 3 the result is 0,
        /// because that page itself is removed.
        /// </summary>
        private int ExtractPages_UpdateHyperlinksForDeletedPages(int pDestinationPageBeforeDelete, IEnumerable<int> pOriginalPages, bool pDeletePages)
        {
            // Update index as necessary since pages were deleted before the destination page!
            if (!pDeletePages) return pDestinationPageBeforeDelete;

            int deletedPagesBeforeDestinationPage = 0;

            foreach (int pageIndex in pOriginalPages)
            {
                if (pageIndex < pDestinationPageBeforeDelete)
                {
                    ++deletedPagesBeforeDestinationPage;
                }
                else if (pageIndex == pDestinationPageBeforeDelete)
                {
                    return 0; // Just default to the first page since this page is already deleted!
                }
                else
                {
                    break;
                }
            }

            // When every deleted page comes before the destination, the subtraction uses the full
            // count. When pOriginalPages is empty, the index is returned unchanged.
            return pDestinationPageBeforeDelete - deletedPagesBeforeDestinationPage;
        }

        /// <summary>
        /// Rewrites the GoTo links on one extracted document so that they point at wherever each
        /// target page now lives. The target may be another split output, opened with GoToR or
        /// Launch, or it may be the source document. Original and new links are paired purely by
        /// position, so both documents must yield the same number of GoTo hyperlinks in the same
        /// order. Any mismatch throws, and the calling code catches it and reports it silently.
        /// </summary>
        private void ExtractPages_UpdateHyperlinks(Page pPage, string pSourceFileName, List<SplitItem> pSplitItems,
            bool pUpdateToRelativePaths, List<int> pOriginalPages, Document pOriginalDoc, bool pDeletePages)
        {
            // Positional pairing needs one new page for each source page index. With a different
            // count there is nothing to rewrite safely.
            if (pPage.Document.DocCatalog.Pages.Count != pOriginalPages.Count)
            {
                throw new InvalidOperationException();
            }

            if (pSplitItems != null)
            {
                // The caller's list is sorted in place. This gives the ascending order that
                // ExtractPages_UpdateHyperlinksForDeletedPages relies on, and fixes the order in
                // which source pages are walked below.
                pOriginalPages.Sort();
                IList<AnnotationHyperlink> originalLinks = new List<AnnotationHyperlink>();
                IList<AnnotationHyperlink> newLinks = new List<AnnotationHyperlink>();
                int i = 0;
                // The i-th sorted source page is paired with the i-th page of the new document.
                // Only hyperlinks whose click action is a GoTo are collected from either side.
                foreach (int row in pOriginalPages)
                {
                    Page aPage = pOriginalDoc.DocCatalog.Pages[row];
                    aPage.Annotations.Load(false, true);
                    foreach (Annotation annot in aPage.Annotations)
                    {
                        if (annot is AnnotationHyperlink && annot.ActionClick is ActionGoTo)
                        {
                            originalLinks.Add(annot as AnnotationHyperlink);
                        }
                    }
                    Page aPage2 = pPage.Document.DocCatalog.Pages[i++];
                    aPage2.Annotations.Load(true, true);
                    foreach (Annotation annot in aPage2.Annotations)
                    {
                        if (annot is AnnotationHyperlink && annot.ActionClick is ActionGoTo)
                        {
                            newLinks.Add(annot as AnnotationHyperlink);
                        }
                    }
                }

                // If the two sides found different numbers of GoTo links, the positional pairing
                // is no longer valid.
                if (newLinks.Count != originalLinks.Count)
                {
                    throw new InvalidOperationException();
                }

                // Only links whose original destination names a page are changed. All other links
                // keep the action they were copied with.
                for (int row = 0; row < newLinks.Count; ++row)
                {
                    ActionGoTo aa = originalLinks[row].ActionClick as ActionGoTo;

                    Destination dest = aa.Destination;
                    if (dest != null && dest.Page != null)
                    {
                        SplitItem item = null;
                        // Finds the first split item from this same source document that contains
                        // the target page. That is the output file the target page has moved into.
                        foreach (SplitItem sItem in pSplitItems)
                        {
                            if (sItem.SourceDocument == pOriginalDoc && sItem.Pages.Contains(dest.Page.Index))
                            {
                                item = sItem;
                                break;
                            }
                        }
                        if (item != null)
                        {
                            // The target's position in the item's page list is its page index in
                            // that output file. For example, with item pages [4, 9, 12] and a
                            // target of page 9, the index is 1.
                            int index = 0;
                            for (index = 0; index < item.Pages.Count; ++index)
                            {
                                if (item.Pages[index] == dest.Page.Index) break;
                            }
                            // When the target lands in the file now being written, no branch runs,
                            // so the link keeps the GoTo action it was copied with.
                            if (pSourceFileName != item.FileName)
                            {
                                bool updatedToRelative = pUpdateToRelativePaths;
                                bool fexists = true;
                                // The resolver builds the path from this output to the target file
                                // and reports whether it became relative and whether the file
                                // exists. Both out values are seeded with the caller's preference
                                // and true, and the resolver then sets them.
                                string filePath = PDFFactory.Worker.GetPDFPathResolver().ResolveActionDestinationPath(pPage, pSourceFileName, pUpdateToRelativePaths, item.FileName, out updatedToRelative, out fexists);
                                if (fexists)
                                {
                                    // If the target file exists, the link becomes a remote GoTo to
                                    // the computed page. The destination type and parameters are
                                    // carried over from the original link, so the view it opens
                                    // stays the same.
                                    ActionGoToR aaa = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoToR) as ActionGoToR;
                                    aaa.EditRaw(index, filePath, updatedToRelative, dest.DesintationType, dest.Params);
                                    newLinks[row].DeleteAllChildren();
                                    newLinks[row].ActionClick = aaa;
                                }
                                else
                                {
                                    // If the target file does not exist, there is no page to jump
                                    // to, so the link just launches the file path.
                                    ActionLaunch aaa = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                                    aaa.Edit(filePath);
                                    newLinks[row].DeleteAllChildren();
                                    newLinks[row].ActionClick = aaa;
                                }
                            }
                            // else the page is in the same document
                        }
                        else
                        {
                            // pPage.Document.FileName will be different from pSourceFileName if this is a temp file for the DMS
                            string orgFile = pPage.Document.FileName;
                            // The target page stayed in the source document. The path is resolved
                            // from the first split output of this source, or from the new
                            // document's own file name if no split item matches.
                            foreach (SplitItem sItem in pSplitItems)
                            {
                                if (sItem.SourceDocument == pOriginalDoc)
                                {
                                    orgFile = sItem.FileName;
                                    break;
                                }
                            }
                            bool updatedToRelative = pUpdateToRelativePaths;
                            bool fexists = true;
                            // The resolver is aimed at the source document's file name, because
                            // the target page was never extracted.
                            string filePath = PDFFactory.Worker.GetPDFPathResolver().ResolveActionDestinationPath(pPage, orgFile, pUpdateToRelativePaths, pOriginalDoc.FileName, out updatedToRelative, out fexists);
                            if (fexists)
                            {
                                // The target page index is shifted to allow for any extracted
                                // pages that will be deleted from the source before it.
                                ActionGoToR aaa = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GoToR) as ActionGoToR;
                                // Update index as necessary since pages were deleted before the destination page!
                                aaa.EditRaw(ExtractPages_UpdateHyperlinksForDeletedPages(dest.Page.Index, pOriginalPages, pDeletePages), filePath, updatedToRelative, dest.DesintationType, dest.Params);
                                newLinks[row].DeleteAllChildren();
                                newLinks[row].ActionClick = aaa;
                            }
                            else
                            {
                                ActionLaunch aaa = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                                aaa.Edit(filePath);
                                newLinks[row].DeleteAllChildren();
                                newLinks[row].ActionClick = aaa;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the given page indices from pDoc into new files and returns true only when every
        /// required step succeeds. With several filenames, filenames[i] receives just pages[i], and
        /// the two lists must be the same length. With one filename, all pages go into a single
        /// file. Each output is saved and closed through the main-thread invoker, and is uploaded
        /// when a DMS folder is given. Pages are deleted from the source only after all outputs
        /// succeed.
        /// </summary>
        public bool ExtractPages(DradeZa.Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<String> filenames,
            bool pDeletePages, int pProgressID, ref bool pCancel, List<SplitItem> pSplitItems,
            bool pUpdateToRelativePaths, bool pUpdateExistingRelativePaths, bool pOverwriteExistingFiles, bool pExcludeLayersWithoutMarkup = false,
            bool bCheckDigSig = true, bool bCopyFileAttach = false)
        {
            try
            {
                IOCGroup lFocusedLayer = pDoc.ActiveOCGroup;
                IMainThreadInvoker invoker = GetInvoker();
                Document lSplitDoc = null;

                bool lSuccess = true;

                // Fails at once on a null document, null lists or no filenames.
                if (pDoc == null || pages == null || filenames == null || filenames.Count == 0)
                {
                    return false;
                }

                // More than one filename selects one-page-per-file mode. A length mismatch is
                // refused before any file is created.
                if (filenames.Count > 1)
                {
                    if (filenames.Count != pages.Count)
                    {
                        return false;
                    }

                    // A single document collection holds every output of this run. It is closed as
                    // a whole on failure, on cancel and at the end.
                    Documents ds = new Documents(null);

                    for (int i = 0; i < pages.Count; i++)
                    {
                        String lFilename = filenames[i];
                        if (pDMSFolder != null)
                        {
                            // With a DMS folder, each output is first written to a temporary path
                            // and uploaded from there after saving.
                            lFilename = pDMSFolder.GetTempFileName(lFilename);
                        }
                        
                        List<int> lPage = new List<int>();
                        lPage.Add(pages[i]);

                        lSplitDoc = ds.CreateNewDocument(lFilename, false);
                        lSplitDoc.CopyDocDataForExtract( pDoc, pExcludeLayersWithoutMarkup );

                        // If copying the page fails, the new document is closed, the collection is
                        // closed, and the method returns false. Files saved in earlier iterations
                        // stay where they are.
                        if (!lSplitDoc.DocCatalog.Pages.Insert(0, pDoc, lPage, false, bCopyFileAttach, false, true, false, pProgressID, bCheckDigSig))
                        {
                            invoker.Invoke(new Action<Document, bool, bool, bool>(ds.Close), lSplitDoc, true, false, false);
                            invoker.Invoke(new HandlerBoolBool(ds.CloseAll), false, true);
                            return false;
                        }
                        // A hyperlink rewrite that fails is only reported. The output is still
                        // saved with the links it was copied with.
                        try
                        {
                            ExtractPages_UpdateHyperlinks(lSplitDoc.DocCatalog.Pages[0], filenames[i], pSplitItems,
                                pUpdateToRelativePaths, lPage, pDoc, pDeletePages);
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.ErrSilent(ex);
                        }

                        // Each new page is mapped back to its source page, so that existing
                        // relative links can be rebuilt against the new file.
                        if (pUpdateExistingRelativePaths)
                        {
                            try
                            {
                                UpdateHyperlinkPageMap lPageMap = new UpdateHyperlinkPageMap();
                                for (int j = 0; j < lSplitDoc.DocCatalog.Pages.Count; j++)
                                {
                                    lPageMap.AddPageMapEntry(pDoc.DocCatalog.Pages[lPage[j]], lSplitDoc.DocCatalog.Pages[j]);
                                }
                                UpdateHyperlinks.InsertPages_RebuildHyperlinks(lSplitDoc, ds, lPageMap, null, null, false);
                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.ErrSilent(ex);
                            }
                        }

                        //Mark document as changed when we are splitting remote markups
                        if(pDoc.RemoteDocument != null)
                        {
                            // For a source that has a remote document, the extracted pages'
                            // markups are committed to the new document on the main thread.
                            invoker.Invoke(new DradeZa.Remote.ARemoteDocument.HandlerCommitMarkups(pDoc.RemoteDocument.CommitMarkups), lSplitDoc, lPage);
                        }

                        // In this branch a failed save clears lSuccess, as in the single-file
                        // branch, while the remaining files are still written.
                        lSuccess &= (bool)invoker.Invoke(new HandlerSave(lSplitDoc.Save), APreferences.Keg.DocumentSaveMode, -1);
                        // The document is closed right after it is saved, so each output is
                        // complete on disk before any upload.
                        invoker.Invoke(new Action<Document, bool, bool, bool>(ds.Close), lSplitDoc, true, false, false);

                        if (pDMSFolder != null)
                        {
                            var document = pDMSFolder.CreateNewDocument(lFilename, pOverwriteExistingFiles, true);
                            if (document == null)
                            {
                                // A failed upload blanks that filename in the caller's list, which
                                // tells the caller which outputs are missing. The loop still
                                // continues with the next page, and no source pages are deleted.
                                filenames[i] = string.Empty;
                                // When pages are not being deleted, a failed upload leaves
                                // lSuccess as it was, so the method can still return true.
                                lSuccess &= !pDeletePages;
                            }
                        }

                        // Cancellation is checked only after a file has been fully finished.
                        // Outputs already written stay in place, and no source pages are deleted.
                        if (pCancel)
                        {
                            invoker.Invoke(new HandlerBoolBool(ds.CloseAll), false, true);
                            return false;
                        }
                    }
                    invoker.Invoke(new HandlerBoolBool(ds.CloseAll), false, true);
                }
                else
                {
                    String lFilename;
                    if (pDMSFolder != null)
                    {
                        lFilename = pDMSFolder.GetTempFileName(filenames[0]);
                    }
                    else
                    {
                        lFilename = filenames[0];
                    }
                    Documents ds = new Documents(null);
                    // Only the single-file branch subscribes this collection to the
                    // signature-clearing event.
                    ds.OnShouldClearSignatures += Documents_OnShouldClearSignatures;
                    lSplitDoc = ds.CreateNewDocument(lFilename, false);
                    lSplitDoc.CopyDocDataForExtract( pDoc, pExcludeLayersWithoutMarkup );
                    // All requested pages are inserted at the front of the new document in one
                    // call. A failure closes everything and returns false.
                    if (!lSplitDoc.DocCatalog.Pages.Insert(0, pDoc, pages, false, bCopyFileAttach, false, true, false, pProgressID, bCheckDigSig))
                    {
                        invoker.Invoke(new Action<Document, bool, bool, bool>(ds.Close), lSplitDoc, true, false, false);
                        invoker.Invoke(new HandlerBoolBool(ds.CloseAll), false, true);
                        return false;
                    }

                    // In this branch, existing relative links are rebuilt before the GoTo links
                    // are rewritten. ExtractPages_UpdateHyperlinks then sorts pages in place, and
                    // the deletion step later receives that sorted list.
                    if (pUpdateExistingRelativePaths)
                    {
                        try
                        {
                            UpdateHyperlinkPageMap lPageMap = new UpdateHyperlinkPageMap();
                            for (int i = 0; i < lSplitDoc.DocCatalog.Pages.Count; i++)
                            {
                                lPageMap.AddPageMapEntry(pDoc.DocCatalog.Pages[pages[i]], lSplitDoc.DocCatalog.Pages[i]);
                            }
                            UpdateHyperlinks.InsertPages_RebuildHyperlinks(lSplitDoc, ds, lPageMap, null, null, false);
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.ErrSilent(ex);
                        }
                    }
                    try
                    {
                        ExtractPages_UpdateHyperlinks(lSplitDoc.DocCatalog.Pages[0], filenames[0], pSplitItems, pUpdateToRelativePaths,
                            pages, pDoc, pDeletePages);
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.ErrSilent(ex);
                    }

                    //Mark document as changed when we are splitting remote markups
                    if (pDoc.RemoteDocument != null)
                    {
                        invoker.Invoke(new DradeZa.Remote.ARemoteDocument.HandlerCommitMarkups(pDoc.RemoteDocument.CommitMarkups), lSplitDoc, pages);
                    }

                    // The save result replaces lSuccess outright, because this branch saves only
                    // one file.
                    lSuccess = (bool)invoker.Invoke(new HandlerSave(lSplitDoc.Save), APreferences.Keg.DocumentSaveMode, -1);
                    invoker.Invoke(new Action<Document, bool, bool, bool>(ds.Close), lSplitDoc, true, false, false);
                    invoker.Invoke(new HandlerBoolBool(ds.CloseAll), false, true);

                    if (pDMSFolder != null)
                    {
                        // The upload runs on the main thread. Any result that is not an
                        // ADMSDocument, including null, fails the method before any deletion.
                        Object o = invoker.Invoke(new Func<String, bool, bool, bool, ADMSDocument>(pDMSFolder.CreateNewDocument), lFilename, pOverwriteExistingFiles, true, false);
                        if (!(o is ADMSDocument))
                        {
                            return false;
                        }
                    }
                } // lFilenames.Count

                // A failed save, or a failed upload when deletion was requested, stops the method
                // here, so the source is never changed.
                if (!lSuccess)
                {
                    return false;
                }

                // Deletion comes last, after every output has been saved and, where needed,
                // uploaded.
                if (pDeletePages)
                {
                    //Can't delete all pages of a document
                    if (pages.Count >= pDoc.DocCatalog.Pages.Count)
                    {
                        return false;
                    }

                    // This list must be created before the try block so that the catch handler can
                    // log whatever DeletePages filled in before it failed.
                    List<Int32> failedPages = new List<Int32>();

                    try
                    {
                        //if the user saved the split out files then well blindly delete the pages
                        if (DeletePages(pDoc, pages, out failedPages, false, false, false, null))
                        {
                            // After a successful delete, the source document and its tabs are
                            // refreshed on the main thread. Pages that could not be deleted are
                            // logged, but the call still counts as a success.
                            invoker.Invoke(new HandlerDocument(RefreshDocumentAndTabs), pDoc);

                            if (!failedPages.IsNullOrEmpty())
                            {
                                String filename = Path.GetFileName(pDoc.FileName);
                                PagesErrorHelpers.LogDeletePagesError(failedPages, null, filename, null);
                            }

                            return true;
                        }
                    }
                    // Best-effort, just report errors and return success for the split step
                    catch (Exception exp)
                    {
                        // After logging, control falls through to the return false below.
                        String filename = Path.GetFileName(pDoc.FileName);
                        PagesErrorHelpers.LogDeletePagesError(failedPages, exp, filename, null);
                        failedPages.Clear();
                    }

                    // Cancel is a failure
                    return false;
                }

                // This point is reached only when no deletion was requested and every output
                // succeeded.
                return true;
            }
            catch (Exception Exp)
            {
                // Any unexpected exception is logged, shown to the user as an error message, and
                // turned into a false result.
                PDFUtil.Report.Err(Exp);
                DoErrorMessage(Exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Extracts pages specified from the input PDF to a new document with the specified layers and optionally removes them from the input PDF document
        /// </summary>
        /// <param name="pDoc">Input pdf</param>
        /// <param name="pages">Pages to extract from the input pdf</param>
        /// <param name="pOCGroups">The layers that will be preserved in the extraction</param>
        /// <param name="pFilename">Filename for the new document</param>
        /// <returns>TRUE on success</returns>
        public bool ExtractPagesLayers(DradeZa.Document pDoc, List<Int32> pages, HashSet<OCGroup> pOCGroups, String pFilename, int pProgressID)
        {
            try
            {
                bool pHasBeenChanged = false;
                IMainThreadInvoker invoker = GetInvoker();

                Document lSplitDoc = null;

                // A null document, null page list or empty filename fails before any document is
                // created.
                if (pDoc == null || pages == null || String.IsNullOrEmpty(pFilename))
                {
                    return false;
                }

                String lFilename = pFilename;

                Documents ds = new Documents(null);
                lSplitDoc = ds.CreateNewDocument(lFilename, false);
                // The last argument is false, so no layer is excluded at the copy stage. The layer
                // filtering is done below.
                lSplitDoc.CopyDocDataForExtract( pDoc, false );
                lSplitDoc.DocCatalog.Pages.Insert(0, pDoc, pages, false, false, false, true, false, pProgressID);

                //Mark document as changed when we are splitting remote markups
                if (pDoc.RemoteDocument != null)
                {
                    invoker.Invoke(new DradeZa.Remote.ARemoteDocument.HandlerCommitMarkups(pDoc.RemoteDocument.CommitMarkups), lSplitDoc, pages);
                }

                // The requested groups belong to the source document. They are looked up by name
                // in the new document's own optional content, because the membership tests below
                // compare against the new document's OCGroup objects.
                HashSet<OCGroup> lSplitDocOCGroups = new HashSet<OCGroup>();

                // A new document without optional content properties skips all filtering.
                // pHasBeenChanged then stays false, the document is closed unsaved, and the method
                // returns false.
                if (lSplitDoc.DocCatalog.OCProperties != null)
                {
                    foreach (OCGroup group in pOCGroups)
                    {
                        OCGroup lSplitDocGroup = lSplitDoc.DocCatalog.OCProperties.LookupOCGroup(group.Name);
                        if (lSplitDocGroup != null)
                        {
                            lSplitDocOCGroups.Add(lSplitDocGroup);
                        }
                    }

                    // If none of the requested layers exist in the new document, the method
                    // closes it without saving and returns false.
                    if (lSplitDocOCGroups.Count > 0)
                    {
                        HashSet<OCGroup> deleteGroups = new HashSet<OCGroup>();

                        // Every layer that a page uses and that is not in the kept set is added to
                        // deleteGroups. The page's content on those layers is then removed. The
                        // set grows from page to page, so later pages are also cleared of groups
                        // found on earlier ones.
                        foreach (Page page in lSplitDoc.DocCatalog.Pages)
                        {
                            foreach (int? groupID in page.GetOCGroupIDs())
                            {
                                if (groupID != null)
                                {
                                    // Null IDs are skipped, and so is any ID that does not resolve
                                    // to an OCGroup in the new document.
                                    OCGroup group = lSplitDoc.DocCatalog.OCProperties.LookupOCGroup(groupID) as OCGroup;
                                    if (group != null && !lSplitDocOCGroups.Contains(group) && !deleteGroups.Contains(group))
                                    {
                                        deleteGroups.Add(group);
                                    }
                                }
                            }

                            page.LayerDeleteContent(deleteGroups, true, true, true, pProgressID);
                        }

                        // Once all page content has been removed, the definitions of the deleted
                        // layers are taken out of the catalog.
                        lSplitDoc.DocCatalog.OptionalContentDelete(deleteGroups);
                        pHasBeenChanged = true;
                    }
                    else //no layers preserved, return false
                    {
                        invoker.Invoke(new Action<Document, bool, bool, bool>(ds.Close), lSplitDoc, true, false, false);
                        invoker.Invoke(new HandlerBoolBool(ds.CloseAll), false, true);
                        return false;
                    }
                }

                // The file is saved only if layer filtering actually ran.
                if (pHasBeenChanged)
                {
                    invoker.Invoke(new HandlerSave(lSplitDoc.Save), APreferences.Keg.DocumentSaveMode, -1);
                }

                invoker.Invoke(new Action<Document, bool, bool, bool>(ds.Close), lSplitDoc, true, false, false);
                invoker.Invoke(new HandlerBoolBool(ds.CloseAll), false, true);

                // The return value says whether a filtered file was saved. The result of saving is
                // not checked.
                return pHasBeenChanged;
            }
            catch (Exception Exp)
            {
                PDFUtil.Report.Err(Exp);
                DoErrorMessage(Exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Converts input ifc file to output U3D format
        /// </summary>
        /// <param name="pSourceFile">IFC source file name</param>
        /// <param name="pDestinationFile">U3D destination file name</param>
        /// <returns>bool Success</returns>
        public bool ConvertToU3D(string pSourceFile, string pDestinationFile)
        {
            // Progress is recorded as Start, Failure or Success. The early return on a failed
            // interaction reset below records no Failure event.
            Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.P3DConverter, "ConvertIFCToU3D", "Start");

            // The conversion runs only if the input manager can return to its default interaction
            // and clear its input flags.
            if(!(InputManager.SetDefaultInteractionAndClearInputFlags()))
            {
                return false;
            }

            const string converterExe = "Mirilix.3D.Converter.exe";
            var args = new StringBuilder();
            // The arguments are the main window handle as an integer, followed by three quoted
            // values: source path, destination path, and a 0 or 1 boolean-operation flag. For
            // example, handle 1234 gives: 1234 "a.ifc" "b.u3d" "1".
            args.Append(ApplicationHandle.ToInt64().ToString());
            args.Append(' ');
            args.Append('\"');
            args.Append(pSourceFile);
            args.Append('\"');
            args.Append(' ');
            args.Append('\"');
            args.Append(pDestinationFile);
            args.Append('\"');
            args.Append(' ');
            args.Append('\"');
            // Only the NoThankYou option turns boolean operations off. Every other value sends 1.
            String bopSetting = APreferences.Keg.ApplyBooleanOperation == DocumentPersistence.BooleanOption.NoThankYou ? "0" : "1";
            args.Append(bopSetting);
            args.Append('\"');

            ProcessStartInfo startInfo = new ProcessStartInfo(converterExe, args.ToString());

            // With UseShellExecute set to false, the executable is started directly rather than
            // through the Windows shell.
            startInfo.UseShellExecute = false;

            Process appProcess = new Process();
            appProcess.StartInfo = startInfo;
            appProcess.EnableRaisingEvents = true;
            appProcess.Start();

            // Waits in 100 ms steps and pumps UI messages between them, so the window keeps
            // responding while the converter runs.
            while (!appProcess.HasExited)
            {
                appProcess.WaitForExit(100);
                System.Windows.Forms.Application.DoEvents();
            }
            int lExitCode = appProcess.ExitCode;
            appProcess.Dispose();

            // The converter reports success only with exit code 1. Any other code, including 0, is
            // a failure.
            if (lExitCode != 1)
            {
                Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.P3DConverter, "ConvertIFCToU3D", "Failure");
                return false;
            }

            Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.P3DConverter, "ConvertIFCToU3D", "Success");
            return true;
        }

        /// <summary>
        /// Needed because these destinations live higher in the parse tree than
        /// the document contexts.
        /// </summary>
        /// <param name="pDestination">Destination the doc wants to fire.</param>
        internal void DocumentsOnDestination(Destination pDestination)
        {
            //try to get the relevant document context.
            DocumentContext doc = FindDocumentContext(pDestination.Document);
            // Destinations whose document has no open context are ignored.
            if (doc == null) return;
            
            // The destination is shown using the scale of the context that owns its document.
            DoDestination(pDestination, doc.Scale);
        }

        internal void DocumentsOnAnnotationDeactivate(Annotation pAnnotation)
        {
            // Does nothing when no document context is active.
            ActiveDocumentContext?.RemoveSelectedInGroupAnnotation(pAnnotation);
        }
    }
}
