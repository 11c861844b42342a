/*
 * Handles the output and navigation requests of the editor: exporting to office formats through a
 * separate exporter process, publishing compressed or uncompressed copies through the DMS save
 * flow, reverting to a revision, PDF/A conversion and unlocking, file-open prompts, printing, and
 * moving the view to a PDF destination. Several entry points first call
 * Core.InputManager.SetDefaultInteractionAndClearInputFlags and stop when it returns false, so
 * pending input is settled before any dialog opens. The save and open dialogs are the shared
 * _dlgSave and _dlgOpen fields, and each call sets their settings again; ShowOpenFileDialog puts
 * back the title and filter it changed. The printing paths redraw the view in a finally block.
 * Destination handling turns each PDF destination type into SetPage, SetScale and zoom calls on
 * the matching DocumentContext, then runs any chained action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel;
using Mirilix.Core.Graphics;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Framework.View.Input;
using Point = Mirilix.Core.Graphics.BBPoint;
using PointF = Mirilix.Core.Graphics.BBPointF;
using Rectangle = Mirilix.Core.Graphics.BBRectangle;
using RectangleF = Mirilix.Core.Graphics.BBRectangleF;
using Size = Mirilix.Core.Graphics.BBSize;
using PDFDocument = DradeZa.Document;
using PDFDocuments = DradeZa.Documents;
using Preferences = DradeZa.APreferences;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.Util;
using Mirilix.Fonts;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Printing;
using Mirilix.Framework.Support;
using Mirilix.Framework.View;
using Mirilix.JavaScript;
using DradeZa;
using Mirilix.Properties;


namespace Mirilix.Framework {
    /// <summary>
    /// Represents one of the most top-level classes in PDF Editor.
    /// </summary>
    public partial class Redline {

        /// <summary>
        /// Writes a copy of the document to a temporary file and then runs Mirilix.Exporter.exe to
        /// convert it to pSourceLocation, whose extension picks the option set. The copy holds only
        /// pSelectedPages when given, otherwise the whole document. Returns true only when the
        /// exporter exits with code 1. Any earlier refusal returns false: input not cleared,
        /// copying forbidden, temp save failed, or the destination could not be opened. A pRegion
        /// other than Empty limits the export to that area.
        /// </summary>
        internal bool ExportAsDocument(PDFDocument pDocument, List<Int32> pSelectedPages, string pSourceLocation, RectangleF pRegion)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            // Documents whose security flags forbid copying are never exported, and no message is
            // shown here.
            if (pDocument.DocSecurityFlags.CanCopy == false)
            {
                return false;
            }

            string currentTempPath = pDocument.FullFileName;
            // The temp name is derived from the document's own path and keeps its extension, so
            // the temporary copy has the same file type as the source.
            string tempPath = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(currentTempPath, Path.GetExtension(currentTempPath));
            bool saveTempSuccess = false;

            // The first test reads as pSelectedPages != null. Page extraction is used when pages
            // were chosen, or when the document is secured but owner-unlocked. Every other case
            // saves the whole document with the Publish save type.
            if (pSelectedPages == null == false || pDocument.HasSecurity == true && pDocument.SecurityOwnerUnlocked == true)
            {
                // Reached only for an owner-unlocked secured document with no selection. Every
                // page index from 0 to Count-1 is listed so that extraction covers the whole
                // document; for example, a 3-page file gives [0, 1, 2].
                if (pSelectedPages == null)
                {
                    pSelectedPages = new List<int>();
                    for (var i = 0; i < pDocument.DocCatalog.Pages.Count; i++)
                    {
                        pSelectedPages.Add(i);
                    }
                }

                // ExtractPages takes a list of output names, and the single entry here directs the
                // chosen pages into the one temp file.
                List<string> fileNameList = new List<string>();
                fileNameList.Add(tempPath);

                if (Core.ExtractPages(pDocument, pSelectedPages, null, fileNameList, false, -1, null, false, false, true))
                {
                    // saveTempSuccess stays false when extraction fails, which skips the exporter
                    // and returns false.
                    saveTempSuccess = true;
                }
            }
            else
            {
                saveTempSuccess = pDocument.SaveAsTempFile(tempPath, Document.SaveTypeEnum.Publish);
            }


            if (saveTempSuccess == true)
            {
                try
                {
                    // Opening the destination with OpenOrCreate and FileShare.None checks, before
                    // the exporter starts, that the path can be created and is not held open
                    // elsewhere. When no file existed, this leaves an empty file there.
                    FileStream fs = new FileStream(pSourceLocation, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    fs.Close();
                }
                catch (Exception ex)
                {
                    // On failure the error is logged and shown to the user with the exception
                    // message appended. The temp copy is then removed before returning false, and
                    // a failed delete is ignored.
                    PDFUtil.Report.Err(ex);
                    DoErrorMessage(Resources.StrTheFileCouldNotBeSaved + " " + ex.Message);
                    try
                    {
                        File.Delete(tempPath);
                    }
                    catch
                    {
                        //nothing
                    }
                    return false;
                }

                // The command line is built in this order: key, parent window handle, quoted temp
                // path, quoted destination path, then the format-specific and common KEY:value
                // options, all separated by single spaces.
                var arg = new StringBuilder();

                //app key...must match exe
                arg.Append("EXPORTER_APP_KEY_PLACEHOLDER");

                arg.Append(' ');

                // The parent window handle is written as a decimal 64-bit integer.
                arg.Append(Core.ParentWindow.Handle.ToInt64().ToString());

                arg.Append(' ');

                //src path
                arg.Append('"');
                // The paths are wrapped in double quotes so that spaces inside them do not split
                // the argument.
                arg.Append(tempPath);
                arg.Append('"');

                arg.Append(' ');

                //dest path
                arg.Append('"');
                arg.Append(pSourceLocation);
                arg.Append('"');

                // Extensions are matched case-insensitively through ToLower. .docx, .rtf and .htm
                // share the Word option set, and any extension not listed adds no format-specific
                // options.
                switch (Path.GetExtension(pSourceLocation).ToLower())
                {
                    case ".docx":
                    case ".rtf":
                    case ".htm":
                        // The two enum preferences are cast to int so that their numeric value is
                        // sent. The other values use their default string form.
                        arg.Append($" W_RM:{((int) Preferences.Keg.ExportWordReconstructionMode)}");
                        arg.Append($" W_HF:{((int) Preferences.Keg.ExportWordHeadersFooters)}");
                        arg.Append($" W_IA:{Preferences.Keg.ExportWordImageAnchoring}");
                        arg.Append($" W_DL:{Preferences.Keg.ExportWordDetectLists}");
                        arg.Append($" W_IM:{Preferences.Keg.ExportWordIncludeMarkups}");
                        break;
                    case ".xlsx":
                        arg.Append($" E_WM:{Preferences.Keg.ExportExcelWorksheetMode}");
                        arg.Append($" E_INTC:{Preferences.Keg.ExportExcelIncludeNonTableContent}");
                        arg.Append($" E_CT:{Preferences.Keg.ExportExcelCombineTables}");
                        arg.Append($" E_TS:{Preferences.Keg.ExportExcelThousandsSeparator}");
                        arg.Append($" E_DS:{Preferences.Keg.ExportExcelDecimalSymbol}");
                        break;
                    case ".pptx":
                        arg.Append($" P_DT:{Preferences.Keg.ExportPptDetectLists}");
                        arg.Append($" P_IM:{Preferences.Keg.ExportPptIncludeMarkups}");
                        break;
                }

                // These OCR and invisible-text options are appended for every target format,
                // including extensions not matched above.
                arg.Append($" O_NSE:{Preferences.Keg.ExportOfficeOcrNseMode}");
                arg.Append($" O_U:{Preferences.Keg.ExportOfficeOcrUsage}");
                arg.Append($" O_KIT:{Preferences.Keg.ExportOfficeKeepInvisibleText}");

                // Only a non-empty region is sent.
                if (pRegion != RectangleF.Empty)
                {
                    // The region is sent as R_INFO:1 followed by X, Y, Width and Height truncated
                    // toward zero. For example, X 10.7, Y 20.2, Width 100.9 and Height 50.5 give
                    // R_INFO:1,10,20,100,50.
                    arg.Append($" R_INFO:1,{(int)pRegion.X},{(int)pRegion.Y},{(int)pRegion.Width},{(int)pRegion.Height}");
                }

                // The exporter is given by file name alone, not a full path, and is started
                // directly because UseShellExecute is false.
                var file = "Mirilix.Exporter.exe";

                var info = new System.Diagnostics.ProcessStartInfo(file, arg.ToString())
                {
                    UseShellExecute = false
                };

                // EnableRaisingEvents must be true for the Exited handler below to run.
                var myProcess = new System.Diagnostics.Process
                {
                    StartInfo = info,
                    EnableRaisingEvents = true
                };

                // The temp copy is deleted once the exporter ends, whatever its exit code, and a
                // failed delete is ignored.
                myProcess.Exited += delegate (object sender, EventArgs e)
                {
                    try
                    {
                        File.Delete(tempPath);
                    }
                    catch
                    {
                        //nothing
                    }
                };

                myProcess.Start();

                // Polling in 100 ms steps with DoEvents keeps the editor window painting while the
                // exporter runs. As a result, other UI events can be handled before this method
                // returns.
                while (!myProcess.HasExited)
                {
                    myProcess.WaitForExit(100);
                    System.Windows.Forms.Application.DoEvents();
                }

                // ExitCode is read before Dispose because it cannot be read afterwards.
                var exitCode = myProcess.ExitCode;
                // Waiting once more lets the Exited handler run before the handles are released.
                myProcess.WaitForExit();
                myProcess.Dispose();

                // Only exit code 1 counts as success; zero and every other code return false.
                if (exitCode == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Converts pages of pDocument with a QuickImage object writing to pFileName, using the
        /// active document when pDocument is null. pSelectedPages and pRenderPages are passed
        /// through unchanged. Returns true after the conversion and a view redraw. Returns false
        /// when input cannot be cleared or any exception occurs; exceptions are reported through
        /// ErrSilent rather than Err.
        /// </summary>
        public bool QuickImage(PDFDocument pDocument, List<int> pSelectedPages, bool pRenderPages, string pFileName)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            try
            {
                if (pDocument == null)
                {
                    pDocument = ActiveDocument;
                }

                // Construction and Convert sit inside the try, so a failure in either skips the
                // redraw and returns false.
                var quickImage = new QuickImage(pDocument, pSelectedPages, pRenderPages);
                quickImage.Convert(pFileName);

                //redraw the view to get back lost index and cached display visuals
                RefreshDocument(false);
                DoViewRefresh(ActiveDocumentView);
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                return false;
            }
        }

        /// <summary>
        /// Saves a published copy of the active document with the PublishCompressed_1_5 save type.
        /// The suggested name is &lt;name&gt;_Published&lt;ext&gt; in the same folder; for example,
        /// Docs\Plan.pdf suggests Docs\Plan_Published.pdf. Nothing happens without an active
        /// document or when input cannot be cleared. Nothing is saved when ShowRegistration returns
        /// false. Exceptions are reported and swallowed.
        /// </summary>
        public void PublishCompressed()
        {
            try
            {
                //consume any input events
                if(!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                    return;

                var document = ActiveDocument;
                if (document != null)
                {
                    if (Core.ShowRegistration())
                    {
                        string fileName = document.FileName;
                        // The suggested name is stored in the shared save dialog so that both the
                        // DMS dialog and the Retry path start from it.
                        _dlgSave.FileName = Path.Combine(Path.GetDirectoryName(fileName),
                            Path.GetFileNameWithoutExtension(fileName) + "_Published" + Path.GetExtension(fileName));
                        ADMSDocument dmsDocument;
                        // The DMS dialog's result picks the path: OK comes with a chosen DMS
                        // document, Cancel does nothing, and Retry is handled by showing the
                        // shared save dialog.
                        var dialogResult = Core.DMSManager.SaveAsDialog(document, _dlgSave.FileName, true, true, false, DMSFileFilterType.PDF, out dmsDocument);
                        switch (dialogResult)
                        {
                            case DialogResult.Cancel:
                                break;
                            case DialogResult.OK:
                                // The file is first written to the DMS document's local copy.
                                // FinalizeSaveAs then completes the DMS save, and only if it
                                // succeeds is the document rebound to the new DMS document.
                                if (document.PublishAs(dmsDocument.LocalFileName, Document.SaveTypeEnum.PublishCompressed_1_5, 1))
                                {
                                    if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
                                    {
                                        //release old dms doc
                                        if (document.DMSDocument != null && dmsDocument != document.DMSDocument)
                                        {
                                            document.DMSDocument.Closed();
                                        }

                                        // ResetActiveAnnotation below runs whenever PublishAs
                                        // succeeds, even if FinalizeSaveAs returns false.
                                        document.SetDMSDocument(dmsDocument);
                                    }
                                    //reset any doc level annotations
                                    ResetActiveAnnotation();
                                }
                                break;
                            case DialogResult.Retry:
                                if (_dlgSave.ShowDialog(_container.ParentWindow) == DialogResult.OK)
                                {
                                    // When the SharePoint check is enabled and SaveIfSharePoint
                                    // accepts the chosen path, the same DMS publish sequence as
                                    // the OK case runs. Otherwise the file is published straight
                                    // to the chosen path, and the document keeps its current DMS
                                    // binding.
                                    if (Preferences.Keg.DMSTestIfSharePointPath && Core.DMSManager.SaveIfSharePoint(_dlgSave.FileName, document, true, true, out dmsDocument) == true)
                                    {
                                        if (document.PublishAs(dmsDocument.LocalFileName, Document.SaveTypeEnum.PublishCompressed_1_5, 1))
                                        {
                                            if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
                                            {
                                                //release old dms doc
                                                if (document.DMSDocument != null && document.DMSDocument != dmsDocument)
                                                {
                                                    document.DMSDocument.Closed();
                                                }

                                                document.SetDMSDocument(dmsDocument);
                                            }
                                            //reset any doc level annotations
                                            ResetActiveAnnotation();
                                        }
                                    }
                                    else
                                    {
                                        if (document.PublishAs(_dlgSave.FileName, Document.SaveTypeEnum.PublishCompressed_1_5, 1))
                                        {
                                            //reset any doc level annotations
                                            ResetActiveAnnotation();
                                        }
                                    }
                                }

                                break;
                        }
                    }

                    //force a refresh
                    ActiveDocumentCanvas.Refresh(true);
                    RefreshDisplay();
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Follows PublishCompressed step by step: the suggested _Published name, the DMS dialog,
        /// and the OK and Retry branches. It writes with the Publish save type instead of
        /// PublishCompressed_1_5, and it starts without the input-clearing step.
        /// </summary>
        public    void    PublishUncompressed()
        {
            try
            {
                var    document    = ActiveDocument;
                if(document != null)
                {
                    if(Core.ShowRegistration() == true)
                    {
                        var    fileName    = document.FileName;
                        _dlgSave.FileName    = Path.Combine(Path.GetDirectoryName(fileName),Path.GetFileNameWithoutExtension(fileName) + "_Published"+ Path.GetExtension(fileName));
                        ADMSDocument dmsDocument;
                        var dialogResult = Core.DMSManager.SaveAsDialog(document, _dlgSave.FileName, true, true, false, DMSFileFilterType.PDF, out dmsDocument);
                        switch(dialogResult)
                        {
                            case DialogResult.Cancel:
                                break;
                            case DialogResult.OK:
                                // As in the compressed path, the DMS binding changes only after
                                // both PublishAs and FinalizeSaveAs succeed.
                                if (document.PublishAs(dmsDocument.LocalFileName, Document.SaveTypeEnum.Publish, 1))
                                {
                                    if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
                                    {
                                        //release old dms doc
                                        if (document.DMSDocument != null && dmsDocument != document.DMSDocument)
                                        {
                                            document.DMSDocument.Closed();
                                        }

                                        document.SetDMSDocument(dmsDocument);
                                    }
                                    //reset any doc level annotations
                                    ResetActiveAnnotation();
                                }
                                break;
                            
                            case DialogResult.Retry:
                                if (_dlgSave.ShowDialog(_container.ParentWindow) == DialogResult.OK)
                            {
                                // A path that SaveIfSharePoint does not handle, or any path when
                                // the preference is off, is published directly, and the DMS
                                // binding is left as it was.
                                if (Preferences.Keg.DMSTestIfSharePointPath && Core.DMSManager.SaveIfSharePoint(_dlgSave.FileName, document, true, true, out dmsDocument) == true)
                                {
                                    if (document.PublishAs(dmsDocument.LocalFileName, Document.SaveTypeEnum.Publish, 1))
                                    {
                                        if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
                                        {
                                            //release old dms doc
                                            if (document.DMSDocument != null && document.DMSDocument != dmsDocument)
                                            {
                                                document.DMSDocument.Closed();
                                            }

                                            document.SetDMSDocument(dmsDocument);
                                        }
                                        //reset any doc level annotations
                                        ResetActiveAnnotation();
                                    }
                                }
                                else
                                {
                                    if (document.PublishAs(_dlgSave.FileName, Document.SaveTypeEnum.Publish, 1))
                                    {
                                        //reset any doc level annotations
                                        ResetActiveAnnotation();
                                    }
                                }
                            }
                                break;
                        }
                    }

                    //force a refresh
                    ActiveDocumentCanvas.Refresh(true);
                    RefreshDisplay();
                }
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Saves revision pRevision of the active document as a new file that the user chooses. The
        /// suggested name is &lt;name&gt;_Rev&lt;n&gt;&lt;ext&gt;; for example, Plan.pdf with
        /// revision 2 suggests Plan_Rev2.pdf. RevertAs does the work, and ResetActiveAnnotation
        /// runs only when it returns true. Exceptions are reported and swallowed.
        /// </summary>
        public    void    Revert(int    pRevision)
        {
            try
            {
                var    document    = ActiveDocument;
                if(document != null)
                {
                    if(Core.ShowRegistration() == true)
                    {
                        // Unsaved changes trigger a Continue/Cancel warning before any file
                        // dialog.
                        if(document.IsDirty == true)
                        {
                            DialogQuestion    dialogQuestion    = new DialogQuestion();
                            dialogQuestion.SetupQuestion(Resources.StrWarningRevertTitle,Resources.StrWarningRevertMsg,DialogQuestion.DialogQuestionEnum.Continue_Cancel);
                            // Only an explicit Cancel stops here; any other result goes on to the
                            // save dialog. Cancelling returns before the display refresh below.
                            if(dialogQuestion.ShowDialog() == DialogResult.Cancel)
                            {
                                return;
                            }
                        }
                        var    fileName    = document.FileName;
                        _dlgSave.FileName    = Path.Combine(Path.GetDirectoryName(fileName),Path.GetFileNameWithoutExtension(fileName) + "_Rev"+ pRevision + Path.GetExtension(fileName));
                        // Cancelling the save dialog leaves the document unchanged, but the
                        // display is still refreshed.
                        if(_dlgSave.ShowDialog(_container.ParentWindow) == DialogResult.OK)
                        {
                            if(document.RevertAs(_dlgSave.FileName,pRevision) == true)
                            {
                                ResetActiveAnnotation();
                            }
                        }
                    }
                    RefreshDisplay();
                }
            }
            catch(Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        /// <summary>
        /// Runs the PDF/A dialog for pDocument and returns its Success flag. The dialog is shown
        /// only when Initialize accepts the document and file name. The tabs, tool bar and PDF/A
        /// state are refreshed either way before the using block disposes the dialog. Returns false
        /// at once when input cannot be cleared.
        /// </summary>
        public bool DocumentPDFArchive(PDFDocument pDocument, string pFilename)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            using (DialogPDFA dialogPDFA = new DialogPDFA())
            {
                if (dialogPDFA.Initialize(pDocument, pFilename))
                {
                    dialogPDFA.ShowDialog(ParentWindow);
                }

                //update the tabs and bottom tool bar
                Core.RefreshDocumentAndTabs(pDocument);
                Core.DoPDFARefresh(pDocument);

                return dialogPDFA.Success;
            }
        }

        /// <summary>
        /// Calls pDocument.PDFAUnlock and returns its result. When pShowMessage is true,
        /// confirmation is first asked through DialogShowAgainManager under the key
        /// PDFAUnlockIndicator. Only a Cancel result returns false without attempting the unlock.
        /// </summary>
        public bool PDFAUnlock(PDFDocument pDocument, bool pShowMessage)
        {
            if (pShowMessage &&
            DialogShowAgainManager.ShowDialog(
                DialogQuestion.DialogQuestionEnum.OK_Cancel,
                DialogMessage.DialogMessageEnum.Msg, Resources.MsgStrPDFAUnlockMessage,
                "PDFAUnlockIndicator") == DialogResult.Cancel)
            {
                return false;
            }

            return pDocument.PDFAUnlock();
        }

        /// <summary>
        /// Exposes the shared save dialog that the publish and revert methods reuse. Each of those
        /// methods overwrites its FileName before showing it.
        /// </summary>
        public    SaveFileDialog    SaveFileDialog
        {
            get
            {
                return _dlgSave;
            }
        }

        /// <summary>
        /// Asks for a file to open with the shared open dialog; pFileExtension is the extension with its dot, such as ".pdf".
        /// </summary>
        public bool OpenFileNamePrompt(string pCaption, ref string pFilePath, string pFileExtension)
        {
            // ShowOpenFileDialog builds the filter from pFileExtension. A null or empty extension
            // throws inside its try block, so it is reported as an error and gives false.
            return ShowOpenFileDialog(pCaption, ref pFilePath, pFileExtension);
        }

        /// <summary>
        /// Shows the shared open dialog limited to one extension. On OK the chosen path is written
        /// back into chosenFile; otherwise chosenFile is left as passed. The title and filter are
        /// restored in finally, while FileName and InitialDirectory keep the values set here. A
        /// null dialogTitle keeps the current title.
        /// </summary>
        internal bool ShowOpenFileDialog(string dialogTitle, ref string chosenFile, string filter)
        {
            bool result = false;
            string previousFilter = _dlgOpen.Filter;
            string previousTitle = _dlgOpen.Title;
            try
            {
                if (dialogTitle != null)
                {
                    _dlgOpen.Title = dialogTitle;
                }

                // The extension is lower-cased for the pattern, and its first character is dropped
                // and the rest upper-cased for the label. For example, ".PDF" builds the filter
                // "PDF Files(*.pdf)|*.pdf".
                filter = filter.ToLower();
                var existingFile = chosenFile;
                // Only the file name without its extension is prefilled in the dialog.
                var fileName = Path.GetFileNameWithoutExtension(existingFile);

                var sb = new System.Text.StringBuilder();
                sb.Append(filter.Substring(1).ToUpper());
                sb.Append(" Files(*");
                sb.Append(filter);
                sb.Append(")|*");
                sb.Append(filter);
                _dlgOpen.Filter = sb.ToString();

                _dlgOpen.FileName = fileName;
                // The starting folder changes only for rooted paths; a bare or relative name keeps
                // the dialog's current InitialDirectory.
                if (Path.IsPathRooted(existingFile) == true)
                {
                    _dlgOpen.InitialDirectory = Path.GetDirectoryName(existingFile);
                }

                // The assignment inside the condition stores whether the result was OK, and that
                // same value decides whether the chosen name is copied back.
                if ((result = ((_dlgOpen.ShowDialog(_container.ParentWindow)) == DialogResult.OK)))
                {
                    chosenFile = _dlgOpen.FileName;
                }
            }
            catch (Exception e)
            {
                result = false;
                PDFUtil.Report.Err(e);
            }
            finally
            {
                _dlgOpen.Title = previousTitle;
                _dlgOpen.Filter = previousFilter;
            }

            return result;
        }

        public    OpenFileDialog    OpenFileDialog
        {
            get
            {
                return _dlgOpen;
            }
        }

        /// <summary>
        /// Opens the print dialog for the active document context, starting at its active page with
        /// its selected pages and the canvas dimmer. Nothing happens when input cannot be cleared
        /// or no document is open. Exceptions are reported through ErrSilent.
        /// </summary>
        public virtual void Print()
        {
            //consume any input events
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            try
            {
                View.DocumentContext documentContext = ActiveDocumentContext;
                if ((documentContext != null) && (documentContext.Document != null))
                {
                    // A document whose flags deny printing returns silently, without a message and
                    // without the redraw in the finally block below.
                    if(documentContext.Document.DocSecurityFlags.CanPrint == false)
                    {
                        //PDF-2921 We do not let you print from Revu when CanPrint is not set.
                        return;
                    }

                    try
                    {
                        PrintDialog2 printDialog = new PrintDialog2();
                        // The dialog is shown only when Init accepts the document, active page
                        // index, selection and dimmer. The redraw in finally runs either way.
                        if (printDialog.Init(documentContext.Document, documentContext.ActivePage.Index, documentContext.GetSelectedPages(),
                                documentContext.DocumentCanvas.Dimmer))
                        {
                            printDialog.ShowDialog(ParentWindow);
                        }
                    }
                    finally
                    {
                        //redraw the view to get back lost index and cached display visuals
                        RefreshDocument(false);
                        DoViewRefresh(ActiveDocumentView);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
            }
        }

        /// <summary>
        /// Shows the print dialog for an explicit document, page and selection, taking the dimmer
        /// from the active canvas. Unlike Print(), it neither clears input nor redraws afterwards,
        /// and exceptions are not caught here.
        /// </summary>
        public void DocumentPrintPages(PDFDocument pDoc, int pActivePageIndex, List<int> pSelectedPages)
        {
            PrintDialog2 printDialog = new PrintDialog2();
            if (printDialog.Init(pDoc, pActivePageIndex, pSelectedPages, ActiveDocumentCanvas.Dimmer))
            {
                printDialog.ShowDialog(_container.ParentWindow);
            }
        }

        /// <summary>
        /// Shows the print dialog for a list of page-range items. The dialog appears only when Init
        /// accepts the list, with no input clearing, redraw or exception handling here.
        /// </summary>
        public void DocumentPrintPages(List<PageRangeDocItem> pPageRangeDocItems)
        {
            PrintDialog2 printDialog = new PrintDialog2();


            if (printDialog.Init(pPageRangeDocItems))
            {
                printDialog.ShowDialog(_container.ParentWindow);
            }
        }

        /// <summary>
        /// Print entry that hands pParams to JSShowDialog, using the active page and no selection.
        /// It returns true only on DialogResult.OK from the dialog. It returns false when input
        /// cannot be cleared or an exception occurs. It also returns true when pDoc is null or Init
        /// rejects the document, since both cases reach the final return.
        /// </summary>
        internal bool Print(PDFDocument pDoc, JSPrintParams pParams)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            try
            {
                if (pDoc != null)
                {
                    try
                    {
                        PrintDialog2 printDialog = new PrintDialog2();
                        if (printDialog.Init(pDoc, ActivePage.Index, null, ActiveDocumentCanvas.Dimmer))
                        {
                            // The result is returned only after the finally block below has
                            // redrawn the view, so the redraw also happens on success.
                            return printDialog.JSShowDialog(ParentWindow, pParams) == DialogResult.OK;
                        }
                    }
                    finally
                    {
                        //redraw the view to get back lost index and cached display visuals
                        RefreshDocument(false);
                        DoViewRefresh(ActiveDocumentView);
                    }
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same steps as the overload above, but the individual print options are passed straight
        /// to JSShowDialog. Those options are silent mode, page range, collate, reverse order,
        /// annotations, printing as image and shrinking. It likewise returns true when pDoc is null
        /// or Init refuses the document.
        /// </summary>
        internal bool Print(PDFDocument pDoc, bool silent, int fromPage, int toPage, bool collate, bool reverse, bool annots, bool asImage, bool shrink)
        {
            if (!Core.InputManager.SetDefaultInteractionAndClearInputFlags())
                return false;

            try
            {
                if (pDoc != null)
                {
                    try
                    {
                        PrintDialog2 printDialog = new PrintDialog2();

                        if (printDialog.Init(pDoc, ActivePage.Index, null, ActiveDocumentCanvas.Dimmer))
                        {
                            // fromPage and toPage are not checked here; JSShowDialog receives them
                            // exactly as given.
                            return printDialog.JSShowDialog(ParentWindow, silent, fromPage, toPage, collate, reverse, annots, asImage, shrink) == DialogResult.OK;
                        }
                    }
                    finally
                    {
                        //redraw the view to get back lost index and cached display visuals
                        RefreshDocument(false);
                        DoViewRefresh(ActiveDocumentView);
                    }
                }

            }
            catch (Exception e)
            {
                PDFUtil.Report.ErrSilent(e);
                return false;
            }

            return true;
        }

        public PDFDocuments Documents
        {
            get
            {
                return _documents;
            }
        }

        /// <summary>
        /// Handler for a destination raised by the document layer. It finds the view context for
        /// the destination's document, ignores destinations whose document has no context, and
        /// jumps using that context's current scale as the inherited scale.
        /// </summary>
        private void redlineCore_OnExecuteDestinationEvent(Destination pDestination)
        {
            //redirect to main core because we need a documentcontext...
            DocumentContext docContext = FindDocumentContext(pDestination.Document);
            if (docContext == null)
            {
                return;
            }
            DoDestination(pDestination, docContext.Scale);
        }

        /// <summary>
        /// The doc-level flag and JavaScript event are forwarded to DoAction unchanged.
        /// </summary>
        private void redlineCore_OnExecuteActionEvent(AAction pAction, JavaScriptEvent pJSEvent, bool pIsDocLevelAction)
        {
            //redirect to core version
            DoAction(pAction, pJSEvent, pIsDocLevelAction);
        }

        private    void    redlineCore_OnAnnotRemoved(Annotation pAnnot)
        {
            // Nothing happens when no document context is active.
            if(ActiveDocumentContext != null)
            {
                ActiveDocumentContext.RemoveSelectedInGroupAnnotation(pAnnot);
            }
        }

        /// <summary>
        /// Moves the view of the document that owns pDestination to the destination's page and
        /// zoom. The destination is applied only when its page belongs to the found context's
        /// document. Whenever a context is found, a chained NextAction is then run through
        /// DoAction. pInheritedScale is used only in the XYZ case, for a target at the page corner
        /// with no scale.
        /// </summary>
        public void DoDestination(Destination pDestination, float pInheritedScale)
        {
            if (pDestination == null)
            {
                return;
            }

            DocumentContext docContext = FindDocumentContext(pDestination.Document);
            if (docContext == null)
            {
                return;
            }
            DocumentCanvas docCanvas = docContext.DocumentCanvas;

            // pDestination is already known to be non-null here. The test that decides anything is
            // whether the page's document matches the context's document.
            if (pDestination != null && pDestination.Page != null && docContext.Document == pDestination.Page.Document)
            {
                switch (pDestination.DesintationType)
                {
                    // Fit and FitB show the whole page.
                    case Destination.DestinationTypeEnu.Fit:
                    case Destination.DestinationTypeEnu.FitB:
                        docContext.SetPage(pDestination.Page.Index, false);
                        docCanvas.ZoomFit(ZoomFitEnu.Page, docContext);

                        break;
                    case Destination.DestinationTypeEnu.FitH:
                    case Destination.DestinationTypeEnu.FitBH:
                        {
                            // FitH and FitBH carry an optional top coordinate. A missing value, or
                            // one equal to -32768, counts as no top, and the page is simply fitted
                            // to its width.
                            float destTop = 0;
                            bool hasDestTop = false;
                            Nullable<float>[] parms = pDestination.ParamsNullable;
                            if (parms != null && parms.Length > 0 && parms[0].HasValue)
                            {
                                destTop = parms[0].Value;
                                hasDestTop = !BBMath.Equals(destTop, -32768f);
                            }
                            PointF destPoint = PointF.Empty;
                            if (hasDestTop == true)
                            {
                                // On pages rotated 90 or 270 degrees the top value becomes the X
                                // coordinate, otherwise the Y coordinate. For example, top 700 on
                                // a 90-degree page gives the point (700, 0).
                                switch (pDestination.Page.Rotate)
                                {
                                    case 90:
                                    case 270:
                                        destPoint = new PointF(destTop, 0);
                                        break;
                                    default:
                                        destPoint = new PointF(0, destTop);
                                        break;
                                }
                            }
                            if (hasDestTop == true)
                            {
                                // With a top given, width-fit mode is set while keeping the
                                // current scale, and then the page is positioned at the point,
                                // with -1 passed as the scale argument.
                                docContext.SetScale(docContext.Scale, ZoomFitEnu.Width, false);
                                docContext.SetPage(pDestination.Page.Index, destPoint, true, -1, true);
                            }
                            else
                            {
                                docContext.SetPage(pDestination.Page.Index, false);
                                docCanvas.ZoomFit(ZoomFitEnu.Width, docContext);
                            }
                            break;
                        }
                    case Destination.DestinationTypeEnu.FitR:
                        {
                            docContext.SetPage(pDestination.Page.Index, false);
                            float[] parms = pDestination.Params;
                            // FitR params are left, bottom, right and top in PDF units, and width
                            // and height come from the differences. For example, 100, 200, 300,
                            // 500 gives width 200 and height 300. The rectangle is then converted
                            // to screen space and zoomed to.
                            var rcPdf = new RectangleF(parms[0], parms[1], parms[2] - parms[0],
                                parms[3] - parms[1]);
                            RectangleF rc = docCanvas.PDFToScreen(rcPdf, docContext);
                            docCanvas.ZoomToRectangle(rc, docContext);
                        }
                        break;
                    // FitV and FitBV fit the page to its height; any coordinate param is not used.
                    case Destination.DestinationTypeEnu.FitV:
                    case Destination.DestinationTypeEnu.FitBV:
                        docContext.SetPage(pDestination.Page.Index, false);
                        docCanvas.ZoomFit(ZoomFitEnu.Height, docContext);
                        break;
                    case Destination.DestinationTypeEnu.XYZ:
                        {
                            // XYZ params are left, top and zoom. With no params, the point stays
                            // Empty and the scale stays -1.
                            float[] parms = pDestination.Params;
                            PointF dest = PointF.Empty;
                            float scale = -1;
                            if (parms != null)
                            {
                                dest = new PointF(parms[0], parms[1]);
                                scale = parms[2];
                            }

                            RectangleF cropBox = pDestination.Page.CropBox;
                            // A target at the crop box's left and bottom edges with a scale of
                            // exactly 1 is shown at actual size instead of being positioned.
                            if (BBMath.Equals(cropBox.Left, dest.X) && BBMath.Equals(cropBox.Bottom, dest.Y) && BBMath.Equals(scale, 1))
                            {
                                //special case fit to actual size
                                docContext.SetPage(pDestination.Page.Index, false);
                                docCanvas.ZoomFit(ZoomFitEnu.Actual, docContext);
                            }
                            else
                            {
                                if (BBMath.Equals(cropBox.Left, dest.X) && BBMath.Equals(cropBox.Bottom, dest.Y))
                                {
                                    //if we're going to 0,0 and we don't have a scale then we just relocate and keep the scale
                                    if (BBMath.IsZero(scale) || BBMath.Equals(scale, -1))
                                    {
                                        docContext.SetPage(pDestination.Page.Index, dest, true, pInheritedScale, true);
                                        RefreshDisplay();
                                        break;
                                    }
                                }

                                // A positive scale switches to custom zoom at that value. A zero
                                // or negative scale keeps the current zoom, and the canvas gets a
                                // light refresh after positioning.
                                if (scale > 0)
                                {
                                    docContext.SetScale(scale, ZoomFitEnu.Custom, false);
                                }

                                docContext.SetPage(pDestination.Page.Index, dest, true, scale, true);
                                if (scale <= 0)
                                {
                                    docCanvas.LightRefresh(false);
                                }

                                RefreshDisplay();
                            }
                            break;
                        }
                }
            }

            // The chained action runs even when the page check failed, as long as a context was
            // found.
            if (pDestination.NextAction != null)
            {
                DoAction(pDestination.NextAction, null, false);
            }
        }

        /// <summary>
        /// Variant that takes the target document and page from the caller instead of from
        /// pDestination; the steps for each destination type match the overload above. pPage
        /// supplies the index, rotation and crop box. The destination is applied only when pPage is
        /// non-null and the found context's document is pDoc. NextAction runs whenever a context is
        /// found for pDoc.
        /// </summary>
        public void DoDestination(Destination pDestination, PDFDocument pDoc, Page pPage, float pInheritedScale)
        {
            if (pDestination == null)
            {
                return;
            }

            DocumentContext docContext = FindDocumentContext(pDoc);
            if (docContext == null)
            {
                return;
            }
            DocumentCanvas docCanvas = docContext.DocumentCanvas;

            if (pPage != null && docContext.Document == pDoc)
            {
                switch (pDestination.DesintationType)
                {
                    case Destination.DestinationTypeEnu.Fit:
                    case Destination.DestinationTypeEnu.FitB:
                        docContext.SetPage(pPage.Index, false);
                        docCanvas.ZoomFit(ZoomFitEnu.Page, docContext);

                        break;
                    case Destination.DestinationTypeEnu.FitH:
                    case Destination.DestinationTypeEnu.FitBH:
                        {
                            float destTop = 0;
                            bool hasDestTop = false;
                            // As in the first overload, a missing top or a value of -32768 means
                            // the page is only fitted to width.
                            Nullable<float>[] parms = pDestination.ParamsNullable;
                            if (parms != null && parms.Length > 0 && parms[0].HasValue)
                            {
                                destTop = parms[0].Value;
                                hasDestTop = !BBMath.Equals(destTop, -32768f);
                            }
                            PointF destPoint = PointF.Empty;
                            if (hasDestTop == true)
                            {
                                // Rotation comes from pPage here, so a 90 or 270 degree page again
                                // turns the top into the X coordinate.
                                switch (pPage.Rotate)
                                {
                                    case 90:
                                    case 270:
                                        destPoint = new PointF(destTop, 0);
                                        break;
                                    default:
                                        destPoint = new PointF(0, destTop);
                                        break;
                                }
                            }
                            if (hasDestTop == true)
                            {
                                docContext.SetScale(docContext.Scale, ZoomFitEnu.Width, false);
                                docContext.SetPage(pPage.Index, destPoint, true, -1, true);
                            }
                            else
                            {
                                docContext.SetPage(pPage.Index, false);
                                docCanvas.ZoomFit(ZoomFitEnu.Width, docContext);
                            }
                            break;
                        }
                    case Destination.DestinationTypeEnu.FitR:
                        {
                            docContext.SetPage(pPage.Index, false);
                            // The rectangle comes from pDestination's params, while the page and
                            // the coordinate conversion come from pPage and this context.
                            float[] parms = pDestination.Params;
                            var rcPdf = new RectangleF(parms[0], parms[1], parms[2] - parms[0],
                                parms[3] - parms[1]);
                            RectangleF rc = docCanvas.PDFToScreen(rcPdf, docContext);
                            docCanvas.ZoomToRectangle(rc, docContext);
                        }
                        break;
                    case Destination.DestinationTypeEnu.FitV:
                    case Destination.DestinationTypeEnu.FitBV:
                        docContext.SetPage(pPage.Index, false);
                        docCanvas.ZoomFit(ZoomFitEnu.Height, docContext);
                        break;
                    case Destination.DestinationTypeEnu.XYZ:
                        {
                            float[] parms = pDestination.Params;
                            PointF dest = PointF.Empty;
                            float scale = -1;
                            if (parms != null)
                            {
                                dest = new PointF(parms[0], parms[1]);
                                scale = parms[2];
                            }

                            // The actual-size and corner tests below use pPage's crop box, not the
                            // crop box of the destination's own page.
                            RectangleF cropBox = pPage.CropBox;
                            if (BBMath.Equals(cropBox.Left, dest.X) && BBMath.Equals(cropBox.Bottom, dest.Y) && BBMath.Equals(scale, 1))
                            {
                                //special case fit to actual size
                                docContext.SetPage(pPage.Index, false);
                                docCanvas.ZoomFit(ZoomFitEnu.Actual, docContext);
                            }
                            else
                            {
                                if (BBMath.Equals(cropBox.Left, dest.X) && BBMath.Equals(cropBox.Bottom, dest.Y))
                                {
                                    // Here too, a corner target without a usable scale keeps
                                    // pInheritedScale, and the break still leads to NextAction.
                                    if (BBMath.IsZero(scale) || BBMath.Equals(scale, -1))
                                    {
                                        docContext.SetPage(pPage.Index, dest, true, pInheritedScale, true);
                                        RefreshDisplay();
                                        break;
                                    }
                                }

                                if (scale > 0)
                                {
                                    docContext.SetScale(scale, ZoomFitEnu.Custom, false);
                                }

                                // The raw scale, including -1 or zero, is passed to SetPage. The
                                // light refresh below follows only for non-positive values.
                                docContext.SetPage(pPage.Index, dest, true, scale, true);
                                if (scale <= 0)
                                {
                                    docCanvas.LightRefresh(false);
                                }

                                RefreshDisplay();
                            }
                            break;
                        }
                }
            }

            if (pDestination.NextAction != null)
            {
                DoAction(pDestination.NextAction, null, false);
            }
        }
    }
}
