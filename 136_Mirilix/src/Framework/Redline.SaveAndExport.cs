/*
 * Saves or exports a document through one shared SaveFileDialog, and the extension of the final
 * file name picks the writer: image, text, FDF, CSV or XML form data, Word, RTF, HTML, Excel or
 * PowerPoint export, or PDF and PDF/A. SaveAs first builds the dialog's filter list, preselected
 * entry and starting names from the save type, the permissions and the Office export feature. It
 * then takes one of two paths. Documents with unsaved changes, remote documents, markups-only
 * saves and any type other than PDF pass one registration check and are saved or exported; a clean
 * local PDF is copied, with registration checked per format. Both paths may send the name through
 * the DMS manager's save-as dialog, and a successful save then attaches, closes or checks in DMS
 * documents; the dialog's Filter, DefaultExt and, on request, InitialDirectory are put back
 * afterwards.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ServiceModel;
using System.Xml.Serialization;

using Mirilix.Core;
using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Windows.PDF;
using Mirilix.Utilities;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Features;
using DradeZa.Dependencies;
using DradeZa.FDF;
using DradeZa.Forms;
using DradeZa.Annotations;
using DradeZa.Util;

using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;

using Microsoft.Ink;

using BB3D = Mirilix.Core.NORTEVEX;


namespace Mirilix.Framework
{
    public partial class Redline
    {
        #region Public_methods

        /// <summary>
        /// Returns true only when the chosen writer reports success; a refused check, a cancelled
        /// dialog, a missing permission or an exception gives false. With pPrompt the target name
        /// comes from the dialogs. Without it, the name placed in _dlgSave.FileName before the
        /// dialog step is read back unchanged, so lFilterFileName must already be a full path by
        /// then. A non-null pSelectedPages makes PDF saves extract those pages into the target
        /// file, and a non-empty pRect sends Office exports to the region export instead of whole
        /// pages.
        /// </summary>
        public bool SaveAs(Document pDocument, SaveAsType pSaveAsType, bool pPrompt, string pFileName, bool pFDFNoPassword,
            List<string> pFDFFieldList, List<int> pSelectedPages, bool pMarkupsOnly, bool pUseActiveDMS,
            bool pDisableDMS, bool pRestoreDirectory, BBRectangleF pRect)
        {
            // Filled only when selected pages are extracted and the new file is reopened.
            Documents.DocumentOpenResultEnu lDocStatus = Documents.DocumentOpenResultEnu.Success;

            // Clears the active tool and input state first; if that is refused, the save stops
            // before any dialog and before the try block, so nothing needs restoring.
            if (!_inputManager.SetDefaultInteractionAndClearInputFlags()) { return false; }
            bool lIsSaved = false;
            // The dialog is shared by other callers, so its current filter, default extension and
            // start folder are captured here and put back in finally.
            string lSaveFilter = _dlgSave.Filter;
            string lSaveDefaultExt = _dlgSave.DefaultExt;
            string lSaveInitialDirectory = _dlgSave.InitialDirectory;

            try
            {
                // A null document skips all the work and the method returns false.
                if (pDocument != null)
                {
                    // PDF-4628
                    DockTabMarkup lMarkupsTab = DockTabs["Markups"] as DockTabMarkup;
                    // Unapplied redaction markups bring up a Yes/No warning. No cancels the save,
                    // and finally still restores the dialog. Yes goes on with the redaction
                    // markups left as they are.
                    if (lMarkupsTab.ContainsRedactMarkup)
                    {
                        DialogQuestion lUnsavedRedactDialog = new DialogQuestion();
                        lUnsavedRedactDialog.SetupQuestion(Properties.Resources.StrUnappliedRedactions,
                            Properties.Resources.WarnStrRedactAnnotSave, DialogQuestion.DialogQuestionEnum.Yes_No);
                        lUnsavedRedactDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn; 
                        DialogResult lAnswer = lUnsavedRedactDialog.ShowDialog();
                        lUnsavedRedactDialog.Dispose();
                        if (lAnswer == DialogResult.No)
                        {
                            return false;
                        }
                    }

                    //PDF-5414
                    string lFileName = pFileName == null ? pDocument.FileName : pFileName;
                    // An explicit pFileName wins over the document's own name. lInitialFileName
                    // seeds the DMS dialog and is set to null below for some image types, and a
                    // null value makes the prompt skip the DMS dialog. lFilterFileName starts as
                    // the bare name without folder or extension, which the local dialog opens
                    // with.
                    string lInitialFileName = lFileName;
                    string lFilterFileName = Path.GetFileNameWithoutExtension(lFileName);

                    // Office, RTF and HTML export needs a non-Reader container, an edition other
                    // than Mirilix_Universe, a full-content save and the ExcelWordExport feature.
                    bool lUseExcelWord = !Container.Reader && Edition != EditionEnum.Mirilix_Universe && !pMarkupsOnly && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.ExportToOffice);

                    StringBuilder lFilter = new StringBuilder();

                    // The default extension stays as the dialog had it and is changed to ".fdf"
                    // only for the form and FDF types.
                    string lDefault = lSaveDefaultExt;

                    // Every save type except FORMS and the three FDF types falls into default,
                    // which builds the PDF, PDF/A, text, image and Office filter list.
                    switch (pSaveAsType)
                    {
                        default:
                            lFilter.Append(Properties.Resources.StrFilterPDF);

                            // Without a prompt no filter choice is needed, and the target becomes
                            // the source folder plus name plus ".pdf". For example,
                            // "C:\Docs\scan.tif" becomes "C:\Docs\scan.pdf" and "C:\Docs\plan.pdf"
                            // stays the same.
                            if (!pPrompt)
                            {
                                lFilterFileName = Path.Combine(Path.GetDirectoryName(lFileName), lFilterFileName + ".pdf");
                                break;
                            }

                            // A Reader container, or a document without copy permission, leaves
                            // the filter at the PDF entry alone and keeps the current
                            // preselection.
                            if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy)
                            {
                                // FilterIndex is a 1-based position in the list appended after
                                // this switch, counting each appended string as one entry: 1 PDF,
                                // 2 PDF/A, 3 Text, 4 TIFF, 5 JPEG, 6 PNG, 7 GIF, 8 Bitmap, 9 Word,
                                // 10 Rich Text, 11 HTML, 12 Excel, 13 PowerPoint.
                                switch (pSaveAsType)
                                {
                                    case SaveAsType.PDFA:
                                        _dlgSave.FilterIndex = 2;
                                        break;
                                    case SaveAsType.BMP:
                                        _dlgSave.FilterIndex = 8;
                                        // A null initial name makes the prompt go straight to the
                                        // local dialog, with no DMS dialog first.
                                        lInitialFileName = null;
                                        break;
                                    case SaveAsType.GIF:
                                        _dlgSave.FilterIndex = 7;
                                        lInitialFileName = null;
                                        break;
                                    case SaveAsType.JPEG:
                                        _dlgSave.FilterIndex = 5;
                                        lInitialFileName = null;
                                        break;
                                    case SaveAsType.PNG:
                                        _dlgSave.FilterIndex = 6;
                                        lInitialFileName = null;
                                        break;
                                    case SaveAsType.TIFF:
                                        _dlgSave.FilterIndex = 4;
                                        // Multi-page TIFF output keeps the source name with
                                        // ".tif", so "plan.pdf" becomes "plan.tif". Single-page
                                        // output starts without a name, which also skips the DMS
                                        // dialog.
                                        if (APreferences.Keg.ExportCreateMultiPageTIFFs)
                                        {
                                            lInitialFileName = System.IO.Path.ChangeExtension(lInitialFileName, ".tif");
                                        }
                                        else
                                        {
                                            lInitialFileName = null;
                                        }
                                        break;
                                    case SaveAsType.TXT:
                                        // A markups-only save has no text entry in the list, so
                                        // the preselection and name are left as they were.
                                        if (!pMarkupsOnly)
                                        {
                                            _dlgSave.FilterIndex = 3;
                                            lInitialFileName = System.IO.Path.ChangeExtension(lInitialFileName, ".txt");
                                        }
                                        break;
                                    // Word, Excel, PowerPoint
                                    case SaveAsType.DOCX:
                                    case SaveAsType.DOC:
                                        // Without the Office export feature the preselection and
                                        // name are left alone, and the Office entries are not
                                        // offered below.
                                        if (lUseExcelWord)
                                        {
                                            _dlgSave.FilterIndex = 9;
                                            // With a region rectangle the list below is cut down
                                            // to Word, Excel and PowerPoint, so Word becomes entry
                                            // 1, Excel entry 2 and PowerPoint entry 3.
                                            if (pRect != BBRectangle.Empty)
                                            {
                                                _dlgSave.FilterIndex = 1;
                                            }
                                            lInitialFileName = System.IO.Path.ChangeExtension(lInitialFileName, ".docx");
                                        }
                                        break;
                                    case SaveAsType.RTF:
                                        if (lUseExcelWord)
                                        {
                                            _dlgSave.FilterIndex = 10;
                                            lInitialFileName = System.IO.Path.ChangeExtension(lInitialFileName, ".rtf");
                                        }
                                        break;
                                    case SaveAsType.HTML:
                                        if (lUseExcelWord)
                                        {
                                            _dlgSave.FilterIndex = 11;
                                            lInitialFileName = null;
                                        }
                                        break;
                                    case SaveAsType.XLSX:
                                    case SaveAsType.XLS:
                                        if (lUseExcelWord)
                                        {
                                            _dlgSave.FilterIndex = 12;
                                            if (pRect != BBRectangle.Empty)
                                            {
                                                _dlgSave.FilterIndex = 2;
                                            }
                                            lInitialFileName = System.IO.Path.ChangeExtension(lInitialFileName, ".xlsx");
                                        }
                                        break;
                                    case SaveAsType.PPTX:
                                        if (lUseExcelWord)
                                        {
                                            _dlgSave.FilterIndex = 13;
                                            if (pRect != BBRectangle.Empty)
                                            {
                                                _dlgSave.FilterIndex = 3;
                                            }
                                            lInitialFileName = System.IO.Path.ChangeExtension(lInitialFileName, ".pptx");
                                        }
                                        break;
                                    // PDF and any other unlisted type preselect the first entry.
                                    default:
                                        _dlgSave.FilterIndex = 1;
                                        break;
                                }

                                // The text entry is left out below for markups-only saves and for
                                // documents without copy permission, so every entry after PDF/A
                                // moves up one place. For example, TIFF at 4 becomes 3 and Bitmap
                                // at 8 becomes 7.
                                if (_dlgSave.FilterIndex > 2)
                                {
                                    if (pMarkupsOnly || !pDocument.DocSecurityFlags.CanCopy)
                                    {
                                        _dlgSave.FilterIndex--;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }

                            if (Container.Reader)
                            {
                                break;
                            }
                            //PDF-5679
                            lFilter.Append("|PDF/A|*.pdf");

                            // This is the same condition as the index shift above; keep the two in
                            // step when entries are added or reordered.
                            if (!pMarkupsOnly && pDocument.DocSecurityFlags.CanCopy)
                            {
                                lFilter.Append("|" + Properties.Resources.StrFilterText);
                            }
                            lFilter.Append("|TIFF|*.tif;*.tiff");
                            lFilter.Append("|JPEG|*.jpg;*.jpeg;*.jpe;*.jfif");
                            lFilter.Append("|PNG|*.png");
                            lFilter.Append("|GIF|*.gif");
                            lFilter.Append("|Bitmap|*.bmp");
                            // Office entries are appended only with the export feature. A region
                            // rectangle clears everything appended so far and leaves just the
                            // three region-capable formats.
                            if (lUseExcelWord)
                            {
                                if (pRect != BBRectangleF.Empty)
                                {
                                    lFilter.Clear();
                                    lFilter.Append(Properties.Resources.StrFilterWordDocument);
                                    lFilter.Append("|" + Properties.Resources.StrFilterExcelWorkbook);
                                    lFilter.Append("|" + Properties.Resources.StrFilterPowerPointPresentation);
                                }
                                else
                                {
                                    lFilter.Append("|" + Properties.Resources.StrFilterWordDocument);
                                    lFilter.Append("|" + Properties.Resources.StrFilterRichText);
                                    lFilter.Append("|HTML (*.htm)|*.htm");
                                    lFilter.Append("|" + Properties.Resources.StrFilterExcelWorkbook);
                                    lFilter.Append("|" + Properties.Resources.StrFilterPowerPointPresentation);
                                }
                            }
                            break;
                        // Form data can go to FDF, CSV or XML; the extension picked in the dialog
                        // decides the writer below.
                        case SaveAsType.FORMS:
                            lFilter.Append(Properties.Resources.StrFilterFDF);
                            lFilter.Append("|" + Properties.Resources.StrFilterCSVonly);
                            lFilter.Append("|" + Properties.Resources.StrFilterXML);
                            break;
                        case SaveAsType.FDF_FORMS:
                        case SaveAsType.FDF_ANNOTS:
                        case SaveAsType.FDF_FORMS_AND_ANNOTS:
                            lFilter.Append(Properties.Resources.StrFilterFDF);
                            break;
                    }

                    // Form and FDF saves default to ".fdf" in the source folder, and "_data" is
                    // added when no pFileName was given. For example, "C:\Docs\plan.pdf" gives
                    // "C:\Docs\plan_data.fdf". Without a prompt, this full path becomes the target
                    // name.
                    if (pSaveAsType == SaveAsType.FORMS || pSaveAsType == SaveAsType.FDF_FORMS
                        || pSaveAsType == SaveAsType.FDF_ANNOTS || pSaveAsType == SaveAsType.FDF_FORMS_AND_ANNOTS)
                    {
                        lDefault = ".fdf";
                        if (string.IsNullOrEmpty(pFileName)) { lFilterFileName += "_data"; }
                        lInitialFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(lFileName), lFilterFileName + ".fdf");
                        if (!pPrompt)
                        {
                            lFilterFileName = lInitialFileName;
                        }
                    }
                    // PDF-5414 End

                    _dlgSave.Filter = lFilter.ToString();
                    _dlgSave.DefaultExt = lDefault;

                    // Unsaved changes, a remote document, a markups-only save or any type other
                    // than PDF needs a real write, checked against registration once up front.
                    // Otherwise the else branch handles a clean local PDF and checks registration
                    // per format after the dialog.
                    if (pDocument.IsDirtyNoOverride || pDocument.IsRemote || pMarkupsOnly || pSaveAsType != SaveAsType.PDF)
                    {
                        // When registration is refused nothing is written, the display is still
                        // refreshed and false is returned.
                        if (Core.ShowRegistration())
                        {
                            // Without a prompt, this is the name that is read back as the target.
                            _dlgSave.FileName = lFilterFileName;
                            if (Path.IsPathRooted(lFileName))
                            {
                                string lTempDir = Path.GetDirectoryName(lFileName);
                                // A document under the temp folder opens the dialog in the user's
                                // Documents folder rather than in temp; a relative name leaves the
                                // start folder unchanged.
                                if (lTempDir.StartsWith(Path.GetDirectoryName(Path.GetTempPath())))
                                {
                                    _dlgSave.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                                }
                                else
                                {
                                    _dlgSave.InitialDirectory = lTempDir;
                                }
                            }

                            // Retry here means "use the local dialog". It stays Retry when DMS is
                            // disabled, or when the DMS dialog is skipped because there is no
                            // prompt or no initial name.
                            DialogResult lShowSaveResult = DialogResult.Retry;
                            ADMSDocument lNewDMSDoc = null;
                            // Both flags of the DMS dialog are true only for PDF/A saves of a DMS
                            // document whose CanEdit(false) returns true.
                            bool lSaveAsUACEnabled = pSaveAsType == SaveAsType.PDFA && pDocument.DMSDocument != null && pDocument.DMSDocument.CanEdit(false);
                            if (pDisableDMS)
                            {
                                lShowSaveResult = DialogResult.Retry;
                            }
                            else if (pPrompt && lInitialFileName != null)
                            {
                                var lFilterType = DMSFileFilterType.Custom;
                                lShowSaveResult = Core.DMSManager.SaveAsDialog(pDocument, lInitialFileName, lSaveAsUACEnabled, lSaveAsUACEnabled, pUseActiveDMS, lFilterType, out lNewDMSDoc);
                            }
                            // && binds tighter than ||, so the local dialog opens only when the
                            // DMS step answered Retry. OK from the DMS dialog uses its document,
                            // and any other answer ends the save with false. Without a prompt no
                            // dialog is shown at all.
                            if ( !pPrompt || lShowSaveResult == DialogResult.OK || lShowSaveResult == DialogResult.Retry && _dlgSave.ShowDialog(_container.ParentWindow) == DialogResult.OK)
                            {
                                // A PDF picked in the local dialog can still end up in a DMS
                                // location when the preference is on. SaveIfSharePoint may then
                                // return a DMS document through its out parameter.
                                if (lShowSaveResult == DialogResult.Retry && APreferences.Keg.DMSTestIfSharePointPath && System.IO.Path.GetExtension(_dlgSave.FileName).ToLower() == ".pdf")
                                {
                                    Core.DMSManager.SaveIfSharePoint(_dlgSave.FileName, pDocument, false, false, out lNewDMSDoc);
                                }
                                // A DMS document supplies its own local file as the target;
                                // otherwise the name from the dialog is used.
                                if (lNewDMSDoc == null)
                                {
                                    lFileName = _dlgSave.FileName;
                                }
                                else
                                {
                                    lFileName = lNewDMSDoc.LocalFileName;
                                }

                                bool lSaveNotGoingInStudio = false;
                                // The writer follows the extension of the final name, not
                                // pSaveAsType, so what the user picks or types in the dialog
                                // overrides the requested type.
                                switch (Path.GetExtension(lFileName).ToLower())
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
                                        // Image output needs a non-Reader container and either
                                        // copy or print permission.
                                        if (!Container.Reader && (pDocument.DocSecurityFlags.CanCopy || pDocument.DocSecurityFlags.CanPrint))
                                        {
                                            lIsSaved = QuickImage(pDocument, pSelectedPages, !pMarkupsOnly, lFileName);
                                        }
                                        else
                                        {
                                            this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToSaveAsImage);
                                            lIsSaved = false;
                                        }

                                        break;
                                    case ".txt":
                                        if (Container.Reader || !pDocument.DocSecurityFlags.CanCopy)
                                        {
                                            this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToSaveAsText);
                                            lIsSaved = false;
                                        }
                                        else
                                        {
                                            // pSilentSave is false because registration was
                                            // already checked before the dialog.
                                            lIsSaved = SaveAsText(pDocument, pSelectedPages, lFileName, false);
                                        }
                                        break;
                                    case ".fdf":
                                        if (!pDocument.DocSecurityFlags.CanFillFormFields)
                                        {
                                            this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToExportFormFields);
                                            lIsSaved = false;
                                        }
                                        else
                                        {
                                            // The two flags after the file name follow the save
                                            // type: annotations only passes false, true; forms
                                            // passes true, false; forms and annotations passes
                                            // true, true. Any other save type that reaches an .fdf
                                            // name matches no case and leaves lIsSaved false.
                                            FDFDocument lFDF = new FDFDocument(pDocument);
                                            switch (pSaveAsType)
                                            {
                                                case SaveAsType.FDF_ANNOTS:
                                                    lIsSaved = lFDF.Export(lFileName, false, true, pFDFNoPassword, false, pFDFFieldList, false);
                                                    break;
                                                case SaveAsType.FORMS:
                                                case SaveAsType.FDF_FORMS:
                                                    lIsSaved = lFDF.Export(lFileName, true, false, pFDFNoPassword, false, pFDFFieldList, false);
                                                    break;
                                                case SaveAsType.FDF_FORMS_AND_ANNOTS:
                                                    lIsSaved = lFDF.Export(lFileName, true, true, pFDFNoPassword, false, pFDFFieldList, false);
                                                    break;
                                            }
                                        }
                                        break;
                                    case ".csv":
                                    case ".xml":
                                        if (!pDocument.DocSecurityFlags.CanFillFormFields)
                                        {
                                            this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToExportFormFields);
                                            lIsSaved = false;
                                        }
                                        else
                                        {
                                            FormData lFormData = new FormData();
                                            lFormData.AddDocument(pDocument);
                                            // Form data is exported through the open document
                                            // collection after this one document is added.
                                            lIsSaved = lFormData.Export(_documents, lFileName);
                                        }
                                        break;
                                    case ".docx":
                                    case ".rtf":
                                    case ".htm":
                                    case ".xlsx":
                                    case ".pptx":
                                        // Office exports need a non-Reader container, copy
                                        // permission and the export feature. Without the feature
                                        // the result is false and no message is shown.
                                        if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy)
                                        {
                                            if (lUseExcelWord)
                                            {
                                                // A region rectangle goes to the region export;
                                                // otherwise the three-argument SaveAsText exports
                                                // whole pages.
                                                if (pRect != BBRectangleF.Empty)
                                                {
                                                    lIsSaved = ExportAsDocument(pDocument, pSelectedPages, lFileName, pRect);
                                                }
                                                else
                                                {
                                                    lIsSaved = SaveAsText(pDocument, pSelectedPages, lFileName);
                                                }
                                            }
                                            else
                                            {
                                                lIsSaved = false;
                                            }
                                        }
                                        else
                                        {
                                            this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToExportDocument);
                                            lIsSaved = false;
                                        }
                                        break;
                                    default:
                                        // Only this branch, which writes a PDF or any unlisted
                                        // extension, later attaches or closes DMS documents; the
                                        // export branches above only check in.
                                        lSaveNotGoingInStudio = true;
                                        // Without a prompt, the PDFA save type stands for the
                                        // dialog's PDF/A entry.
                                        bool lPDFA = pPrompt ? _dlgSave.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA;
                                        // Selected pages are extracted into the target file, which
                                        // is then reopened, so pDocument refers to the new file
                                        // for the PDF/A step and the DMS steps below. A failed
                                        // reopen gives false.
                                        if (pSelectedPages != null)
                                        {
                                            List<string> lFileNames = new List<string>();
                                            lFileNames.Add(lFileName);
                                            if (ExtractPages(pDocument, pSelectedPages, null, lFileNames, false, -1, null, false, true, true))
                                            {
                                                pDocument = Documents.Open(lFileName, out lDocStatus);
                                                lIsSaved = lDocStatus == Documents.DocumentOpenResultEnu.Success;
                                                if (lIsSaved && lPDFA)
                                                {
                                                    lIsSaved = Core.DocumentPDFArchive(pDocument, lFileName);
                                                }
                                            }
                                        }
                                        else if (pMarkupsOnly)
                                        {
                                            // A markups-only save writes blank copies of the pages
                                            // together with the comments, and pDocument becomes
                                            // that new document. In a Reader container nothing is
                                            // written and the result stays false.
                                            if (!Container.Reader)
                                            {
                                                pDocument = ExportMarkups(pDocument, lFileName);
                                                lIsSaved = true;
                                                if (lPDFA)
                                                {
                                                    lIsSaved = Core.DocumentPDFArchive(pDocument, lFileName);
                                                }
                                            }
                                        }
                                        else if (lPDFA)
                                        {
                                            // The PDF/A conversion writes the target itself, so no
                                            // separate SaveAs runs.
                                            lIsSaved = Core.DocumentPDFArchive(pDocument, lFileName);
                                        }
                                        else
                                        {
                                            // A normal save uses the preferred save mode and
                                            // reports progress on the active view's canvas.
                                            lIsSaved = pDocument.SaveAs(lFileName, APreferences.Keg.DocumentSaveMode, ActiveDocumentView.DocumentCanvas.ProgressID);
                                        }
                                        break;
                                }

                                // PDF-4135
                                if (lIsSaved)
                                {
                                    // DMS follow-up runs only after a successful write, and only
                                    // when a new or current DMS document is involved.
                                    if ( lNewDMSDoc != null || pDocument.DMSDocument != null)
                                    {
                                        if (lSaveNotGoingInStudio)
                                        {
                                            // Saving onto the same DMS document needs no
                                            // follow-up. For a different one, its save-as is
                                            // finalized first; the argument lNewDMSDoc ==
                                            // pDocument.DMSDocument is false here, since this runs
                                            // only when the two differ.
                                            bool lIsSameDoc = false;
                                            bool lIsConfirmOk = true;
                                            if (lNewDMSDoc != null)
                                            {
                                                lIsSameDoc = pDocument.DMSDocument == lNewDMSDoc;
                                                if (!lIsSameDoc)
                                                {
                                                    lIsConfirmOk = lNewDMSDoc.FinalizeSaveAs(lNewDMSDoc == pDocument.DMSDocument, -1);
                                                }
                                            }
                                            // Once confirmed, the old DMS document is closed and
                                            // the new one attached. With no new DMS document the
                                            // save went to a local file, and passing null detaches
                                            // the document from DMS.
                                            if (lIsConfirmOk && !lIsSameDoc)
                                            {
                                                if (pDocument.DMSDocument != null && lNewDMSDoc != pDocument.DMSDocument)
                                                {
                                                    pDocument.DMSDocument.Closed();
                                                }
                                                pDocument.SetDMSDocument(lNewDMSDoc); // newDMSDoc may be null
                                            }
                                        }
                                        else
                                        {
                                            // Exports leave the document's DMS link as it is; a
                                            // new DMS target only gets the check-in comment
                                            // dialog.
                                            if (lNewDMSDoc != null)
                                            {
                                                lNewDMSDoc.CheckInCommentDlg(-1);
                                            }
                                        }
                                    }
                                }

                                // Office, RTF and HTML exports may now be opened, depending on a
                                // preference.
                                if (lIsSaved)
                                {
                                    ShowExportedDocument(lFileName);
                                }
                            }
                        }
                        // The refresh runs whether or not registration allowed the save.
                        RefreshDisplay();
                    }
                    else
                    {
                        // This is the path for a clean local PDF. Its default case copies the
                        // document or converts it to PDF/A, while other extensions still export,
                        // now with a registration check per format.
                        _dlgSave.FileName = lFilterFileName;
                        if (Path.IsPathRooted(lFileName))
                        {
                            string lTempDir = Path.GetDirectoryName(lFileName);
                            if (lTempDir.StartsWith(Path.GetDirectoryName(Path.GetTempPath())))
                            {
                                _dlgSave.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            }
                            else
                            {
                                _dlgSave.InitialDirectory = lTempDir;
                            }
                        }

                        DialogResult lShowSaveResult = DialogResult.Retry;
                        ADMSDocument lNewDMSDoc = null;
                        // The DMS dialog gets both flags false on this path, and it is shown only
                        // when prompting with an initial name.
                        if (!pDisableDMS)
                        {
                            if (pPrompt && lInitialFileName != null)
                            {
                                lShowSaveResult = Core.DMSManager.SaveAsDialog(pDocument, lInitialFileName, false, false, pUseActiveDMS, DMSFileFilterType.Custom, out lNewDMSDoc);
                            }
                        }
                        // The rule is the same as on the first path: the local dialog opens only
                        // on Retry, and no dialog opens without a prompt.
                        if ( !pPrompt || lShowSaveResult == DialogResult.OK || lShowSaveResult == DialogResult.Retry &&  _dlgSave.ShowDialog(_container.ParentWindow) == DialogResult.OK)
                        {
                            if (lShowSaveResult == DialogResult.Retry && APreferences.Keg.DMSTestIfSharePointPath && System.IO.Path.GetExtension(_dlgSave.FileName).ToLower() == ".pdf")
                            {
                                Core.DMSManager.SaveIfSharePoint(_dlgSave.FileName, pDocument, false, false, out lNewDMSDoc);
                            }
                            if (lNewDMSDoc == null)
                            {
                                lFileName = _dlgSave.FileName;
                            }
                            else
                            {
                                lFileName = lNewDMSDoc.LocalFileName;
                            }

                            bool lDirtyFileSave = false;
                            switch (Path.GetExtension(lFileName).ToLower())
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
                                    // Here registration is checked after the dialog and per
                                    // format; a refusal gives false with no message.
                                    if (!Container.Reader && (pDocument.DocSecurityFlags.CanCopy || pDocument.DocSecurityFlags.CanPrint))
                                    {
                                        if (Core.ShowRegistration())
                                        {
                                            lIsSaved = QuickImage(pDocument, pSelectedPages, !pMarkupsOnly, lFileName);
                                        }
                                        else
                                        {
                                            lIsSaved = false;
                                        }
                                    }
                                    else
                                    {
                                        this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToSaveAsImage);
                                        lIsSaved = false;
                                    }
                                    break;
                                case ".txt":
                                    if (Container.Reader || !pDocument.DocSecurityFlags.CanCopy)
                                    {
                                        this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToSaveAsText);
                                        lIsSaved = false;
                                    }
                                    else if (Core.ShowRegistration())
                                    {
                                        // pSilentSave true makes SaveAsText check registration
                                        // again by itself.
                                        lIsSaved = SaveAsText(pDocument, pSelectedPages, lFileName, true);
                                    }
                                    else
                                    {
                                        lIsSaved = false;
                                    }
                                    break;
                                case ".fdf":
                                    if (!pDocument.DocSecurityFlags.CanFillFormFields)
                                    {
                                        this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToExportFormFields);
                                        lIsSaved = false;
                                    }
                                    else if (Core.ShowRegistration())
                                    {
                                        FDFDocument lFDF = new FDFDocument(pDocument);
                                        switch (pSaveAsType)
                                        {
                                            case SaveAsType.FDF_ANNOTS:
                                                lIsSaved = lFDF.Export(lFileName, false, true, pFDFNoPassword, false, pFDFFieldList, false);
                                                break;
                                            case SaveAsType.FORMS:
                                            case SaveAsType.FDF_FORMS:
                                                lIsSaved = lFDF.Export(lFileName, true, false, pFDFNoPassword, false, pFDFFieldList, false);
                                                break;
                                            case SaveAsType.FDF_FORMS_AND_ANNOTS:
                                                lIsSaved = lFDF.Export(lFileName, true, true, pFDFNoPassword, false, pFDFFieldList, false);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        lIsSaved = false;
                                    }
                                    break;
                                case ".csv":
                                case ".xml":
                                    if (!pDocument.DocSecurityFlags.CanFillFormFields)
                                    {
                                        this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToExportFormFields);
                                        lIsSaved = false;
                                    }
                                    else if (Core.ShowRegistration())
                                    {
                                        FormData lFormData = new FormData();
                                        lFormData.AddDocument(pDocument);
                                        lIsSaved = lFormData.Export(_documents, lFileName);
                                    }
                                    else
                                    {
                                        lIsSaved = false;
                                    }
                                    break;
                                case ".docx":
                                case ".rtf":
                                case ".htm":
                                case ".xlsx":
                                case ".pptx":
                                    // On this path Office exports also need edit permission.
                                    if (!Container.Reader && pDocument.DocSecurityFlags.CanCopy
                                        && pDocument.DocSecurityFlags.CanEdit)
                                    {
                                        if (Core.ShowRegistration() && lUseExcelWord)
                                        {
                                            if (pRect != BBRectangleF.Empty)
                                            {
                                                lIsSaved = ExportAsDocument(pDocument, pSelectedPages, lFileName, pRect);
                                            }
                                            else
                                            {
                                                lIsSaved = SaveAsText(pDocument, pSelectedPages, lFileName);
                                            }
                                        }
                                        else
                                        {
                                            lIsSaved = false;
                                        }
                                    }
                                    else
                                    {
                                        this.DoErrorMessage(Properties.Resources.ErrPermissionRequiredToExportDocument);
                                        lIsSaved = false;
                                    }
                                    break;
                                default:
                                    // PDF/A chosen in the dialog, or requested without a prompt,
                                    // writes a converted file. Otherwise CopyTo writes the
                                    // document, which has no unsaved changes on this path, to the
                                    // new name. The display is refreshed after either.
                                    lDirtyFileSave = true;
                                    if (pPrompt ? _dlgSave.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA)
                                    {
                                        lIsSaved = Core.DocumentPDFArchive(pDocument, lFileName);
                                    }
                                    else
                                    {
                                        lIsSaved = pDocument.CopyTo(lFileName);
                                    }
                                    RefreshDisplay();
                                    break;
                            }

                            // PDF-4135
                            if (lIsSaved)
                            {
                                if (lNewDMSDoc != null || pDocument.DMSDocument != null)
                                {
                                    // After a copy, a new DMS document is finalized with no
                                    // same-document check. Then the old one is closed and the new
                                    // one, or null, is attached, as on the first path.
                                    if (lDirtyFileSave)
                                    {
                                        bool lIsConfirmOk = true;
                                        if (lNewDMSDoc != null)
                                        {
                                            lIsConfirmOk = lNewDMSDoc.FinalizeSaveAs(false, -1);
                                        }
                                        if (lIsConfirmOk)
                                        {
                                            if (pDocument.DMSDocument != null && lNewDMSDoc != pDocument.DMSDocument)
                                            {
                                                pDocument.DMSDocument.Closed();
                                            }
                                            pDocument.SetDMSDocument(lNewDMSDoc); // newDMSDoc may be null
                                        }
                                    }
                                    else if (lNewDMSDoc != null)
                                    {
                                        lNewDMSDoc.CheckInCommentDlg(-1);
                                    }
                                }
                            }
                            if (lIsSaved)
                            {
                                ShowExportedDocument(lFileName);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception is reported and makes the save return false.
                lIsSaved = false;
                PDFUtil.Report.Err(exp);
            }
            finally
            {
                // Runs on every exit inside the try, including the redaction cancel. FilterIndex
                // and FileName keep the values this call set, and the start folder is put back
                // only when pRestoreDirectory asks for it.
                _dlgSave.Filter = lSaveFilter;
                _dlgSave.DefaultExt = lSaveDefaultExt;
                if (pRestoreDirectory)
                {
                    _dlgSave.InitialDirectory = lSaveInitialDirectory;
                }
            }

            return lIsSaved;
        }
            
        /// <summary>
        /// Builds a new document from blank copies of the original's pages plus its comments, saves
        /// it to pOutFileName and returns it. It returns null when no document could be created or
        /// when an exception was reported.
        /// </summary>
        private Document ExportMarkups(Document pOriginalDoc, string pOutFileName)
        {
            try
            {
                Document rDoc = _documents.CreateNewDocument();
                if (rDoc != null)
                {
                    // The page copy runs inside a transaction, and the new document is activated
                    // before the comments are imported into it.
                    rDoc.TransactionStart("*");
                    rDoc.DocCatalog.Pages.CopyBlank(pOriginalDoc);
                    rDoc.TransactionEnd();
                    _documents.ActivateNewDocument(rDoc);

                    // Comments are imported by file name from the original's LocalFileName, with
                    // both import flags off.
                    rDoc.Annotations.ImportComments(pOriginalDoc.LocalFileName, false, false);

                    // PDF-7730
                    rDoc.SaveAs(pOutFileName, APreferences.Keg.DocumentSaveMode, ActiveDocumentView.DocumentCanvas.ProgressID);

                    return rDoc;
                }
                return null;
            }
            catch (Exception exp)
            {
                PDFUtil.Report.Err(exp);
            }
            return null;
        }

        /// <summary>
        /// Shows the shared dialog with a one-entry filter built from pExtension, using pFilter as
        /// the title when it is given; on OK it replaces pFileName and returns true. For example,
        /// ".PDF" gives "PDF Files(*.pdf)|*.pdf". pExtension must be non-null and start with the
        /// dot; null or empty throws inside the try and ends as false. A refused registration also
        /// gives false with no dialog, and only the title and filter are restored afterwards.
        /// </summary>
        public bool ShowSaveAsFileDialog(string pFilter, ref string pFileName, string pExtension)
        {
            bool rIsSet = false;

            string lSaveFilter = _dlgSave.Filter;
            string lTitle = _dlgSave.Title;

            try
            {
                // The pFilter argument sets only the title; the filter itself comes from
                // pExtension.
                if (pFilter != null) { _dlgSave.Title = pFilter; }
                pExtension = pExtension.ToLower();
                string lFileName = pFileName;
                string lDefaultName = Path.GetFileNameWithoutExtension(lFileName);

                StringBuilder lFilter = new StringBuilder();
                lFilter.Append(pExtension.Substring(1).ToUpper());
                lFilter.Append(" Files(*");
                lFilter.Append(pExtension);
                lFilter.Append(")|*");
                lFilter.Append(pExtension);
                _dlgSave.Filter = lFilter.ToString();

                if (Core.ShowRegistration())
                {
                    _dlgSave.FileName = lDefaultName;
                    if (Path.IsPathRooted(lFileName))
                    {
                        string lTempDir = Path.GetDirectoryName(lFileName);
                        if (lTempDir.StartsWith(Path.GetDirectoryName(Path.GetTempPath())))
                        {
                            _dlgSave.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        }
                        else
                        {
                            _dlgSave.InitialDirectory = lTempDir;
                        }
                    }
                    // rIsSet takes the dialog outcome through the assignment inside the condition,
                    // so pFileName changes only on OK.
                    if (rIsSet = (_dlgSave.ShowDialog(_container.ParentWindow) == DialogResult.OK))
                    {
                        pFileName = _dlgSave.FileName;
                    }
                }
            }
            catch (Exception exp)
            {
                rIsSet = false;
                PDFUtil.Report.Err(exp);
            }
            finally
            {
                _dlgSave.Title = lTitle;
                _dlgSave.Filter = lSaveFilter;
            }

            return rIsSet;
        }

        /// <summary>
        /// With pSilentSave true the save also needs registration; false skips that check for
        /// callers that already made it. A null document falls back to the active document, and
        /// with neither the result is false.
        /// </summary>
        internal bool SaveAsText(Document pDocument, List<int> pPages, string pFileName, bool pSilentSave)
        {
            bool rSaved = false;
            string lStatusMessage = null;

            try
            {
                Core.InputManager.SetDefaultInteraction(false);
                lStatusMessage = _container.StatusMessage;

                if (pDocument == null) { pDocument = ActiveDocument; }
                if (pDocument != null)
                {
                    // This is equivalent to !pSilentSave || Core.ShowRegistration().
                    if (!pSilentSave || (pSilentSave && Core.ShowRegistration()))
                    {
                        // The status bar shows the file name while saving and is put back in
                        // finally.
                        _container.StatusMessage = string.Format(Properties.Resources.StrSaveMsg, System.IO.Path.GetFileName(pFileName));
                        rSaved = pDocument.SaveAsText(pPages, pFileName, ActiveDocumentView.DocumentCanvas.ProgressID);
                        // The saved text file is opened only when SaveAsText reported success. An
                        // exception here is reported and the result stays as set.
                        if (rSaved)
                        {
                            Process.Start(pFileName);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                PDFUtil.Report.Err(exp);
            }
            finally
            {
                // lStatusMessage is still null if an exception came before it was read, and then
                // nothing is put back.
                if (lStatusMessage != null)
                {
                    _container.StatusMessage = lStatusMessage;
                }
            }

            return rSaved;
        }

        /// <summary>
        /// Opens Office, RTF and HTML exports with their associated program, only when the
        /// ExportImageOpenInViewer preference is on. Empty names and other extensions do nothing.
        /// </summary>
        internal void ShowExportedDocument(string pFileName)
        {
            if (!string.IsNullOrEmpty(pFileName))
            {
                switch (Path.GetExtension(pFileName).ToLower())
                {
                    case ".docx":
                    case ".rtf":
                    case ".htm":
                    case ".xlsx":
                    case ".pptx":
                        if (APreferences.Keg.ExportImageOpenInViewer)
                        {
                            Process.Start(pFileName);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Passes an empty rectangle, the value SaveAs tests to choose this whole-page export over
        /// a region export.
        /// </summary>
        internal bool SaveAsText(Document pDocument, List<int> pPages, string pFileName)
        {
            BBRectangleF lRect = BBRectangleF.Empty;
            return ExportAsDocument(pDocument, pPages, pFileName, lRect);
        }

        /// <summary>
        /// The checks a save makes first: there must be a document, and unapplied redactions
        /// in the markups list need the user's confirmation (No cancels the save).
        /// </summary>
        public bool ValidateDocumentToSave(Document pDocument)
        {
            if (pDocument == null)
                return false;

            DockTabMarkup lMarkupsTab = DockTabs["Markups"] as DockTabMarkup;
            // A missing markups tab skips the redaction question, and the document counts as
            // valid.
            if (lMarkupsTab != null && lMarkupsTab.ContainsRedactMarkup)
            {
                DialogQuestion lUnsavedRedactDialog = new DialogQuestion();
                lUnsavedRedactDialog.SetupQuestion(Properties.Resources.StrUnappliedRedactions,
                    Properties.Resources.WarnStrRedactAnnotSave, DialogQuestion.DialogQuestionEnum.Yes_No);
                lUnsavedRedactDialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
                DialogResult lAnswer = lUnsavedRedactDialog.ShowDialog();
                lUnsavedRedactDialog.Dispose();
                if (lAnswer == DialogResult.No)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// After the custom columns of a document changed: rebuilds the markups list and its
        /// column menu, and redraws the views of every open document.
        /// </summary>
        public void PropagateColumnChangesToAllDocuments(Document pDocument)
        {
            DockTabMarkup lMarkupsTab = DockTabs["Markups"] as DockTabMarkup;
            if (lMarkupsTab != null)
            {
                lMarkupsTab.RebuildMarkupList(this.ActiveDocumentContext);
                lMarkupsTab.RebuildColumnDropDown();
            }
            // Every open document is refreshed, not only pDocument, since the rebuilt columns
            // apply to all of them.
            foreach (Document lDocument in this.Documents)
                DoViewRefresh(lDocument);
        }

        #endregion
    }

}
