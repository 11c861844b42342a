/*
 * Opens, imports, saves, exports, emails and closes documents for the Redline control, and routes
 * each file by its extension. ProcessOpenOrCreateFiles opens a batch of files and can print them.
 * The Open overloads show the bcz dialog and pass any extension they do not handle to
 * ProcessOpenOrCreateFiles. The SaveAs overloads all lead to the eight-argument SaveAs, which
 * builds the bfy dialog filter and dispatches on the chosen extension. Every method that changes a
 * shared dialog's Filter or Title saves it first and restores it in a finally block, so later
 * callers see the dialog unchanged.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using Mirilix;
using Mirilix.Redline.Support;
using Mirilix.Redline.Support.Messaging;
using Mirilix.Redline.Dock;
using Mirilix.Redline.Printing;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Redline.Preferences;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Support.Recents;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.ResultsTab;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.DockTabs;
using Mirilix.Registration;
using Mirilix.Redline.Persist;
using Mirilix.Redline.Notifications;

using DradeZa;
using DradeZa.Util;
using DradeZa.Markup;
using DradeZa.FDF;
using DradeZa.Forms;
using DradeZa.Actions;
using DradeZa.ContentStreams;
using DradeZa.ContentStreams.ContentFilters;
using DradeZa.Search;
using DradeZa.Electronic;
using Mirilix.Redline.CreatePDF;
using Mirilix.Stamp;

namespace Mirilix.Redline
{
    public partial class Redline : UserControl, IRedlineControl
    {
        #region File Operations

        /// <summary>
        /// Open or create file(s) and/or print (if specified)
        /// </summary>
        /// <param name="pFiles"></param>
        /// <param name="pPrint"></param>
        public void ProcessOpenOrCreateFiles(String[] pFiles, Boolean pPrint)
        {
            // An empty array does nothing: no activation, no dialogs, no conversion.
            if (pFiles.Length > 0)
            {
                // Becomes true as soon as any file with an unlisted extension is not a PDF or
                // cannot be read. One such file sends the whole batch down the conversion path
                // below, not just that file.
                bool containsImage = false;

                // An index loop is used, not foreach, because sniffed PDFs are written back into
                // pFiles. The array is a reference, so the caller's array also ends up holding the
                // temp paths.
                for (int index = 0; index < pFiles.Length; index++)
                {
                    string file = pFiles[index];
                    string extension = Path.GetExtension(file).ToLower();

                    // Files with listed extensions need no content check and are handled by the
                    // second loop. Only files with other extensions are sniffed.
                    switch (extension)
                    {
                        case ".pdf":
                        case ".bfx":
                        case ".bax":
                        case ".fdf":
                        case ".btx":
                        case ".bpx":
                        case ".bmp":
                        case ".dib":
                        case ".jpg":
                        case ".jpeg":
                        case ".jpe":
                        case ".jfif":
                        case ".gif":
                        case ".tif":
                        case ".tiff":
                        case ".png":
                            continue;
                    }

                    // Decides PDF by content, not by extension: the first four bytes must read
                    // "%PDF".
                    Boolean isPDF = false;

                    try
                    {
                        // Opened read-only with FileShare.Read, so other readers can keep the file
                        // open while its header is sniffed.
                        FileStream document = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);

                        // The file needs more than four bytes to be checked. A file of four bytes
                        // or fewer stays non-PDF and so sets containsImage.
                        if (document.Length > 4)
                        {
                            char a = (char)document.ReadByte();
                            char b = (char)document.ReadByte();
                            char c = (char)document.ReadByte();
                            char d = (char)document.ReadByte();

                            // Example: "scan.dat" that starts with the bytes '%','P','D','F'
                            // counts as a PDF. One that starts with "GIF8" does not, and it forces
                            // the batch into conversion.
                            isPDF = (a == '%' && b == 'P' && c == 'D' && d == 'F');
                        }

                        document.Close();

                        if (isPDF)
                        {
                            // The sniffed PDF is copied to a temp path from PDFUtil.GetTempFile,
                            // and that path replaces the entry. Later steps open the copy, and the
                            // original file is only read.
                            string tempPDF = PDFUtil.GetTempFile(file);
                            File.Copy(file, tempPDF);
                            pFiles[index] = tempPDF;
                        }
                        else
                        {
                            // A readable file with an unknown extension and no PDF header is
                            // treated as something to convert.
                            containsImage = true;
                        }
                    }
                    catch (Exception e)
                    {
                        // A read or copy failure is logged and handled the same as a non-PDF, so
                        // the batch goes to conversion instead of being opened.
                        PDFUtil.Report.Err(e);
                        containsImage = true;
                    }
                }

                // The batch is opened one file at a time only when every file was recognised.
                // Otherwise nothing is opened here.
                if (!containsImage)
                {
                    // Activate runs once before any file is opened, not once per file.
                    Activate();

                    foreach (string file in pFiles)
                    {
                        // The extension is read again because sniffed entries now hold temp paths.
                        string extension = Path.GetExtension(file).ToLower();

                        try
                        {
                            switch (extension)
                            {
                                case ".pdf":
                                    Documents.DocumentOpenResultEnu open;
                                    // Printing happens only when the open result is Success and
                                    // pPrint is set. Any other result skips printing without an
                                    // error here.
                                    Document pdf = Documents.Open(file, out open);

                                    if (open == Documents.DocumentOpenResultEnu.Success && pPrint)
                                    {
                                        pdf.Print(this);
                                    }
                                    break;
                                case ".bfx":
                                    Documents.OpenRemotePackage(file);
                                    break;
                                case ".bax":
                                    // CreateNewDocumentFromMarkups can yield null, and then
                                    // nothing is printed.
                                    Document document = Documents.CreateNewDocumentFromMarkups(file);

                                    if (document != null && pPrint)
                                    {
                                        document.Print(this);
                                    }
                                    break;
                                case ".fdf":
                                    // Built on the Documents collection, not on a single document,
                                    // so the import is not tied to the active tab. RefreshDocument
                                    // then redraws the view.
                                    FDFDocument fdf = new FDFDocument(Documents, file);
                                    fdf.Import();
                                    RefreshDocument();
                                    break;
                                case ".btx":
                                    ImportToolSet(file, false);
                                    break;
                                case ".bpx":
                                    ImportProfile(file, false);
                                    break;
                                case ".bmp":
                                case ".dib":
                                case ".jpg":
                                case ".jpeg":
                                case ".jpe":
                                case ".jfif":
                                case ".gif":
                                case ".tif":
                                case ".tiff":
                                case ".png":
                                    // Printing follows only when Convert returns a document. A
                                    // null result, for example from a cancelled or failed
                                    // conversion, skips it.
                                    Document outputDocument = ImageToPDFProgress.Convert(this, true, false, true, true, file);

                                    if (outputDocument != null)
                                    {
                                        if (pPrint)
                                        {
                                            outputDocument.Print(this);
                                        }
                                    }
                                    break;
                            }
                        }
                        catch (PDFFileFormateException pe)
                        {
                            PDFUtil.Report.Err(pe); 
                            DoErrorMessage(pe.Message);
                        }
                    }
                }
                else
                {
                    // The whole array, including temp copies already made, is passed to
                    // CreatePDFDialogs.ᐁ. The second argument is true when there is more than one
                    // file, for example 2 files give true and 1 gives false.
                    CreatePDFDialogs.ᐁ(pFiles, pFiles.Length > 1);
                }
            }
        }


        /// <summary>
        /// Open a file without showing the User Interface
        /// </summary>
        public void Open()
        {
            // Passing false still shows the bcz dialog. Only the FDF handling differs: an .fdf
            // file is imported through the Documents collection, not into the active document.
            Open(false);
        }

        /// <summary>
        /// Open a file (with or without showing the User Interface)
        /// </summary>
        /// <param name="pImportFDF">Don't open it as a PDF, but import it over the current tab. Show UI to select files?</param>
        public void Open(bool pImportFDF)
        {
            // If the interaction mode cannot be reset, the method returns before any dialog is
            // shown.
            if (!SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }

            // The current filter is kept so the finally block can put it back, including after an
            // FDF-only filter was set.
            string old = this.bcz.Filter;

            if (pImportFDF)
            {
                this.bcz.Filter = Resources.ᗑ();
            }

            try
            {

                // Selects the first filter entry each time the dialog opens, whatever entry was
                // chosen last time.
                this.bcz.FilterIndex = 1;
                this.bcz.InitialDirectory = PreferenceKeg.InitialOpenDirectory;

                if (this.bcz.ShowDialog(this) == DialogResult.OK)
                {
                    // Only the folder of FileName, the first selected file, is stored as the next
                    // starting folder, even when several files are picked.
                    PreferenceKeg.InitialOpenDirectory = Path.GetDirectoryName(this.bcz.FileName);

                    foreach (string fileName in this.bcz.FileNames)
                    {
                        // DoEvents lets the window repaint between files and lets bob change
                        // before it is checked.
                        Application.DoEvents();  //allow screenupdates...this is a VERY long operation...

                        // When bob is set, the remaining selected files are skipped. The ones
                        // already processed stay open.
                        if (this.bob)
                        {
                            break;
                        }

                        string extension = Path.GetExtension(fileName).ToLower();

                        switch (extension)
                        {
                            case ".pdf":
                                Documents.DocumentOpenResultEnu open;
                                // The open result is not checked here. Failures are reported only
                                // by exceptions.
                                Documents.Open(fileName, out open);
                                break;
                            case ".bfx":
                                Documents.OpenRemotePackage(fileName);
                                break;
                            case ".fdf":
                                FDFDocument fdf = null;

                                // With pImportFDF the form data goes into the active document.
                                // Without it, the import goes through the Documents collection, as
                                // in ProcessOpenOrCreateFiles.
                                if (pImportFDF)
                                {
                                    fdf = new FDFDocument(this.ActiveDocument, fileName);
                                }
                                else
                                {
                                    fdf = new FDFDocument(Documents, fileName);
                                }

                                fdf.Import();
                                RefreshDocument();
                                break;

                            case ".bmp":
                            case ".dib":
                            case ".jpg":
                            case ".jpeg":
                            case ".jpe":
                            case ".jfif":
                            case ".gif":
                            case ".tif":
                            case ".tiff":
                            case ".png":
                                // images still need progress ui too                                
                                ImageToPDFProgress.Convert(this, true, false, true, true, fileName);
                                break;
                            default:
                                // Any other extension is passed as a one-element array, so the
                                // file gets the header sniff and the possible conversion path, and
                                // is never printed.
                                List<string> files = new List<string>();
                                files.Add(fileName);
                                ProcessOpenOrCreateFiles(files.ToArray(), false);
                                break;
                        }
                    }
                }
            }
            catch (PDFFileFormateException pe)
            {
                // One PDFFileFormateException ends the whole loop, so files after the failing one
                // are not opened.
                PDFUtil.Report.Err(pe);
                DoErrorMessage(pe.Message);
            }
            finally
            {
                this.bcz.Filter = old;
            }
        }

        /// <summary>
        /// Close the current document
        /// </summary>
        public void CloseActiveDocument()
        {
            // Closes through CloseDocument with pbNoSave false, so a PDF tab still goes through
            // the closing check. A null ActiveTab does nothing.
            CloseDocument(this.ActiveViewManager.ActiveTab, false);
        }

        /// <summary>
        /// Close a specf
        /// </summary>        
        /// <param name="pDocumentTab">document tab to close</param>
        /// <param name="pbNoSave">true - close tab but don't save changes</param>
        public void CloseDocument(ADocumentTab pDocumentTab, bool pbNoSave)
        {
            // A null tab returns at once, which lets CloseActiveDocument pass through a missing
            // active tab.
            if (pDocumentTab == null)
            {
                return;
            }

            if (pDocumentTab is PDFDocumentTab)
            {
                // The check of this tab's document may prompt the user; a false result cancels the close.
                // With pbNoSave set, the check is skipped and changes are dropped.
                if (pbNoSave || CheckClosingFiles(false, new List<Document> { (pDocumentTab as PDFDocumentTab).ᐁ().Document }))
                {
                    // Reached only when closing was allowed. The document is removed from the
                    // Documents collection, then ᐴ runs.
                    Documents.Close((pDocumentTab as PDFDocumentTab).ᐁ().Document, false);
                    ᐴ();
                }
            }
            else
            {
                // Tabs that are not PDF tabs close through the bfz document manager without any
                // save check.
                this.bfz.DocumentManager.Close(pDocumentTab);
                ᐴ();
            }
        }

        /// <summary>
        /// Save the active document
        /// </summary>
        public bool Save()
        {
            Document document = this.ActiveDocument;

            // Found by type on each call. ContainsRedactMarkup is then read from it directly.
            DockTabMarkup dockTabMarkup = this.bfz.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;

            // With redact markups present, a warning with a Cancel button is shown first. Cancel
            // returns false without saving, and any other result continues.
            if (dockTabMarkup.ContainsRedactMarkup)
            {
                ClearInputFlags();

                DialogMessage dialogMessage = new DialogMessage(this, DialogMessage.DialogMessageEnum.Warn, Resources.ᐁᖠ())
                {
                    EnableCancel = true
                };

                DialogResult messageResult = dialogMessage.ShowDialog();  
                // Disposed right after its result is read, because the dialog is created anew on
                // each save.
                dialogMessage.Dispose();

                if (messageResult == DialogResult.Cancel)
                {
                    return false;
                }
            }

            bool result = false;

            if (document != null)
            {
                // Remote documents are saved only when dirty and skip the bnb.ShowInProcess check
                // that local saves must pass.
                if (document.IsRemote)
                {
                    if (document.IsDirty)
                    {
                        result = document.Save(PreferenceKeg.DocumentSaveMode, this.ActiveViewManager.ID);
                    }
                }
                else
                {
                    // A local document whose FileName has no folder part goes to SaveAs instead.
                    // For example, "Untitled.pdf" gives an empty directory, so the user is asked
                    // for a path. Package attachments are never sent there.
                    if (!document.IsPackageAttachment && Path.GetDirectoryName(document.FileName) == string.Empty)
                    {
                        return this.SaveAs();
                    }

                    // Because of the && order, bnb.ShowInProcess is called only for dirty
                    // documents. A clean document returns false without that call.
                    if (document.IsDirty && this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                    {
                        result = document.Save(PreferenceKeg.DocumentSaveMode, this.ActiveViewManager.ID);
                    }
                }

                // Runs whenever a document exists, even if nothing was saved.
                ᐴ();
            }

            return result;
        }

        /// <summary>
        /// Save the current document with a new name
        /// </summary>
        /// <returns>true if something was saved</returns>
        public bool SaveAs()
        {
            // Same as SaveAs(SaveAsType.PDF): the active document, with the prompt, all pages and
            // the whole document, not markups only.
            return this.SaveAs(SaveAsType.PDF);
        }
        
        /// <summary>
        /// Save the current document with a new name
        /// </summary>
        /// <param name="pSaveAsType">Save as Type</param>
        /// <returns>true if something was saved</returns>
        public bool SaveAs(SaveAsType pSaveAsType)
        {
            // Uses the active document with the prompt shown, no fixed file name, security info
            // exported, no field list and no page list.
            return SaveAs(this.ActiveDocument, pSaveAsType, true, null, false, null, null, false);
        }

        /// <summary>
        /// Save the current document with a new name
        /// </summary>
        /// <param name="pSaveAsType">Save as Type</param>
        /// <param name="pSelectedPages">list of pages to save</param>
        /// <returns>true if something was saved</returns>
        public bool SaveAs(SaveAsType pSaveAsType, List<int> pSelectedPages, bool pMarkupsOnly)
        {
            // Like the overload above, but forwards a page list and the markups-only flag to the
            // full SaveAs.
            return SaveAs(this.ActiveDocument, pSaveAsType, true, null, false, null, pSelectedPages, pMarkupsOnly);
        }

        /// <summary>
        /// Save the current document with a new name
        /// </summary>
        /// <param name="pDocument">Document to save</param>
        /// <param name="pSaveAsType">Save as Type</param>
        /// <param name="pPrompt">Prompt the user for a filename/path</param>
        /// <param name="pFileName">filename to use if the prompt is not shown</param>
        /// <param name="pFDFNoPassword">When True, don't export security info.</param>
        /// <param name="pFDFFieldList">List of field names to export (outside of export forms). Can be null, mutually exclusive with pSelectedPages</param>
        /// <param name="pSelectedPages">list of pages to save. Can be null, mutually exclusive with pFDFFieldList</param>
        /// <returns>true if something was saved</returns>
        public bool SaveAs(Document pDocument, SaveAsType pSaveAsType, bool pPrompt, string pFileName, bool pFDFNoPassword, List<string> pFDFFieldList, List<int> pSelectedPages, bool pMarkupsOnly)
        {   
            // Returns false before touching the dialog if the interaction mode cannot be reset.
            if (!SetDefaultInteractionModeAndClearInputFlags())
            {
                return false;
            }

            bool result = false;
            // Kept so the finally block restores the filter after every exit, including the early
            // returns inside the switches.
            string oldFilter = this.bfy.Filter;

            try
            {
                if (pDocument != null)
                {
                    // A given pFileName overrides the document's own name as the base for the
                    // default name and folder.
                    String initialFileName = (pFileName == null) ? pDocument.FileName : pFileName;
                    string file = Path.GetFileNameWithoutExtension(initialFileName);
                    StringBuilder filter = new StringBuilder();
                    bool formDataName = false;

                    SaveAsType saveType = pSaveAsType;

                    // The default case shares the PDF branch, so any unlisted SaveAsType saves
                    // with the PDF filter.
                    switch (saveType)
                    {
                        case SaveAsType.PDF:
                        default:
                            filter.Append("PDF Files(*.pdf)|*.pdf");

                            if (!pPrompt)
                            {
                                // Without a prompt, the target is the base folder plus the name
                                // with ".pdf". For example, "C:\docs\plan.bax" gives
                                // "C:\docs\plan.pdf". The image and text entries are skipped.
                                file = Path.Combine(Path.GetDirectoryName(initialFileName), file + ".pdf");
                                break;
                            }

                            // Text and image entries are offered only when copying or printing is
                            // allowed. Otherwise the filter holds PDF alone and FilterIndex is
                            // left as it was.
                            if (pDocument.DocSecurityFlags.CanCopy || pDocument.DocSecurityFlags.CanPrint)
                            {
                                // These indexes assume the full list PDF=1, Text=2, TIFF=3,
                                // JPEG=4, PNG=5, GIF=6, Bitmap=7, which is the order appended
                                // below.
                                switch (pSaveAsType)
                                {
                                    case SaveAsType.BMP:
                                        this.bfy.FilterIndex = 7;
                                        break;
                                    case SaveAsType.GIF:
                                        this.bfy.FilterIndex = 6;
                                        break;
                                    case SaveAsType.JPEG:
                                        this.bfy.FilterIndex = 4;
                                        break;
                                    case SaveAsType.PNG:
                                        this.bfy.FilterIndex = 5;
                                        break;
                                    case SaveAsType.TIFF:
                                        this.bfy.FilterIndex = 3;
                                        break;
                                    case SaveAsType.TXT:
                                        if (!pMarkupsOnly)
                                        {
                                            this.bfy.FilterIndex = 2;
                                        }
                                        break;
                                    default:
                                        this.bfy.FilterIndex = 1;
                                        break;
                                }

                                // When the Text entry is left out, every later entry moves up one
                                // place, so the index drops by one. For example, JPEG is 4 with
                                // Text present and 3 without it. TXT without copy rights drops
                                // from 2 to 1, which is PDF.
                                if (this.bfy.FilterIndex > 1)
                                {
                                    if (pMarkupsOnly || !pDocument.DocSecurityFlags.CanCopy)
                                    {
                                        this.bfy.FilterIndex--;
                                    }
                                }

                                // Text is offered only for whole-document saves with copy rights.
                                // This matches the decrement rule above.
                                if (!pMarkupsOnly && pDocument.DocSecurityFlags.CanCopy)
                                {
                                    filter.Append("|Text Files(*.txt)|*.txt");
                                }

                                filter.Append("|TIFF|*.tif;*.tiff");
                                filter.Append("|JPEG|*.jpg;*.jpeg;*.jpe;*.jfif");
                                filter.Append("|PNG|*.png");
                                filter.Append("|GIF|*.gif");
                                filter.Append("|Bitmap|*.bmp");
                            }
                            break;
                        // FORMS offers FDF, CSV and XML. The extension picked later decides which
                        // exporter runs.
                        case SaveAsType.FORMS:
                            filter.Append("FDF Files(*.fdf)|*.fdf");
                            filter.Append("|CSV Files(*.csv)|*.csv");
                            filter.Append("|XML Files(*.xml)|*.xml");
                            formDataName = true;
                            break;
                        case SaveAsType.FDF_FORMS:
                        case SaveAsType.FDF_ANNOTS:
                        case SaveAsType.FDF_FORMS_AND_ANNOTS:
                            filter.Append("FDF Files(*.fdf)|*.fdf");
                            formDataName = true;
                            break;
                    }

                    if (formDataName)
                    {
                        // "_data" is added only to names taken from the document. For example,
                        // "plan.pdf" becomes "plan_data", or "C:\docs\plan_data.fdf" without a
                        // prompt. An explicit pFileName is kept as given.
                        if (String.IsNullOrEmpty(pFileName))
                        {
                            file = file + "_data";
                        }

                        if (!pPrompt)
                        {
                            file = Path.Combine(Path.GetDirectoryName(initialFileName), file + ".fdf");
                        }
                    }


                    this.bfy.Filter = filter.ToString();

                    // Dirty, remote or markups-only saves, and any non-PDF type, are written
                    // through the document. A clean local PDF save takes the else branch and is a
                    // plain copy.
                    if (pDocument.IsDirtyNoOverride || pDocument.IsRemote || pMarkupsOnly || pSaveAsType != SaveAsType.PDF)
                    {
                        // This branch is gated once by bnb.ShowInProcess before the dialog. If it
                        // returns false, nothing is saved and result stays false.
                        if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                        {
                            this.bfy.FileName = file;

                            // The dialog starts in the source folder only for rooted paths. A bare
                            // name keeps the dialog's current folder.
                            if (Path.IsPathRooted(initialFileName))
                            {
                                this.bfy.InitialDirectory = Path.GetDirectoryName(initialFileName);
                            }

                            // Without a prompt, the dialog is skipped and the name built above is
                            // used. With a prompt, any result other than OK saves nothing.
                            if (!pPrompt || this.bfy.ShowDialog(this) == DialogResult.OK)
                            {
                                file = this.bfy.FileName;

                                // The extension of the final name decides the format, not
                                // pSaveAsType. For example, a PDF save typed as "page.png"
                                // produces an image.
                                switch (Path.GetExtension(file).ToLower())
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
                                        if (pDocument.DocSecurityFlags.CanCopy || pDocument.DocSecurityFlags.CanPrint)
                                        {
                                            // The third argument is true unless markups only, and
                                            // pSelectedPages limits the pages. Its result is
                                            // returned directly, skipping the tooltip update.
                                            return QuickImage(pDocument, pSelectedPages, !pMarkupsOnly, file);
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ᐄ());
                                            return false;
                                        }
                                    case ".txt":
                                        if (pDocument.DocSecurityFlags.CanCopy)
                                        {
                                            // false is passed because bnb.ShowInProcess has
                                            // already been checked for this branch.
                                            return SaveAsText(pDocument, pSelectedPages, file, false);
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ᐅ());
                                            return false;
                                        }
                                    case ".fdf":
                                        if (pDocument.DocSecurityFlags.CanFillFormFields)
                                        {
                                            // Annotation and form flags follow pSaveAsType. Any
                                            // other type, for example a PDF save given an .fdf
                                            // name, leaves the switch and returns false from the
                                            // method.
                                            FDFDocument fdf = new FDFDocument(pDocument);

                                            SaveAsType type = pSaveAsType;

                                            switch (type)
                                            {
                                                case SaveAsType.FDF_ANNOTS:
                                                    return fdf.Export(file, false, true, pFDFNoPassword, false, pFDFFieldList, false);
                                                case SaveAsType.FORMS:
                                                case SaveAsType.FDF_FORMS:
                                                    return fdf.Export(file, true, false, pFDFNoPassword, false, pFDFFieldList, false);
                                                case SaveAsType.FDF_FORMS_AND_ANNOTS:
                                                    return fdf.Export(file, true, true, pFDFNoPassword, false, pFDFFieldList, false);
                                            }

                                            break;
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ᐃ());
                                            return false;
                                        }
                                    case ".csv":
                                    case ".xml":
                                        if (pDocument.DocSecurityFlags.CanFillFormFields)
                                        {
                                            // bnb.ShowInProcess is called again here before the
                                            // CSV or XML export, even though this branch already
                                            // passed it.
                                            if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                                            {
                                                FormData data = new FormData();
                                                data.AddDocument(pDocument);
                                                return data.Export(this.Documents, file);
                                            }

                                            return false;
                                        }
                                        else
                                        {
                                            DoErrorMessage(Resources.ᐃ());
                                            return false;
                                        }
                                    default:

                                        // A page list takes priority over pMarkupsOnly. The chosen
                                        // pages are extracted to the target file, which is then
                                        // opened as a new document.
                                        if (pSelectedPages != null)
                                        {
                                            List<string> files = new List<string>();
                                            files.Add(this.bfy.FileName);

                                            if (DialogExtractPages.ApplyExtractPages(this, pDocument, pSelectedPages, files, false, -1))
                                            {
                                                Documents.DocumentOpenResultEnu open;
                                                Documents.Open(this.bfy.FileName, out open);
                                            }
                                        }
                                        else if (pMarkupsOnly)
                                        {
                                            SaveMarkupsAs(pDocument, this.bfy.FileName);
                                        }
                                        else
                                        {
                                            // Only this whole-document save sets result. The page
                                            // and markups paths leave it false, so the tooltip
                                            // update does not run for them.
                                            result = pDocument.SaveAs(this.bfy.FileName, PreferenceKeg.DocumentSaveMode, this.ActiveViewManager.ID);
                                        }

                                        this.bnk.ᐁ(this.bfy.FileName);

                                        break;
                                }
                            }
                        }

                        // Runs after this branch whether or not the user confirmed the dialog.
                        ᐴ();
                    }
                    else
                    {
                        // Clean local PDF: same dialog setup, but bnb.ShowInProcess is checked
                        // only for the non-PDF formats below.
                        this.bfy.FileName = file;

                        if (Path.IsPathRooted(initialFileName))
                        {
                            this.bfy.InitialDirectory = Path.GetDirectoryName(initialFileName);
                        }

                        if (!pPrompt || this.bfy.ShowDialog(this) == DialogResult.OK)
                        {
                            file = this.bfy.FileName;

                            switch (Path.GetExtension(file).ToLower())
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
                                    if (pDocument.DocSecurityFlags.CanCopy || pDocument.DocSecurityFlags.CanPrint)
                                    {
                                        // Here the check comes after the name is chosen, so
                                        // cancelling at this point returns false after the dialog.
                                        if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                                        {
                                            return QuickImage(pDocument, pSelectedPages, !pMarkupsOnly, file);
                                        }

                                        return false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ᐄ());
                                        return false;
                                    }
                                case ".txt":
                                    if (pDocument.DocSecurityFlags.CanCopy)
                                    {
                                        if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                                        {
                                            // true is passed here, although bnb.ShowInProcess has
                                            // just been called.
                                            return SaveAsText(pDocument, pSelectedPages, file, true);
                                        }

                                        return false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ᐅ());
                                        return false;
                                    }
                                case ".fdf":
                                    if (pDocument.DocSecurityFlags.CanFillFormFields)
                                    {
                                        if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                                        {
                                            FDFDocument fdf = new FDFDocument(pDocument);

                                            switch (pSaveAsType)
                                            {
                                                case SaveAsType.FDF_ANNOTS:
                                                    return fdf.Export(file, false, true, pFDFNoPassword, false, pFDFFieldList, false);
                                                case SaveAsType.FORMS:
                                                case SaveAsType.FDF_FORMS:
                                                    return fdf.Export(file, true, false, pFDFNoPassword, false, pFDFFieldList, false);
                                                case SaveAsType.FDF_FORMS_AND_ANNOTS:
                                                    return fdf.Export(file, true, true, pFDFNoPassword, false, pFDFFieldList, false);
                                            }
                                        }

                                        return false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ᐃ());
                                        return false;
                                    }
                                case ".csv":
                                case ".xml":
                                    if (pDocument.DocSecurityFlags.CanFillFormFields)
                                    {
                                        if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                                        {
                                            FormData data = new FormData();
                                            data.AddDocument(pDocument);

                                            return data.Export(this.Documents, file);
                                        }

                                        return false;
                                    }
                                    else
                                    {
                                        DoErrorMessage(Resources.ᐃ());
                                        return false;
                                    }
                                default:

                                    // The unchanged PDF is copied to the new name, not re-saved,
                                    // because it has no pending changes.
                                    result = pDocument.CopyTo(this.bfy.FileName);
                                    this.bnk.ᐁ(this.bfy.FileName);

                                    break;
                            }
                        }
                    }
                }

                // Only a successful save or copy reaches here with result true. The active tab's
                // tooltip is then updated.
                if (result)
                {
                    ADocumentTab tab = this.ActiveViewManager.ActiveTab;

                    if (tab != null)
                    {
                        tab.UpdateToolTip();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as false, without a message to the user.
                result = false;
                PDFUtil.Report.Err(e);
            }
            finally
            {
                this.bfy.Filter = oldFilter;
            }

            return result;
        }

        /// <summary>
        /// Saves only the comments of pDocument: it builds a new blank document with the same page
        /// sizes, imports the comments from the source file and saves it to pFileName. Pages are
        /// added in runs: each unbroken run of pages with the same size becomes one PageInsert
        /// call. A source with no pages inserts, activates and saves nothing. Errors are logged and
        /// not thrown.
        /// </summary>
        private void SaveMarkupsAs(Document pDocument, string pFileName)
        {
            try
            {
                Document pdf = this.bmw.CreateNewDocument();

                if (pdf != null)
                {
                    // -1 acts as a size no page can have, so the first page always starts a new
                    // run.
                    float gouwidth = -1.0f;
                    float goudheight;
                    int gumindex = 0;

                    goudheight = gouwidth;

                    foreach (Page page in pDocument.DocCatalog.Pages)
                    {
                        // Page sizes are in points, and dividing by 72 gives inches. For example,
                        // pages 612x792, 612x792 and 842x595 become two 8.5x11 pages, then one
                        // page of about 11.69x8.26.
                        if (page.Width / 72.0f == gouwidth && page.Height / 72.0f == goudheight)
                        {
                            gumindex++;
                        }
                        else
                        {
                            // The finished run is written at the end of the new document before a
                            // new run starts.
                            if (gumindex > 0)
                            {
                                pdf.DocCatalog.PageInsert(pdf.DocCatalog.Pages.Count, gouwidth, goudheight, gumindex, Page.PageStyleEnum.Portrait);
                            }

                            // The current page starts a new run of one page with its own size.
                            gumindex = 1;
                            gouwidth = page.Width / 72.0f;
                            goudheight = page.Height / 72.0f;
                        }
                    }

                    // Writes the last run, which the loop never flushes itself.
                    if (gumindex > 0)
                    {
                        pdf.DocCatalog.PageInsert(pdf.DocCatalog.Pages.Count, gouwidth, goudheight, gumindex, Page.PageStyleEnum.Portrait);

                        this.bmw.ActivateNewDocument(pdf);

                        // The comments are read from the source's FullFileName on disk, not from
                        // its state in memory.
                        pdf.ImportComments(pDocument.FullFileName, false);

                        pdf.SaveAs(pFileName, PreferenceKeg.DocumentSaveMode, this.ActiveViewManager.ID);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Asks the user for a save path limited to one extension and returns true only if the
        /// dialog was confirmed. pFileName changes only on OK. pExtension must include its leading
        /// dot. A null or empty value raises an exception, which is logged and gives false. The
        /// Title and Filter of bfy are restored afterwards.
        /// </summary>
        internal bool PromptSaveFileName(string pTitle, ref string pFileName, string pExtension)
        {
            bool show = false;
            string old = this.bfy.Filter;
            string oldtitle = this.bfy.Title;

            try
            {
                if (pTitle != null)
                {
                    this.bfy.Title = pTitle;
                }

                pExtension = pExtension.ToLower();

                String initialName = pFileName;

                string file = Path.GetFileNameWithoutExtension(initialName);

                StringBuilder builder = new StringBuilder();
                // Builds a filter of one entry from the extension. For example, ".CSV" becomes
                // ".csv" and gives "CSV Files(*.csv)|*.csv".
                builder.Append(pExtension.Substring(1).ToUpper());
                builder.Append(" Files(*");
                builder.Append(pExtension);
                builder.Append(")|*");
                builder.Append(pExtension);

                this.bfy.Filter = builder.ToString();

                // If bnb.ShowInProcess returns false, no dialog appears and the method returns
                // false.
                if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                {
                    this.bfy.FileName = file;

                    if (Path.IsPathRooted(initialName))
                    {
                        this.bfy.InitialDirectory = Path.GetDirectoryName(initialName);
                    }

                    // The assignment records whether OK was pressed. Any other result leaves
                    // pFileName unchanged.
                    if (show = this.bfy.ShowDialog(this) == DialogResult.OK)
                    {
                        pFileName = this.bfy.FileName;
                    }
                }
            }
            catch (Exception e)
            {
                show = false;
                PDFUtil.Report.Err(e);
            }
            finally
            {
                this.bfy.Title = oldtitle;
                this.bfy.Filter = old;
            }

            return show;
        }

        /// <summary>
        /// The open-dialog version of PromptSaveFileName. It uses bcz with the same one-entry
        /// filter and returns true, with the chosen path in pFileName, only on OK. Title and Filter
        /// are restored in finally.
        /// </summary>
        internal bool PromptOpenFileName(string pTitle, ref string pFileName, string pExtension)
        {
            bool show = false;
            string old = this.bcz.Filter;
            string oldtitle = this.bcz.Title;

            try
            {
                if (pTitle != null)
                {
                    this.bcz.Title = pTitle;
                }

                pExtension = pExtension.ToLower();

                String initialName = pFileName;

                string file = Path.GetFileNameWithoutExtension(initialName);

                StringBuilder builder = new StringBuilder();
                builder.Append(pExtension.Substring(1).ToUpper());
                builder.Append(" Files(*");
                builder.Append(pExtension);
                builder.Append(")|*");
                builder.Append(pExtension);

                this.bcz.Filter = builder.ToString();

                if (this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                {
                    this.bcz.FileName = file;

                    if (Path.IsPathRooted(initialName))
                    {
                        this.bcz.InitialDirectory = Path.GetDirectoryName(initialName);
                    }

                    // Same pattern as the save prompt: the assignment stores the result, and
                    // pFileName changes only on OK.
                    if (show = this.bcz.ShowDialog(this) == DialogResult.OK)
                    {
                        pFileName = this.bcz.FileName;
                    }
                }
            }
            catch (Exception e)
            {
                show = false;
                PDFUtil.Report.Err(e);
            }
            finally
            {
                this.bcz.Title = oldtitle;
                this.bcz.Filter = old;
            }

            return show;
        }

        /// <summary>
        /// Save the current document as a text file
        /// </summary>
        /// <param name="pDocument">Document to save. Pass in null for ActiveDocument</param>
        /// <param name="pFileName">filename to use</param>
        /// <param name="pDisplayRegDialog">True to show reg dialog, false (embed case) for no UI</param>
        /// <param name="pSelectedPages">list of pages to save</param>
        /// <returns>true if we extracted the text, false if not</returns>
        public bool SaveAsText(Document pDocument, List<int> pSelectedPages, string pFileName, bool pDisplayRegDialog)
        {   
            bool result = false;
            string orig = null;

            try
            {
                // Resets the interaction mode without checking the result, unlike the methods that
                // call SetDefaultInteractionModeAndClearInputFlags.
                SetInteractionMode(bnf.DefaultInterractionMode);

                // The current bfw text is kept so it can be put back after the status text shown
                // during extraction.
                orig = this.bfw.Text;

                if (pDocument == null)
                {
                    pDocument = this.ActiveDocument;
                }

                if (pDocument != null)
                {
                    // With pDisplayRegDialog false, bnb.ShowInProcess is not called at all. SaveAs
                    // passes false when it has already made that check.
                    if (!pDisplayRegDialog || pDisplayRegDialog && this.bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false))
                    {
                        // Shows only the target's file name, not its folder, in bfw while the text
                        // is written.
                        this.bfw.Text = String.Format(Resources.ᐁᒣ(), Path.GetFileName(pFileName));

                        // The pages chosen by pSelectedPages are written to pFileName, and the
                        // success flag decides whether the file is opened next.
                        result = (pDocument.SaveAsText(pSelectedPages, pFileName, this.ActiveViewManager.ID));

                        // open the text file in its default application
                        if (result)
                        {
                            // Process.Start on a file path opens it with the program the shell
                            // associates with its type.
                            Process.Start(pFileName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                // Restores bfw only when the original text was captured, so an exception raised
                // before that point leaves the text unchanged.
                if (orig != null)
                {
                    this.bfw.Text = orig;
                }
            }

            return result;
        }

        /// <summary>
        /// Save All Documents
        /// </summary>
        /// <returns>true if we closed the document(s)</returns>
        public bool SaveAll()
        {
            // Returns true and runs ᐴ only when CheckClosingFiles(true) succeeds. A false result
            // leaves everything as it was.
            if (CheckClosingFiles(true))
            {
                ᐴ();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Email the active document
        /// </summary>
        public void Email()
        {
            // Null for both arguments. EmailUtil.LaunchDefault decides what a null document and a
            // null page list mean.
            Email(null, null);
        }

        /// <summary>
        /// Email the active document
        /// </summary>
        public void Email(Document pDocument, List<int> pSelectedPages)
        {
            if (!SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }

            // A new EmailUtil is created for each call.
            EmailUtil email = new EmailUtil(this);

            email.LaunchDefault(pDocument, pSelectedPages);
        }


        #endregion //File Operations

        #region Misc


        /// <summary>
        /// Exit Revu
        /// </summary>
        public void Exit()
        {
            // Closes the form that hosts this control when there is one, so that form's normal
            // closing runs. Without a parent form, the whole application exits.
            Form parent = FindForm();

            if (ParentForm != null)
            {
                parent.Close();
            }
            else
            {
                Application.Exit();
            }
        }

        #endregion
    }
}
