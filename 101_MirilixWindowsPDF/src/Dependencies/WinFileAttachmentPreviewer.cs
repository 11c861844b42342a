/*
 * Builds preview bitmaps for PDF file attachments, choosing by file extension: image files are
 * decoded directly, MP4 videos are written to a temporary file and their preview frame is
 * captured, and M4A audio gets a fixed sound icon. BuildPreview also hands back a readable copy of
 * the attachment data through its out parameter. Temporary video files are recorded as they are
 * made and removed by Dispose, which the finalizer also calls.
 */
using System;
using DradeZa;
using System.IO; //FileStream
using DradeZa.Dependencies;
using System.Drawing; //Bitmap
using Mirilix.Utilities.MediaFoundation; //MFPlaybackSession
using DradeZa.Util;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Collections.Generic;

namespace Mirilix.Windows.PDF.Dependencies
{
    public class WinFileAttachmentPreviewer : IFileAttachmentPreviewer, IDisposable
    {
        private bool m_IsDisposed = false;
        /// <summary>
        /// Paths of temporary files made for video previews, deleted and cleared by Dispose.
        /// </summary>
        private List<string> m_ToBeDeletedFromDisk;
        public WinFileAttachmentPreviewer()
        {
            m_IsDisposed = false;
            m_ToBeDeletedFromDisk = new List<string>();
        }

        /// <summary>
        /// Runs Dispose if it was never called, so temporary files are still removed; an earlier
        /// Dispose suppresses this finalizer.
        /// </summary>
        ~WinFileAttachmentPreviewer()
        {
            Dispose();
        }

        /// <summary>
        /// Return a bitmap for this file attachment with the provided attachment stream.
        /// </summary>
        /// <param name="pFileAttachment">The attachment that we want to preview</param>
        /// <param name="pAttachmentStream">The out param that provides the attachment stream</param>
        /// <returns></returns>
        public IPDFBitmap BuildPreview(FileAttachment pFileAttachment, out Stream pAttachmentStream)
        {
            // Cleared first so the null-attachment and unknown-extension paths return with no
            // stream.
            pAttachmentStream = null;
            if(pFileAttachment == null || pFileAttachment.FileName == null) //need a filename to see the extension
            {
                PDFUtil.Report.Err("File Attachment is not valid");
                return null;
            }
            try
            {
                // ToLower makes the match case-insensitive, so "Photo.JPG" takes the image branch.
                string lFileExtension = Path.GetExtension(pFileAttachment.FileName).ToLower();
                switch (lFileExtension)
                {
                    // In the case of pictures, just convert to bitmap
                    case ".jpg":
                    case ".jpeg":
                    case ".bmp":
                    case ".png":
                    case ".gif":
                    case ".wmf":
                    case ".emf":
                    case ".tif":
                    case ".tiff":
                    {
                        Stream lSteam = pFileAttachment.FileStream;
                        if(lSteam != null)
                        {
                            // The attachment stream is copied into memory and closed; the copy is
                            // both decoded into the Bitmap and returned to the caller.
                            MemoryStream lClonedStream = new MemoryStream();
                            lSteam.CopyTo(lClonedStream);
                            lSteam.Close();
                            lClonedStream.Position = 0;
                            pAttachmentStream = lClonedStream;
                            Bitmap lBitmap = new Bitmap(pAttachmentStream);
                            // Rewound after the Bitmap has read it so the caller starts at the
                            // first byte.
                            pAttachmentStream.Position = 0;

                            return new PDFBitmapGDI(lBitmap, 1.0f);

                        }
                    }
                    // Reached only when an image attachment has no stream, giving a null result.
                    break;

                    // Use a playbacksession to look at frame 0 and turn into bitmap
                    case ".mp4":
                    {
                        Stream lSteam = pFileAttachment.FileStream;

                        //lets generate a temporary file, because video playback does not play memory streams very well.
                        string lTemporaryFile = PDFUtil.GetTempFile("capturepreviewtemp", ".mp4");

                        // Recorded before the file is created so Dispose removes it even if a
                        // later step throws.
                        m_ToBeDeletedFromDisk.Add(lTemporaryFile);

                        FileStream lTemporaryStream = 
                            new FileStream(lTemporaryFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                        // The finally closes the temporary file and the source stream whether or
                        // not the copy succeeds, so the data is flushed before the playback
                        // session opens the file.
                        try
                        {
                            lSteam.CopyTo(lTemporaryStream);
                            lTemporaryStream.Position = 0; //reset the pointer
                        }
                        finally
                        {
                            lTemporaryStream.Close();
                            if (lSteam != null)
                            {
                                lSteam.Close();
                            }
                        }

                        MFPlaybackSession lPlaybackSession = new MFPlaybackSession(IntPtr.Zero, null);
                        try
                        {
                            lPlaybackSession.Open(lTemporaryFile);
                            Bitmap lBitmap = lPlaybackSession.PreviewFrame;
                            lPlaybackSession.Close();
                            // Nulling the session after Close stops the finally block from closing
                            // it a second time.
                            lPlaybackSession = null;

                            //MUST return an actual file for the action -- opening a video memory stream does nothing.
                            pAttachmentStream = new FileStream(lTemporaryFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                            // The caller receives a read-only stream on the temporary file, which
                            // stays on disk until Dispose.
                            return new PDFBitmapGDI(lBitmap, 1.0f);
                        }
                        finally
                        {
                            if (lPlaybackSession != null)
                            {
                                lPlaybackSession.Close();
                            }
                        }
                    }

                    case ".m4a":
                    {
                        Stream lSteam = pFileAttachment.FileStream;
                        if (lSteam != null)
                        {
                            MemoryStream lClonedStream = new MemoryStream();
                            lSteam.CopyTo(lClonedStream);
                            lSteam.Close();
                            lClonedStream.Position = 0;
                            pAttachmentStream = lClonedStream;
                        }

                        // The sound icon is returned even when the attachment has no stream, in
                        // which case the out stream stays null.
                        return new PDFBitmapGDI(Properties.Resources.SoundIconBig, 1.0f);
                    }

                    // Other extensions fall through to a null result without reporting an error.
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Any failure while reading, decoding or capturing is reported and turns into a
                // null preview.
                PDFUtil.Report.Err(e);
                return null;
            }

            return null;
        }


        /// <summary>
        /// Tell us if this is a video file
        /// </summary>
        /// <param name="pFileAttachment">The attachment for us to check</param>
        /// <returns></returns>
        public bool IsVideo(FileAttachment pFileAttachment)
        {
            // Only ".mp4", in any letter case, counts as video, matching the one extension
            // BuildPreview previews by frame capture.
            string lFileExtension = Path.GetExtension(pFileAttachment.FileName).ToLower();
            switch(lFileExtension)
            {
                case ".mp4":
                return true;

                default:
                return false;
            }
        }

        #region - IDispoable interface -
        /// <summary>
        /// Dispose this WinFileAttachmentPreviewer if it hasn't been so already
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeat calls do nothing, whether they come from user code or the
            // finalizer.
            if(!m_IsDisposed)
            {
                //delete all of the temporary files attached 
                foreach(string lTempFile in m_ToBeDeletedFromDisk)
                {
                    try
                    {
                        // A file that cannot be deleted is skipped silently, and the list is
                        // cleared regardless, so it is not retried.
                        File.Delete(lTempFile);
                    }
                    catch
                    {

                    }
                }

                m_ToBeDeletedFromDisk.Clear();

                m_IsDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
        #endregion
    }
}
