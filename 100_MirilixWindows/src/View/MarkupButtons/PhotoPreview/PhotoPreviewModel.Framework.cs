/*
 * Drives a photo preview for the attachments of an annotation markup. It keeps an active
 * attachment index, builds previous, next and export buttons under the preview area, and supplies
 * the strings the view shows for the current photo. The index is restored from a tracker component
 * on the markup when AnnotationMarkup is set, and written back to it in OnClose, so the position
 * carries over between previews. Navigation stops the view's preview, moves the index, reloads the
 * preview and calls RefreshDisplay, which needs CreateButtons to have run first. Export opens a
 * drop-down offering the current attachment or all of them; both extract to a fresh temp folder
 * and hand the files to the DMS manager, falling back to a local save when its dialog returns
 * Retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Windows.UI.Themes;
using System.Drawing;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;

namespace Mirilix.Windows.View.MarkupButtons.PhotoPreview
{
    /// <summary>
    /// An instance keeps its view, document context and managers for its whole life; only the
    /// markup can change afterwards, through the protected setter, which looks up the tracker and
    /// restores the index again.
    /// </summary>
    public class PhotoPreviewModel : IPhotoPreviewModel
    {
        #region Member Variables

        private DocumentContext m_oDocumentContext;

        private readonly IPhotoPreviewView m_oView;

        /// <summary>
        /// Previous and next stay null until CreateButtons runs; RefreshDisplay and the navigation
        /// handlers rely on them being set by then.
        /// </summary>
        private PhotoPreviewButton m_oButtonPrevious;

        private PhotoPreviewButton m_oButtonNext;

        /// <summary>
        /// Protected so subclasses can reach it; OnExport forces its border while the menu is open
        /// and places the menu against its bounds.
        /// </summary>
        protected PhotoPreviewButton m_oButtonExport;

        /// Since markings for spherical photos are not automatically upgraded
        /// and actually may never even get upgraded, we will use a component to
        /// track the active photo for spherical photos.
        private MarkupPhotoActiveTracker m_oTracker;

        /// <summary>
        /// Used only by the static ExportAll to show an exception's message; the instance ExportAll
        /// passes it through.
        /// </summary>
        private readonly IShowMessage _messageManager;

        private readonly Windows.DMS.IWinDMSManager _dmsManager;


        #endregion // Member Variables

        #region Constructors

        /// <summary>
        /// The markup is assigned through the property rather than the field, so the tracker is
        /// found or attached and the saved index is restored during construction.
        /// </summary>
        public PhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager, Windows.DMS.IWinDMSManager dmsManager)
        {
            _dmsManager = dmsManager;
            m_oView = pView;
            m_oDocumentContext = pDocumentContext;
            this.AnnotationMarkup = pAnnMarkup;
            _messageManager = messageManager;
        }

        #endregion // Constructors

        #region Public Methods
        /// <summary>
        /// The base model never allows editing; subclasses may override this.
        /// </summary>
        public virtual bool CanEdit()
        {
            return false;
        }
        #endregion

        #region Interface Methods

        /// <summary>
        /// Each call makes new buttons and overwrites the three fields, so only the most recent set
        /// is enabled or disabled by RefreshDisplay.
        /// </summary>
        public virtual List<PhotoPreviewButton> CreateButtons()
        {
            List<PhotoPreviewButton> oButtons = new List<PhotoPreviewButton>();

            //
            //  Primary Buttons
            //

            Rectangle rctContent = m_oView.PreviewBounds;
            // The height of the strip below the preview. Each button is centred in it: if the view
            // is 300 high and the preview 260, the offset is 40, and a button's top is the preview
            // bottom + 20 - BUTTON_SIZE / 2, using integer division.
            int iButtonOffsetY = m_oView.Bounds.Height - rctContent.Height;

            // Create our previous button
            m_oButtonPrevious = new PhotoPreviewButton(m_oView,
                                                       new Rectangle(rctContent.Left + PhotoPreviewControl.BUTTON_3_OFFSET,
                                                                     rctContent.Bottom + (iButtonOffsetY / 2) - (PhotoPreviewControl.BUTTON_SIZE / 2),
                                                                     PhotoPreviewControl.BUTTON_SIZE,
                                                                     PhotoPreviewControl.BUTTON_SIZE),
                                                       BBTheme.Theme.Images.NavPrevious,
                                                       this.OnPrevious);

            // Create our next button
            m_oButtonNext = new PhotoPreviewButton(m_oView,
                                                   new Rectangle(rctContent.Right - PhotoPreviewControl.BUTTON_3_OFFSET - PhotoPreviewControl.BUTTON_SIZE,
                                                                 rctContent.Bottom + (iButtonOffsetY / 2) - (PhotoPreviewControl.BUTTON_SIZE / 2),
                                                                 PhotoPreviewControl.BUTTON_SIZE,
                                                                 PhotoPreviewControl.BUTTON_SIZE),
                                                   BBTheme.Theme.Images.NavNext,
                                                   this.OnNext);

            // Create our export button
            m_oButtonExport = new PhotoPreviewButton(m_oView,
                                                  new Rectangle(rctContent.Right - PhotoPreviewControl.BUTTON_1_OFFSET - PhotoPreviewControl.BUTTON_SIZE,
                                                                rctContent.Bottom + (iButtonOffsetY / 2) - (PhotoPreviewControl.BUTTON_SIZE / 2),
                                                                PhotoPreviewControl.BUTTON_SIZE + CameraDropDown.CAPTURE_BUTTON_ARROW_EXTENSION,
                                                                PhotoPreviewControl.BUTTON_SIZE),
                                                    BBTheme.Theme.Images.Export,
                                                    this.OnExport){ShowDownArrow = true};


            //
            //  Add Primary Buttons
            //
            oButtons.AddRange(new [] { m_oButtonPrevious, m_oButtonNext, m_oButtonExport });

            // Buttons come back in the order previous, next, export; their enabled state isn't set
            // here.
            return oButtons;
        }

        public IPhotoPreviewView View
        {
            get
            {
                return m_oView;
            }
        }

        public DocumentContext DocumentContext
        {
            get
            {
                return m_oDocumentContext;
            }
        }


        private AnnotationMarkup m_oAnnMarkup;
        public AnnotationMarkup AnnotationMarkup
        {
            get
            {
                return m_oAnnMarkup;
            }
            protected set
            {
                m_oAnnMarkup = value;
                if (null != m_oAnnMarkup)
                {
                    // Hold onto the component
                    m_oTracker = m_oAnnMarkup.GetComponent<MarkupPhotoActiveTracker>();
                    // If the markup has no tracker yet, one is attached to it, so later previews
                    // of the same markup share the saved index.
                    if (null == m_oTracker)
                    {
                        m_oTracker = new MarkupPhotoActiveTracker();
                        m_oAnnMarkup.AttachComponent(m_oTracker);
                    }

                    // Restore the value
                    m_iActiveIndex = m_oTracker.ActiveIndex;
                    // A saved index can point past the end if the attachment count has dropped: a
                    // stored 5 with 3 attachments becomes -1, meaning no active photo.
                    if (m_iActiveIndex >= m_oAnnMarkup.Attachments.Count)
                    {
                        m_iActiveIndex = -1;
                    }
                }
                else
                {
                    // With no markup there is nothing to show, so the index is -1 and every string
                    // getter returns empty.
                    m_iActiveIndex = -1;
                }
            }
        }


        private int m_iActiveIndex;
        /// <summary>
        /// The setter does no range check; only the AnnotationMarkup setter and the navigation
        /// handlers keep the value within -1 to Count - 1.
        /// </summary>
        public int ActiveIndex
        {
            get { return m_iActiveIndex; }
            set { m_iActiveIndex = value; }
        }


        public string GetDisplayString()
        {
            // Only the lower bound is checked; the upper bound relies on the index having been
            // kept in range.
            if (ActiveIndex < 0)
            {
                return string.Empty;
            }

            return AnnotationMarkup.Attachments[ActiveIndex].FileName;
        }

        public string GetNumberString()
        {
            if (ActiveIndex < 0)
            {
                return string.Empty;
            }

            // For the first of four attachments, "1" and 4 are passed to the localized format.
            return string.Format(CoreLoc.Translated.StrMarkupCaptureXofX, (ActiveIndex + 1).ToString(), AnnotationMarkup.Attachments.Count);
        }

        public string GetDateString()
        {
            // Unlike the other getters, this one also checks the upper bound before indexing the
            // attachments.
            if (ActiveIndex < 0 || ActiveIndex >= AnnotationMarkup.Attachments.Count)
            {
                return string.Empty;
            }

            var oDate = AnnotationMarkup.Attachments[ActiveIndex].CreateDate;
            // Short date and short time are formatted with the current culture and joined by a
            // space.
            return oDate.ToShortDateString() + " " + oDate.ToShortTimeString();
        }

        /// <summary>
        /// Must be called for the position to be kept; without it the tracker keeps whatever index
        /// it held before.
        /// </summary>
        public void OnClose()
        {
            //  Save the active index value
            if (null != m_oTracker)
            {
                m_oTracker.ActiveIndex = ActiveIndex;
            }
        }

        #endregion // Interface Methods

        #region Button Methods

        /// <summary>
        /// At index 0 or -1 nothing happens. The preview is stopped before the index changes and
        /// reloaded after, so the view renders the new attachment.
        /// </summary>
        private void OnPrevious()
        {
            if (ActiveIndex > 0)
            {
                // stop rendering
                m_oView.StopPreview();
                ActiveIndex--;

                m_oView.LoadPreview();
                RefreshDisplay();
            }
        }

        private void OnNext()
        {
            // With no attachments the test is -1 < -1 and nothing happens; from -1 with at least
            // one attachment it moves to 0.
            if (ActiveIndex < AnnotationMarkup.Attachments.Count - 1)
            {
                // stop rendering
                m_oView.StopPreview();
                ActiveIndex++;

                // start rendering again
                m_oView.LoadPreview();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Without an active attachment the menu isn't shown at all, so neither export path can
        /// run.
        /// </summary>
        private void OnExport()
        {
            // only export if there is a valid active index
            if(ActiveIndex >= 0)
            {
                // create the menu
                var menu = new System.Windows.Forms.ToolStripDropDownMenu(){Renderer = new UI.WinForms.Controls.Utilities.NorraReltripRenderer(BBTheme.Theme)};

                // specialize items
                menu.Items.Add(new System.Windows.Forms.ToolStripMenuItem(CoreLoc.Translated.StrExportCurrent, null, (sender, e) => this.ExportCurrent()) { ForeColor = BBTheme.Theme.PrimaryTextColor});
                menu.Items.Add(new System.Windows.Forms.ToolStripMenuItem(CoreLoc.Translated.StrExportAll, null, (sender, e) => this.ExportAll()) { ForeColor = BBTheme.Theme.PrimaryTextColor});
                
                // if we closed outside of the button area, revert the border back to a non-forced state
                menu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler((sender, e) =>
                {
                    // Revert back to normal
                    this.m_oButtonExport.ForceBorder = false;
                    this.View.Invalidate();
                });

                // show the menu
                var buttonBounds = this.m_oButtonExport.Bounds;
                // The border stays forced while the menu is open; the menu appears 2 pixels below
                // the button's bottom-left corner.
                this.m_oButtonExport.ForceBorder = true;
                this.View.ShowContextMenu(menu, new Point(buttonBounds.Left, buttonBounds.Bottom + 2));
            }
        }

        /// <summary>
        /// The attachment is taken from the field before the dialog runs, so the export uses the
        /// index as it was when the menu item was clicked.
        /// </summary>
        private void ExportCurrent()
        {
            var annoMarkup = this.AnnotationMarkup;
            var attachment = annoMarkup.Attachments[this.m_iActiveIndex];

            // The whole export runs inside the callback given to the view's ShowDialog.
            m_oView.ShowDialog(() =>
            {
                var tempFolder = string.Empty;
                try
                {
                    // create the temp folder
                    tempFolder = CreateTempDir();

                    // export to the temp folder
                    var tempName = System.IO.Path.Combine(tempFolder, attachment.FileNameValidated);
                    // If extraction fails, nothing is offered, and the finally block still removes
                    // the empty temp folder.
                    var extracted = attachment.ExtractFileTo(tempName);
                    if (extracted)
                    {
                        // save as
                        var result = _dmsManager.SaveAsDialog(m_oView as System.Windows.Forms.IWin32Window, null, tempName, true,
                                                    true, false, Mirilix.Framework.DMS.DMSFileFilterType.Custom,
                                                    out Mirilix.Framework.DMS.ADMSDocument oDMSDocument, "");
                        // On OK the extracted file overwrites the DMS document's local file, and
                        // the document is then checked in.
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            // copy
                            System.IO.File.Copy(tempName, oDMSDocument.LocalFileName, true);

                            // and check-in
                            oDMSDocument.CheckIn("", -1, false);
                        }
                        else if (result == System.Windows.Forms.DialogResult.Retry)
                        {
                            // save locally
                            var oExtractDialog = new Mirilix.Framework.Dialogs.DialogFileExtract();
                            // The Retry path doesn't use the temp file; the extract dialog is
                            // given the attachment and saves it itself.
                            oExtractDialog.SetFileAttachment(attachment);
                            oExtractDialog.SaveFile();
                        }

                        // delete file ... ignore errors
                        try
                        {
                            // The file is removed in every outcome after extraction, so the
                            // non-recursive Directory.Delete in the finally block finds the folder
                            // empty.
                            System.IO.File.Delete(tempName);
                        } catch { }
                    }
                }
                catch (Exception ex)
                {
                    // Errors here are only reported silently; no message is shown, unlike the
                    // static ExportAll.
                    PDFUtil.Report.ErrSilent(ex);
                }
                finally
                {
                    // delete the temp folder, ignore any errors while clearing temp files
                    try
                    {
                        // If CreateTempDir threw, tempFolder is still empty and Directory.Exists
                        // returns false, so nothing is deleted.
                        if (System.IO.Directory.Exists(tempFolder))
                        {
                            System.IO.Directory.Delete(tempFolder);
                        }
                    }
                    catch { }
                }
            });
        }

        private void ExportAll()
        {
            // The current markup is wrapped in a one-item list so the static export can be reused.
            this.m_oView.ShowDialog(() => ExportAll(this.m_oView as System.Windows.Forms.IWin32Window, new List<AnnotationMarkup> { this.AnnotationMarkup }, _messageManager, _dmsManager));
        }

        /// <summary>
        /// Returns how many attachments were extracted; it is 0 if the folder dialog is cancelled.
        /// </summary>
        public static int ExportAll(System.Windows.Forms.IWin32Window pParentWindow, IEnumerable<AnnotationMarkup> pMarkups, IShowMessage messageManager, Windows.DMS.IWinDMSManager dmsManager)
        {
            var exported = 0;
            var result = dmsManager.SelectFolderDialog(pParentWindow, null, true, CoreLoc.Translated.StrSelectFolderToExtractFilesTo,
                                            out Mirilix.Framework.DMS.ADMSFolder oDMSFolder);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // export to a temp folder
                var tempFolder = string.Empty;
                try
                {
                    // create a temp folder
                    tempFolder = CreateTempDir();

                    // add each file, numbering duplicate names as needed
                    foreach (var oMarkup in pMarkups)
                    {
                        foreach (var oAttachment in oMarkup.Attachments)
                        {
                            // Numbering restarts for each attachment. If "photo.jpg" already
                            // exists in the DMS folder, "photo 1.jpg" is tried next, then "photo
                            // 2.jpg", and so on.
                            var attachmentID = 1;
                            var ext = System.IO.Path.GetExtension(oAttachment.FileNameValidated);
                            var tempName = oAttachment.FileNameValidated;
                            // Name clashes are checked against the DMS folder. The temp file gets
                            // the chosen name, and that path is what CreateNewDocument receives.
                            while (oDMSFolder.FileExists(tempName))
                            {
                                tempName = System.IO.Path.GetFileNameWithoutExtension(oAttachment.FileNameValidated) + " " + attachmentID++.ToString() + ext;
                            }

                            var sAttachmentFilePath = System.IO.Path.Combine(tempFolder, tempName);
                            // A failed extraction is skipped without a message and isn't counted.
                            if (oAttachment.ExtractFileTo(sAttachmentFilePath))
                            {
                                // create located document
                                oDMSFolder.CreateNewDocument(sAttachmentFilePath, false, false, false);
                                exported++;

                                // delete file ... ignore errors
                                try
                                {
                                    System.IO.File.Delete(sAttachmentFilePath);
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception stops the remaining attachments, but the count of those already
                    // exported is still returned.
                    messageManager.DoErrorMessage(ex.Message);
                    PDFUtil.Report.ErrSilent(ex);
                }
                finally
                {
                    // delete the temp folder, ignore any errors while clearing temp files
                    try
                    {
                        if (System.IO.Directory.Exists(tempFolder))
                        {
                            // Directory.Delete without the recursive flag throws if a file is left
                            // inside; that exception is swallowed.
                            System.IO.Directory.Delete(tempFolder);
                        }
                    }
                    catch { }
                }
            }
            else if (result == System.Windows.Forms.DialogResult.Retry)
            {
                // On Retry, attachments are written straight to a local folder the user picks,
                // with no temp folder.
                var oBrowserDialog = new Core.Utilities.UI.BBFolderBrowserDialog();
                oBrowserDialog.Description = CoreLoc.Translated.StrSelectFolderToExtractFilesTo;
                if (oBrowserDialog.ShowDialog(pParentWindow) == System.Windows.Forms.DialogResult.OK)
                {

                    // add each file, numbering duplicate names as needed
                    foreach (var oMarkup in pMarkups)
                    {
                        foreach (var oAttachment in oMarkup.Attachments)
                        {
                            var attachmentID = 1;
                            var ext = System.IO.Path.GetExtension(oAttachment.FileNameValidated);
                            var sAttachmentFilePath = System.IO.Path.Combine(oBrowserDialog.SelectedPath, oAttachment.FileNameValidated);
                            // Clashes are checked on disk in the chosen folder. Folder + "photo" +
                            // " 1" + ".jpg" gives the same path as combining the folder with
                            // "photo 1.jpg".
                            while (System.IO.File.Exists(sAttachmentFilePath))
                            {
                                sAttachmentFilePath = System.IO.Path.Combine(oBrowserDialog.SelectedPath, System.IO.Path.GetFileNameWithoutExtension(oAttachment.FileNameValidated)) + " " + attachmentID++.ToString() + ext;
                            }

                            // This branch has no try/catch, so exceptions from extraction reach
                            // the caller.
                            if (oAttachment.ExtractFileTo(sAttachmentFilePath))
                            {
                                exported++;
                            }
                        }
                    }
                }
            }

            return exported;
        }

        /// <summary>
        /// A new GUID is tried until no directory of that name exists in the temp path, and the
        /// directory is then created.
        /// </summary>
        private static string CreateTempDir()
        {
            string path;
            do
            {
                path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            }
            while (System.IO.Directory.Exists(path));

            System.IO.Directory.CreateDirectory(path);

            return path;
        }

        #endregion // Button Methods

        #region Multi-Preview

        /// <summary>
        /// With three attachments, index 0 disables previous and enables next, and index 2 disables
        /// next. At -1 both are disabled.
        /// </summary>
        public void RefreshDisplay()
        {
            this.m_oButtonPrevious.Enabled = this.ActiveIndex > 0;
            this.m_oButtonNext.Enabled = this.ActiveIndex >= 0 && this.ActiveIndex < this.AnnotationMarkup.Attachments.Count - 1;
        }

        #endregion
    }
}
