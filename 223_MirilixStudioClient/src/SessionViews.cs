using System;
using System.Collections.Generic;
using DradeZa.Remote;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Client.Sessions;
using System.IO;
using DradeZa.Util;
using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;

namespace Mirilix.Studio.Client
{
    public class SessionViews
    {

        #region Statics


        /// <summary>
        /// Return the full name of the local file, given the id
        /// </summary>
        public static string GetLocalFileName(string pSessionID, int pViewID)
        {
            return StudioRemoteView.GetLocalFileName(DradeZa.APreferences.Keg.StudioURL, pSessionID, pViewID);
        }
        #endregion


        private IStudioSessionDocument _SessionDocument;
        private StudioRemoteDocument _RemoteDocument;
        private IStudioSession _SessionObj;

        public SessionViews(IStudioSessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
        {
            _SessionDocument = pSessionDocument;
            _RemoteDocument = pRemoteDocument;
        }

        public IStudioSession Session
        {
            get
            {
                // Resolved on first access and kept, so later changes to the document's session
                // are not seen.
                if (_SessionObj == null) { _SessionObj = _SessionDocument.SessionDocuments.Session; }
                return _SessionObj;
            }
        }


        /// <summary>
        /// This is a synchronous, long operation
        /// </summary>
        public static void WriteLocalFile(string pSessionID, int pDocumentID, int pViewID, byte[] blob)
        {
            // FileMode.Create truncates any existing file for this view.
            using (FileStream fs = new FileStream(GetLocalFileName(pSessionID, pViewID), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                fs.Write(blob, 0, blob.Length);
            }

        }

        /// <summary>
        /// Download the view if it is not already stored locally
        /// </summary>
        /// <returns>True if the view was downloaded</returns>
        public static bool DownloadView(IStudioWebService pService, string pSessionID, int pDocumentID, int pViewID, int pViewSize)
        {
            try
            {
                // An existing local file is taken as complete, and nothing is fetched for it, so
                // its size is not compared with pViewSize. The file is created only after the
                // fetch succeeds, so a failed fetch leaves no file behind.
                if (!File.Exists(GetLocalFileName(pSessionID, pViewID)))
                {
                    //need to fetch
                    byte[] buff = pService.Download3DView(pSessionID, pDocumentID, pViewID);
                    using (FileStream fs = new FileStream(GetLocalFileName(pSessionID, pViewID), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        fs.Write(buff, 0, buff.Length);
                        fs.Flush();
                    }
                    return true;

                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
            }
            // Returns false both when the file already existed and when the fetch failed; errors
            // are reported, not thrown.
            return false;
        }

        /// <summary>
        /// Used to actually upload a view that is in a pending state
        /// </summary>
        public static int UploadView(IStudioSession pSession, SessionEventHandlers.SessionViewArgs args, Action<TransferEventArgs> pCallback = null)
        {
            try
            {
                int nTotal = args.PBlob.Length;

                if (pCallback != null)
                {
                    // Progress is reported only at start and end, because the upload is a single
                    // call with no partial progress, e.g. a 5000-byte blob gives (0,0,5000) then
                    // (5000,5000,5000).
                    pCallback(new TransferEventArgs(0, 0, nTotal));
                }

                int szID = args.PService.Upload3DView(args.PSessionId, args.PDocumentId, args.PAnnotationId, args.PPageIndex, args.PExternalName, args.PBlob);

                if (pCallback != null)
                {
                    pCallback(new TransferEventArgs(nTotal, nTotal, nTotal));
                }

                // The cache is updated only after the server has returned an ID, so a failed
                // upload leaves the cached list unchanged. A failure here is only reported, since
                // the server already holds the view under szID.
                try
                {
                    UpdateDocument3DViews(pSession, args, szID);
                }
                catch (Exception exCache)
                {
                    PDFUtil.Report.Err(exCache.ToString());
                }
                
                return szID;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
                // -1 marks failure; callers must not store it as a view ID.
                return -1; //failure   
            }
        }

        /// <summary>
        /// Reads, appends and saves back the cached list; calls running at the same time for the
        /// same document can overwrite each other's entry.
        /// </summary>
        private static void UpdateDocument3DViews(IStudioSession pSession, SessionEventHandlers.SessionViewArgs args, int szID)
        {
            // now update the cache service

            List<Annotation3DView> lst = pSession.SessionCacheService.LoadDocument3DViews(pSession.SessionUploader.Email, pSession.SessionID, args.PDocumentId);

            lst.Add(new Annotation3DView()
            {
                DocumentID = args.PDocumentId,
                AnnotationXRef = args.PAnnotationId,
                ID = szID,
                Name = args.PExternalName,
                PageIndex = args.PPageIndex,
                Size = args.PBlob.Length,
            });

            pSession.SessionCacheService.SaveDocument3DViews(pSession.SessionUploader.Email, pSession.SessionID, args.PDocumentId, lst);
        }

        /// <returns>True if no error</returns>
        public bool Download(bool pApplyViews)
        {

            try
            {
                // Views are cleared first so a repeated download rebuilds the document's view set
                // rather than adding duplicates.
                _RemoteDocument.ClearViews();
                IStudioWebService s = _SessionDocument.SessionDocuments.Session.StudioWebService;
                IStudioSession sessionObj = _SessionDocument.SessionDocuments.Session;
                
                
                MirilixCollaborationResponse viewInfo = s.GetDocument3DViews(sessionObj.SessionID, _SessionDocument.DocumentID);

                List<Annotation3DView> lst;
                if(viewInfo != null)
                {
                    lst = SessionCacheForms.Convert(viewInfo.Annotation3DViews);
                    sessionObj.SessionCacheService.SaveDocument3DViews(sessionObj.SessionUploader.Email, sessionObj.SessionID, _SessionDocument.DocumentID, lst);
                }
                // The list is always read back from the cache, so when the server returns nothing
                // the last saved list is still applied instead of an empty one.
                lst = sessionObj.SessionCacheService.LoadDocument3DViews(sessionObj.SessionUploader.Email, sessionObj.SessionID, _SessionDocument.DocumentID);




                // Entries with a negative ID were added locally before their upload finished; each
                // is swapped for the server ID before its file is looked up, so the local file
                // name matches the server view.
                foreach (Annotation3DView v in lst)
                {
                    if (v.ID < 0)
                    {
                        // fake ID converted to real now
                        v.ID = sessionObj.SessionUploader.GetNonPendingID(v.ID);
                    }
                    
                        DownloadView(s, sessionObj.SessionID, v.DocumentID, v.ID, v.Size);
                        _RemoteDocument.AddView(v.PageIndex, v.AnnotationXRef, v.ID, sessionObj.SessionID, v.DocumentID, v.Size);
                    
                }

                //now give the list of views
                if (pApplyViews)
                {
                    _RemoteDocument.ApplyViews();
                }
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
                return false;
            }
        }


        /// <summary>
        /// Renames the file kept under a pending ID to its server ID; failures are reported and the
        /// old file stays where it was.
        /// </summary>
        public static void MoveLocalFile(string pSessionID, int oldId, int viewId)
        {
            string sPath = SessionViews.GetLocalFileName(pSessionID, oldId);
            string sNew = SessionViews.GetLocalFileName(pSessionID, viewId);

            try
            {
                System.IO.File.Move(sPath, sNew);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
            }
        }
    }
}
