/*
 * Implements Redline's save-as and export paths. SaveAs builds the filter list and default name
 * for the shared lil save dialog from the requested format, may route the choice through the DMS
 * manager, then picks an image, text, FDF, CSV/XML, office or PDF writer from the chosen file
 * extension. The dialog's Filter, DefaultExt and, on request, InitialDirectory are captured first
 * and restored in finally, so one dialog instance serves every caller. SaveMarkupsOnly and
 * AppendBlankPages build a blank-page copy that carries only the markups, SaveAsText and
 * SaveAsOffice write text or pass a temporary PDF to an external exporter process,
 * QuickImageCurrent asks for a single image name, and OpenExported opens office outputs
 * afterwards.
 */
namespace Mirilix.Framework
{
    using Mirilix.Fonts;
    using Mirilix.Framework.Cache;
    using Mirilix.Framework.DMS;
    using Mirilix.Framework.DocumentPage;
    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.Dock;
    using Mirilix.Framework.Dock.UI;
    using Mirilix.Framework.Enumerations;
    using Mirilix.Framework.Tabs;
    using Mirilix.Framework.View;
    using Mirilix.Framework.View.Input;
    using DradeZa;
    using DradeZa.Annots;
    using DradeZa.Database;
    using DradeZa.FDF;
    using DradeZa.Forms;
    using DradeZa.Util;
    using Mirilix.Properties;
    using Mirilix.Registration;
    using Mirilix.Utilities;
    using Mirilix.Utilities.Features;
    using Mirilix.Utilities.Graphics;
    using Mirilix.Utilities.Tools;
    using Mirilix.Utilities.Types;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Design;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    public partial class Redline
    {
        /// <summary>
        /// Saves the specified document
        /// </summary> 
        /// <param name="pDocument">Document To Save</param>
        /// <param name="pSaveAsType">File format type used to save document</param>
        /// <param name="pPrompt">Prompts for save file</param>
        /// <param name="pFileName">If not prompting, uses this for the save file name and type. If prompting, uses this for the default save file name.</param>
        /// <param name="pFDFNoPassword">Only used for exporting form fields. If false the exporter is asked for a FDF password, which is only
        /// needed when the file is encrypted with an open password.</param>
        /// <param name="pFDFFieldList">Only used for exporting form fields. Pass on list of fields for which to export fields.</param>
        /// <param name="pSelectedPages">Only used for exporting selected pages.</param>
        /// <param name="pMarkupsOnly">Only used for exporting markup only cross-platform.</param>
        /// <returns>bool value represents successful save.</returns>
        public bool SaveAs(Document pDocument, SaveAsType pSaveAsType, bool pPrompt, string pFileName, bool pFDFNoPassword, List<string> pFDFFieldList, List<int> pSelectedPages, bool pMarkupsOnly, bool pUseActiveDMS, bool pDisableDMS, bool pRestoreDirectory)
        {
            // Returns before any dialog state is captured, so an early false here leaves the lil
            // dialog untouched and needs no cleanup in finally.
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return false;
            }

            // Stays false on every path that does not reach a writer: a null document, a declined
            // redaction warning, a cancelled dialog, a declined registration or any exception.
            bool result = false;
            // Filter and DefaultExt are always put back in finally, and InitialDirectory only when
            // pRestoreDirectory is set. FilterIndex and FileName are set below and are not
            // restored, so the next use of the dialog starts from those values.
            string savedFilter = lil.Filter;
            string savedDefaultExt = lil.DefaultExt;
            string savedInitialDirectory = lil.InitialDirectory;

            try
            {
                // A null document skips all work and returns false. The finally block still runs,
                // but the dialog fields have not changed at that point.
                if (pDocument != null)
                {
                    // Give the user a chance to know if they can save as a PDF with all these unsaved markups...
                    DockTabMarkup markupsTab = Core.DockTabs["Markups"] as DockTabMarkup;

                    // If redaction markups have not been applied yet, the user must confirm.
                    // Answering No returns false before any file name is worked out.
                    if (markupsTab.ContainsRedactMarkup)
                    {
                        DialogQuestion dialogRedactSaveWarn = new DialogQuestion();
                        dialogRedactSaveWarn.SetupQuestion(Resources.StrUnappliedRedactions, Resources.WarnStrRedactAnnotSave, DialogQuestion.DialogQuestionEnum.Yes_No);

                        dialogRedactSaveWarn.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
                        // The answer is stored before Dispose, so the dialog can be released
                        // whatever the user picked.
                        DialogResult answer = dialogRedactSaveWarn.ShowDialog();
                        dialogRedactSaveWarn.Dispose();
                        if (answer == DialogResult.No)
                            return false;
                    }

                    // Setup local variables
                    string origPathName = (pFileName == null) ? pDocument.FileName : pFileName;
                    // saveFilename is the name offered to the DMS dialog. It is set to null below
                    // for formats that must skip that dialog, while saveName is what goes into the
                    // local dialog's FileName.
                    string saveFilename = origPathName;
                    // Only the bare name is kept. For example, C:\docs\report.pdf gives report,
                    // which the switch below may extend with _data, or turn back into a full path
                    // when there is no prompt.
                    string saveName = Path.GetFileNameWithoutExtension(origPathName);
                    // Office formats need a container that is not Reader, an edition other than
                    // REDUCED, a full export rather than markups only, and the OfficeExport
                    // feature. When any of these is missing, the office filter entries and office
                    // FilterIndex values are not used.
                    bool allowOffice = !Container.Reader && Edition != EditionEnum.REDUCED && !pMarkupsOnly && PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.OfficeExport);

                    // Create the filter and defaults for the save dialog
                    StringBuilder strBuild = new StringBuilder();
                    // Forms exports replace this with .fdf. Every other format keeps the dialog's
                    // previous default extension.
                    string defaultExt = savedDefaultExt;
                    switch (pSaveAsType)
                    {
                        // FORMS offers FDF, CSV and XML in one dialog, so the extension the user
                        // picks decides later whether FDFDocument or FormData writes the file.
                        case SaveAsType.FORMS:
                            strBuild.Append(Resources.StrFilterFDF);
                            strBuild.Append("|" + Resources.StrFilterCSVonly);
                            strBuild.Append("|" + Resources.StrFilterXML);
                            defaultExt = ".fdf";
                            // The _data suffix is added only when no name was passed in, so an
                            // explicit name keeps its base. With pFileName null and a document at
                            // C:\docs\report.pdf, saveFilename becomes C:\docs\report_data.fdf.
                            if (string.IsNullOrEmpty(pFileName))
                                saveName += "_data";
                            saveFilename = Path.Combine(Path.GetDirectoryName(origPathName), saveName + ".fdf");
                            // Without a prompt the dialog is never shown, but lil.FileName is
                            // still read back as the save path later, so saveName must already
                            // hold the full path.
                            if (!pPrompt)
                                saveName = saveFilename;
                            break;
                        // All three FDF variants share one FDF-only filter. Which Export flags are
                        // passed is decided later from pSaveAsType, not from the dialog.
                        case SaveAsType.FDF_ANNOTS:
                        case SaveAsType.FDF_FORMS:
                        case SaveAsType.FDF_FORMS_AND_ANNOTS:
                            strBuild.Append(Resources.StrFilterFDF);
                            defaultExt = ".fdf";
                            if (string.IsNullOrEmpty(pFileName))
                                saveName += "_data";
                            saveFilename = Path.Combine(Path.GetDirectoryName(origPathName), saveName + ".fdf");
                            if (!pPrompt)
                                saveName = saveFilename;
                            break;
                        // PDF, PDF/A, image, text and office exports all start from the PDF filter
                        // entry. When prompting, they may get the extra entries appended below.
                        default:
                            strBuild.Append(Resources.StrFilterPDF);
                            // Without a prompt, the else branch of this test sets saveName to the
                            // full target path: source folder, base name and .pdf. So
                            // C:\docs\report.pdf stays as it is, and a pFileName of
                            // C:\out\plan.xyz becomes C:\out\plan.pdf. An image or office
                            // pSaveAsType without a prompt therefore does not pick its own writer.
                            if (pPrompt)
                            {
                                // The extra entries and a preselected FilterIndex are set up only
                                // outside Reader and when copying is allowed. Otherwise the dialog
                                // lists only the PDF entry.
                                if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy)
                                {
                                    // Each FilterIndex is the one-based position of its format in
                                    // the list appended below: 1 PDF, 2 PDF/A, 3 text, 4 TIFF, 5
                                    // JPEG, 6 PNG, 7 GIF, 8 Bitmap, then 9 to 15 for the office
                                    // formats in their append order.
                                    switch (pSaveAsType)
                                    {
                                        case SaveAsType.PDFA:
                                            lil.FilterIndex = 2;
                                            break;
                                        case SaveAsType.BMP:
                                            lil.FilterIndex = 8;
                                            // A null saveFilename keeps the DMS dialog from being
                                            // offered, which leaves result2 at Retry so the local
                                            // dialog is shown. This happens for BMP, GIF, JPEG and
                                            // PNG, for HTML when office is allowed, and for TIFF
                                            // without multi-page output.
                                            saveFilename = null;
                                            break;
                                        case SaveAsType.GIF:
                                            lil.FilterIndex = 7;
                                            saveFilename = null;
                                            break;
                                        case SaveAsType.JPEG:
                                            lil.FilterIndex = 5;
                                            saveFilename = null;
                                            break;
                                        case SaveAsType.PNG:
                                            lil.FilterIndex = 6;
                                            saveFilename = null;
                                            break;
                                        case SaveAsType.TIFF:
                                            lil.FilterIndex = 4;
                                            // Only a multi-page TIFF is written as one file, so
                                            // only then is a .tif name kept for the DMS dialog.
                                            if (PreferenceKeg.ExportCreateMultiPageTIFFs)
                                                saveFilename = Path.ChangeExtension(saveFilename, ".tif");
                                            else
                                                saveFilename = null;
                                            break;
                                        case SaveAsType.TXT:
                                            // When this check or one of the allowOffice checks
                                            // below fails, FilterIndex keeps whatever value the
                                            // dialog last had, and saveFilename keeps the source
                                            // name.
                                            if (!pMarkupsOnly)
                                            {
                                                lil.FilterIndex = 3;
                                                saveFilename = Path.ChangeExtension(saveFilename, ".txt");
                                            }
                                            break;
                                        case SaveAsType.DOCX:
                                            if (allowOffice)
                                            {
                                                lil.FilterIndex = 9;
                                                saveFilename = Path.ChangeExtension(saveFilename, ".docx");
                                            }
                                            break;
                                        case SaveAsType.DOC:
                                            if (allowOffice)
                                            {
                                                lil.FilterIndex = 10;
                                                saveFilename = Path.ChangeExtension(saveFilename, ".doc");
                                            }
                                            break;
                                        case SaveAsType.RTF:
                                            if (allowOffice)
                                            {
                                                lil.FilterIndex = 11;
                                                saveFilename = Path.ChangeExtension(saveFilename, ".rtf");
                                            }
                                            break;
                                        case SaveAsType.HTML:
                                            if (allowOffice)
                                            {
                                                lil.FilterIndex = 12;
                                                saveFilename = null;
                                            }
                                            break;
                                        case SaveAsType.XLSX:
                                            if (allowOffice)
                                            {
                                                lil.FilterIndex = 13;
                                                saveFilename = Path.ChangeExtension(saveFilename, ".xlsx");
                                            }
                                            break;
                                        case SaveAsType.XLS:
                                            if (allowOffice)
                                            {
                                                lil.FilterIndex = 14;
                                                saveFilename = Path.ChangeExtension(saveFilename, ".xls");
                                            }
                                            break;
                                        case SaveAsType.PPTX:
                                            if (allowOffice)
                                            {
                                                lil.FilterIndex = 15;
                                                saveFilename = Path.ChangeExtension(saveFilename, ".pptx");
                                            }
                                            break;
                                        // Plain PDF, and any type not listed above, selects the
                                        // first entry.
                                        default:
                                            lil.FilterIndex = 1;
                                            break;
                                    }

                                    // The text entry is left out for markups only and for documents that
                                    // cannot be copied, so every entry after PDF/A moves up one.
                                    if (lil.FilterIndex > 2)
                                        if (pMarkupsOnly || !pDocument.DocSecurityFlags.CanCopy)
                                            --lil.FilterIndex;

                                    // The entries appended here must stay in the order the
                                    // FilterIndex values above assume. For example, with markups
                                    // only, a JPEG request first gets index 5, which the decrement
                                    // above lowers to 4, the JPEG position once the text entry is
                                    // left out.
                                    if (!Container.Reader)
                                    {
                                        // We don't need to check for copy/print access since this is done in setup
                                        strBuild.Append("|PDF/A|*.pdf");
                                        // Leaving out this entry is what shifts every later index,
                                        // so this condition must stay in step with the decrement
                                        // above.
                                        if (!pMarkupsOnly && pDocument.DocSecurityFlags.CanCopy)
                                            strBuild.Append("|" + Resources.StrFilterText);
                                        strBuild.Append("|TIFF|*.tif;*.tiff");
                                        strBuild.Append("|JPEG|*.jpg;*.jpeg;*.jpe;*.jfif");
                                        strBuild.Append("|PNG|*.png");
                                        strBuild.Append("|GIF|*.gif");
                                        strBuild.Append("|Bitmap|*.bmp");
                                        if (allowOffice)
                                        {
                                            strBuild.Append("|" + Resources.StrFilterWordDocument);
                                            strBuild.Append("|" + Resources.StrFilterWord97Document);
                                            strBuild.Append("|" + Resources.StrFilterRichText);
                                            strBuild.Append("|HTML (*.htm)|*.htm");
                                            strBuild.Append("|" + Resources.StrFilterExcelWorkbook);
                                            strBuild.Append("|" + Resources.StrFilterExcel97Workbook);
                                            strBuild.Append("|" + Resources.StrFilterPowerPointPresentation);
                                        }
                                    }
                                }
                            }
                            else
                                saveName = Path.Combine(Path.GetDirectoryName(origPathName), saveName + ".pdf");
                            break;
                    }

                    // The filter and default extension are written before either dialog can be
                    // shown, and finally restores the saved values.
                    lil.Filter = strBuild.ToString();
                    lil.DefaultExt = defaultExt;

                    //Check doc for unsaved changes before saving 
                    if (pDocument.IsDirtyNoOverride || pDocument.IsRemote || pMarkupsOnly || (pSaveAsType != SaveAsType.PDF))
                    {
                        // Registration is checked once here for every format in this branch, which
                        // is why SaveAsText is called below with pCheckRegistration false.
                        if (Core.ShowRegistration())
                        {
                            lil.FileName = saveName;
                            // The initial folder follows the source only when the path is rooted.
                            // A bare or relative name leaves the dialog's current folder in place.
                            if (Path.IsPathRooted(origPathName))
                                lil.InitialDirectory = Path.GetDirectoryName(origPathName);

                            // Gotta save! 
                            DialogResult result2 = DialogResult.Retry;
                            // In result2, Retry means the local save dialog must decide, OK means
                            // the DMS dialog has already picked a target in pNewDMSDocument, and
                            // any other value cancels the save. pNewDMSDocument stays null unless
                            // the DMS dialog or the SharePoint check fills it.
                            ADMSDocument pNewDMSDocument = null;
                            // A check-in is requested only for PDF/A, and only when the document
                            // belongs to a DMS document that can be edited.
                            bool checkIn = (pSaveAsType == SaveAsType.PDFA && pDocument.DMSDocument != null && pDocument.DMSDocument.CanEdit(false));

                            // With DMS disabled, with no prompt, or with saveFilename cleared
                            // above, the DMS dialog is never shown and result2 stays Retry.
                            if (pDisableDMS)
                                result2 = DialogResult.Retry; // Skip DMS stuff
                            else
                                if (pPrompt && saveFilename != null)
                                    result2 = Core.DMSManager.SaveAsDialog(pDocument, saveFilename, checkIn, checkIn, pUseActiveDMS, out pNewDMSDocument);

                            // the user clicked OK in the save dialog   
                            if (!pPrompt || result2 == DialogResult.OK || (result2 == DialogResult.Retry && lil.ShowDialog(this.lij.ParentControl) == DialogResult.OK))
                            {
                                // A path picked in the local dialog may still point to SharePoint.
                                // This is tested only for .pdf names and only when the preference
                                // asks for it, and the test may fill pNewDMSDocument.
                                if (result2 == DialogResult.Retry && PreferenceKeg.DMSTestIfSharePointPath && Path.GetExtension(lil.FileName).ToLower() == ".pdf")
                                    Core.DMSManager.SaveIfSharePoint(lil.FileName, pDocument, false, false, out pNewDMSDocument);
                                
                                // A DMS target is written through its local file, so the extension
                                // of that file, not the name typed in the dialog, drives the
                                // switch below.
                                if(pNewDMSDocument == null)
                                    saveName = lil.FileName;
                                else 
                                    saveName = pNewDMSDocument.LocalFileName;

                                // Records whether the output is the document itself as PDF. Below,
                                // this decides whether the document is tied to the new DMS
                                // document or the DMS document is only offered for check-in.
                                bool isPDF = false;

                                // The writer is chosen from the extension of the chosen name, so
                                // the dialog filter only suggests a format. Any name not listed
                                // here, such as .pdf or an unknown extension, goes to the PDF
                                // writer.
                                switch (Path.GetExtension(saveName).ToLower())
                                {
                                    case ".bmp":
                                    case ".png":
                                    case ".gif":
                                    case ".tif":
                                    case ".tiff":
                                    case ".jpg":
                                    case ".jpe":
                                    case ".jpeg":
                                    case ".jfif":
                                        // since this is actually the same permission as Access Copy For
                                        // this is questionable.  But for now we'll trust the opposite of
                                        // the rule that export dialog uses, which is if you have copy
                                        // you also have print. 
                                        if (!Container.Reader && (pDocument.DocSecurityFlags.CanCopy ||
                                           pDocument.DocSecurityFlags.CanPrint))
                                        {
                                            // Image export needs copy or print permission outside
                                            // Reader. pSelectedPages and saveName are passed
                                            // through unchanged, and the flag is true except for
                                            // markups-only exports.
                                            result = QuickImage(pDocument, pSelectedPages, !pMarkupsOnly, saveName);
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ErrPermissionRequiredToSaveAsImage);
                                            result = false;
                                        }
                                        break;
                                    case ".txt":
                                        // Text export needs copy permission outside Reader.
                                        // Without it, an error message is shown and result stays
                                        // false.
                                        if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy)
                                        {
                                            // Registration has already been shown above, so
                                            // SaveAsText is told not to show it again.
                                            result = SaveAsText(pDocument, pSelectedPages, saveName, false);
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ErrPermissionRequiredToSaveAsText);
                                            result = false;
                                        }
                                        break;
                                    case ".fdf":
                                        // FDF, CSV and XML exports all need form-fill permission,
                                        // whatever pSaveAsType asks for.
                                        if (pDocument.DocSecurityFlags.CanFillFormFields)
                                        {
                                            FDFDocument fdfDocument = new FDFDocument(pDocument);
                                            // The second and third Export arguments are (false,
                                            // true) for FDF_ANNOTS, (true, false) for FORMS and
                                            // FDF_FORMS, and (true, true) for
                                            // FDF_FORMS_AND_ANNOTS. Any other pSaveAsType leaves
                                            // result false even though an .fdf name was accepted.
                                            switch (pSaveAsType)
                                            {
                                                case SaveAsType.FDF_ANNOTS: result = fdfDocument.Export(saveName, false, true, pFDFNoPassword, false, pFDFFieldList, false); break;
                                                case SaveAsType.FORMS: result = fdfDocument.Export(saveName, true, false, pFDFNoPassword, false, pFDFFieldList, false); break;
                                                case SaveAsType.FDF_FORMS: result = fdfDocument.Export(saveName, true, false, pFDFNoPassword, false, pFDFFieldList, false); break;
                                                case SaveAsType.FDF_FORMS_AND_ANNOTS: result = fdfDocument.Export(saveName, true, true, pFDFNoPassword, false, pFDFFieldList, false); break;
                                            }
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ErrPermissionRequiredToExportFormFields);
                                            result = false;
                                        }
                                        break;
                                    case ".csv":
                                    case ".xml":
                                        if (pDocument.DocSecurityFlags.CanFillFormFields)
                                        {
                                            // A new FormData holds only this document, and its
                                            // Export also receives lik and the chosen path.
                                            FormData fd = new FormData();
                                            fd.AddDocument(pDocument);
                                            result = fd.Export(lik, saveName);
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ErrPermissionRequiredToExportFormFields);
                                            result = false;
                                        }
                                        break;
                                    case ".docx":
                                    case ".doc":
                                    case ".rtf":
                                    case ".htm":
                                    case ".xlsx":
                                    case ".xls":
                                    case ".pptx":
                                        // Office export needs copy permission and CanEditNoDMS
                                        // outside Reader. SaveAsOffice checks copy and
                                        // CanEditNoDMS again itself.
                                        if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy && pDocument.DocSecurityFlags.CanEditNoDMS)
                                        {
                                            // Without allowOffice this returns false with no
                                            // message, unlike a permission failure, which shows an
                                            // error.
                                            if (allowOffice)
                                                result = SaveAsOffice(pDocument, pSelectedPages, saveName);
                                            else
                                                result = false;
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ErrPermissionRequiredToExportDocument);
                                            result = false;
                                        }
                                        break;
                                    default:                                        
                                        // Every extension not listed above ends up here. isPDF is
                                        // set before the writers run and stays set even if they
                                        // fail.
                                        isPDF = true;
                                        // A page selection is written by extracting those pages
                                        // straight to saveName. The new file is then opened and
                                        // replaces pDocument, so the PDF/A step and the DMS
                                        // handling below work on the extracted document.
                                        if (pSelectedPages != null)
                                        {
                                            List<string> paths = new List<string>();
                                            paths.Add(saveName);

                                            if (ExtractPages(pDocument, pSelectedPages, null, paths, false, -1, null, false, true))
                                            {
                                                Documents.DocumentOpenResultEnu openResult;
                                                pDocument = Documents.Open(saveName, out openResult);
                                                result = openResult == Documents.DocumentOpenResultEnu.Success;
                                                // With a prompt, PDF/A is whatever the user picked
                                                // in the dialog (entry 2). Without a prompt, it
                                                // comes from pSaveAsType.
                                                if (result && (pPrompt ? lil.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA)) // PDF/A
                                                    result = Core.DocumentPDFArchive(pDocument, saveName);
                                            }
                                        }
                                        else if (pMarkupsOnly)
                                        {
                                            // Markups-only export is skipped in Reader, leaving
                                            // result false. Otherwise pDocument becomes the
                                            // blank-page document that SaveMarkupsOnly built and
                                            // saved.
                                            if (!Container.Reader)
                                            {
                                                pDocument = SaveMarkupsOnly(pDocument, saveName);
                                                result = true;
                                                if (pPrompt ? lil.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA) // PDF/A
                                                    result = Core.DocumentPDFArchive(pDocument, saveName);
                                            }
                                        }
                                        else if (pPrompt ? lil.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA) // PDF/A
                                        {
                                            // PDF/A conversion writes the archive file to saveName
                                            // in place of a normal save.
                                            result = Core.DocumentPDFArchive(pDocument, saveName);
                                        }
                                        else
                                        {
                                            // A plain PDF save writes the whole document with the
                                            // preferred save mode and reports progress through the
                                            // active view's canvas.
                                            result = pDocument.SaveAs(saveName, PreferenceKeg.DocumentSaveMode, ActiveDocumentView.DocumentCanvas.ProgressID);
                                        }
                                        break;
                                }
                                //--- If the document was saved to the DMS store, print confirmation and clear DSMode so future Saves don't continue using the DMS mode 
                                if (result)
                                {
                                    // DMS work happens only after a successful write, and only
                                    // when a new DMS target was chosen or the document already has
                                    // a DMS document.
                                    if (pNewDMSDocument != null || pDocument.DMSDocument != null)
                                    {
                                        if (isPDF)
                                        {
                                            // if we're not saving as a PDF, then don't muck up existing 
                                            // DMS document and leave it in its current state
                                            bool skipSetDMS = false;
                                            bool finalizeSaved = true;
                                            // Let the new DMS document finalize itself with the new path.  If it isn't the same
                                            // as the to-be-current DMS document. (If they are the same the handler for the SetPath
                                            // will fix up the docview anyway, and we'll call Document.SetDMSDocument further down)
                                            if (pNewDMSDocument != null)
                                            {
                                                // When skipSetDMS is true, both FinalizeSaveAs and
                                                // SetDMSDocument are left out.
                                                skipSetDMS = pDocument.DMSDocument == pNewDMSDocument;
                                                if (!skipSetDMS)
                                                    finalizeSaved = pNewDMSDocument.FinalizeSaveAs(pNewDMSDocument == pDocument.DMSDocument);
                                            }
                                            // If finalizing fails, the document keeps its previous
                                            // DMS document. Otherwise the previous one is closed
                                            // when it differs, and the document is tied to
                                            // pNewDMSDocument. When that is null, a plain local
                                            // PDF save detaches the document from its old DMS
                                            // document.
                                            if (finalizeSaved && !skipSetDMS)
                                            {
                                                if (pDocument.DMSDocument != null && pNewDMSDocument != pDocument.DMSDocument)
                                                    pDocument.DMSDocument.Closed();
                                                pDocument.SetDMSDocument(pNewDMSDocument);
                                            }
                                        }
                                        else // the document wasn't saved as a PDF or checked out, so prompt to keep the DMS doc checked out
                                        {
                                            // Non-PDF outputs leave the document's own DMS
                                            // document as it is. Only a newly chosen target is
                                            // offered the check-in comment dialog.
                                            if (pNewDMSDocument != null)
                                                pNewDMSDocument.CheckInCommentDlg();
                                        }
                                    }

                                }

                                // Runs once the save path is known, even when result is false.
                                // OpenExported itself acts only on office extensions.
                                OpenExported(saveName);
                            }
                        }                     
                        // The display is refreshed whether or not the user saved, including after
                        // a declined registration.
                        RefreshDisplay();
                    }
                    else // we saving a file that isn't dirty and doesn't require additional processing
                    {
                        // This branch handles a clean, local, full PDF save. The dialog is
                        // prepared the same way, but registration is checked per format below, and
                        // not at all for the PDF copy.
                        lil.FileName = saveName;
                        if (Path.IsPathRooted(origPathName))
                            lil.InitialDirectory = Path.GetDirectoryName(origPathName);

                        ADMSDocument pNewDMSDocument = null;
                        // Gotta save! 
                        DialogResult result2 = DialogResult.Retry;
                        // No check-in is requested here. The same rules as above decide whether
                        // the DMS dialog is shown.
                        if (!pDisableDMS)
                        {
                            if (pPrompt && saveFilename != null)
                                result2 = Core.DMSManager.SaveAsDialog(pDocument, saveFilename, false, false, pUseActiveDMS, out pNewDMSDocument);
                        }

                        // the user clicked OK in the save dialog   
                        if (!pPrompt || result2 == DialogResult.OK || (result2 == DialogResult.Retry && lil.ShowDialog(this.lij.ParentControl) == DialogResult.OK))
                        {
                            if (result2 == DialogResult.Retry && PreferenceKeg.DMSTestIfSharePointPath && Path.GetExtension(lil.FileName).ToLower() == ".pdf")
                                Core.DMSManager.SaveIfSharePoint(lil.FileName, pDocument, false, false, out pNewDMSDocument);

                            if (pNewDMSDocument == null)
                                saveName = lil.FileName;
                            else
                                saveName = pNewDMSDocument.LocalFileName;

                            bool isPDF = false;

                            switch (Path.GetExtension(saveName).ToLower())
                            {
                                case ".bmp":
                                case ".png":
                                case ".gif":
                                case ".tif":
                                case ".tiff":
                                case ".jpg":
                                case ".jpe":
                                case ".jpeg":
                                case ".jfif":
                                    if (!Container.Reader && (pDocument.DocSecurityFlags.CanCopy ||
                                       pDocument.DocSecurityFlags.CanPrint))
                                    {
                                        // Here registration is checked per format, after the
                                        // permission test. Declining it returns false without an
                                        // error message.
                                        if (Core.ShowRegistration())
                                            result = QuickImage(pDocument, pSelectedPages, !pMarkupsOnly, saveName);
                                        else
                                            result = false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ErrPermissionRequiredToSaveAsImage);
                                        result = false;
                                    }
                                    break;
                                case ".txt":
                                    if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy)
                                    {
                                        // Registration is checked here, and SaveAsText is also
                                        // told to check it.
                                        if (Core.ShowRegistration())
                                            result = SaveAsText(pDocument, pSelectedPages, saveName, true);
                                        else
                                            result = false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ErrPermissionRequiredToSaveAsText);
                                        result = false;
                                    }
                                    break;
                                case ".fdf":
                                    if (pDocument.DocSecurityFlags.CanFillFormFields)
                                    {
                                        if (Core.ShowRegistration())
                                        {
                                            FDFDocument fdfDocument = new FDFDocument(pDocument);
                                            switch (pSaveAsType)
                                            {
                                                case SaveAsType.FDF_ANNOTS: result = fdfDocument.Export(saveName, false, true, pFDFNoPassword, false, pFDFFieldList, false); break;
                                                case SaveAsType.FORMS: result = fdfDocument.Export(saveName, true, false, pFDFNoPassword, false, pFDFFieldList, false); break;
                                                case SaveAsType.FDF_FORMS: result = fdfDocument.Export(saveName, true, false, pFDFNoPassword, false, pFDFFieldList, false); break;
                                                case SaveAsType.FDF_FORMS_AND_ANNOTS: result = fdfDocument.Export(saveName, true, true, pFDFNoPassword, false, pFDFFieldList, false); break;
                                            }
                                        }
                                        else
                                            result = false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ErrPermissionRequiredToExportFormFields);
                                        result = false;
                                    }
                                    break;
                                case ".csv":
                                case ".xml":
                                    if (pDocument.DocSecurityFlags.CanFillFormFields)
                                    {
                                        if (Core.ShowRegistration())
                                        {
                                            FormData fd = new FormData();
                                            fd.AddDocument(pDocument);
                                            result = fd.Export(lik, saveName);
                                        }
                                        else
                                            result = false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ErrPermissionRequiredToExportFormFields);
                                        result = false;
                                    }
                                    break;
                                case ".docx":
                                case ".doc":
                                case ".rtf":
                                case ".htm":
                                case ".xlsx":
                                case ".xls":
                                case ".pptx":
                                    // In this branch, edit permission for office export is checked
                                    // with CanEdit.
                                    if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy && pDocument.DocSecurityFlags.CanEdit)
                                    {
                                        if (Core.ShowRegistration() && allowOffice)
                                            result = SaveAsOffice(pDocument, pSelectedPages, saveName);
                                        else
                                            result = false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ErrPermissionRequiredToExportDocument);
                                        result = false;
                                    }
                                    break;
                                default:
                                    isPDF = true;
                                    // PDF/A again follows the dialog entry when prompting, and
                                    // pSaveAsType otherwise.
                                    if (pPrompt ? lil.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA) // PDF/A
                                    {
                                        result = Core.DocumentPDFArchive(pDocument, saveName);
                                    }
                                    else
                                    {
                                        // The document has no unsaved changes in this branch, so
                                        // its file is copied to saveName rather than written
                                        // again.
                                        result = pDocument.CopyTo(saveName);
                                    }
                                    // In this branch, only the PDF case refreshes the display.
                                    RefreshDisplay();
                                    break;
                            }

                            if (result)
                            {
                                //--- If the document was saved to the DMS store, print confirmation and clear DSMode so future Saves don't continue using the DMS mode 
                                if (pNewDMSDocument != null || pDocument.DMSDocument != null)
                                {
                                    if (isPDF)
                                    {
                                        // Unlike the branch above, FinalizeSaveAs is always called
                                        // with false, and nothing is skipped when the new DMS
                                        // document is already the current one.
                                        bool finalizeSaved = true;
                                        if (pNewDMSDocument != null)
                                            finalizeSaved = pNewDMSDocument.FinalizeSaveAs(false);
                                        if (finalizeSaved)
                                        {
                                            // As in the branch above, the old DMS document is
                                            // closed if it differs, and the document moves to
                                            // pNewDMSDocument, or to none when that is null.
                                            if (pDocument.DMSDocument != null && pNewDMSDocument != pDocument.DMSDocument)
                                                pDocument.DMSDocument.Closed();
                                            pDocument.SetDMSDocument(pNewDMSDocument);
                                        }
                                    }
                                    else if (pNewDMSDocument != null)
                                    {
                                        pNewDMSDocument.CheckInCommentDlg();
                                    }
                                }
                            }

                            // Called once a path is known, whatever the result. Only office
                            // extensions are acted on.
                            OpenExported(saveName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the dialogs, DMS calls or writers is reported and turns into
                // false. The dialog fields are still restored in finally.
                result = false;
                PDFUtil.Report.Err(e);
            }
            finally
            {
                // Restore our save file dialog to its previous UI state
                lil.Filter = savedFilter;
                lil.DefaultExt = savedDefaultExt;
                // With pRestoreDirectory false, the folder set or chosen during this call stays in
                // the dialog for the next save.
                if (pRestoreDirectory)
                    lil.InitialDirectory = savedInitialDirectory;
            }
            return result;
        }

        /// <summary>
        /// Builds a document of blank pages sized like the pages of the specified document,
        /// imports its markups and saves it to the specified path.
        /// </summary>
        /// <returns>The new document, or null if it could not be created.</returns>
        private Document SaveMarkupsOnly(Document pDocument, string pPath)
        {
            try
            {
                // lik supplies the new empty document that receives the blank pages and the
                // imported markups.
                Document markupsDocument = lik.CreateNewDocument();
                if (markupsDocument != null)
                {
                    // The -1 sizes match no page, so the first page always starts a new run. That
                    // first AppendBlankPages call has a count of 0 and inserts nothing.
                    float width = -1f;
                    float height = -1f;
                    int count = 0;

                    // Group runs of equally sized pages into one insert each
                    foreach (Page page in pDocument.DocCatalog.Pages)
                    {
                        // Sizes are divided by 72, the number of PDF points per inch, and a run of
                        // equal sizes is counted rather than inserted one page at a time. For
                        // example, Letter, Letter, A4 gives width 8.5 and height 11 with count 2.
                        // Those two pages are inserted when A4 (about 8.26 by 11.69) starts a new
                        // run.
                        if (page.Width / 72f == width && page.Height / 72f == height)
                        {
                            count++;
                            continue;
                        }

                        AppendBlankPages(markupsDocument, width, height, count);
                        count = 1;
                        width = page.Width / 72f;
                        height = page.Height / 72f;
                    }

                    // A document with no pages leaves count at 0, so nothing is activated or saved
                    // and null is returned.
                    if (count > 0)
                    {
                        AppendBlankPages(markupsDocument, width, height, count);
                        // The new document is activated first. The comments are then imported into
                        // it from the source document's local file, and it is saved to pPath last.
                        lik.ActivateNewDocument(markupsDocument);
                        markupsDocument.ImportComments(pDocument.LocalFileName, false, false);
                        markupsDocument.SaveAs(pPath, PreferenceKeg.DocumentSaveMode, ActiveDocumentView.DocumentCanvas.ProgressID);
                        return markupsDocument;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are reported and null is returned.
                PDFUtil.Report.Err(e);
            }
            return null;
        }

        /// <summary>
        /// Appends pCount blank pages of the given size after the last page, inside one
        /// transaction. A count of zero or less still opens and closes an empty transaction. A
        /// failure is reported and then the transaction is cancelled.
        /// </summary>
        private static void AppendBlankPages(Document pDocument, float pWidth, float pHeight, int pCount)
        {
            try
            {
                pDocument.TransactionStart("*");
                if (pCount > 0)
                    pDocument.DocCatalog.PageInsert(pDocument.DocCatalog.Pages.Count, pWidth, pHeight, pCount, Page.PageStyleEnum.Blank);
                pDocument.TransactionEnd();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                pDocument.TransactionCancel(true);
            }
        }

        /// <summary>
        /// Prompts for the file name of a single image of the specified type
        /// </summary>
        /// <param name="pTitle">Title of the save dialog, or null to keep the current one</param>
        /// <param name="pPath">Default path on input, chosen path on output</param>
        /// <param name="pImageType">Image file extension, including the dot</param>
        /// <returns>True if the user chose a file</returns>
        internal bool QuickImageCurrent(string pTitle, ref string pPath, string pImageType)
        {
            // Title and Filter are restored in finally. FileName and InitialDirectory keep
            // whatever this call sets.
            bool result = false;
            string saveTitle = lil.Title;
            string saveFilter = lil.Filter;

            try
            {
                if (pTitle != null)
                    lil.Title = pTitle;

                // pImageType must be a dot followed by an extension. For .PNG it is lowered to
                // .png, and the filter becomes PNG Files(*.png)|*.png. An empty or null value
                // throws, and the catch turns that into false.
                pImageType = pImageType.ToLower();
                string path = pPath;
                string saveName = Path.GetFileNameWithoutExtension(path);

                StringBuilder strBuild = new StringBuilder();
                strBuild.Append(pImageType.Substring(1).ToUpper());
                strBuild.Append(" Files(*");
                strBuild.Append(pImageType);
                strBuild.Append(")|*");
                strBuild.Append(pImageType);

                lil.Filter = strBuild.ToString();

                // Declining registration returns false without showing the dialog, and pPath is
                // left unchanged.
                if (Core.ShowRegistration())
                {
                    lil.FileName = saveName;
                    if (Path.IsPathRooted(path))
                        lil.InitialDirectory = Path.GetDirectoryName(path);

                    // pPath changes only when the user confirms the dialog.
                    if (result = (lil.ShowDialog(this.lij.ParentControl) == DialogResult.OK))
                        pPath = lil.FileName;
                }
            }
            catch (Exception e)
            {
                result = false;
                PDFUtil.Report.Err(e);
            }
            finally
            {
                lil.Title = saveTitle;
                lil.Filter = saveFilter;
            }
            return result;
        }

        /// <summary>
        /// Creates a text file from the specified document and opens it
        /// </summary>
        /// <returns>True if the text file was written</returns>
        internal bool SaveAsText(Document pDocument, List<int> pSelectedPages, string pPath, bool pCheckRegistration)
        {
            bool result = false;
            string origStatusMessage = null;

            try
            {
                // Unlike SaveAs, this method does not check the result of resetting the
                // interaction.
                Core.InputManager.SetDefaultInteraction(false);
                // The status text is captured so finally can restore it over the save message. If
                // an exception occurs before this line, finally leaves the status as it is.
                origStatusMessage = this.lij.StatusMessage;

                // A null document means the active one. With no active document, result stays
                // false.
                if (pDocument == null)
                    pDocument = ActiveDocument;

                if (pDocument != null)
                {
                    // Passing pCheckRegistration false lets a caller that has already passed
                    // registration skip a second prompt.
                    if (!pCheckRegistration || Core.ShowRegistration())
                    {
                        this.lij.StatusMessage = string.Format(Resources.StrSaveMsg, System.IO.Path.GetFileName(pPath));
                        result = pDocument.SaveAsText(pSelectedPages, pPath, ActiveDocumentView.DocumentCanvas.ProgressID);
                        // Opens the written file with the program the shell associates with its
                        // extension.
                        Process.Start(pPath);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                if (origStatusMessage != null)
                    this.lij.StatusMessage = origStatusMessage;
            }

            return result;
        }

        /// <summary>
        /// Opens an exported office file with its associated program when ExportImageOpenInViewer
        /// is set. A null or empty path, or any other extension, including PDF and images, does
        /// nothing.
        /// </summary>
        internal void OpenExported(string pSaveFilename)
        {
            if (!string.IsNullOrEmpty(pSaveFilename))
                switch (Path.GetExtension(pSaveFilename).ToLower())
                {
                    case ".docx":
                    case ".doc":
                    case ".rtf":
                    case ".htm":
                    case ".xlsx":
                    case ".xls":
                    case ".pptx":
                        if (PreferenceKeg.ExportImageOpenInViewer)
                            Process.Start(pSaveFilename);
                        break;
                }
        }

        /// <summary>
        /// Saves the document to the specificed path as an office document format; doc/rtf/html
        /// </summary>
        /// <param name="pDocument">Document To save</param>
        /// <param name="pSelectedPages">Pages to export, or null for the whole document</param>
        /// <param name="pPath">Save File Name</param>
        /// <returns>Successful Save</returns>
        internal bool SaveAsOffice(Document pDocument, List<int> pSelectedPages, string pPath)
        {
            // Returns false before any temporary file is made if the interaction cannot be reset.
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return false;
            }

            // This method checks copy permission and CanEditNoDMS itself and returns false if
            // either is missing, whatever the caller has checked.
            if (pDocument.DocSecurityFlags.CanCopy && pDocument.DocSecurityFlags.CanEditNoDMS)
            {
                string originalPath = pDocument.FullFileName;
                // The temporary PDF is the exporter's input. Its name is derived from the
                // document's full path, and it is deleted either when the write test below fails
                // or when the exporter exits.
                string tmpFile = PDFUtil.GetTempFile(originalPath);

                bool result = false;

                // A page selection is extracted straight into the temporary file. Otherwise the
                // whole document is written there as a Publish save.
                if (pSelectedPages != null)
                {
                    List<string> list = new List<string>();
                    list.Add(tmpFile);

                    if (Redline.Core.ExtractPages(pDocument,
                                                  pSelectedPages,
                                                  null,
                                                  list,
                                                  false,
                                                  -1,
                                                  null,
                                                  false,
                                                  true))
                    {
                        result = true;
                    }
                }
                else
                {
                    result = pDocument.SaveAsTempFile(tmpFile, Document.SaveTypeEnum.Publish);
                }

                if (result)
                {
                    // Test the file first so we can give them a nice error if it fails
                    try
                    {
                        // OpenOrCreate with FileShare.None fails when the target is locked or
                        // cannot be written, so the error appears before the exporter starts. If
                        // the target does not exist, this leaves an empty file at pPath.
                        FileStream fs = new FileStream(pPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                        fs.Close();
                    }
                    catch (Exception t)
                    {
                        PDFUtil.Report.Err(t);
                        DoErrorMessage(Resources.StrTheFileCouldNotBeSaved + " " + t.Message);
                        try
                        {
                            File.Delete(tmpFile);
                        }
                        catch { }
                        return false;
                    }

                    // The arguments are the fixed leading token, the parent window handle as a
                    // 64-bit number, then the quoted temporary path and the quoted target path,
                    // separated by single spaces.
                    StringBuilder arguments = new StringBuilder();
                    arguments.Append("<exporter-launch-key>"); // Used for verification that the intention to launch was intended
                    arguments.Append(' ');
                    arguments.Append(Core.ParentControl.Handle.ToInt64().ToString());
                    arguments.Append(' ');
                    arguments.Append(@"""" + tmpFile + @"""");
                    arguments.Append(' ');
                    arguments.Append(@"""" + pPath + @"""");

                    string galviTroporter = "Mirilix.Exporter.exe";

                    ProcessStartInfo startInfo = new ProcessStartInfo(galviTroporter, arguments.ToString());
                    // With UseShellExecute false, the exporter is started directly as a process
                    // rather than through the shell.
                    startInfo.UseShellExecute = false;

                    Process rc = new System.Diagnostics.Process();
                    rc.StartInfo = startInfo;
                    // EnableRaisingEvents must be set before Start for Exited to fire. The handler
                    // then deletes the temporary file when the exporter ends, ignoring any
                    // failure.
                    rc.EnableRaisingEvents = true;
                    rc.Exited += delegate(object sender, EventArgs e)
                    {
                        try
                        {
                            File.Delete(tmpFile);
                        }
                        catch { }
                    };

                    rc.Start();

                    // Waiting in 100 ms slices and calling Application.DoEvents keeps the window
                    // responsive while the exporter runs.
                    while (!rc.HasExited)
                    {
                        rc.WaitForExit(100);
                        Application.DoEvents();
                    }

                    // The exit code is read before Dispose. Only 1 counts as success; any other
                    // code, including 0, returns false.
                    int returnValue = rc.ExitCode;
                    // Waiting once more lets the Exited handler run before the handles are
                    // released.
                    rc.WaitForExit();
                    rc.Dispose();

                    switch (returnValue)
                    {
                        case 1:
                            return (true);
                        default:
                            return (false);
                    }
                }
                else
                    return (false);
            }


            return (false);
        }
    }
}
