/*
 * Implements document-level commands of the Redline class: exporting pages to an image file,
 * publishing the active document to a new file, reverting to a revision, converting to PDF/A,
 * printing, and navigating to PDF destinations. Several commands first ask Core.InputManager to
 * reset interaction and stop if it refuses. They then work on ActiveDocument or a passed document
 * and end by refreshing the document, view or display. Publish and revert propose an output name
 * next to the source file and pick the final path through Core.DMSManager or the shared lil save
 * dialog; when DMS finalization succeeds, the document's DMS link moves to the new file.
 * Destination handling maps each destination type to a page change plus a zoom mode on the
 * matching DocumentContext, then runs any chained NextAction through DoAction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Framework.View;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using DradeZa.Forms;
using System.Drawing;
using Mirilix.Framework.View.Input;
using Mirilix.JavaScript;
using Mirilix.Framework.View.Canvas;
using DradeZa.Snapshot;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Model;
using Mirilix.Properties;
using Mirilix.Framework.DMS;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        /// <summary>
        /// Converts the selected pages of the document to the specified file.
        /// </summary>
        public bool QuickImage(Document pDocument, List<int> pSelectedPages, bool pRenderPages, string pFileName)
        {
            // Returns false before any export when the input manager reports it could not switch
            // to the default interaction and clear its flags.
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            try
            {
                // A null document means the active one.
                if (pDocument == null)
                    pDocument = ActiveDocument;

                // The selected page indices and the render flag go straight to the converter, and
                // Convert then writes the result to pFileName in one call.
                Mirilix.Framework.Printing.QuickImage qImage = new Printing.QuickImage(pDocument, pSelectedPages, pRenderPages);
                qImage.Convert(pFileName);

                // The document and active view are refreshed only on success; when Convert throws,
                // control jumps to the catch and no refresh happens.
                RefreshDocument(false);
                DoViewRefresh(ActiveDocumentView);

                return true;
            }
            catch (Exception ex)
            {
                // Errors go to the silent reporter and become a false result, so callers learn of
                // failure only through the return value.
                PDFUtil.Report.ErrSilent(ex);
                return false;
            }
        }

        /// <summary>
        /// Publishes the active document as compressed.
        /// If DMS is active, will fill the file name from the DMS, else will open the Save As dialog.
        /// </summary>
        public void PublishCompressed()
        {
            try
            {
                // When the input manager refuses, the method returns before the refresh at the
                // end, so nothing is redrawn.
                if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                    return;

                // Without an active document there is nothing to publish, and the refresh at the
                // end is skipped as well.
                Document theDoc = ActiveDocument;
                if (theDoc == null)
                    return;

                if (Core.ShowRegistration())
                {
                    string filename = theDoc.FileName;
                    // Proposes a name beside the source file with _Published before the extension,
                    // e.g. docs/plan.pdf becomes docs/plan_Published.pdf; the name is stored on
                    // lil so the Retry branch below opens the dialog already filled in.
                    lil.FileName = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + "_Published" + Path.GetExtension(filename));

                    ADMSDocument admsDoc = null;
                    // The DMS manager decides the flow: on OK the code writes to
                    // admsDoc.LocalFileName, on Retry it falls back to the local save dialog, and
                    // any other result publishes nothing but still reaches the refresh below.
                    DialogResult dr = Core.DMSManager.SaveAsDialog(theDoc, lil.FileName, true, true, false, out admsDoc);

                    switch (dr)
                    {
                        case DialogResult.OK:
                            // The second PublishAs argument is true in every call of this method
                            // and false in PublishUncompressed; the third argument is 1 in all of
                            // them.
                            if (theDoc.PublishAs(admsDoc.LocalFileName, true, 1))
                            {   
                                // The document is relinked only after FinalizeSaveAs succeeds; the
                                // previous DMS document is closed first unless it is the same
                                // object, so the old link is released before SetDMSDocument
                                // replaces it.
                                if (admsDoc != null && admsDoc.FinalizeSaveAs(false, -1))
                                {   
                                    if (theDoc.DMSDocument != null && admsDoc != theDoc.DMSDocument)
                                        theDoc.DMSDocument.Closed();

                                    theDoc.SetDMSDocument(admsDoc);
                                }
                                // Runs whenever publishing succeeded, even if DMS finalization
                                // failed.
                                ResetActiveAnnotation();
                            }
                            break;
                        case DialogResult.Retry:
                            // Shows lil with the _Published name proposed above; cancelling leaves
                            // the document untouched and goes on to the refresh.
                            if (lil.ShowDialog(lij.ParentControl) == DialogResult.OK)
                            {
                                // With the SharePoint preference on and the chosen path accepted
                                // by SaveIfSharePoint, the publish goes through the returned DMS
                                // document exactly as in the OK branch; otherwise the file is
                                // written directly to the chosen path with no DMS relinking.
                                if (PreferenceKeg.DMSTestIfSharePointPath && Core.DMSManager.SaveIfSharePoint(lil.FileName, theDoc, true, true, out admsDoc))
                                {
                                    if (theDoc.PublishAs(admsDoc.LocalFileName, true, 1))
                                    {   
                                        if (admsDoc != null && admsDoc.FinalizeSaveAs(false, -1))
                                        {   
                                            if (theDoc.DMSDocument != null && admsDoc != theDoc.DMSDocument)
                                                theDoc.DMSDocument.Closed();

                                            theDoc.SetDMSDocument(admsDoc);
                                        }
                                        ResetActiveAnnotation();
                                    }
                                }
                                else  if (theDoc.PublishAs(lil.FileName, true, 1))
                                    ResetActiveAnnotation();
                            }
                            break;
                    }
                }

                // Both refreshes run on every path that gets past the early returns, including
                // cancelled dialogs, declined registration and PublishAs returning false.
                ActiveDocumentCanvas.Refresh(true);
                RefreshDisplay();
            }
            catch (Exception ex)
            {
                // Unlike QuickImage, failures here go to the non-silent reporter and nothing is
                // returned to the caller.
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Publishes the active document as uncompressed.
        /// If DMS is active, will fill the file name from the DMS, else will open the Save As dialog.
        /// </summary>
        public void PublishUncompressed()
        {
            try
            {
                // Mirrors PublishCompressed step for step, passing false as the second PublishAs
                // argument in each of its three calls.
                Document theDoc = ActiveDocument;
                if (theDoc == null)
                    return;

                if (Core.ShowRegistration())
                {
                    string filename = theDoc.FileName;
                    lil.FileName = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + "_Published" + Path.GetExtension(filename));

                    ADMSDocument admsDoc = null;
                    // Same proposed name and the same DMS decision as in PublishCompressed: OK
                    // writes to admsDoc.LocalFileName, Retry opens lil, and any other result only
                    // refreshes.
                    DialogResult dr = Core.DMSManager.SaveAsDialog(theDoc, lil.FileName, true, true, false, out admsDoc);

                    switch (dr)
                    {
                        case DialogResult.OK:
                            if (theDoc.PublishAs(admsDoc.LocalFileName, false, 1))
                            {                            
                                // The old DMS document is closed before the new one is attached,
                                // and only when they differ, so a re-save to the same DMS document
                                // does not close it.
                                if (admsDoc != null && admsDoc.FinalizeSaveAs(false, -1))
                                {
                                    if (theDoc.DMSDocument != null && admsDoc != theDoc.DMSDocument)
                                        theDoc.DMSDocument.Closed();
                                    
                                    theDoc.SetDMSDocument(admsDoc);
                                }
                                ResetActiveAnnotation();
                            }
                            break;
                        case DialogResult.Retry:
                            if (lil.ShowDialog(lij.ParentControl) == DialogResult.OK)
                            {
                                // The SharePoint route needs both the preference and a successful
                                // SaveIfSharePoint; if either fails, the plain file path from lil
                                // is used.
                                if (PreferenceKeg.DMSTestIfSharePointPath && Core.DMSManager.SaveIfSharePoint(lil.FileName, theDoc, true, true, out admsDoc))
                                {
                                    if (theDoc.PublishAs(admsDoc.LocalFileName, false, 1))
                                    {
                                        if (admsDoc != null && admsDoc.FinalizeSaveAs(false, -1))
                                        {
                                            if (theDoc.DMSDocument != null && admsDoc != theDoc.DMSDocument)
                                                theDoc.DMSDocument.Closed();

                                            theDoc.SetDMSDocument(admsDoc);
                                        }
                                        ResetActiveAnnotation();
                                    }
                                }
                                else if (theDoc.PublishAs(lil.FileName, false, 1))
                                    ResetActiveAnnotation();
                            }
                            break;
                    }
                }


                ActiveDocumentCanvas.Refresh(true);
                RefreshDisplay();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Reverts the active document to the specified revision.
        /// </summary>
        public void Revert(int pRevision)
        {
            try
            {
                DradeZa.Document theDoc = ActiveDocument;
                if (theDoc == null)
                    return;

                if (Core.ShowRegistration())
                {
                    // Unsaved changes trigger a Continue/Cancel prompt; Cancel returns at once,
                    // skipping the RefreshDisplay at the end, while any other result continues.
                    if (theDoc.IsDirty)
                    {
                        DialogQuestion dq = new DialogQuestion();
                        dq.SetupQuestion(Resources.StrWarningRevertTitle, Resources.StrWarningRevertMsg, DialogQuestion.DialogQuestionEnum.Continue_Cancel);
                        if (dq.ShowDialog() == DialogResult.Cancel)
                            return;
                    }
                    string filename = theDoc.FileName;
                    // Proposes a name with _Rev and the revision number, e.g. plan.pdf reverted to
                    // revision 3 becomes plan_Rev3.pdf in the same folder.
                    lil.FileName = Path.Combine(Path.GetDirectoryName(filename),
                                            Path.GetFileNameWithoutExtension(filename) + "_Rev" + pRevision + Path.GetExtension(filename));

                    // RevertAs runs only when the user confirms lil with OK, and it writes to
                    // whatever path was finally chosen there.
                    DialogResult dr = lil.ShowDialog(lij.ParentControl);
                    if (dr == DialogResult.OK)
                    {
                        // ResetActiveAnnotation runs only when RevertAs reports success.
                        bool result = theDoc.RevertAs(lil.FileName, pRevision);
                        if (result)
                            ResetActiveAnnotation();
                    }
                }
                // Reached also when registration is declined or the save dialog is cancelled.
                RefreshDisplay();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Attempts to convert the input document to PDF-A format.
        /// </summary>
        public bool DocumentPDFArchive(Document pDocument, string pFilename)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            // Success is read before the using block disposes the dialog.
            using (DialogPDFA dpdfa = new DialogPDFA())
            {
                // When Init fails the dialog is never shown, but the refreshes still run and the
                // result is whatever Success holds.
                if (dpdfa.Init(pDocument, pFilename))
                {
                    dpdfa.ShowDialog(ParentControl);
                }
                // pDocument is used as given; unlike QuickImage, a null is not replaced with the
                // active document.
                Core.RefreshDocumentAndTabs(pDocument);
                Core.DoPDFARefresh(pDocument);

                return dpdfa.Success;
            }
        }

        /// <summary>
        /// Gets the SaveFileDialog.
        /// </summary>
        public SaveFileDialog SaveFileDialog
        {
            get { return lil; }
        }

        /// <summary>
        /// Configures lim, the same dialog exposed by OpenFileDialog, for one extension, shows it,
        /// and restores its title, filter and CheckFileExists afterwards. The filename is in and
        /// out: it seeds the dialog and is overwritten only when the user clicks OK.
        /// </summary>
        internal bool ShowSaveFileDialog(string pTitle, ref string filename, string pExtension)
        {
            bool result = false;

            // Saved so the finally block can put the shared dialog back for other callers even if
            // showing it throws.
            string origFilter = lim.Filter;
            string origTitle = lim.Title;
            bool origCheckFileExists = lim.CheckFileExists;

            try
            {
                if (pTitle != null)
                    lim.Title = pTitle;

                // Turned off so that a name which does not exist yet can be picked.
                lim.CheckFileExists = false;

                // pExtension must include its leading dot, because the filter label drops its
                // first character; e.g. ".PDF" becomes ".pdf" and builds "PDF Files(*.pdf)|*.pdf".
                // A null or empty extension throws here or at Substring, which the catch turns
                // into false.
                pExtension = pExtension.ToLower();

                //up date the current file name before we show the dialog.
                string currentFileName = filename;
                string fnwoe = Path.GetFileNameWithoutExtension(currentFileName);

                StringBuilder oBuilder = new StringBuilder();
                oBuilder.Append(pExtension.Substring(1).ToUpper());
                oBuilder.Append(" Files(*");
                oBuilder.Append(pExtension);
                oBuilder.Append(")|*");
                oBuilder.Append(pExtension);

                lim.Filter = oBuilder.ToString();
                // Only the bare name is preloaded, since the filter already supplies the
                // extension.
                lim.FileName = fnwoe;

                // A relative or plain name leaves the dialog's previous InitialDirectory in place.
                if (Path.IsPathRooted(currentFileName))//Check if its just the file name or full path
                    lim.InitialDirectory = Path.GetDirectoryName(currentFileName);

                // The filename is replaced only on OK; cancel leaves the caller's value unchanged
                // and returns false.
                result = lim.ShowDialog(lij.ParentControl) == DialogResult.OK;
                if (result)
                    filename = lim.FileName;
            }
            catch (Exception ex)
            {
                result = false;
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                // InitialDirectory and FileName are not restored, so they carry over to the next
                // use of lim.
                lim.Title = origTitle;
                lim.Filter = origFilter;
                lim.CheckFileExists = origCheckFileExists;
            }

            return result;
        }

        public OpenFileDialog OpenFileDialog
        {
            get { return lim; }
        }

        #region documents
        #region print
        /// <summary>
        /// Prints the active document.
        /// </summary>
        public void Print()
        {
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            try
            {
                // Requires both a context and its document; with no open document the method does
                // nothing and skips the refresh.
                DocumentContext context = ActiveDocumentContext;
                if (context != null && context.Document != null)
                {
                    // A document whose security flags forbid printing returns silently, with no
                    // message and no refresh.
                    if (!context.Document.DocSecurityFlags.CanPrint)
                        return;

                    try
                    {
                        Mirilix.Framework.Printing.PrintDialog2 dialog = new Mirilix.Framework.Printing.PrintDialog2();
                        // The dialog is seeded with the active page index, the current page
                        // selection and the canvas dimmer, and it is shown only when Init
                        // succeeds.
                        if (dialog.Init(context.Document, context.ActivePage.Index, context.GetSelectedPages(), context.DocumentCanvas.Dimmer))
                            dialog.ShowDialog(ParentControl);
                    }
                    finally
                    {
                        // The finally refreshes after every attempt, including a failed Init or an
                        // exception from the dialog, before the outer catch reports it.
                        RefreshDocument(false);
                        DoViewRefresh(ActiveDocumentView);
                    }
                }
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.ErrSilent(ex);
            }
        }

        /// <summary>
        /// Prints the selected pages of the specified document.
        /// </summary>
        public void DocumentPrintPages(Document pDoc, int pActivePageIndex, List<int> pSelectedPages)
        {
            // Opens the print dialog directly, with no input-manager reset, permission check or
            // refresh; the dimmer comes from ActiveDocumentCanvas whatever document pDoc is.
            Mirilix.Framework.Printing.PrintDialog2 dialog = new Mirilix.Framework.Printing.PrintDialog2();
            if (dialog.Init(pDoc, pActivePageIndex, pSelectedPages, ActiveDocumentCanvas.Dimmer))
            {
                dialog.ShowDialog(lij.ParentControl);
            }
        }

        public void DocumentPrintPages(List<Mirilix.Framework.Dialogs.PagesManagement.PageRangeDocItem> pPageRangeDocItems)
        {
            Mirilix.Framework.Printing.PrintDialog2 dialog = new Mirilix.Framework.Printing.PrintDialog2();
            // Init gets only the page range list, so no active page index or dimmer is passed
            // here.
            if (dialog.Init(pPageRangeDocItems))
            {
                dialog.ShowDialog(lij.ParentControl);
            }
        }

        /// <summary>
        /// Prints a document using the specified JS print parameters.
        /// </summary>
        internal bool JSDocumentPrint(Document pDoc, JSPrintParams pParams)
        {
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            try
            {
                if (pDoc != null)
                {
                    try
                    {
                        Mirilix.Framework.Printing.PrintDialog2 dialog = new Mirilix.Framework.Printing.PrintDialog2();
                        // Init uses the active page index even when pDoc is not the active
                        // document, and it passes no page selection.
                        if (dialog.Init(pDoc, ActivePage.Index, null, ActiveDocumentCanvas.Dimmer))
                        {
                            // True only when the dialog ends with OK; the finally below still
                            // refreshes before the value reaches the caller.
                            return dialog.JSShowDialog(ParentControl, pParams) == DialogResult.OK;
                        }
                    }
                    finally
                    {
                        // Refreshes whether the dialog returned, Init failed or an exception is on
                        // its way to the catch.
                        RefreshDocument(false);
                        DoViewRefresh(ActiveDocumentView);
                    }
                }
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.ErrSilent(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prints a document using the specified params.
        /// </summary>
        internal bool JSDocumentPrint(Document pDoc, bool pSilent, int pPageStart, int pPageEnd, bool pBinaryOk, bool pShrinkToFit, bool pPrintRotated, bool pFromUI, bool pAltKey)
        {
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            try
            {
                if (pDoc != null)
                {
                    try
                    {
                        Mirilix.Framework.Printing.PrintDialog2 dialog = new Mirilix.Framework.Printing.PrintDialog2();
                        // Same flow as the JSPrintParams overload, but the print options arrive as
                        // separate arguments and go unchanged to JSShowDialog.
                        if (dialog.Init(pDoc, ActivePage.Index, null, ActiveDocumentCanvas.Dimmer))
                            return dialog.JSShowDialog(ParentControl, pSilent, pPageStart, pPageEnd, pBinaryOk, pShrinkToFit, pPrintRotated, pFromUI, pAltKey) == DialogResult.OK;
                    }
                    finally
                    {
                        RefreshDocument(false);
                        DoViewRefresh(ActiveDocumentView);
                    }
                }
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.ErrSilent(ex);
                return false;
            }

            return true;
        }
        #endregion
        #endregion

        #region other
        /// <summary>
        /// Gets the Documents.
        /// </summary>
        public Documents Documents
        {
            get
            {
                return lik;
            }
        }
        #endregion

        #region Destinations - Actions
        /// <summary>
        /// Navigates to the specified destination.
        /// </summary>
        void DoDestinationAction(DradeZa.Actions.Destination pDestination)
        {
            // Destinations whose document has no open context are ignored.
            DocumentContext dc = FindDocumentContext(pDestination.Document);
            if (dc == null)
                return;

            // The context's current scale becomes the inherited scale, which the XYZ case keeps
            // when it only scrolls.
            DoDestination(pDestination, dc.Scale);
        }

        /// <summary>
        /// Performs the specified action.
        /// </summary>
        void PerformAction(DradeZa.Actions.AAction pAction, JavaScriptEvent pScriptEvent, bool pAllowChangeDoc)
        {
            // Forwards all three arguments to DoAction unchanged.
            DoAction(pAction, pScriptEvent, pAllowChangeDoc);
        }

        /// <summary>
        /// Performs the specified destination and optional child actions.
        /// </summary>
        public void DoDestination(DradeZa.Actions.Destination pDestination, float pInheritedScale)
        {
            // A destination whose document has no context is ignored too, including its
            // NextAction.
            if (pDestination == null)
                return;

            DocumentContext dc = FindDocumentContext(pDestination.Document);
            if (dc == null)
                return;
            DocumentCanvas dcanvas = dc.DocumentCanvas;

            // The page must belong to the context's document; otherwise no navigation happens, but
            // the NextAction chain below still runs.
            if (pDestination != null && pDestination.Page != null && dc.Document == pDestination.Page.Document)
            {
                switch (pDestination.DesintationType)
                {
                    case DradeZa.Actions.Destination.DestinationTypeEnu.Fit:
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitB:
                        // The page is switched before zooming, so the page fit applies to the
                        // target page.
                        dc.SetPage(pDestination.Page.Index, false);
                        dcanvas.ZoomFit(ZoomFitEnu.Page, dc);
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitH:
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitBH:
                        {
                            float top = 0.0f;
                            bool processVScroll = false;
                            // Only the first parameter, the top coordinate, is read; a missing,
                            // null or -32768 value leaves processVScroll false, which falls back
                            // to a plain width fit with no scroll.
                            float?[] paramsF = pDestination.ParamsNullable;
                            if (paramsF != null && paramsF.Length > 0)
                            {
                                if (paramsF[0] != null)
                                {
                                    top = (float)paramsF[0];
                                    processVScroll = !PDFUtil.CompareFloat(top, -32768f);
                                }
                            }

                            PointF coords = PointF.Empty;
                            if (processVScroll)
                            {
                                // On pages turned 90 or 270 degrees the scroll value goes on the X
                                // axis; e.g. top 700 gives (0, 700) at rotation 0 or 180 and (700,
                                // 0) at 90 or 270, and any other Rotate value leaves coords at (0,
                                // 0).
                                switch (pDestination.Page.Rotate)
                                {
                                    case 0:
                                    case 180:
                                        coords = new PointF(0, top);
                                        break;
                                    case 90:
                                    case 270:
                                        coords = new PointF(top, 0);
                                        break;
                                }
                            }

                            if (processVScroll)
                            {
                                // The width fit is set on the context, keeping the current scale
                                // value, before SetPage scrolls to coords.
                                dc.SetScale(dc.Scale, ZoomFitEnu.Width, false);
                                dc.SetPage(pDestination.Page.Index, coords, true);
                            }
                            else
                            {
                                // No usable top: the page is switched and then zoomed to width
                                // through the canvas instead.
                                dc.SetPage(pDestination.Page.Index, false);
                                dcanvas.ZoomFit(ZoomFitEnu.Width, dc);
                            }
                        }
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitR:
                        dc.SetPage(pDestination.Page.Index, false);
                        float[] rectCoords = pDestination.Params;
                        // Params holds two corners as x1, y1, x2, y2; e.g. [100, 200, 300, 500]
                        // yields a rectangle at (100, 200) sized 200 by 300, which is converted to
                        // screen space before zooming onto it. Fewer than four values, or null
                        // Params, throws.
                        RectangleF rectPDF = new RectangleF(rectCoords[0], rectCoords[1], rectCoords[2] - rectCoords[0], rectCoords[3] - rectCoords[1]);
                        RectangleF rectScreen = dcanvas.PDFToScreen(rectPDF, dc);
                        dcanvas.ZoomToRectangle(rectScreen, dc);
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitV:
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitBV:
                        // FitV and FitBV fit the page height, and any parameters they carry are
                        // ignored.
                        dc.SetPage(pDestination.Page.Index, false);
                        dcanvas.ZoomFit(ZoomFitEnu.Height, dc);
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
                        {
                            // XYZ params are x, y and zoom; when they are absent the point is (0,
                            // 0) and zoom stays -1. A non-null array needs at least three values.
                            float[] xyz = pDestination.Params;
                            PointF point = PointF.Empty;
                            float zoom = -1;// we're passed null to indicate that we shouldn't change the zoom level
                            if (xyz != null)
                            {
                                point = new PointF(xyz[0], xyz[1]);
                                zoom = xyz[2];
                            }

                            // Three outcomes follow. A target at the crop box's lower-left corner
                            // with zoom 1 becomes an Actual-size fit. The same corner with zoom 0
                            // or -1 scrolls at pInheritedScale and leaves early. Anything else
                            // applies zoom when positive and scrolls to the point.
                            RectangleF cropBox = pDestination.Page.CropBox;
                            //"If Zoom is 0, it is equivalent to leaving it unchanged (Not really due to code below which inits it to Actual - the code below is wrong vs Acrobat)."
                            //We now handle this case specially by performing just a scroll
                            if (PDFUtil.CompareFloat(cropBox.Left, point.X) && PDFUtil.CompareFloat(cropBox.Bottom, point.Y) && PDFUtil.CompareFloat(zoom, 1))
                            {
                                dc.SetPage(pDestination.Page.Index, false);
                                dcanvas.ZoomFit(ZoomFitEnu.Actual, dc);
                            }
                            else
                            {
                                if (PDFUtil.CompareFloat(cropBox.Left, point.X) &&
                                    PDFUtil.CompareFloat(cropBox.Bottom, point.Y) &&
                                    (PDFUtil.CompareFloat(zoom, 0) || PDFUtil.CompareFloat(zoom, -1)))
                                {
                                    // The break leaves the switch, skipping the LightRefresh path
                                    // but not the NextAction call below.
                                    dc.SetPage(pDestination.Page.Index, point, true, pInheritedScale);
                                    RefreshDisplay();
                                    break; // We don't need to refresh the view if if don't navigate
                                }

                                if (zoom > 0)
                                {
                                    // A positive zoom becomes a custom scale before navigation;
                                    // e.g. 1.5 sets Custom at 1.5 and then SetPage scrolls to the
                                    // point.
                                    dc.SetScale(zoom, ZoomFitEnu.Custom, false);
                                }

                                dc.SetPage(pDestination.Page.Index, point, true, zoom);
                                // When zoom is zero or negative, no SetScale ran above, and the
                                // canvas gets a light refresh instead.
                                if (zoom <= 0) //refresh the page
                                    dcanvas.LightRefresh(true);
                                RefreshDisplay();
                            }
                        }
                        break;
                }
            }

            // Call child actions recursively
            if (pDestination.NextAction != null)
                DoAction(pDestination.NextAction, null, false);
        }

        /// <summary>
        /// Same navigation as the overload above, but the context, rotation and crop box come from
        /// pDoc and pPage instead of the destination's own Document and Page. pDestination still
        /// supplies the type, the parameters and NextAction.
        /// </summary>
        public void DoDestination(DradeZa.Actions.Destination pDestination, Document pDoc, Page pPage, float pInheritedScale)
        {
            if (pDestination == null)
                return;

            DocumentContext dc = FindDocumentContext(pDoc);
            if (dc == null)
                return;
            DocumentCanvas dcanvas = dc.DocumentCanvas;

            // Navigation requires a non-null pPage; when it is null, only the NextAction chain
            // runs.
            if (pPage != null && dc.Document == pDoc)
            {
                switch (pDestination.DesintationType)
                {
                    case DradeZa.Actions.Destination.DestinationTypeEnu.Fit:
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitB:
                        dc.SetPage(pPage.Index, false);
                        dcanvas.ZoomFit(ZoomFitEnu.Page, dc);
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitH:
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitBH:
                        {
                            float top = 0.0f;
                            bool processVScroll = false;
                            float?[] paramsF = pDestination.ParamsNullable;
                            if (paramsF != null && paramsF.Length > 0)
                            {
                                if (paramsF[0] != null)
                                {
                                    top = (float)paramsF[0];
                                    // As above, a missing, null or -32768 first parameter falls
                                    // back to a width fit without scrolling.
                                    processVScroll = !PDFUtil.CompareFloat(top, -32768f);
                                }
                            }

                            PointF coords = PointF.Empty;
                            if (processVScroll)
                            {                                
                                // Rotation is read from pPage, not from the destination's page.
                                switch (pPage.Rotate)
                                {
                                    case 0:
                                    case 180:
                                        coords = new PointF(0, top);
                                        break;
                                    case 90:
                                    case 270:
                                        coords = new PointF(top, 0);
                                        break;
                                }
                            }

                            if (processVScroll)
                            {
                                dc.SetScale(dc.Scale, ZoomFitEnu.Width, false);
                                dc.SetPage(pPage.Index, coords, true);
                            }
                            else
                            {
                                dc.SetPage(pPage.Index, false);
                                dcanvas.ZoomFit(ZoomFitEnu.Width, dc);
                            }
                        }
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitR:
                        // The FitR rectangle comes from the destination's parameters but is mapped
                        // onto pPage through the canvas of pDoc's context.
                        dc.SetPage(pPage.Index, false);
                        float[] rectCoords = pDestination.Params;
                        RectangleF rectPDF = new RectangleF(rectCoords[0], rectCoords[1], rectCoords[2] - rectCoords[0], rectCoords[3] - rectCoords[1]);
                        RectangleF rectScreen = dcanvas.PDFToScreen(rectPDF, dc);
                        dcanvas.ZoomToRectangle(rectScreen, dc);
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitV:
                    case DradeZa.Actions.Destination.DestinationTypeEnu.FitBV:
                        dc.SetPage(pPage.Index, false);
                        dcanvas.ZoomFit(ZoomFitEnu.Height, dc);
                        break;
                    case DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
                        {
                            float[] xyz = pDestination.Params;
                            PointF point = PointF.Empty;
                            float zoom = -1;// we're passed null to indicate that we shouldn't change the zoom level
                            if (xyz != null)
                            {
                                point = new PointF(xyz[0], xyz[1]);
                                zoom = xyz[2];
                            }

                            // The corner tests use pPage's crop box, so the same XYZ parameters
                            // can take different branches on a different page.
                            RectangleF cropBox = pPage.CropBox;
                            //"If Zoom is 0, it is equivalent to leaving it unchanged (Not really due to code below which inits it to Actual - the code below is wrong vs Acrobat)."
                            //We now handle this case specially by performing just a scroll
                            if (PDFUtil.CompareFloat(cropBox.Left, point.X) && PDFUtil.CompareFloat(cropBox.Bottom, point.Y) && PDFUtil.CompareFloat(zoom, 1))
                            {
                                dc.SetPage(pPage.Index, false);
                                dcanvas.ZoomFit(ZoomFitEnu.Actual, dc);
                            }
                            else
                            {
                                if (PDFUtil.CompareFloat(cropBox.Left, point.X) &&
                                    PDFUtil.CompareFloat(cropBox.Bottom, point.Y) &&
                                    (PDFUtil.CompareFloat(zoom, 0) || PDFUtil.CompareFloat(zoom, -1)))
                                {
                                    // Scroll-only case: it keeps pInheritedScale and exits the
                                    // switch before any zoom change.
                                    dc.SetPage(pPage.Index, point, true, pInheritedScale);
                                    RefreshDisplay();
                                    break; // We don't need to refresh the view if if don't navigate
                                }

                                if (zoom > 0)
                                {
                                    // As in the first overload, only a positive zoom changes the
                                    // context scale before the page change.
                                    dc.SetScale(zoom, ZoomFitEnu.Custom, false);
                                }

                                dc.SetPage(pPage.Index, point, true, zoom);
                                if (zoom <= 0) //refresh the page
                                    dcanvas.LightRefresh(true);
                                RefreshDisplay();
                            }
                        }
                        break;
                }
            }

            // Call child actions recursively
            if (pDestination.NextAction != null)
                DoAction(pDestination.NextAction, null, false);
        }
        #endregion
    }
}
