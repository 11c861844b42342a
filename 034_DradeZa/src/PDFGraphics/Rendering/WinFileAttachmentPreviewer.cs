/*
 * Builds a bitmap preview for a file attachment, chosen by the lowercased extension of its file
 * name, and hands back a readable copy of the attachment through an out stream. Images are copied
 * into memory, decoded and rotated by orientation. MP4 video is written to a temp file and its
 * preview frame is taken from a Media Foundation playback session. M4A audio gets a bundled
 * placeholder image. Any other extension, a missing attachment or an exception yields null. Temp
 * file names are collected so that Dispose, or the finalizer when Dispose is never called, can
 * delete them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.MediaFoundation;
using DradeZa.Properties;
using DradeZa.Util;
using SDI = System.Drawing.Image;

namespace DradeZa.PDFGraphics.Rendering
{
    public class WinFileAttachmentPreviewer : IFileAttachmentPreviewer, IDisposable
    {
        Boolean m_bDisposed;
        private List<string> m_oTempFiles;

        public WinFileAttachmentPreviewer()
        {
            m_bDisposed = false;
            m_oTempFiles = new List<string>();
        }

        /// <summary>
        /// Runs Dispose when the owner never did, so temp video files are still removed.
        /// </summary>
        ~WinFileAttachmentPreviewer()
        {
            this.Dispose();
        }

        public Rendering.PDFBitmap BuildPreview(FileAttachment pFileAttachment, out Stream pAttachmentStream)
        {
            // Cleared first, so every early return leaves it null unless a stream was assigned. An
            // exception raised after assignment still returns null with the copy left in place.
            pAttachmentStream = null;

            try
            {
                if (pFileAttachment == null || pFileAttachment.FileName == null)
                {
                    PDFUtil.Report.Err("File Attachment is not valid");
                    return null;
                }

                var gFactory = PDFFactory.Worker.GetActiveGraphicsFactory();

                Stream oAttachmentStream;
                // Lowercased so ".JPG" matches ".jpg"; any extension not listed reaches the final
                // return null.
                var extension = Path.GetExtension(pFileAttachment.FileName).ToLower();
                switch (extension)
                {
                    case ".bmp":
                    case ".jpg":
                    case ".png":
                    case ".gif":
                    case ".tif":
                    case ".jpeg":
                    case ".tiff":
                        oAttachmentStream = pFileAttachment.FileStream;
                        if (oAttachmentStream != null)
                        {
                            // The source is copied into memory and closed, so the bitmap and the
                            // caller both read the copy. The position is reset before decoding and
                            // again after it, so the caller starts at the first byte.
                            MemoryStream ms = new MemoryStream();
                            oAttachmentStream.CopyTo(ms);
                            oAttachmentStream.Close();
                            ms.Position = 0;
                            pAttachmentStream = ms;
                            var img2 = new System.Drawing.Bitmap(pAttachmentStream);
                            Mirilix.Core.Utilities.Extensions.ImageExtensions.RotateBasedOnOrientation(img2);
                            pAttachmentStream.Position = 0;
                            return WinGraphicUtil.ToPDFBitmap(img2);
                        }
                        // A null stream ends here, with no preview and a null out stream.
                        break;
                    case ".mp4":
                        oAttachmentStream = pFileAttachment.FileStream;
                        string tempFileName = AFileSource.GetTempFile("capturepreviewtemp", ".mp4");
                        // The name is kept so Dispose can delete the file; delete errors there are
                        // ignored.
                        m_oTempFiles.Add(tempFileName);
                        FileStream stream = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                        try
                        {
                            oAttachmentStream.CopyTo(stream);
                            stream.Position = 0;
                        }
                        finally
                        {
                            stream.Close();
                            if (oAttachmentStream != null)
                            {
                                oAttachmentStream.Close();
                            }
                        }
                        MFPlaybackSession oPlaybackSession = new MFPlaybackSession(IntPtr.Zero, null);
                        try
                        {
                            oPlaybackSession.Open(tempFileName);
                            var img = oPlaybackSession.PreviewFrame;
                            oPlaybackSession.Close();
                            // Cleared after Close so the finally block does not close the session
                            // a second time; if Open or PreviewFrame throws, the finally block
                            // closes it instead.
                            oPlaybackSession = null;
                            // Reopened read-only for the caller.
                            pAttachmentStream = new FileStream(tempFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                            return WinGraphicUtil.ToPDFBitmap(img);
                        }
                        finally
                        {
                            if (oPlaybackSession != null)
                            {
                                oPlaybackSession.Close();
                            }
                        }
                    case ".m4a":
                        oAttachmentStream = pFileAttachment.FileStream;
                        if (oAttachmentStream != null)
                        {
                            MemoryStream ms = new MemoryStream();
                            oAttachmentStream.CopyTo(ms);
                            oAttachmentStream.Close();
                            ms.Position = 0;
                            pAttachmentStream = ms;
                        }
                        // The placeholder is returned even when the attachment stream is null, in
                        // which case the out stream stays null.
                        return WinGraphicUtil.ToPDFBitmap(Resources.audio_preview_image);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return null;
            }

            return null;
        }

        public bool IsVideo(FileAttachment pFileAttachment)
        {
            // Only .mp4, in any letter case, counts as video, matching the one case in
            // BuildPreview that extracts a frame.
            string ext = Path.GetExtension(pFileAttachment.FileName).ToLower();
            return ext == ".mp4";
        }


        public void Dispose()
        {
            // The flag turns repeat calls into no-ops; SuppressFinalize stops the finalizer from
            // running the cleanup again after an explicit Dispose.
            if (!m_bDisposed)
            {
                foreach(var s in m_oTempFiles)
                {
                    try
                    {
                        File.Delete(s);
                    }
                    catch
                    {
                    }
                }
                m_oTempFiles.Clear();
                m_bDisposed = true;
                GC.SuppressFinalize(this);
            }
        }


    }
}
