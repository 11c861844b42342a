/*
 * Transfers the 3D views of a session document between the Studio web service and local files.
 * Download asks the service for the document's view list, falls back to the session cache when the
 * reply is null, fetches each view file through DownloadView into the path from GetLocalFileName
 * and registers each view with the StudioRemoteDocument. DownloadView and UploadView use one call
 * for payloads up to the chunk-size constants and a keyed start, chunk loop and finalize sequence
 * above them. Errors are reported through PDFUtil.Report and turned into false or -1 instead of
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DradeZa.Remote;
using DradeZa.Util;

using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;

using Mirilix.Windows.Tabs.Studio.Utilities;
using static DradeZa.APreferences;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    /// <summary>
    /// Class to control session 3D views.
    /// </summary>
    public class SessionViews
    {
        /// <summary>
        /// Set by the constructor; _session stays null until the Session property first reads it.
        /// </summary>
        private IStudioSessionDocument _sessionDocument;
        private StudioRemoteDocument _remoteDocument;
        private IStudioSession _session;

        /// <summary>
        /// The path depends only on the Studio URL, session ID and view ID, so DownloadView and
        /// WriteLocalFile use the same file for a given view.
        /// </summary>
        public static string GetLocalFileName(string pSessionID, int pViewID)
        {
            return StudioRemoteView.GetLocalFileName(Keg.StudioURL, pSessionID, pViewID);
        }

        /// <summary>
        /// New instance of session views.
        /// </summary>
        public SessionViews(IStudioSessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
        {
            _sessionDocument = pSessionDocument;
            _remoteDocument = pRemoteDocument;
        }

        public IStudioSession Session
        {
            get
            {
                // The session is looked up on first use and then cached, so later reads return
                // that first instance.
                if (_session == null)
                {
                    _session = _sessionDocument.SessionDocuments.Session;
                }
                return _session;
            }
        }

        /// <summary>
        /// Write local Studio 3D File.
        /// </summary>
        public static void WriteLocalFile(string pSessionID, int pDocumentID, int pViewID, Byte[] blob)
        {
            // FileMode.Create overwrites an existing file, so the blob replaces any cached copy;
            // FileShare.Read lets other readers open it while it is written.
            using (var fstream = new FileStream(GetLocalFileName(pSessionID, pViewID),
                    FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                fstream.Write(blob, 0, blob.Length);
            }
        }

        /// <summary>
        /// Downloads a Studio 3D View from the server. Will chunk the file if necessary.
        /// </summary>
        public static bool DownloadView(IStudioWebService pService, string pSessionID, int pDocumentID, int pViewID, int pViewSize)
        {
            // created turns true only after this call opens the file, so the catch deletes a file
            // only if this call made it.
            var created = false;
            try
            {
                // An existing cached file counts as already downloaded, so the method returns
                // false without contacting the server. A partly written file is removed when the
                // download fails.
                if (!File.Exists(GetLocalFileName(pSessionID, pViewID)))
                {
                    using (var outputStream = new FileStream(
                        GetLocalFileName(pSessionID, pViewID),
                        FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        created = true;
                        // At or below FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD (307200 bytes) one
                        // Download3DView call brings the whole view; larger views use the keyed
                        // chunk loop.
                        if (pViewSize <= StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD)
                        {
                            var data = pService.Download3DView(pSessionID, pViewID);
                            outputStream.Write(data, 0, data.Length);
                        }
                        else
                        {
                            string downloadKey = null;
                            try
                            {
                                downloadKey = pService.Download3DViewStart(pSessionID, pDocumentID, pViewID);
                                var offset = 0;
                                // Offset is passed by reference, so the service's value decides
                                // where the next request starts; the loop ends when it turns
                                // negative or a chunk comes back null. Each request is the chunk
                                // size capped by what remains: for a 716800-byte view at offsets
                                // 0, 307200 and 614400 the sizes are 307200, 307200 and 102400.
                                while (offset > -1)
                                {
                                    var size = Math.Min(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD, pViewSize - offset);
                                    var data = pService.Download3DViewChunk(pSessionID, pViewID, downloadKey, size, ref offset);
                                    if (data == null)
                                        break;

                                    outputStream.Write(data, 0, data.Length);
                                }
                            }
                            finally
                            {
                                // Finalize sits in the finally block so an opened download key is
                                // closed even when a chunk fails; with no key, Start never
                                // returned one and there is nothing to close.
                                if (!String.IsNullOrEmpty(downloadKey))
                                    pService.Download3DViewFinalize(pSessionID, pViewID, downloadKey);
                            }
                        }
                        outputStream.Flush();
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
                if (created)
                {
                    try
                    {
                        File.Delete(GetLocalFileName(pSessionID, pViewID));
                    }
                    catch (Exception delEx)
                    {
                        PDFUtil.Report.Err(delEx.ToString());
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Upload 3D view markup to session.
        /// </summary>
        public static int UploadView(SessionEventHandlers.SessionViewArgs args, Action<TransferEventArgs> pCallback = null)
        {
            try
            {
                var size = args.PBlob.Length;
                // Payloads up to FILE_TRANSFER_CHUNK_SIZE_UPLOAD (102400 bytes) go in one
                // Upload3DView call, with progress reported as 0 of size before and size of size
                // after.
                if (size <= StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
                {
                    if (pCallback != null)
                        pCallback(new TransferEventArgs(0, 0, size));

                    var id = args.PService.Upload3DView(args.PSessionId, args.PDocumentId, args.PAnnotationId,
                                                        args.PPageIndex, args.PExternalName, args.PBlob);

                    if (pCallback != null)
                        pCallback(new TransferEventArgs(size, size, size));

                    return id;
                }

                // viewID stays -1 when no upload key was obtained or the upload was cancelled, and
                // the catch also returns -1, so callers see -1 for any failure.
                var viewID = -1;
                string uploadKey = null;
                bool success = false;
                // The buffer is reused for every full chunk; a last short chunk gets a buffer of
                // exactly its own size.
                var readBuffer = new byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD];

                try
                {
                    uploadKey = args.PService.Upload3DViewStart(args.PSessionId, args.PDocumentId, args.PAnnotationId,
                                                                args.PPageIndex, args.PExternalName);

                    if (pCallback != null)
                        pCallback(new TransferEventArgs(0, 0, size));

                    // A 256000-byte blob is sent as chunks at offsets 0, 102400 and 204800 of
                    // 102400, 102400 and 51200 bytes; each progress event carries the chunk length
                    // and its starting offset, not the running total.
                    for (var offset = 0; offset < size; offset += StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
                    {
                        var actual = Math.Min(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD, size - offset);
                        if (actual < readBuffer.Length)
                            readBuffer = new byte[actual];
                        Buffer.BlockCopy(args.PBlob, offset, readBuffer, 0, actual);

                        args.PService.Upload3DViewChunk(args.PSessionId, uploadKey, readBuffer);

                        if (pCallback != null)
                            pCallback(new TransferEventArgs(actual, offset, size));
                    }

                    // success turns true only after every chunk has been sent, so the finally
                    // block finalizes a complete upload and cancels a partial one.
                    success = true;
                }
                finally
                {
                    if (!String.IsNullOrEmpty(uploadKey))
                    {
                        if (success)
                            viewID = args.PService.Upload3DViewFinalize(args.PSessionId, uploadKey);
                        else
                            args.PService.Upload3DViewCancel(args.PSessionId, uploadKey);
                    }
                }
                return viewID;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
                return -1;
            }
        }


        /// <summary>
        /// Downloads session views as Annotation3DViews
        /// </summary>
        public bool Download(bool pApplyViews)
        {
            try
            {
                // Views are cleared first so each call rebuilds the remote document's list from
                // scratch.
                _remoteDocument.ClearViews();
                var service = _sessionDocument.SessionDocuments.Session.StudioWebService;
                var session = _sessionDocument.SessionDocuments.Session;
                // A non-null reply is saved to the session cache, so a later null reply still
                // yields the last list stored for this uploader email, session and document.
                var dto = service.GetDocument3DViews(session.SessionID, _sessionDocument.DocumentID);
                List<Mirilix.Studio.Data.ResponseObjects.Annotation3DView> views;
                if (dto != null)
                {
                    views = dto.Annotation3DViews;
                    session.SessionCacheService.SaveDocument3DViews(session.SessionUploader.Email, session.SessionID, _sessionDocument.DocumentID, views);
                }
                else
                    views = session.SessionCacheService.LoadDocument3DViews(session.SessionUploader.Email, session.SessionID, _sessionDocument.DocumentID);

                foreach (var view3D in views)
                {
                    // DownloadView's result is ignored, so each view is registered whether its
                    // file was just downloaded, already cached or failed.
                    DownloadView(service,
                                 session.SessionID,
                                 view3D.DocumentID,
                                 view3D.ID,
                                 view3D.Size);
                    _remoteDocument.AddView(view3D.PageIndex,
                                            view3D.AnnotationXRef,
                                            view3D.ID,
                                            session.SessionID,
                                            view3D.DocumentID,
                                            view3D.Size);
                }

                // Registered views are applied to the document only when the caller asks for it.
                if (pApplyViews)
                {
                    _remoteDocument.ApplyViews();
                }
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
                return false;
            }
        }
    }
}
