/*
 * Drives a photo preview for one annotation markup: it tracks which of the markup's file
 * attachments is showing, lays out previous, next and export buttons under the preview, and
 * supplies the file name, position and date text for the view. The active index is read from a
 * tracker component kept on the markup, and OnClose writes it back, so reopening the same markup
 * resumes at the same attachment. Previous and next skip attachments with a .pdf extension,
 * calling the view's StopPreview, then LoadPreview, then RefreshDisplay. RefreshDisplay and export
 * use the buttons, so CreateButtons must run first. Export saves the active attachment through a
 * DMS save dialog or writes every attachment to a chosen folder.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows.UI.Themes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Core.Utilities.UI;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
    public class PhotoPreviewModel : IPhotoPreviewModel
    {
        private IPhotoPreviewView m_oView;
        private DocumentContext m_oDocumentContext;
        /// <summary>
        /// Markup given at construction; navigation and display text read this instance, while the
        /// export methods look the markup up again through the AnnotationMarkup getter.
        /// </summary>
        private AnnotationMarkup m_oAnnMarkup;
        /// <summary>
        /// Index into the markup's Attachments list of the attachment being shown; -1 means nothing
        /// is shown and makes the text getters return empty strings.
        /// </summary>
        private int m_iActiveIndex;
        private PhotoPreviewButton m_oButtonPrevious;
        private PhotoPreviewButton m_oButtonNext;
        protected PhotoPreviewButton m_oButtonExport;
        /// <summary>
        /// Component attached to the markup that stores the active index between previews; written
        /// only in OnClose.
        /// </summary>
        private MarkupPhotoActiveTracker m_oTracker;
        IShowMessage _messageManager;
        Mirilix.Windows.DMS.IWinDMSManager _dmsManager;    

        /// <summary>
        /// The annotation markup's name ID. Used to find the actual annotation in the document context when necessary.
        /// </summary>
        string _markupNameID;

        /// <summary>
        /// The markup is assigned through the property setter so that the name ID, tracker and
        /// starting index are set up at construction.
        /// </summary>
        public PhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            this.m_oView = pView;
            this.m_oDocumentContext = pDocumentContext;
            this.AnnotationMarkup = pAnnMarkup;
            _messageManager = messageManager;
        }
               
        /// <summary>
        /// Always false here; subclasses may override it.
        /// </summary>
        public virtual bool CanEdit()
        {
            return false;
        }

        public virtual List<PhotoPreviewButton> CreateButtons()
        {
            List<PhotoPreviewButton> photoPreviewButtons = new List<PhotoPreviewButton>();
            System.Drawing.Rectangle previewBounds = this.m_oView.PreviewBounds;
            // Height of the strip below the preview plus 24. The buttons are centred vertically in
            // half of it: for a 400 high view with a 300 high preview, top is 124 and each button
            // centre sits 62 below the preview's bottom.
            int top = this.m_oView.Bounds.Height - previewBounds.Height + 24;
            this.m_oButtonPrevious = new PhotoPreviewButton(this.m_oView, new Rectangle(previewBounds.Left + PhotoPreviewControl.BUTTON_4_OFFSET, (previewBounds.Bottom + (top / 2)) - (PhotoPreviewControl.BUTTON_SIZE / 2), PhotoPreviewControl.BUTTON_SIZE, PhotoPreviewControl.BUTTON_SIZE), Mirilix.Windows.UI.Themes.BBTheme.Theme.Images.NavPrevious, new Action(this.OnPrevious));
            this.m_oButtonNext = new PhotoPreviewButton(this.m_oView, new Rectangle((previewBounds.Right - PhotoPreviewControl.BUTTON_4_OFFSET) - PhotoPreviewControl.BUTTON_SIZE, (previewBounds.Bottom + (top / 2)) - (PhotoPreviewControl.BUTTON_SIZE / 2), PhotoPreviewControl.BUTTON_SIZE, PhotoPreviewControl.BUTTON_SIZE), Mirilix.Windows.UI.Themes.BBTheme.Theme.Images.NavNext, new Action(this.OnNext));
            // Export sits in from the right edge by a different offset than Next, and is wider by
            // the drop-down arrow extension so the arrow fits beside the icon.
            this.m_oButtonExport = new PhotoPreviewButton(this.m_oView, new Rectangle((previewBounds.Right - PhotoPreviewControl.BUTTON_1_OFFSET) - PhotoPreviewControl.BUTTON_SIZE, (previewBounds.Bottom + (top / 2)) - (PhotoPreviewControl.BUTTON_SIZE / 2), PhotoPreviewControl.BUTTON_SIZE + CameraDropDown.CAPTURE_BUTTON_ARROW_EXTENSION, PhotoPreviewControl.BUTTON_SIZE), Mirilix.Windows.UI.Themes.BBTheme.Theme.Images.Export, new Action(this.OnExport))
            {
                ShowDownArrow = true
            };
            photoPreviewButtons.AddRange(new PhotoPreviewButton[] { this.m_oButtonPrevious, this.m_oButtonNext, this.m_oButtonExport });
            return photoPreviewButtons;
        }

        public IPhotoPreviewView View
        {
            get
            {
                return this.m_oView;
            }
        }

        public DocumentContext DocumentContext
        {
            get
            {
                return this.m_oDocumentContext;
            }
        }

        public AnnotationMarkup AnnotationMarkup
        {
            get
            { 
                // Finds the markup by its saved name ID across all pages, remote annotations
                // included, so it can return a different instance from the stored field; it
                // returns null if no markup matches.
                return m_oDocumentContext.Document.Pages
                    .SelectMany(page => page.Annotations.AnnotationsWithRemote.OfType<AnnotationMarkup>())
                    .FirstOrDefault(a => a.NameID == this._markupNameID);
            }
            protected set
            {
                m_oAnnMarkup = value;
                if (m_oAnnMarkup != null)
                {
                    this._markupNameID = value.NameID;
                    // Reuses a tracker already on the markup, or attaches a new one, so every
                    // model built for the same markup shares one saved index.
                    m_oTracker = m_oAnnMarkup.GetComponent<MarkupPhotoActiveTracker>();
                    if (m_oTracker == null)
                    {
                        m_oTracker = new MarkupPhotoActiveTracker();
                        m_oAnnMarkup.AttachComponent(m_oTracker);
                    }
                    m_iActiveIndex = m_oTracker.ActiveIndex;
                    // A saved index beyond the current attachment count falls back to -1. For
                    // example, a saved index of 3 with 3 attachments shows nothing. A negative
                    // saved index is kept as it is.
                    if(m_iActiveIndex >= m_oAnnMarkup.Attachments.Count)
                    {
                        //Likely adding through a revision, and the image is not on the last revision
                        m_iActiveIndex = -1;
                    }
                }
                else
                {
                    m_iActiveIndex = -1;
                }
            }
        }

        public int ActiveIndex
        {
            get { return m_iActiveIndex; }
            set { m_iActiveIndex = value; }
        }
              
        public string GetDisplayString()
        {
            if (m_iActiveIndex < 0)
                return string.Empty;

            return m_oAnnMarkup.Attachments[m_iActiveIndex].FileName;
        }

        public string GetNumberString()
        {
            if (m_iActiveIndex < 0)
                return string.Empty;

            // The total count and the displayed position both leave out PDF attachments.
            int iPdfRevs = m_oAnnMarkup.Attachments.Where(a => Path.GetExtension(a.FileNameValidated).ToLower() == ".pdf").Count();
            int pdfRevDisp = iPdfRevs;
            pdfRevDisp -= m_oAnnMarkup.Attachments.Take(m_iActiveIndex).Where((a) => Path.GetExtension(a.FileNameValidated).Equals(".pdf", StringComparison.OrdinalIgnoreCase)).Count();
            // The position works out to the active index plus one, minus the PDFs before it. For
            // a.jpg, b.pdf, c.jpg, d.pdf with index 2: iPdfRevs is 2 and one PDF lies before, so
            // pdfRevDisp is 1. The position is 2+1-2+1 = 2, and the total is 4-2 = 2.
            return string.Format(CoreLoc.Translated.StrMarkupCaptureXofX, (m_iActiveIndex + 1 - iPdfRevs + pdfRevDisp).ToString(), m_oAnnMarkup.Attachments.Count - iPdfRevs);
        }

        public string GetDateString()
        {
            // Checks both bounds, unlike the other text getters, which only reject a negative
            // index.
            if (m_iActiveIndex < 0 || m_iActiveIndex >= m_oAnnMarkup.Attachments.Count)
                return string.Empty;

            DateTime oDate = m_oAnnMarkup.Attachments[m_iActiveIndex].CreateDate;
            // Date and time use the current culture's short formats.
            return oDate.ToShortDateString() + " " + oDate.ToShortTimeString();
        }

        public void OnClose()
        {
            if (m_oTracker != null)
            {
                // Persists the position on the markup so the next preview of it starts at the same
                // attachment.
                m_oTracker.ActiveIndex = m_iActiveIndex;
            }
        }

        private void OnPrevious()
        {
            if (m_iActiveIndex > 0)
            {
                // The current preview is stopped before the index moves and reloaded after it.
                m_oView.StopPreview();
                string ext = Path.GetExtension(m_oAnnMarkup.Attachments[m_iActiveIndex].FileNameValidated).ToLower();
                //skip pdf revisions
                do
                {
                    m_iActiveIndex--;
                    // Index 0 is never tested for a PDF extension: reaching it sets ext empty and
                    // ends the loop. For x.jpg, y.pdf, z.jpg at index 2, the loop steps to 1, sees
                    // .pdf, and then stops at 0.
                    if (m_iActiveIndex > 0)
                    {
                        ext = Path.GetExtension(m_oAnnMarkup.Attachments[m_iActiveIndex].FileNameValidated).ToLower();
                    }
                    else
                    {
                        ext = "";
                    }
                } while (ext == ".pdf");
                m_oView.LoadPreview();
                RefreshDisplay();
            }
        }

        private void OnNext()
        {
            if (m_iActiveIndex < m_oAnnMarkup.Attachments.Count - 1)
            {
                m_oView.StopPreview();
                string ext = Path.GetExtension(m_oAnnMarkup.Attachments[m_iActiveIndex].FileNameValidated).ToLower();
                //skip pdf revisions
                do
                {
                    m_iActiveIndex++;
                    // The last index is never tested: reaching it sets ext empty, so the loop
                    // stops there even on a PDF. For a.jpg, b.pdf, c.jpg at index 0, it steps past
                    // 1 and stops at 2.
                    if (m_iActiveIndex < m_oAnnMarkup.Attachments.Count - 1)
                    {
                        ext = Path.GetExtension(m_oAnnMarkup.Attachments[m_iActiveIndex].FileNameValidated).ToLower();
                    }
                    else
                    {
                        ext = "";
                    }
                } while (ext == ".pdf");
                m_oView.LoadPreview();
                RefreshDisplay();
            }
        }

        private void OnExport()
        {
            // Nothing to export while no attachment is active.
            if (m_iActiveIndex >= 0)
            {
                ToolStripDropDownMenu oMenu = new ToolStripDropDownMenu();
                oMenu.Renderer = new NorraReltripRenderer(BBTheme.Theme);
                oMenu.Items.Add(new ToolStripMenuItem(CoreLoc.Translated.StrExportCurrent, null, (sender, e) => this.ExportCurrent()) { ForeColor = BBTheme.Theme.PrimaryTextColor });
                oMenu.Items.Add(new ToolStripMenuItem(CoreLoc.Translated.StrExportAll, null, (sender, e) => this.ExportAll()) { ForeColor = BBTheme.Theme.PrimaryTextColor });
                // The export button keeps a forced border while the menu is open. Closing the menu
                // clears the border and invalidates the view so it repaints without it.
                oMenu.Closed += (sender, e) =>
                {
                    m_oButtonExport.ForceBorder = false;
                    View.Invalidate();
                };

                Rectangle rectButtonBounds = m_oButtonExport.Bounds;
                m_oButtonExport.ForceBorder = true;
                // Opens the menu 2 pixels below the button's bottom-left corner.
                View.ShowContextMenu(oMenu, new Point(rectButtonBounds.Left, rectButtonBounds.Bottom + 2));
            }
        }

        private void ExportCurrent()
        {
            // The markup and attachment are resolved before the dialog callback runs, using the
            // current active index.
            AnnotationMarkup oAnnMarkup = this.AnnotationMarkup;
            FileAttachment oFileAttach = oAnnMarkup.Attachments[m_iActiveIndex];
            
            m_oView.ShowDialog(() =>
            {
                string sTempDir = string.Empty;
                try
                {
                    // Each export gets its own GUID-named temporary directory, so the extracted
                    // file keeps its validated name without colliding with other files.
                    sTempDir = CreateTempDir();
                    string sTempFile = Path.Combine(sTempDir, oFileAttach.FileNameValidated);
                    if (oFileAttach.ExtractFileTo(sTempFile))
                    {
                        Mirilix.Windows.DMS.ADMSDocument oDocInfo;
                        DialogResult oSaveResult = this._dmsManager.SaveAsDialog(this.m_oView as IWin32Window, null, sTempFile, true, true, false, Mirilix.Windows.DMS.DMSFileFilterType.Custom, out oDocInfo, "");
                        if (oSaveResult == DialogResult.OK)
                        {
                            // After the DMS dialog returns OK, the extracted file overwrites the
                            // document's local file and is then checked in.
                            File.Copy(sTempFile, oDocInfo.LocalFileName, true);
                            oDocInfo.CheckIn("", -1, false);
                        }
                        else if (oSaveResult == DialogResult.Retry)
                        {
                            // A Retry result from the DMS dialog falls back to the plain
                            // file-extract dialog for this attachment.
                            DialogFileExtract oExtractDialog = new DialogFileExtract();
                            oExtractDialog.SetFileAttachment(oFileAttach);
                            oExtractDialog.SaveFile();
                        }
                        try
                        {
                            // The temporary file is deleted first so that the non-recursive
                            // Directory.Delete in finally can remove the then-empty directory.
                            // Failures in either step are ignored.
                            File.Delete(sTempFile);
                        }
                        catch { }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported silently here, with no message to the user, unlike the
                    // static ExportAll.
                    PDFUtil.Report.ErrSilent(ex);
                }
                finally
                {
                    try
                    {
                        // If CreateTempDir threw, sTempDir is still empty, so Directory.Exists is
                        // false and nothing is deleted.
                        if (Directory.Exists(sTempDir))
                        {
                            Directory.Delete(sTempDir);
                        }
                    }
                    catch { }
                }
            });
        }

        private void ExportAll()
        {
            m_oView.ShowDialog(() =>
            {
                // Wraps the single current markup in a list and discards the returned count.
                PhotoPreviewModel.ExportAll(this.m_oView as IWin32Window,  new List<AnnotationMarkup> { this.AnnotationMarkup }, this._messageManager, this._dmsManager);
            });
        }

        /// <summary>
        /// Returns how many attachments were extracted. A folder dialog result other than OK or
        /// Retry exports nothing and returns 0. Every attachment is exported, PDFs included.
        /// </summary>
        public static int ExportAll(IWin32Window pParentWindow, IEnumerable<AnnotationMarkup> pMarkups, IShowMessage messageManager, Mirilix.Windows.DMS.IWinDMSManager dmsManager)
        {
            int nNumExported = 0;
            
            ADMSFolder oSelectedFolder;
            DialogResult oFolderResult = dmsManager.SelectFolderDialog(pParentWindow, null, true, CoreLoc.Translated.StrSelectFolderToExtractFilesTo, out oSelectedFolder);
            if (oFolderResult == DialogResult.OK)
            {
                string sTempDir = string.Empty;
                try
                {
                    sTempDir = CreateTempDir();
                    foreach (AnnotationMarkup oAnnMarkup in pMarkups)
                    {
                        foreach (FileAttachment oFileAttach in oAnnMarkup.Attachments)
                        {
                            int i = 1;
                            string sExt = Path.GetExtension(oFileAttach.FileNameValidated);
                            string sUniqueFileName = oFileAttach.FileNameValidated;
                            // Adds " 1", " 2" and so on before the extension until the name is
                            // free in the DMS folder. If photo.jpg and photo 1.jpg exist, the file
                            // becomes photo 2.jpg. The counter restarts for each attachment.
                            while (oSelectedFolder.FileExists(sUniqueFileName))
                            {
                                sUniqueFileName = Path.GetFileNameWithoutExtension(oFileAttach.FileNameValidated) + " " + i++ + sExt;
                            }
                            string sTempFile = Path.Combine(sTempDir, sUniqueFileName);
                            if (oFileAttach.ExtractFileTo(sTempFile))
                            {
                                // The DMS document is created from the temporary copy, which is
                                // then deleted.
                                oSelectedFolder.CreateNewDocument(sTempFile, false, false, false);
                                nNumExported++;
                                try
                                {
                                    File.Delete(sTempFile);
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch(Exception e)
                {
                    // Any exception ends the whole export: the user sees its message, it is also
                    // reported silently, and the count so far is still returned.
                    messageManager.DoErrorMessage(e.Message);
                    PDFUtil.Report.ErrSilent(e);
                }
                finally
                {
                    try
                    {
                        if (Directory.Exists(sTempDir))
                        {
                            Directory.Delete(sTempDir);
                        }
                    }
                    catch { }
                }
                
            }
            else if (oFolderResult == DialogResult.Retry)
            {
                // Retry falls back to a local folder browser. Files are extracted straight to that
                // folder, with no temporary directory.
                BBFolderBrowserDialog oFolderBrowserDialog = new BBFolderBrowserDialog();
                oFolderBrowserDialog.Description = CoreLoc.Translated.StrSelectFolderToExtractFilesTo;
                DialogResult oRes = oFolderBrowserDialog.ShowDialog(pParentWindow);
                if (oRes == DialogResult.OK)
                {
                    foreach (AnnotationMarkup oAnnMarkup in pMarkups)
                    {
                        foreach (FileAttachment oFileAttach in oAnnMarkup.Attachments)
                        {
                            int i = 1;
                            string sExt = Path.GetExtension(oFileAttach.FileNameValidated);
                            string sUniqueFileName = Path.Combine(oFolderBrowserDialog.SelectedPath, oFileAttach.FileNameValidated);
                            // Same suffix scheme as the DMS branch, but tested on full local paths
                            // with File.Exists.
                            while (File.Exists(sUniqueFileName))
                            {
                                sUniqueFileName = Path.Combine(oFolderBrowserDialog.SelectedPath , Path.GetFileNameWithoutExtension(oFileAttach.FileNameValidated)) + " " + i++ + sExt;
                            }
                            if (oFileAttach.ExtractFileTo(sUniqueFileName))
                            {
                                nNumExported++;
                            }
                        }
                    }
                }
            }

            return nNumExported;
        }

        private static string CreateTempDir()
        {
            string sTempDir;
            do
            {
                // Loops until a GUID path that does not yet exist is found, then creates it and
                // returns the full path.
                sTempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            }
            while (Directory.Exists(sTempDir));

            Directory.CreateDirectory(sTempDir);
            return sTempDir;
        }

        public void RefreshDisplay()
        {
            // Uses the button fields, so CreateButtons must have run before this is called.
            m_oButtonPrevious.Enabled = m_iActiveIndex > 0;
            bool bLastIsPDF = false;
            if (m_oAnnMarkup != null && m_oAnnMarkup.Attachments != null && m_oAnnMarkup.Attachments.Count > 0)
            {
                bLastIsPDF = Path.GetExtension(m_oAnnMarkup.Attachments[m_oAnnMarkup.Attachments.Count - 1].FileNameValidated).Equals(".pdf", StringComparison.OrdinalIgnoreCase);
            }
            // When the last attachment is a PDF, OnNext would land on it, so Next stops one index
            // earlier. With 4 attachments ending in a PDF, index 2 disables Next because 2 < 2 is
            // false. A null markup leaves the index at -1 in the setter, so the && stops before
            // Attachments is read.
            m_oButtonNext.Enabled = m_iActiveIndex >= 0 && (bLastIsPDF ? m_iActiveIndex < m_oAnnMarkup.Attachments.Count - 2 : m_iActiveIndex < m_oAnnMarkup.Attachments.Count - 1);
        }
    }
}
