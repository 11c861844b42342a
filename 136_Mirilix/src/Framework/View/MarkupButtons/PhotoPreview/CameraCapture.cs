/*
 * Opens a camera drop-down for an optional markup, reports its results as events, and attaches
 * captured media to a markup. Begin builds the CameraDropDown from stored preferences and the
 * active document context, wires its callbacks to private handlers and shows it centred. Those
 * handlers store the camera device for later and forward each result to the public events, or
 * dispose the image or delete the file when nobody subscribed. The static AttachImage, AttachVideo
 * and AttachAudio helpers put a capture in a temp file named after the markup's subject, add it
 * inside a batch annotation edit, and remove the temp file afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;

using System.Windows.Forms;

using DradeZa;
using DradeZa.Util;

using Mirilix.Windows.PDF;

namespace Mirilix.Framework.View.MarkupButtons.PhotoPreview
{
    public class CameraCapture
    {
        #region Events...
        /// <summary>
        /// A subscriber to a capture event takes over what it receives; without one, the private
        /// handler disposes the image or deletes the file instead.
        /// </summary>
        public event CameraImageCaptured OnImageCaptured;
        public event CameraFileCaptured OnVideoCaptured;
        public event CameraFileCaptured OnAudioCaptured;
        /// <summary>
        /// Raised with no arguments when the drop-down's Closed event fires.
        /// </summary>
        public event Handler OnClose;
        #endregion

        #region Variables and Constructor...
        private DradeZa.Annotations.AnnotationMarkup _annotation;
        /// <summary>
        /// The markup may be null; it is only handed on to the CameraDropDown.
        /// </summary>
        public CameraCapture(DradeZa.Annotations.AnnotationMarkup pMarkup = null)
        {
            _annotation = pMarkup;
        }
        #endregion

        #region Public methods...
        public void Begin(CameraDropDownMode pMode)
        {
            // The flip-on-portrait and camera device preferences are read on every call, so a
            // device stored by an earlier capture is passed to the next drop-down.
            CameraDropDown preview = new CameraDropDown(pMode, Redline.Core.ActiveDocumentContext, _annotation, -1);
            preview.FlipOnPortrait = DradeZa.APreferences.Keg.CameraToolReverseOnPortrait;
            preview.OnImageCaptured += OnImageCaptured_internal;
            preview.OnVideoCaptured += OnVideCaptured_internal;
            preview.OnAudioCaptured += OnAudioCaptured_internal;
            preview.Closed += Preview_Closed;
            preview.CameraDeviceName = DradeZa.APreferences.Keg.CameraDevice;
            preview.ShowCentered();
        }

        private void Preview_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            if (OnClose != null)
            {
                OnClose();
            }
        }
        /// <summary>
        /// Storing the reporting device name makes it the device given to the next Begin.
        /// </summary>
        private void OnImageCaptured_internal(System.Drawing.Image pImage, string pDeviceName)
        {
            DradeZa.APreferences.Keg.CameraDevice = pDeviceName;

            if (this.OnImageCaptured != null)
            {
                this.OnImageCaptured(pImage);
            }
            else
            {
                if (pImage != null)
                {
                    pImage.Dispose();
                }
            }
        }
        /// <summary>
        /// Like the image handler, it records the device and forwards; an unclaimed recording is
        /// deleted only when the path is non-empty and the file exists.
        /// </summary>
        private void OnVideCaptured_internal(string pFilepath, string pDeviceName)
        {
            DradeZa.APreferences.Keg.CameraDevice = pDeviceName;

            if (this.OnVideoCaptured != null)
            {
                this.OnVideoCaptured(pFilepath);
            }
            else
            {
                if (!string.IsNullOrEmpty(pFilepath) && File.Exists(pFilepath))
                {
                    File.Delete(pFilepath);
                }
            }
        }
        /// <summary>
        /// Audio callbacks carry no device name, so unlike image and video they leave the
        /// CameraDevice preference unchanged.
        /// </summary>
        private void OnAudioCaptured_internal(string pFilepath)
        {
            if (this.OnAudioCaptured != null)
            {
                this.OnAudioCaptured(pFilepath);
            }
            else
            {
                if (!string.IsNullOrEmpty(pFilepath) && File.Exists(pFilepath))
                {
                    File.Delete(pFilepath);
                }
            }
        }

        /// <summary>
        /// Builds a name from the subject that no existing attachment uses, ignoring extensions.
        /// Example: subject "Crack" with attachments Crack.jpg and Crack - 2.mp4; "Crack" and
        /// "Crack - 2" are taken, so the loop returns "Crack - 3". The string == comparison is
        /// ordinal and case-sensitive.
        /// </summary>
        private static string GetDefaultAttachmentName(DradeZa.Annotations.AnnotationMarkup pMarkup)
        {
            string photoName = pMarkup.Subject;

            if (pMarkup.Attachments.Any(m => Path.GetFileNameWithoutExtension(m.FileName) == photoName))
            {
                int index = 2;
                string format = pMarkup.Subject + " - {0}";

                do
                {
                    photoName = string.Format(format, index++);
                }
                while (pMarkup.Attachments.Any(p => Path.GetFileNameWithoutExtension(p.FileName) == photoName));
            }

            return photoName;
        }
        /// <summary>
        /// A null image does nothing. Otherwise the image is written to a temp file under the
        /// unique name and attached; the temp file is deleted in the outer finally whether or not
        /// attaching worked, and errors from saving or attaching go to PDFUtil.Report.Err instead
        /// of being thrown.
        /// </summary>
        public static void AttachImage(System.Drawing.Image pImage, DradeZa.Annotations.AnnotationMarkup pAnnMarkup, DocumentContext pDocumentContext, Action pOnSuccess = null)
        {
            if (pImage != null)
            {
                string photoName = CameraCapture.GetDefaultAttachmentName(pAnnMarkup);
                string file_path = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(photoName, ".jpg");

                try
                {
                    // The image is saved explicitly as JPEG to match the .jpg extension.
                    pImage.Save(file_path, System.Drawing.Imaging.ImageFormat.Jpeg);

                    try
                    {
                        // Begin and End bracket Edit, AddAttachment and Rebuild as one batch
                        // labelled with the StrCapture resource string at the current page
                        // position; End sits in finally so the batch is closed even when attaching
                        // throws, before the outer catch reports it.
                        Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, Mirilix.Properties.Resources.StrCapture, pDocumentContext.GetPagePosition());
                        pAnnMarkup.Edit();
                        pAnnMarkup.AddAttachment(file_path);
                        pAnnMarkup.Rebuild();
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
                        if (pOnSuccess != null)
                        {
                            pOnSuccess();
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
                finally
                {
                    try
                    {
                        // Failures while deleting the temp file are swallowed so cleanup cannot
                        // throw out of this method.
                        if (File.Exists(file_path))
                        {
                            File.Delete(file_path);
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Same flow as AttachImage for a recorded video: the recording is copied to a temp path
        /// named after the subject with .mp4, so the attachment carries the markup-derived name; a
        /// null or empty path does nothing.
        /// </summary>
        public static void AttachVideo(string pFilepath, DradeZa.Annotations.AnnotationMarkup pAnnMarkup, DocumentContext pDocumentContext, Action pOnSuccess = null)
        {
            if (!string.IsNullOrEmpty(pFilepath))
            {
                string photoName = CameraCapture.GetDefaultAttachmentName(pAnnMarkup);
                string file_path = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(photoName, ".mp4");

                try
                {
                    //Rename
                    File.Copy(pFilepath, file_path);
                    // The source recording is deleted only after the copy succeeded; File.Copy
                    // without overwrite throws if file_path already exists, which leaves the
                    // source in place and is reported by the catch.
                    File.Delete(pFilepath);

                    try
                    {
                        Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, Mirilix.Properties.Resources.StrCapture, pDocumentContext.GetPagePosition());
                        pAnnMarkup.Edit();                        
                        pAnnMarkup.AddAttachment(file_path);
                        pAnnMarkup.Rebuild();
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
                        if (pOnSuccess != null)
                        {
                            pOnSuccess();
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
                finally
                {
                    try
                    {
                        if (File.Exists(file_path))
                        {
                            File.Delete(file_path);
                        }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Mirrors AttachVideo for audio recordings, using an .m4a temp name; a null or empty path
        /// does nothing.
        /// </summary>
        public static void AttachAudio(string pFilepath, DradeZa.Annotations.AnnotationMarkup pAnnMarkup, DocumentContext pDocumentContext, Action pOnSuccess = null)
        {
            if (!string.IsNullOrEmpty(pFilepath))
            {
                string photoName = CameraCapture.GetDefaultAttachmentName(pAnnMarkup);
                string file_path = Mirilix.Core.Utilities.IO.AFileSource.GetTempFile(photoName, ".m4a");

                try
                {
                    File.Copy(pFilepath, file_path);
                    File.Delete(pFilepath); //Delete previous temp file

                    try
                    {
                        Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, Mirilix.Properties.Resources.StrCapture, pDocumentContext.GetPagePosition());
                        pAnnMarkup.Edit();
                        pAnnMarkup.AddAttachment(file_path);
                        pAnnMarkup.Rebuild();
                    }
                    finally
                    {
                        Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
                        if (pOnSuccess != null)
                        {
                            pOnSuccess();
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
                finally
                {
                    try
                    {
                        if (File.Exists(file_path))
                        {
                            File.Delete(file_path);
                        }
                    }
                    catch { }
                }
            }
        }
        #endregion
    }
}
