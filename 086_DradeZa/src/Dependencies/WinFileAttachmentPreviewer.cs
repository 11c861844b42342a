/*
 * Builds preview bitmaps for file attachments, choosing by file extension, and returns the
 * attachment's bytes to the caller through an out stream. Image files are copied to memory,
 * decoded, rotated by orientation and converted. MP4 files are written to a temporary file, where
 * a Media Foundation playback session grabs a preview frame, and the file is then reopened
 * read-only for the caller. M4A files are copied to memory and paired with a fixed audio image.
 * Temporary file paths are kept and deleted in Dispose, which the finalizer also calls.
 */
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Utilities.MediaFoundation;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DradeZa.Properties;

namespace DradeZa.Dependencies
{
    public class WinFileAttachmentPreviewer : IFileAttachmentPreviewer, IDisposable
    {
        /// <summary>
        /// This flag makes the cleanup in Dispose run once, whether Dispose is called directly or
        /// from the finalizer.
        /// </summary>
        private bool m_bDisposed;
        /// <summary>
        /// Holds the paths of the temporary MP4 files created by BuildPreview. They stay on disk
        /// until Dispose because the caller reads from them.
        /// </summary>
        private List<String> m_oTempFiles;

        public WinFileAttachmentPreviewer()
        {
            m_bDisposed = false;
            m_oTempFiles = new List<String>();
        }

        /// <summary>
        /// If Dispose was never called, the finalizer still removes the temporary files when the
        /// object is collected.
        /// </summary>
        ~WinFileAttachmentPreviewer()
        {
            Dispose();
        }

        public PDFBitmap BuildPreview(FileAttachment pFileAttachment, out Stream pAttachmentStream)
        {
            // The out stream stays null unless a supported extension with readable data is
            // reached, and once it is set the caller owns it.
            pAttachmentStream = null;
            
            try
            {
                // A null attachment or file name is reported and yields null without throwing.
                if (pFileAttachment == null || pFileAttachment.FileName == null)
                {
                    PDFUtil.Report.Err("File Attachment is not valid");
                    return null;
                }

                PDFFactory.Worker.GetActiveGraphicsFactory();

                // The extension is lower-cased, so ".JPG" matches ".jpg". Unlisted extensions fall
                // through to return null.
                switch (Path.GetExtension(pFileAttachment.FileNameValidated).ToLower())
                {
                    case ".jpg":
                    case ".bmp":
                    case ".png":
                    case ".gif":
                    case ".tif":
                    case ".jpeg":
                    case ".tiff":
                        {
                            Stream attachment = pFileAttachment.FileStream;
                            if (attachment != null)
                            {
                                // Copying into a MemoryStream gives a seekable copy that Bitmap
                                // can read and that can then be rewound for the caller, after
                                // which the source stream is closed.
                                var ms = new MemoryStream();
                                attachment.CopyTo(ms);
                                attachment.Close();
                                ms.Position = 0;
                                pAttachmentStream = ms;

                                var image = new Bitmap(pAttachmentStream);
                                image.RotateBasedOnOrientation();
                                // Bitmap has read the stream, so the position is reset to 0 and
                                // the caller reads from the start.
                                pAttachmentStream.Position = 0;
                                return WinGraphicUtil.ToPDFBitmap(image);
                            }
                        }
                        // If the attachment has no stream, the switch exits with a null bitmap and
                        // a null out stream.
                        break;

                    case ".mp4":
                        {
                            Stream attachment = pFileAttachment.FileStream;
                            var tempFileName = AFileSource.GetTempFile("capturepreviewtemp", ".mp4");
                            // The path is recorded before anything is written, so the file is
                            // deleted on Dispose even if the copy fails.
                            m_oTempFiles.Add(tempFileName);
                            var tempFileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                            try
                            {
                                attachment.CopyTo(tempFileStream);
                                tempFileStream.Position = 0;
                            }
                            finally
                            {
                                tempFileStream.Close();
                                if (attachment != null)
                                {
                                    attachment.Close();
                                }
                            }
                            
                            // The session is closed and set to null on success so the finally
                            // block does not close it a second time. The finally block only closes
                            // it if Open or PreviewFrame threw.
                            var session = new MFPlaybackSession(IntPtr.Zero, null);
                            try
                            {
                                session.Open(tempFileName);
                                var image = session.PreviewFrame;
                                session.Close();
                                session = null;
                                // The caller reads from the temp file, so it is not removed here;
                                // it was recorded for deletion above.
                                pAttachmentStream = new FileStream(tempFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                                return WinGraphicUtil.ToPDFBitmap(image);
                            }
                            finally
                            {
                                if (session != null)
                                {
                                    session.Close();
                                }
                            }
                        }

                    case ".m4a":
                        {
                            Stream attachment = pFileAttachment.FileStream;
                            if (attachment != null)
                            {
                                var ms = new MemoryStream();
                                attachment.CopyTo(ms);
                                attachment.Close();
                                ms.Position = 0;
                                pAttachmentStream = ms;
                            }

                            // The bundled audio image is returned even when the attachment had no
                            // stream, in which case the out stream stays null.
                            return WinGraphicUtil.ToPDFBitmap(Resources.audio_preview_image);
                        }
                }

                return null;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return null;
            }
        }

        /// <summary>
        /// Only the ".mp4" extension, in any letter case, counts as video.
        /// </summary>
        public bool IsVideo(FileAttachment pFileAttachment)
        {
            if (Path.GetExtension(pFileAttachment.FileName).ToLower() == ".mp4")
            {
                return true;
            }

            return false;
        }

        public void Dispose()
        {
            if (!m_bDisposed)
            {
                foreach (var file in m_oTempFiles)
                {
                    try
                    {
                        // A failed delete, such as one on a file the caller still has open, is
                        // ignored so that the remaining files are still tried.
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }

                m_oTempFiles.Clear();
                m_bDisposed = true;
                // After explicit cleanup, the finalizer is suppressed so it does not run Dispose
                // again.
                GC.SuppressFinalize(this);
            }
        }
    }
}
