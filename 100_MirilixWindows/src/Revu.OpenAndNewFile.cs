/*
 * Routes file paths from the command line or an open dialog to the right action for each file
 * type, and handles the File New, compare, overlay, layer, help and bookmark commands of the main
 * window. ProcessOpenOrCreateFiles works in two passes: first it rejoins paths split at spaces and
 * checks that files with unknown extensions carry a PDF header, then it opens, imports or converts
 * each path by extension. If any unknown file is not a PDF, the second pass is skipped and the
 * whole argument list goes to the create-PDF dialog instead. Open queues Open_Invoke on the
 * invoker. Open_Invoke picks files through a DMS dialog or the Windows dialog, handles the types
 * it knows and passes the rest back through ProcessOpenOrCreateFiles. The create-a-document
 * commands share one shape: they create a document, show a dialog, then activate the document on
 * OK or close it unsaved otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.FDF;
using DradeZa.Util;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.CreatePDF;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.View.Input.Get;
using Mirilix.Windows.Printing;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.OpenParameters;
using Mirilix.Windows.Support.SessionManagement;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;

using OpenTK;

using CoreLoc = Mirilix.Core.Localization.CoreLoc;
using System.Threading.Tasks;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.OpenParameters;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using SaveAsType = Mirilix.Framework.SaveAsType;
using DialogInsertPages = Mirilix.Redline.Dialogs.PagesManagement.DialogInsertPages;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    public partial class Revu : Redline,
        IUserSettings,
        IParentForm,
        IPhotoPreviewModelFactory
    {
        // The file types the program opens besides PDF, by their (lower-case) extensions.
        private const string IFC = ".ifc";
        private const string U3D = ".u3d";
        private const string PRC = ".prc";
        private const string PLN = ".pln";
        private const string BAXExtension = ".bax";
        private const string BEXExtension = ".bex";
        private const string BTXExtension = ".btx";
        private const string BPXExtension = ".bpx";
        private const string BHXExtension = ".bhx";
        private const string BLXExtension = ".blx";
        /// <summary>
        /// Extension of studio session files, which both passes of ProcessOpenOrCreateFiles send to
        /// QueueCreateStudioSessionFromXML.
        /// </summary>
        private const string StudioSessionTypeFileExtension = ".studio";

        /// <summary>
        /// Opens, Prints, Delete or Create files.
        /// </summary>
        /// <param name="pIsCommandLine">Specifies if the files were opened through but the command line of a protocol (i.e mirilix:// or dms:// or a user provided start up parameter)</param>

        public void ProcessOpenOrCreateFiles(string[] pFiles, bool pPrint, string pPrintTo, string pOpenParams, bool pIsCommandLine)
        {
            // An empty argument list does nothing: no window activation and no create-PDF dialog.
            if (pFiles.Length < 1)
                return;
            // Holds the paths the second pass acts on, in order; it can differ from pFiles where
            // fragments were rejoined or a PDF was copied to a temp file.
            List<string> newPaths = new List<string>();
            // Collects the arguments that do not exist as files, joined with spaces, until the
            // joined text names an existing file.
            StringBuilder built = new StringBuilder();
            // Indexes in newPaths of the fragments now held in built, so they can be removed once
            // the joined path is found.
            List<int> fragments = new List<int>();
            // Set when any existing file with an unknown extension is not a PDF or cannot be read;
            // it switches the method from opening files to creating a PDF from all of pFiles.
            bool forceTemp = false;
            // Check files to see if we are going to have to create a temp for each one.
            for (int i = 0; i < pFiles.Length; i++)
            {
                // A local copy, so a rejoined path can replace it for the extension check without
                // changing pFiles.
                string file = pFiles[i];
                // Every argument is kept in newPaths, whether or not it exists; a path rebuilt
                // from fragments takes the place of its fragments.
                newPaths.Add(file);
                // Check if the file exist. If not, the path may have gone wrong because of
                // spaces. So try building a new filename then check again.
                if (File.Exists(file) == false)
                {
                    // Fragments are joined by one space. For example "C:\My" and "Plans.pdf"
                    // become "C:\My Plans.pdf".
                    if (built.Length > 0)
                        built.Append(" ");
                    built.Append(file);
                    // The fragment was just added, so its index is the last one in newPaths.
                    fragments.Add(newPaths.Count - 1);
                    string newFile = built.ToString();
                    // In the "C:\My", "Plans.pdf" example, fragments is [0, 1] at this point and
                    // the joined path exists, so both entries are replaced by the one full path.
                    if (File.Exists(newFile))
                    {
                        built.Clear();
                        // Removing from the highest index down keeps the lower indexes valid while
                        // the list shrinks.
                        for (int k = fragments.Count - 1; k >= 0; k--)
                            newPaths.RemoveAt(fragments[k]);
                        fragments.Clear();
                        // The rejoined path goes at the end, in the place of its last fragment,
                        // and is checked by extension below like any other argument.
                        newPaths.Add(newFile);
                        file = newFile;
                    }
                    else
                        continue;
                }
                // Only arguments that name an existing file, directly or after rejoining, are
                // tracked.
                DocumentAnalyticsHelper.EventTrackOpen(file);

                // Check the file extension... Do actions that are syncronous and don't require the IGetForm
                string ext = Path.GetExtension(file).ToLower();
                // Known extensions need no action in this pass; the real work is done per
                // extension in the second loop.
                switch (ext)
                {
                    case Documents.DefaultExtension:                    // PDF
                    case DradeZa.FDF.Defines.FDFExtension:                  // FDF (remote)
                    case Sessions.PackageExtension:                     // Package
                    case IFC:                                           // IFC - BBIM
                    case BAXExtension:                                  // Stamp Set
                    case BEXExtension:                                  // Set of Sheets
                    case BTXExtension:                                  // Tool Set
                    case BPXExtension:                                  // Menu Profile
                    case ".jpg":                                        // Image
                    case ".jpe":                                        // Image
                    case BHXExtension:                                  // Hatch Set
                    case BLXExtension:                                  // Line Style Set
                    case PLN:                                           // Trimble PLN
                    case ".bmp":                                        // Image
                    case ".dib":                                        // Image
                    case ".gif":                                        // Image
                    case ".tif":                                        // Image
                    case ".png":                                        // Image
                    case U3D:                                           // 3D View
                    case PRC:                                           // 3D View
                    case ".jpeg":                                       // Image
                    case ".jfif":                                       // Image
                    case ".tiff":                                        // Image
                    case StudioSessionTypeFileExtension:                // Studio session
                        break;
                    // Any other extension is accepted only if the file starts with a PDF header;
                    // otherwise the file must be converted.
                    default:                                            // Make sure the files are PDFs
                        bool isPDF = false;
                        try
                        {
                            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                            // Files of four bytes or fewer are never checked and stay non-PDF, so
                            // they set forceTemp.
                            if (fs.Length > 4)
                            {
                                char c1 = (char)fs.ReadByte();
                                char c2 = (char)fs.ReadByte();
                                char c3 = (char)fs.ReadByte();
                                char c4 = (char)fs.ReadByte();
                                // The first four bytes must spell the PDF header marker "%PDF";
                                // each byte is cast straight to a char, so only ASCII matches.
                                isPDF = (c1 == '%' && c2 == 'P' && c3 == 'D' && c4 == 'F');
                            }
                            fs.Close();
                            // The extension-based second pass only opens PDFs by the default
                            // extension, so a renamed PDF is given that extension through a copy.
                            if (isPDF)
                            {
                                // A PDF with another extension is copied to a temp file with the
                                // default extension, which takes its place in pFiles and newPaths.
                                string newTemp = AFileSource.GetTempFile(file, Documents.DefaultExtension);
                                File.Copy(file, newTemp);
                                // Both lists are updated: pFiles so the create-PDF path also sees
                                // the copy, newPaths so the second pass opens it.
                                pFiles[i] = newTemp;
                                // The current file is always the last entry of newPaths here,
                                // because it was added earlier in this iteration.
                                newPaths[newPaths.Count - 1] = newTemp;
                            }
                            else
                            {
                                // One non-PDF file is enough to send every argument down the
                                // create-PDF path.
                                forceTemp = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A file that cannot be opened or copied is reported and treated like
                            // a non-PDF.
                            PDFUtil.Report.Err(ex);
                            forceTemp = true;
                        }
                        break;
                }
            }
            // Second pass: runs only when every existing file is of a known type or was found to
            // be a PDF.
            if (!forceTemp)
            {
                // Brings this window forward before documents are opened in it.
                Activate();
                Documents docs = base.Documents;
                foreach (string file in newPaths)
                {
                    // Entries of the form "/dmsnew:<a>|<b>" do not name files; they ask the DMS
                    // manager to create a new document.
                    if (file.StartsWith("/dmsnew:"))
                    {
                        string[] arr = file.Substring("/dmsnew:".Length).Split('|');
                        // Only exactly two parts are used. For example "/dmsnew:x|y" splits into
                        // "x" and "y"; with no '|' or with more than one, the entry is ignored.
                        if (arr.Length == 2)
                        {
                            DMSManager.New(arr[0], arr[1]);
                        }
                        continue;
                    }

                    // Check the file extension... Do actions that are syncronous and don't require the IGetForm
                    string ext = Path.GetExtension(file).ToLower();
                    try
                    {
                        switch (ext)
                        {
                            case Documents.DefaultExtension:         // PDF
                                // Marks the open as coming from a file browser for the duration of
                                // this DMS open; the finally block clears it again after every
                                // file.
                                DMSManager.IsFileSelectedFromBrowserOrExplorer = true;
                                DradeZa.Documents.DocumentOpenResultEnu res;
                                DradeZa.Document doc = DMSManager.Open(file, false, pIsCommandLine, out res);
                                string fileDir = System.IO.Path.GetDirectoryName(file);
                                // Files under the program's temp path, such as the renamed-PDF
                                // copies made in the first pass, must not become the remembered
                                // open folder.
                                bool isTempFile = fileDir.StartsWith(Documents.TempPath, System.StringComparison.CurrentCultureIgnoreCase);
                                
                                // The same goes for files under the internet cache folder, which
                                // are typically downloads being opened from a browser.
                                bool isWebTempFile = fileDir.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), System.StringComparison.CurrentCultureIgnoreCase);

                                // Only a real folder outside both temp areas is saved as the
                                // folder later open dialogs start in.
                                if (Directory.Exists(fileDir) && !isTempFile && !isWebTempFile)
                                {
                                    DradeZa.APreferences.Keg.InitialOpenDirectory = fileDir;
                                }

                                // Open parameters and printing are applied only when the open
                                // reports Success, so a failed or cancelled open prints nothing.
                                if (res == DradeZa.Documents.DocumentOpenResultEnu.Success && !String.IsNullOrEmpty(pOpenParams))
                                {
                                    OpenParameterProcessor.Process(doc, pOpenParams, false);
                                }
                                if (res == DradeZa.Documents.DocumentOpenResultEnu.Success && pPrint)
                                {
                                    // Prints the opened document to the pPrintTo target; the same
                                    // construction is used below for stamp sets and images.
                                    PrintViewModel pvm = new Printing.PrintViewModel(doc, -1, null, false, DMSManager);
                                    pvm.PrintTo(pPrintTo);
                                }
                                break;
                            case Sessions.PackageExtension:         // Package
                                // CheckUserPermissions is passed as a callback, so the package
                                // open can test studio access when it needs to.
                                docs.OpenRemotePackage(file, IsInViewMode, CheckUserPermissions);
                                break;

                            case BAXExtension:                      // Stamp Set
                                // The return leaves the whole method, so in view mode the
                                // remaining paths in newPaths are not processed; the finally block
                                // still clears the flag.
                                if (IsInViewMode)
                                    return;
                                // Builds a new document from the markups in the stamp set file;
                                // the handler answers password prompts. A null result means
                                // nothing was created and nothing is printed.
                                DradeZa.Document markupsdoc = docs.CreateNewDocumentFromMarkups(file, new HandlerDocumentPassword(DocumentsOnPromptPassword));
                                if (markupsdoc != null && pPrint)
                                {
                                    PrintViewModel pvm = new Printing.PrintViewModel(markupsdoc, -1, null, false, DMSManager);
                                    pvm.PrintTo(pPrintTo);
                                }
                                break;
                            case BEXExtension:                      // Set of Sheets
                                // Sets files need the Sets dock tab; if it is not present, the
                                // file is skipped and the loop moves on.
                                var setsTab = DockTabs["Sets"] as DockTabPageSet;
                                if (setsTab == null)
                                    break;
                                DMSManager.IsFileSelectedFromBrowserOrExplorer = true;
                                DradeZa.Documents.DocumentOpenResultEnu setResult;
                                // The DMS document is opened first and handed to the Sets tab
                                // together with the file path.
                                Mirilix.Framework.DMS.ADMSDocument setDocument = DMSManager.OpenDMSDocument(file, false, false, true, out setResult, false, false, int.MaxValue);
                                setsTab.PageSetOpen(file, setDocument);
                                // The tab is docked on the left only if it is not already showing.
                                if (!setsTab.IsShown)
                                {
                                    setsTab.ShowTab(DockSideEnu.Left, true);
                                }
                                break;
                            case DradeZa.FDF.Defines.FDFExtension:      // FDF (remote)
                                if (IsInViewMode)
                                    return;
                                // The FDF data is imported into the document collection, then the
                                // view is refreshed so the imported changes appear.
                                new FDFDocument(docs, file).Import();
                                RefreshDocument();
                                break;
                            case BTXExtension:                      //Tool Set
                                // Tool sets, menu profiles, hatch sets and line style sets are all
                                // imported with the same false flag as the second argument.
                                ImportToolSet(file, false);
                                break;
                            case BPXExtension:                      //Menu Profile
                                ImportProfile(file, false);
                                break;
                            case BHXExtension:                      //Hatch Set
                                ImportHatchSet(file, false);
                                break;
                            case BLXExtension:                      //Line Style Set
                                ImportLineStyleSet(file, false);
                                break;
                            case PLN:                               // Trimble PLN
                            case ".bmp":                            // Images
                            case ".dib":                            // Images
                            case ".jpg":                            // Images
                            case ".jpeg":                           // Images
                            case ".jpe":                            // Images
                            case ".jfif":                           // Images
                            case ".gif":                            // Images
                            case ".tif":                            // Images
                            case ".tiff":                           // Images
                            case ".png":                            // Images
                                if (IsInViewMode)
                                    return;
                                // PLN files go through the same image-to-PDF conversion as images,
                                // one file per call.
                                DradeZa.Document imagedoc = Mirilix.Framework.Printing.ImageToPDFProgress.Convert(true, false, true, true, new string[] { file });
                                string imagepath = System.IO.Path.GetDirectoryName(file);
                                // Unlike the PDF case, the image's folder is remembered without
                                // checking for temp or cache locations.
                                if (Directory.Exists(imagepath))
                                {
                                    DradeZa.APreferences.Keg.InitialOpenDirectory = imagepath;
                                }
                                if (imagedoc != null && pPrint)
                                {
                                    PrintViewModel pvm = new Printing.PrintViewModel(imagedoc, -1, null, false, DMSManager);
                                    pvm.PrintTo(pPrintTo);
                                }
                                break;
                            case U3D: // just a 3D View
                            case PRC:
                              
                                // 3D files need the 3D content feature and must not be in view
                                // mode; otherwise the user sees an upgrade message and the
                                // remaining files are skipped.
                                if (IsInViewMode || !EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
                                {
                                    DoErrorMessage(CoreLoc.Translated.PleaseUpgradeFileType);
                                    return;
                                }

                                OpenU3DFile(file);
                                break;
                            case IFC: // convert to U3D and open resulting 3D View
                                if (IsInViewMode || !EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
                                {
                                    DoErrorMessage(CoreLoc.Translated.PleaseUpgradeFileType);
                                    return;
                                }
                                // IFC is not opened directly: it is converted to a temp .u3d file,
                                // which is then opened like a U3D file.
                                string tempFile = AFileSource.GetTempFile(file, ".u3d");
                                // The temp file is deleted only after a successful conversion and
                                // once the 3D dialog has closed.
                                if (ConvertToU3D(file, tempFile))
                                {
                                    OpenU3DFile(tempFile);
                                    File.Delete(tempFile);
                                }
                                break;
                            case StudioSessionTypeFileExtension:    // Studio Session                         
                                // The session is only queued here, so the studio session is
                                // created after this method returns.
                                QueueCreateStudioSessionFromXML(file);                               
                                break;
                        }
                    }
                    catch (DradeZa.PDFFileFormateException ex)
                    {
                        PDFUtil.Report.Err(ex);
                        DoErrorMessage(ex.Message);
                    }
                    finally
                    {
                        // Runs for every path, including early returns, so the browser flag never
                        // stays set after this method.
                        DMSManager.IsFileSelectedFromBrowserOrExplorer = false;
                    }
                }

            }
            else
            {
                // The create-PDF dialog receives pFiles rather than newPaths; the second argument
                // is true when there is more than one path.
                CreatePDFDialogs.Staple(pFiles, pFiles.Length > 1);
            }
        }

        /// <summary>
        /// Opens with no starting folder or file, no FDF import and no forced DMS.
        /// </summary>
        public void Open()
        {
            Open(null, false, false);
        }

        public void Open(string pInitialDirectoryOrFile)
        {
            Open(pInitialDirectoryOrFile, false, false);
        }

        public void Open(bool pImportFDF)
        {
            Open(null, pImportFDF, false);
        }

        /// <summary>
        /// Resets the file manager preview at once, then queues Open_Invoke on the invoker instead
        /// of running it now; the call returns before any dialog is shown.
        /// </summary>
        public void Open(string pInitialDirectoryOrFile, bool pImportFDF, bool pUseActiveDMS)
        {
            var fileManager = DockTabs["File Manager"] as DockTabFileManager;
            fileManager?.ResetPreviewForOpen(pInitialDirectoryOrFile);

            GetInvoker().BeginInvoke(new HandlerStringBoolBool(Open_Invoke),
                                     pInitialDirectoryOrFile,
                                     pImportFDF,
                                     pUseActiveDMS);
        }


        /// <summary>
        /// Gets a list of files from one of three sources, each marked by trueResult. An existing
        /// file is used at once (OK). A path that is not an existing folder, including null, opens
        /// the DMS dialog. An existing folder, or a DMS dialog that returns Retry, falls through to
        /// the Windows dialog. Files with OK are then opened by type.
        /// </summary>
        private void Open_Invoke(String pInitialDirectoryOrFile, bool pImportFDF, bool pUseActiveDMS)
        {
           

            // If the current input interaction cannot be reset, opening goes on only while that
            // interaction is a PDF getter that allows switching documents.
            if(!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                if (!(InputManager.CurrentInteraction is IGetPDF && (InputManager.CurrentInteraction as IGetPDF).AllowDocumentSwitching))
                    return;
            }               
            
            string[] files = null;
            // Retry stands for "no files chosen yet, show the Windows dialog"; it is replaced by
            // OK when a file list is ready.
            var trueResult = System.Windows.Forms.DialogResult.Retry;
            // Filled only by the DMS dialog; when set, its entries line up with files by index.
            List<Mirilix.Framework.DMS.ADMSDocument> docs = null;
            // File.Exists returns false for null, so Open() without a path goes on to the DMS
            // dialog.
            if (File.Exists(pInitialDirectoryOrFile))
            {
                files = new string[] { pInitialDirectoryOrFile };
                DradeZa.APreferences.Keg.InitialOpenDirectory = Path.GetDirectoryName(pInitialDirectoryOrFile);
                trueResult = System.Windows.Forms.DialogResult.OK;
            }
            else if (!Directory.Exists(pInitialDirectoryOrFile))
            {
                DMSFileFilterType filterType = DMSFileFilterType.PDF;
                // For FDF import the DMS dialog is given a custom filter with the FDF extension;
                // otherwise it uses the PDF filter and no extra extension.
                if (pImportFDF)
                {
                    filterType = DMSFileFilterType.Custom;
                    trueResult = DMSManager.OpenFilesDialog(pInitialDirectoryOrFile, pImportFDF, true, pUseActiveDMS, false, filterType, out docs, DradeZa.FDF.Defines.FDFExtension);
                }
                else
                {
                    trueResult = DMSManager.OpenFilesDialog(pInitialDirectoryOrFile, pImportFDF, true, pUseActiveDMS, false, filterType, out docs, "");
                }
                if (trueResult == System.Windows.Forms.DialogResult.OK)
                {
                    // Each chosen DMS document gives its local file name, keeping the same order
                    // as docs.
                    files = new string[docs.Count];
                    for (int i = 0; i < docs.Count; i++)
                    {
                        files[i] = docs[i].LocalFileName;
                    }
                }
                else if (trueResult == System.Windows.Forms.DialogResult.Retry)
                {
                    // A DMS Retry with no usable folder starts the Windows dialog in the last
                    // remembered open folder.
                    if (!Directory.Exists(pInitialDirectoryOrFile))
                    {
                        pInitialDirectoryOrFile = DradeZa.APreferences.Keg.InitialOpenDirectory;
                    }
                }
            }

            if (trueResult == System.Windows.Forms.DialogResult.Retry)
            {
                // Set the filter and filter index
                System.Windows.Forms.OpenFileDialog dlg = OpenFileDialog;
                // The dialog object is shared, so its file name is cleared and its filter is saved
                // before any change.
                dlg.FileName = string.Empty;
                String old = dlg.Filter;
                try
                {
                    if (pImportFDF)
                    {
                        dlg.Filter = CoreLoc.Translated.StrFilterFDF;
                    }
                    dlg.FilterIndex = 1;
                    // A DMS location is not a local folder, so it is not set as the dialog's
                    // starting directory.
                    if (!DMSManager.IsADMS(pInitialDirectoryOrFile))
                    {
                        dlg.InitialDirectory = pInitialDirectoryOrFile;
                    }
                    trueResult = dlg.ShowDialog(ParentWindow);
                }
                finally
                {
                    // Restores the saved filter even if showing the dialog throws, so an FDF
                    // filter does not stay on the shared dialog.
                    dlg.Filter = old;
                }

                if (trueResult == System.Windows.Forms.DialogResult.OK)
                {
                    DradeZa.APreferences.Keg.InitialOpenDirectory = Path.GetDirectoryName(dlg.FileName);
                    // A copy of the selected names, so the list stays fixed even if the shared
                    // dialog changes later.
                    files = (string[])dlg.FileNames.Clone();

                    DradeZa.Document doc;
                    DradeZa.Documents.DocumentOpenResultEnu result;
                    bool cancel = false;
                    // Only the first selected file is tested for SharePoint, and only when that
                    // preference is on; if it was opened that way, the method ends here.
                    if (DradeZa.APreferences.Keg.DMSTestIfSharePointPath && DMSManager.OpenIfSharePoint(dlg.FileName, false, out doc, out result, out cancel, true))
                        return;

                    // A cancel from the SharePoint check also ends the method without opening
                    // anything.
                    if (cancel)
                        return;

                }
            }

            try
            {
                if (trueResult == System.Windows.Forms.DialogResult.OK)
                {                    
                    // Collects files of types not handled below; they are passed on for the
                    // signature check and conversion.
                    List<string> filesToCreatePdf = new List<string>();

                    // Import files
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        // Pumps window messages between files so the UI stays responsive and a
                        // close request can set Closing.
                        System.Windows.Forms.Application.DoEvents();
                        // If the window is closing, the remaining files are not opened.
                        if (Closing)
                        {
                            break;
                        }
                        DocumentAnalyticsHelper.EventTrackOpen(file);
                        Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.ViewTab, "Opened", "UserOpenedDocument");

                        string ext = Path.GetExtension(file).ToLower();
                        switch (ext)
                        {
                            case Documents.DefaultExtension:         // PDF
                                // A default CancellationToken can never be cancelled, so the open
                                // is not stopped once started.
                                var ct = new System.Threading.CancellationToken();
                                // The DMS document for this index, or null when the files did not
                                // come from the DMS dialog or the list is shorter.
                                var dmsDocument = docs != null && docs.Count > i ? docs[i] : null;                                
                                
                                // The PDF is opened on a worker task that is not awaited, so the
                                // loop moves on at once. The DMS document is passed as the task
                                // state, and errors are reported inside the task.
                                Task.Factory.StartNew(dmsDocumnent =>
                                {
                                    try
                                    {
                                        DradeZa.Documents.DocumentOpenResultEnu docResult;

                                        // With a DMS document, the DMS-aware open overload is
                                        // used; otherwise the plain path open.
                                        if (dmsDocumnent != null)
                                        {
                                            Documents.Open(file, false, out docResult, false, dmsDocumnent as ADMSDocument, null, ct, syncAsync: true);
                                        }
                                        else
                                        {
                                            Documents.Open(file, out docResult, ct);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        PDFUtil.Report.Err(ex);
                                        DoErrorMessage(ex.Message);
                                    }
                                }, dmsDocument);
                                break;
                            case Sessions.PackageExtension:         // Package
                                Documents.OpenRemotePackage(file, IsInViewMode, this.CheckUserPermissions);
                                break;
                            case DradeZa.FDF.Defines.FDFExtension:  // FDF
                                FDFDocument fdfDoc = null;
                                // When importing FDF, the data goes into the active document;
                                // otherwise into the document collection, as in
                                // ProcessOpenOrCreateFiles.
                                if (pImportFDF)
                                {
                                    fdfDoc = new FDFDocument(ActiveDocument, file);
                                }
                                else
                                {
                                    fdfDoc = new FDFDocument(Documents, file);
                                }
                                fdfDoc.Import();

                                RefreshDocument();
                                break;
                                
                            #region Try and Open Image files
                            case ".png":
                            case ".bmp":
                            case ".dib":
                            case ".jpg":
                            case ".jpe":
                            case ".gif":
                            case ".tif":
                            case ".jpeg":
                            case ".jfif":
                            case ".tiff":
                                // In view mode the return ends the method, so later files and
                                // those already collected in filesToCreatePdf are not processed.
                                if (IsInViewMode)
                                    return;
                                Mirilix.Framework.Printing.ImageToPDFProgress.Convert(true, false, true, true, new string[] { file });
                                break;
                            #endregion
                            case IFC: // Convert to U3D and open resulting 3D View
                                if (IsInViewMode || !EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
                                    return;
                                string tempFile = AFileSource.GetTempFile(file, ".u3d");
                                if (ConvertToU3D(file, tempFile))
                                {
                                    OpenU3DFile(tempFile);
                                    File.Delete(tempFile);
                                }
                                break;
                            case U3D: // just a 3D View
                                if (IsInViewMode || !EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
                                    return;
                                OpenU3DFile(file);
                                break;
                            // SolidWorks part and assembly files end the method, so the files
                            // after them are not opened either.
                            case ".sldprt":
                            case ".sldasm":
                                // solidworks files not supported
                                return;
                            case BEXExtension:  // Pagesets
                                var setsTab = DockTabs["Sets"] as DockTabPageSet;
                                if (setsTab == null)
                                    continue;
                                // Every sets file is paired with the first DMS document, or with
                                // none when docs is empty or null.
                                Mirilix.Framework.DMS.ADMSDocument activedoc = (docs != null && (docs.Count > 0)) ? (docs[0] as ADMSDocument) : null;
                                setsTab.PageSetOpen(file, activedoc);
                                if (!setsTab.IsShown)
                                {
                                    setsTab.ShowTab(DockSideEnu.Left, true);
                                }
                                break;
                            // Any other type, including PRC, PLN and the tool, stamp and profile
                            // sets, goes through ProcessOpenOrCreateFiles, which handles them or
                            // checks them for a PDF header.
                            default:
                                filesToCreatePdf.Add(file);
                                break;
                        }
                    }

                    if(filesToCreatePdf.Count > 0)
                    {
                        // These files are not printed and are not treated as command-line opens.
                        ProcessOpenOrCreateFiles(filesToCreatePdf.ToArray(),
                                            false,
                                            null,
                                            null,
                                            false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reports and shows any error from the Windows dialog file loop; the files before
                // the failing one stay open.
                PDFUtil.Report.Err(ex);
                DoErrorMessage(ex.Message);
            }

        }

        private bool CheckUserPermissions()
        {
            // Used as the permission callback for package opens: studio access depends on the
            // collaboration entitlement.
            return EntitlementService.IsFeatureEnabled("Collaboration.StudioAccess");
        }

        /// <summary>
        /// Opens a 3D file by creating a blank document and letting the 3D content dialog place the
        /// model on page index 0 with an empty rectangle. The document is activated only if the
        /// dialog initializes and returns OK; otherwise it is closed without saving.
        /// </summary>
        private void OpenU3DFile(string pFileName)
        {
            Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Desktop, "OpenU3DFile", "Start");
            using (Mirilix.Framework.Dialogs.Dialog3DAddContent dlg = new Mirilix.Framework.Dialogs.Dialog3DAddContent())
            {
                DradeZa.Document doc = Documents.CreateNewDocument();
                if (dlg.Init(doc, 0, Mirilix.Framework.Dialogs.Dialog3DAddContent.Dialog3DType.NewDocument, BBRectangleF.Empty, pFileName) &&
                    dlg.ShowDialog(ParentWindow) == System.Windows.Forms.DialogResult.OK)
                {
                    // The success event is tracked only on OK, so Start events without a Success
                    // event count cancelled or failed opens.
                    Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Desktop, "OpenU3DFile", "Success");
                    Documents.ActivateNewDocument(doc);
                }
                else
                {
                    Documents.Close(doc, false, false, false);
                }
            }
        }

        /// <summary>
        /// Batch compare runs the batch match wizard between two tracking events. Classic compare
        /// passes the active page and selected pages. The default compare uses only the core object
        /// and ignores both.
        /// </summary>
        public void DocumentCompareDocuments(int pActivePageIndex, List<int> pSelectedPages, bool pBatch, bool pIsClassicCompare = false)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            if (pBatch)
            {
                DialogBatchPageMatchBaseModel dlg = new DialogBatchPageMatchBaseModel(Dialogs.PagesManagement.BatchOperationEnu.Compare, _messageManager, DMSManager);
                Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.BatchCompare, "BatchCompare", "Open");
                dlg.DoBatchMatchWizard();
                Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.BatchCompare, "BatchCompare", "Close");
            }
            else
            {               
                if (pIsClassicCompare)
                {
                    CompareDocumentsViewModel.Show(Redline.Core, pActivePageIndex, pSelectedPages);
                }
                else
                {
                    CompareDocumentsViewModel.Show(Redline.Core);
                }
            }
        }

        /// <summary>
        /// Sets the Sets tab's loaded sets file close flag and returns its former value. If there
        /// is no Sets tab or no sets file loaded, nothing changes and the former value returned is
        /// false.
        /// </summary>
        private void UpdateSetsCanCloseDocumentsInRevu(bool pCanCloseDocuments, out bool pCanCloseDocumentsPrev)
        {
            bool canCloseDocumentsPrev = false;
            var setsTab = DockTabs["Sets"] as DockTabPageSet;
            if (setsTab != null && setsTab.PageSetBEXFile != null)
            {
                canCloseDocumentsPrev = setsTab.PageSetBEXFile.CanCloseDocuments;
                setsTab.PageSetBEXFile.CanCloseDocuments = pCanCloseDocuments;
            }
            pCanCloseDocumentsPrev = canCloseDocumentsPrev;
        }

        internal void DocumentOverlayPages(DradeZa.Document pDocument, DradeZa.Page pPage, List<int> pSelectedPages)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            bool b = false;
            try
            {
                // Stops the sets file from closing documents while the overlay dialog runs; the
                // finally block puts back the saved value.
                UpdateSetsCanCloseDocumentsInRevu(false, out b);

                List<DradeZa.OptionalContent.OCGroup> ignore;                
                LayersAddViewModel.Show(pDocument, pPage, pSelectedPages, LayersAddViewModel.LayerTypeEnum.Overlay, out ignore, _messageManager, DMSManager, null, null, null);
            }
            finally
            {
                // The same variable is passed in and out; its value is read before it is
                // overwritten, so the saved flag is restored.
                UpdateSetsCanCloseDocumentsInRevu(b, out b);
            }
        }

        internal void DocumentBatchOverlayPages()
        {
          
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;           

            DialogBatchPageMatchBaseModel dlg = new DialogBatchPageMatchBaseModel(Dialogs.PagesManagement.BatchOperationEnu.Overlay, _messageManager, DMSManager);
            dlg.DoBatchMatchWizard();
            
        }

        internal void DocumentAddLayer(DradeZa.Document pDocument, DradeZa.Page pPage, List<int> pSelectedPages, out List<DradeZa.OptionalContent.OCGroup> pOCGroups)
        {
            // The out parameter must be set before the early return; callers get null when the
            // interaction could not be reset.
            pOCGroups = null;
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            LayersAddViewModel.Show(pDocument, pPage, pSelectedPages, LayersAddViewModel.LayerTypeEnum.AddLayer, out pOCGroups, _messageManager, DMSManager, null, null, null);
        }

        internal void DocumentImportLayer(DradeZa.Document pDocument, DradeZa.Page pPage, List<int> pSelectedPages, out List<DradeZa.OptionalContent.OCGroup> pOCGroups)
        {
            // As in DocumentAddLayer: null groups when the dialog is not shown, otherwise whatever
            // the layer dialog returns.
            pOCGroups = null;
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            LayersAddViewModel.Show(pDocument, pPage, pSelectedPages, LayersAddViewModel.LayerTypeEnum.ImportLayer, out pOCGroups, _messageManager, DMSManager, null, null, null);
        }

        #region KeyboardShortcuts

        public void ShowQuickStartGuide()
        {
            // English and a missing current language use the fixed overview file name from the
            // help folder.
            string featureoverview = Path.Combine(HelpUtil.RevuHelpFolder, @"Revu Feature Overview.pdf");

            if (LocalizationUtil.CurrentLanguage != null && LocalizationUtil.CurrentLanguage.CultureInfo.TwoLetterISOLanguageName != "en")
            {
                // Other languages look for a PDF in the same folder named by the translated guide
                // title.
                featureoverview = Path.Combine(HelpUtil.RevuHelpFolder, $"{CoreLoc.Translated.StrFeatureQuickStartGuide}.pdf");
            }

            Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Help, "ShowFeatureOverview");
            DradeZa.Documents.DocumentOpenResultEnu result;
            // The guide is opened as an ordinary document with a token that cannot be cancelled;
            // the open result is not checked.
            Documents.Open(featureoverview, out result, new System.Threading.CancellationToken());
        }

        public void ShowKeyboardShortcuts()
        {
            Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Help, "ShowKeyboardShortcuts");
            
            // The shortcut mapper gets the current shortcuts and the Windows loader in two
            // argument positions; the text writer is set on the mapper before the view model is
            // built.
            var viewModel = new KeyboardShortcutMappingViewModel(new KeyboardShortcutMapper(FeatureManager.GetCurrentShortcuts(),
                FeatureManager,
                FeatureManager.KeyboardShortcutLoaderWin,
                FeatureManager.KeyboardShortcutLoaderWin,
                new ShortcutPermissions())
            {
                TextWriter = FeatureManager.KeyboardShortcutTextWriter
            });

            viewModel.DialogService.ShowModal(viewModel, null);
        }
        #endregion  // KeyboardShortcuts

        #region File New

        public void CloseAll()
        {
            // Nothing is closed unless CheckClosingFiles agrees, which can include asking about
            // unsaved changes.
            if (CheckClosingFiles(true, true))
            {
                //Analyzing the pages content since the utilities will only work on opened pages
                foreach (DradeZa.Document doc in Documents)
                {
                    Helpers.PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(doc);
                }
                // All documents are closed with the three flags false, after every document has
                // been analyzed.
                Documents.CloseAll(false, false, false);
                MainWorkspaceContainerControl.CloseAll();//removing standard viewer pages,all specialized/markup viewer pages kept in documents property until its close call
                RefreshDisplay();
            }
        }

        public void NewFileCreate(bool pBatch)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            CreatePDFDialogs.ShowOpenDialog(pBatch, _messageManager, DMSManager);
        }

        public void NewFileBlank()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            // The blank document exists before the dialog is shown, so the dialog can add pages to
            // it; it is activated on OK or closed without saving on any other result.
            DradeZa.Document doc = Documents.CreateNewDocument();
            Dialogs.PagesManagement.DialogInsertBlankPageViewModel cmd = new Dialogs.PagesManagement.DialogInsertBlankPageViewModel(_messageManager);
            cmd.InitializeNewDocument(doc);
            if (cmd.DialogService.ShowModal(cmd, null) == BBDialogResult.OK)
            {
                Documents.ActivateNewDocument(doc);
            }
            else
            {
                Documents.Close(doc, false, false, false);
            }
        }

        public void NewPDFPackage()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }
            // A new package needs no dialog and becomes the active document at once.
            DradeZa.Document doc = Documents.CreateNewPackage();
            Documents.ActivateNewDocument(doc);
        }

        public void CombinePDFs()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            using (DialogInsertPages dlg = new DialogInsertPages())
            {
                DradeZa.Document doc = Documents.CreateNewDocument();
                // Same flow as CreateLayeredPDF, except the last argument to Start is false here
                // and true there.
                if (dlg.Start(this, doc, 0, null, true, false) &&
                    dlg.ShowDialog(ParentWindow) == System.Windows.Forms.DialogResult.OK)
                {
                    Documents.ActivateNewDocument(doc);
                }
                else
                {
                    Documents.Close(doc, false, false, false);
                }
            }
        }

        public void CreateLayeredPDF()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            using (DialogInsertPages dlg = new DialogInsertPages())
            {
                DradeZa.Document doc = Documents.CreateNewDocument();
                if (dlg.Start(this, doc, 0, null, true, true) &&
                    dlg.ShowDialog(ParentWindow) == System.Windows.Forms.DialogResult.OK)
                {
                    Documents.ActivateNewDocument(doc);
                }
                else
                {
                    Documents.Close(doc, false, false, false);
                }
            }
        }

        public void DocumentFlattenMarkupsAs()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            // Flattens markups on the active page and selected pages; with no document context the
            // pages are null. Save As runs only if flattening reports success.
            if (DocumentFlattenMarkups(ActivePage, ActiveDocumentContext?.GetSelectedPages(true), null, true, false))
            {
                SaveAs(SaveAsType.PDF);
            }
        }

        #endregion // File New

        #region Bookmarks

        public void AddBookmark()
        {
            if (ActiveDocument != null)
            {
                // Only the input flags are cleared here, not the full interaction reset used by
                // the other commands, and nothing happens without an active document.
                InputManager.ClearInputFlags();
                var dock = DockTabs["Bookmarks"] as DockTabBookmarks;
                dock.ShowTab();
                // The new bookmark is given the currently selected text.
                dock.AddBookmark(TextManager.SelectedText);
            }
        }
        #endregion  // Bookmarks
    }
}
