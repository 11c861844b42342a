/*
 * Keeps the markups of one shared session document in step with the remote document and with
 * change notifications from other users. DownloadMarkups fetches the markup list as XML from the
 * studio web service and rebuilds the local list. It downloads markup content in parallel, hands
 * each markup to the remote document and opens the gate for notifications. Remote add, update,
 * delete and popup notifications are queued per user, and one background thread per user drains
 * each queue into the list, the ID map and the remote document. The list and the map are each
 * locked on themselves, while the per-user queues and the notification flag share threadLock.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Threading;
using System.Threading.Tasks;
using DradeZa.Remote;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Framework.Tabs;

namespace Mirilix.Windows.Tabs.Studio
{
    using CCommands = Mirilix.Core.Utilities.Collaboration.CCommands;
    /// <summary>
    /// Enumerating yields a snapshot, so callers can iterate while notification threads add or
    /// remove markups.
    /// </summary>
    public class SessionMarkups : IEnumerable<ISessionMarkup>
    {
        /// <summary>
        /// The document's Status gates the local add and delete calls and the applying of queued
        /// batches.
        /// </summary>
        public ISessionDocument SessionDocument
        {
            get { return m_oSessionDocument; }
        }

        ISessionDocument m_oSessionDocument;
        /// <summary>
        /// Each markup put in the list is also passed to this object's AddMarkup. Its
        /// ProcessedMarkups flag holds back the per-user worker threads.
        /// </summary>
        StudioRemoteDocument m_oRemoteDocument;


        /// <summary>
        /// Starts with empty collections and with notifications refused, so AddMarkup,
        /// UpdateMarkup, DeleteMarkup, UpdatePopup and ProcessBatchMarkups drop their items until
        /// DownloadMarkups opens the gate.
        /// </summary>
        public SessionMarkups(ISessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
        {
            m_oSessionDocument = pSessionDocument;
            m_oRemoteDocument = pRemoteDocument;
            m_oMarkups = new List<ISessionMarkup>();
            m_oMarkupMap = new Dictionary<int, ISessionMarkup>();
            threadLock = new object();
            m_oThreadStarted = new Dictionary<int, Boolean>();
            m_oThreadData = new Dictionary<int, List<AStudioRemoteBatchItem>>();

            m_bAcceptNotifications = false;
            m_bDownloaded = false;
        }

        /// <summary>
        /// Records the markup under its ID in the map used by FindMarkupWait. A second registration
        /// for the same ID is ignored, so the first object stays. Monitor.Enter with lockTaken plus
        /// the finally block releases the lock only if it was actually taken; most locks in this
        /// class use this pattern.
        /// </summary>
        internal void RegisterMarkup(int pMarkupID, ISessionMarkup pMarkup)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_oMarkupMap, ref lockTaken);
                if (m_oMarkupMap.ContainsKey(pMarkupID) == false)
                {
                    m_oMarkupMap.Add(pMarkupID, pMarkup);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkupMap);
            } 
        }

        /// <summary>
        /// Holds the map lock only for the lookup. The answer can be stale as soon as it is
        /// returned, since other threads may register or remove the ID right after.
        /// </summary>
        internal bool IsMarkupRegistered(int MarkupID)
        {
            bool lockTaken = false;
            bool result;
            try
            {
                Monitor.Enter(m_oMarkupMap, ref lockTaken);
                result = m_oMarkupMap.ContainsKey(MarkupID);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkupMap);
            } 
            return result;
        }

        /// <summary>
        /// Adds a markup created by the local user. Returns null and changes nothing unless the
        /// session document is connected. Content is downloaded synchronously on the calling thread
        /// before the markup enters the list. The markup is not put into the ID map here, so
        /// FindMarkupWait finds it only after RegisterMarkup has been called for its ID.
        /// </summary>
        public ISessionMarkup AddMyMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            if (m_oSessionDocument.Status == StudioRemoteDocument.StatusEnum.Connected)
            {
                // Builds the same kind of string dictionary that DownloadMarkups builds from XML
                // records, so SessionMarkup is constructed the same way for both sources.
                Dictionary<String, String> data = BuildData(pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
                ISessionMarkup ISessionMarkup = new SessionMarkup(this, m_oRemoteDocument, data);
                if (ISessionMarkup.DownloadRequired())
                {
                    ISessionMarkup.Download();
                }
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(m_oMarkups, ref lockTaken);
                    m_oMarkups.Add(ISessionMarkup);
                 
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(m_oMarkups);
                } 
                // The remote document is told only after the list lock is released, so its work
                // never runs under that lock.
                m_oRemoteDocument.AddMarkup (ISessionMarkup.RemoteMarkup, false);
                return ISessionMarkup;
            }
            return null;
         
        }

        /// <summary>
        /// Queues a remote add for the given user; nothing is applied on this thread. Single items
        /// and batches share the per-user queue, so one user's adds, updates and deletes are
        /// applied in arrival order.
        /// </summary>
        public void AddMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            StudioRemoteMarkupBatchItem tracker = new StudioRemoteMarkupBatchItem(CCommands.MarkupNotifyTypeEnum.Add, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
            AddRemoteAnnotationToList(pUserID, new List<AStudioRemoteBatchItem>() { tracker });
        }

        /// <summary>
        /// Takes the same path as AddMarkup with an Update item. Applying it waits for the markup
        /// to be registered and ready.
        /// </summary>
        public void UpdateMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            StudioRemoteMarkupBatchItem tracker = new StudioRemoteMarkupBatchItem(CCommands.MarkupNotifyTypeEnum.Update, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
            AddRemoteAnnotationToList(pUserID, new List<AStudioRemoteBatchItem>() { tracker });
        }

        /// <summary>
        /// Queues popup text for a markup. Applying it waits for the markup through FindMarkupWait.
        /// </summary>
        public void UpdatePopup(int pUserID, int pMarkupID, int pPageIndex, string pPopup)
        {
            StudioRemotePopupBatchItem tracker = new StudioRemotePopupBatchItem(pMarkupID, pPageIndex, pPopup);
            AddRemoteAnnotationToList(pUserID, new List<AStudioRemoteBatchItem>() { tracker });
        }

        /// <summary>
        /// Removes a markup deleted by the local user. Does nothing when not connected. It also
        /// does nothing if the ID does not appear in the map within FindMarkupWait's wait, or if
        /// the markup ends in a status other than Ready.
        /// </summary>
        public void DeleteMyMarkup(int pMarkupID)
        {
            if (m_oSessionDocument.Status == StudioRemoteDocument.StatusEnum.Connected)
            {
                //Wait for add or update to finish before processing
                ISessionMarkup ISessionMarkup = FindMarkupWait(pMarkupID);
                if (ISessionMarkup != null)
                {
                    // Captured before removal, so the remote document is told about the same
                    // object after the local collections no longer hold it.
                    StudioRemoteMarkup pRemoteMarkup = ISessionMarkup.RemoteMarkup;
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(m_oMarkups, ref lockTaken);
                        // The list lock is released before the map lock is taken, so the two locks
                        // are never held together here.
                        m_oMarkups.Remove(ISessionMarkup);

                    }
                    finally
                    {
                        if (lockTaken) Monitor.Exit(m_oMarkups);
                    } 
                    lockTaken = false;
                    try
                    {
                        Monitor.Enter(m_oMarkupMap, ref lockTaken);
                        if (m_oMarkupMap.ContainsKey(pMarkupID))
                        {
                            m_oMarkupMap.Remove(pMarkupID);
                        }
                    }
                    finally
                    {
                        if (lockTaken) Monitor.Exit(m_oMarkupMap);
                    } 
                    m_oRemoteDocument.DeleteMarkup(pRemoteMarkup);
                }
            }
        }

        /// <summary>
        /// Queues a remote delete. The local step of applying it looks the markup up only by ID,
        /// while the full item still goes to the remote document with its batch.
        /// </summary>
        public void DeleteMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            StudioRemoteMarkupBatchItem tracker = new StudioRemoteMarkupBatchItem(CCommands.MarkupNotifyTypeEnum.Delete, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
            AddRemoteAnnotationToList(pUserID, new List<AStudioRemoteBatchItem>() { tracker });
        }

        /// <summary>
        /// Queues a whole batch for one user. The list object itself may be stored as that user's
        /// queue, so later items for the user can be appended into the caller's list.
        /// </summary>
        public void ProcessBatchMarkups(int pUserID, List<AStudioRemoteBatchItem> pTracker)
        {
            AddRemoteAnnotationToList(pUserID, pTracker);
        }

        /// <summary>
        /// Appends items to the user's queue under threadLock and starts a worker when none is
        /// flagged as running for that user. Items are dropped silently while
        /// m_bAcceptNotifications is false. GetTracker clears the running flag under the same lock
        /// in the same step that finds the queue empty. Because of that, a newly queued item is
        /// either picked up by the running worker or starts a new one. Example: user 7 sends three
        /// items quickly; the first starts a thread, and the next two are appended while the flag
        /// is true.
        /// </summary>
        void AddRemoteAnnotationToList(int pUserID, List<AStudioRemoteBatchItem> pTracker)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(threadLock, ref lockTaken);
                if (m_bAcceptNotifications == false)
                    return;

                Boolean threadStarted;
                if (m_oThreadStarted.TryGetValue(pUserID, out threadStarted) == false)
                    threadStarted = false;

                List<AStudioRemoteBatchItem> trackers;
                if (m_oThreadData.TryGetValue(pUserID, out trackers))
                {
                    trackers.AddRange(pTracker);
                }
                else
                {
                    // The first list for a user becomes the queue itself without a copy, so later
                    // AddRange calls extend that same object.
                    trackers = pTracker;
                    m_oThreadData[pUserID] = trackers;
                }

                if (threadStarted == false)
                {
                    // The flag is set before the thread starts and while the lock is still held,
                    // so a concurrent call cannot start a second worker for the same user.
                    m_oThreadStarted[pUserID] = true;
                    // A background thread does not keep the process alive while items wait. The
                    // user ID is passed as the start argument and unboxed in UserMarkupThread.
                    Thread thread = ThreadFactory.Create(UserMarkupThread);
                    thread.Name = "User Markup Thread: " + pUserID;
                    thread.IsBackground = true;
                    thread.Start(pUserID);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(threadLock);
            } 
        }

        /// <summary>
        /// Worker body for one user. It takes the whole pending queue, applies it, and repeats
        /// until GetTracker finds nothing queued, and then the thread ends. One user's batches run
        /// one after another, while different users run in parallel.
        /// </summary>
        public void UserMarkupThread(object pUserID)
        {
            int UserID = (int)pUserID;
            List<AStudioRemoteBatchItem> pTracker;
            while(GetTracker(UserID, out pTracker))
            {
                
                UpdateRemoteDocument(pTracker);
            }
        }

        /// <summary>
        /// Polls every 100 ms until the remote document reports ProcessedMarkups, so no
        /// notification is applied before then. The wait is outside threadLock, so producers can
        /// keep queueing meanwhile. It then hands over and removes the user's whole queue. If there
        /// is none, it clears the running flag and returns false.
        /// </summary>
        Boolean GetTracker(int pUserID, out List<AStudioRemoteBatchItem> pTracker)
        {
            while (!m_oRemoteDocument.ProcessedMarkups)
                Thread.Sleep(100);

            
            bool lockTaken = false;
            try
            {
                Monitor.Enter(threadLock, ref lockTaken);

                pTracker = null;

                List<AStudioRemoteBatchItem> trackers;
                if (!m_oThreadData.TryGetValue(pUserID, out trackers))
                {
                    m_oThreadStarted[pUserID] = false;
                    return false;
                }
              
                pTracker = trackers;
                m_oThreadData.Remove(pUserID);
                return true;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(threadLock);
            } 
        }

        /// <summary>
        /// Applies one drained batch in order; when the session document is not connected the whole
        /// batch is discarded. Add creates and downloads a markup unless one with that ID is
        /// already listed. Update, Delete and popup items wait for the markup and are ignored if it
        /// never appears. Correction items collect the markup's annotation. Afterwards the batch
        /// goes to the remote document, the corrections go to the Markups tab, and the view is
        /// refreshed.
        /// </summary>
        void UpdateRemoteDocument(object pTracker)
        {
            List<AStudioRemoteBatchItem> trackers = pTracker as List<AStudioRemoteBatchItem>;
            if (m_oSessionDocument.Status == StudioRemoteDocument.StatusEnum.Connected)
            {
                ISession pSession = m_oSessionDocument.SessionDocuments.Session;
                IStudioClient client = StudioManager.Client;
                Windows.Tabs.Studio.Models.Abstractions.IStudioWebService studioWebServiceClient = client.StudioWebService;
              
                List<AnnotationMarkup> AddedMarkups = new List<AnnotationMarkup>();

                foreach (AStudioRemoteBatchItem tracker in trackers)
                {
                    if (tracker is StudioRemoteMarkupBatchItem)
                    {
                        StudioRemoteMarkupBatchItem markupTracker = tracker as StudioRemoteMarkupBatchItem;
                        switch (markupTracker.NotifyType)
                        {
                            case CCommands.MarkupNotifyTypeEnum.Add:
                                {
                                    // FindMarkup scans the list, not the map, so a markup already
                                    // added by AddMyMarkup or by an earlier item is caught even
                                    // before it is registered.
                                    ISessionMarkup ISessionMarkup = FindMarkup(tracker.MarkupID);
                                    if (ISessionMarkup == null)
                                    {
                                        ISessionMarkup = new SessionMarkup(this, m_oRemoteDocument, markupTracker.BuildData());
                                        if (ISessionMarkup.DownloadRequired())
                                        {
                                            ISessionMarkup.Download();
                                        }
                                        bool lockTaken = false;
                                        try
                                        {
                                            Monitor.Enter(m_oMarkups, ref lockTaken);
                                            m_oMarkups.Add(ISessionMarkup);
                                        }
                                        finally
                                        {
                                            if (lockTaken) Monitor.Exit(m_oMarkups);
                                        } 
                                        m_oRemoteDocument.AddMarkup(ISessionMarkup.RemoteMarkup, false);
                                    }
                                    else
                                    {
                                        // The duplicate item is flagged as skipped before the
                                        // batch is passed to the remote document, and the existing
                                        // markup is left unchanged.
                                        tracker.Skip = true;
                                    }
                                }

                                break;

                            case CCommands.MarkupNotifyTypeEnum.Update:
                                {
                                    // This can block the user's worker for the full FindMarkupWait
                                    // limits, holding back that user's later items until then.
                                    ISessionMarkup ISessionMarkup = FindMarkupWait(tracker.MarkupID);
                                    if (ISessionMarkup != null)
                                    {
                                        // New data is applied first and DownloadRequired is asked
                                        // again, so data that now needs content fetched is
                                        // downloaded on this thread.
                                        ISessionMarkup.Update(markupTracker.BuildData());
                                        if (ISessionMarkup.DownloadRequired())
                                        {
                                            ISessionMarkup.Download();
                                        }
                                    }
                                }
                                break;

                            case CCommands.MarkupNotifyTypeEnum.Delete:
                                {
                                    ISessionMarkup ISessionMarkup = FindMarkupWait(tracker.MarkupID);
                                    if (ISessionMarkup != null)
                                    {
                                        // Only the list and the map change here. The remote
                                        // document receives this item only inside the batch passed
                                        // to ProcessBatchMarkups after the loop. DeleteMarkup is
                                        // not called, unlike in DeleteMyMarkup.
                                        bool lockTaken = false;
                                        try
                                        {
                                            Monitor.Enter(m_oMarkups, ref lockTaken);
                                            m_oMarkups.Remove(ISessionMarkup);
                                        }
                                        finally
                                        {
                                            if (lockTaken) Monitor.Exit(m_oMarkups);
                                        } 

                                        lockTaken = false;
                                        try
                                        {
                                            Monitor.Enter(m_oMarkupMap, ref lockTaken);
                                            if (m_oMarkupMap.ContainsKey(tracker.MarkupID))
                                            {
                                                m_oMarkupMap.Remove(tracker.MarkupID);
                                            }
                                        }
                                        finally
                                        {
                                            if (lockTaken) Monitor.Exit(m_oMarkupMap);
                                        } 
                                    }
                                }
                                break;

                            case CCommands.MarkupNotifyTypeEnum.Correction:
                                {
                                    ISessionMarkup ISessionMarkup = FindMarkupWait(tracker.MarkupID);
                                    if (ISessionMarkup != null)
                                    {
                                        // Collected now so the tab updates run after the remote
                                        // document has processed the whole batch.
                                        AddedMarkups.Add(ISessionMarkup.RemoteMarkup.Markup);
                                    }
                                }
                                break;
                        }
                    }
                    else if (tracker is StudioRemotePopupBatchItem)
                    {
                        StudioRemotePopupBatchItem popupTracker = tracker as StudioRemotePopupBatchItem;
                        {
                            ISessionMarkup ISessionMarkup = FindMarkupWait(tracker.MarkupID);
                            if (ISessionMarkup != null)
                            {
                                ISessionMarkup.UpdatePopup(popupTracker.PopupData);
                              
                            }
                        }
                    }
                }

                // Receives every item of the batch, including items flagged Skip and items whose
                // markup was never found.
                m_oRemoteDocument.ProcessBatchMarkups(trackers);

                //Verify Annotations
                if (AddedMarkups.Count > 0)
                {
                    // Looked up by name in the dock tab registry. The as-cast yields null if that
                    // entry is of another type.
                    DockTabMarkup markupTab = Framework.Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                    foreach (Annotation annot in AddedMarkups)
                    {
                        markupTab.ProcessAnnotationUpdate(annot);
                    }
                }
                // The view is refreshed once per batch, not once per item.
                Framework.Redline.Core.DoViewRefresh(m_oSessionDocument.Document);
            }
        }

        /// <summary>
        /// Writes the modified time as DateTime ticks. The sort key is formatted with PDFUtil.NFI,
        /// so its decimal separator does not depend on the machine culture; the integer fields use
        /// plain ToString.
        /// </summary>
        Dictionary<String, String> BuildData(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
        {
            Dictionary<String, String> data = new Dictionary<string, string>();
            data["ID"] = pMarkupID.ToString();
            data["PN"] = pPageNumber.ToString();
            data["S"] = pMarkupSize.ToString();
            data["CRC"] = pCRC;
            data["Mod"] = pModified.Ticks.ToString();
            data["UID"] = ""+pUserID;
            data["T"] = pType;
            data["RC"] = pResCount.ToString();
            data["SK"] = pSortKey.ToString(PDFUtil.NFI);
            return data;

        }

        /// <summary>
        /// Waits for a markup to be registered and then to settle. The first loop makes up to 50
        /// attempts; each tries the map lock for up to 100 ms and then sleeps 100 ms. A missing ID
        /// therefore costs about 5 to 10 seconds before giving up, while a hit leaves at once
        /// without the sleep. The second loop polls the status every 100 ms: Ready returns the
        /// markup, Downloaded or Downloading keep waiting, and any other status returns null.
        /// </summary>
        public ISessionMarkup FindMarkupWait(int pMarkupID)
        {
            ISessionMarkup ISessionMarkup = null;
            int tryCount = 0;
            while (ISessionMarkup == null && tryCount < 50)
            {
                if (Monitor.TryEnter(m_oMarkupMap, 100))
                {
                    try
                    {
                        if (m_oMarkupMap.TryGetValue (pMarkupID, out ISessionMarkup))
                        {

                            // Leaving through break still runs the finally block, so the map lock
                            // is released.
                            break;
                        }
                    }
                    finally
                    {
                        Monitor.Exit (m_oMarkupMap);
                    }
                }
                Thread.Sleep(100);
                tryCount ++;
            }

            while (ISessionMarkup != null)
            {
                switch (ISessionMarkup.RemoteMarkup.Status)
                {
                    case StudioRemoteMarkup.MarkupStatusEnum.Ready:
                        return ISessionMarkup;
                    case StudioRemoteMarkup.MarkupStatusEnum.Downloaded:
                    case StudioRemoteMarkup.MarkupStatusEnum.Downloading:
                        //Continue to wait
                        Thread.Sleep(100);
                        break;
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear scan of the list under its lock that returns the first ID match, or null. It does
        /// not wait and ignores the map, so it also sees markups that were never registered.
        /// </summary>
        public ISessionMarkup FindMarkup(int pMarkupID)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_oMarkups, ref lockTaken);
                foreach (ISessionMarkup markup in m_oMarkups)
                {
                    if (markup.MarkupID == pMarkupID)
                    {
                        return markup;
                    }
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkups);
            }
            return null;
        }

        /// <summary>
        /// Finds the session markup whose remote markup holds the given annotation, compared with
        /// ==; returns null when none does.
        /// </summary>
        public ISessionMarkup FindMarkup(AnnotationMarkup pMarkup)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_oMarkups, ref lockTaken);
                foreach (ISessionMarkup markup in m_oMarkups)
                {
                    if (markup.RemoteMarkup.Markup == pMarkup)
                    {
                        return markup;
                    }
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkups);
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the whole markup list from the server, and returns true only when the run
        /// finishes without an escaping exception and without cancellation. First it opens the gate
        /// and fetches the XML, then clears the local markups and parses each MN record. Next it
        /// sets up progress, fetches resources for markups that need no content download, and
        /// downloads content in parallel chunks. Last, it adds every markup to the list and the
        /// remote document.
        /// </summary>
        public bool DownloadMarkups(CancellationToken pCancellationToken)
        {
            try
            {
                ISession pSession = m_oSessionDocument.SessionDocuments.Session;
                IStudioClient client = StudioManager.Client;
                Windows.Tabs.Studio.Models.Abstractions.IStudioWebService studioWebServiceClient = client.StudioWebService;
                String markupXml = null;
                {
                    bool lockTaken = false;
                    try
                    {
                        // The gate opens and the fetch runs while threadLock is held, so
                        // notifications arriving meanwhile block on the lock and are then queued,
                        // not dropped. Their workers still wait for the remote document's
                        // ProcessedMarkups flag.
                        Monitor.Enter(threadLock, ref lockTaken);
                        m_bAcceptNotifications = true;
                        markupXml = studioWebServiceClient.GetDocumentMarkups (m_oSessionDocument.DocumentID);
                    
                    }
                    finally
                    {
                        if (lockTaken) Monitor.Exit(threadLock);
                    } 
                }

                XmlDocument xmlDoc = new XmlDocument ();
                // With no resolver, external entities or DTDs referenced in the server reply are
                // not fetched.
                xmlDoc.XmlResolver = null;

                XmlNode pMarkupRecords = null;
                if (!string.IsNullOrEmpty (markupXml) )
                {
                    xmlDoc.LoadXml (markupXml);
                    // The first child node is taken as the record container, and its MN children
                    // are the markup records.
                    pMarkupRecords = xmlDoc.FirstChild;
                }

                // This runs even when the reply is empty, so an empty reply leaves no markups at
                // all.
                DeleteAllMarkups ();

                if (pMarkupRecords != null)
                {
                    XmlNodeList nodeList = pMarkupRecords.SelectNodes("MN");
                    if (nodeList != null && nodeList.Count > 0)
                    {
                        //Markup attributes
                        Dictionary<String, String> data = new Dictionary<string, string>();

                        //Number of bytes that need to be downloaded 
                        int totalDownloadSize = nodeList.Cast<XmlNode>().Sum(xNode => xNode.ChildNodes.Cast<XmlNode>().Where(xChild => xChild.FirstChild != null && xChild.Name == "S").Sum(xChild => Convert.ToInt32(xChild.FirstChild.Value)));
                        // Sums the text of every S and RS child across all records. A non-numeric
                        // value makes Convert.ToInt32 throw, which ends the whole run through the
                        // outer catch. Example: S values 100 and 250 plus one RS of 40 give a
                        // total of 390 and turn resource progress on.
                        int resourceDownloadSize = nodeList.Cast<XmlNode>().Sum(xNode => xNode.ChildNodes.Cast<XmlNode>().Where(xChild => xChild.FirstChild != null && xChild.Name == "RS").Sum(xChild => Convert.ToInt32(xChild.FirstChild.Value)));
                        totalDownloadSize += resourceDownloadSize;
                        // Resource progress is shown only when some record declares a nonzero
                        // resource size.
                        StudioContainer.Instance.ResourceProgressEnabled = resourceDownloadSize == 0 ? false : true;
                        m_oRemoteDocument.ProgressReset(-1);
                        m_oRemoteDocument.ProgressReset(totalDownloadSize);

                        List<ISessionMarkup> allMarkups = new List<ISessionMarkup>();
                        List<ISessionMarkup> smallMarkups = new List<ISessionMarkup>();
                        List<Tuple<ISessionMarkup, string>> markupResources = new List<Tuple<ISessionMarkup, string>>();
                        List<List<ISessionMarkup>> parallelMarkups = new List<List<ISessionMarkup>>();

                        foreach (XmlNode pNode in nodeList)
                        {
                            try
                            {
                                // The one dictionary is cleared at the start of each record and
                                // then passed to that record's SessionMarkup constructor.
                                data.Clear();

                                Boolean hasResources = false;
                                foreach (XmlNode pChild in pNode.ChildNodes)
                                {
                                    XmlNode pValueNode = pChild.FirstChild;
                                    if (pValueNode != null)
                                    {
                                        // Each child element name becomes a key holding the
                                        // child's first text value; children without content add
                                        // no key.
                                        data[pChild.Name] = pValueNode.Value;
                                    }
                                    if (pChild.Name == "MRN")
                                    {
                                        hasResources = true;
                                    }
                                }

                                ISessionMarkup ISessionMarkup = new SessionMarkup(this, m_oRemoteDocument, data);
                                allMarkups.Add(ISessionMarkup);
                                // Each markup takes at most one path: content download when
                                // DownloadRequired, resource download when only HasResources is
                                // set, otherwise neither.
                                if (ISessionMarkup.DownloadRequired())
                                {
                                    smallMarkups.Add (ISessionMarkup);
                                }
                                else if (ISessionMarkup.HasResources)
                                {
                                    if (hasResources == false)
                                    {
                                        markupResources.Add (new Tuple<ISessionMarkup, string>(ISessionMarkup, ""));
                                    }
                                    else
                                    {
                                        // The record's XML is handed on only when it has an MRN
                                        // child; other resource markups get an empty string.
                                        markupResources.Add (new Tuple<ISessionMarkup,string>(ISessionMarkup, pNode.OuterXml));
                                    }
                                }
                               
                            }
                            catch (Exception e)
                            {
                                // A bad record is reported and skipped, and the remaining records
                                // still load.
                                PDFUtil.Report.Err (e);
                            }
                        }

                        if (allMarkups.Except(smallMarkups).Any() == true)
                        {
                            // Markups that need no content download count as done at once, so
                            // their sizes go straight into progress before their resources are
                            // fetched.
                            m_oRemoteDocument.ProgressAdd(allMarkups.Except(smallMarkups).Sum(xChild => xChild.GetSize()));
                            StudioContainer.Instance.DoDocumentProgressEvent();

                            // Resource downloads run in parallel with no fixed order. Cancellation
                            // only stops items that have not started.
                            Parallel.ForEach(markupResources, mm =>
                            {
                                if (!pCancellationToken.IsCancellationRequested)
                                {
                                    mm.Item1.DownloadResources(mm.Item2);
                                }
                            });
                            SessionDocument.ProgressMarkupDownloadAdd(0);
                        }
                        if (smallMarkups.Any() == true)
                        {
                            // The worker count is at least 4 but never more than the number of
                            // markups. Example: 10 markups on a 2-core machine give
                            // Min(Max(2,4),10) = 4 chunks of 10/4 = 2 each, covering indices 0 to
                            // 7. With 3 markups the level is 3 and each chunk holds one.
                            var parallelLevel = Math.Min(Math.Max(Environment.ProcessorCount, 4), smallMarkups.Count);

                            //Split the small markups into chunks
                            int chunkSize = smallMarkups.Count / parallelLevel;
                            for (int i = 0; i < parallelLevel; i++)
                            {
                                parallelMarkups.Add(smallMarkups.Skip(i * chunkSize).Take(chunkSize).ToList());
                            }
                            //append the left overs
                            for (int i = parallelLevel * chunkSize; i < smallMarkups.Count; i++)
                            {
                                // There are always fewer leftovers than parallelLevel, so this
                                // index always names an existing chunk. In the 10-markup example,
                                // index 8 goes to chunk 0 and index 9 to chunk 1.
                                parallelMarkups[i - (parallelLevel * chunkSize)].Add(smallMarkups[i]);
                            }

                            //Download the markups
                            Parallel.ForEach(parallelMarkups, chunk =>
                            {
                                // Each chunk is downloaded in sequence. Cancellation stops a chunk
                                // before its next markup but does not interrupt a download already
                                // running. Progress grows by each markup's size as it finishes.
                                foreach (SessionMarkup markup in chunk)
                                {
                                    if (pCancellationToken.IsCancellationRequested)
                                        break;
                                    markup.Download();
                                    SessionDocument.ProgressMarkupDownloadAdd(markup.GetSize());
                                }
                            });


                        }

                        // Markups join the list and the remote document only after all downloads,
                        // in record order. A cancel stops the adding part way, leaving a partial
                        // list, and Downloaded then stays false.
                        foreach (SessionMarkup pMarkup in allMarkups)
                        {
                            if (pCancellationToken.IsCancellationRequested)
                                break;
                            try
                            {
                                bool lockTaken = false;
                                try
                                {
                                    Monitor.Enter(m_oMarkups, ref lockTaken);
                                    m_oMarkups.Add(pMarkup);

                                }
                                finally
                                {
                                    if (lockTaken) Monitor.Exit(m_oMarkups);
                                } 
                                // As in AddMyMarkup, the remote document is told outside the list
                                // lock.
                                m_oRemoteDocument.AddMarkup(pMarkup.RemoteMarkup, false);
                            }
                            catch (Exception e)
                            {
                                PDFUtil.Report.Err(e);
                            }
                        }

                    }

                }
                // Downloaded is true only when the run was not cancelled. Any exception that
                // escapes the body is reported, switches notifications off and returns false,
                // leaving the flag as it was.
                m_bDownloaded = !pCancellationToken.IsCancellationRequested;
                return m_bDownloaded;
            }
            catch (Exception e)
            {
                m_bAcceptNotifications = false;
                PDFUtil.Report.Err(e);
            }

            return false;
        }

        /// <summary>
        /// Empties the list, then the ID map, then the remote document's markups, taking each lock
        /// in turn. Queued notifications and running workers are left alone.
        /// </summary>
        internal void DeleteAllMarkups()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_oMarkups, ref lockTaken);
                m_oMarkups.Clear();
                
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkups);
            } 

            lockTaken = false;
            try
            {
                Monitor.Enter(m_oMarkupMap, ref lockTaken);
                m_oMarkupMap.Clear();
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkupMap);
            } 

            m_oRemoteDocument.ClearMarkups();

        }

        /// <summary>
        /// Clears the annotation object on every listed remote markup but keeps the session
        /// markups; the list and the map are unchanged.
        /// </summary>
        internal void InitPreRemote()
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_oMarkups, ref lockTaken);
                foreach (ISessionMarkup ISessionMarkup in m_oMarkups)
                {
                    ISessionMarkup.RemoteMarkup.Markup = null;
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkups);
            } 
        }

        /// <summary>
        /// Closes the notification gate and marks the markups as not downloaded, so new items are
        /// dropped until DownloadMarkups runs again. Items already queued are still applied by
        /// their workers. Both flags are written without threadLock.
        /// </summary>
        internal void InitPostRemote()
        {
            m_bAcceptNotifications = false;
            m_bDownloaded = false;
        }

        /// <summary>
        /// True after a DownloadMarkups run that was not cancelled, until InitPostRemote resets it.
        /// </summary>
        public bool Downloaded
        {
            get { return m_bDownloaded;  }
        }

        /// <summary>
        /// All markups known locally, in insertion order. The list also serves as the lock object
        /// for access to itself.
        /// </summary>
        List<ISessionMarkup> m_oMarkups;
        /// <summary>
        /// ID lookup used by FindMarkupWait and the delete paths. It is filled only by
        /// RegisterMarkup, so it can lack markups that are in the list.
        /// </summary>
        Dictionary<int, ISessionMarkup> m_oMarkupMap;
        /// <summary>
        /// Guards m_oThreadData, m_oThreadStarted and the opening of the notification gate in
        /// DownloadMarkups.
        /// </summary>
        object threadLock;
        /// <summary>
        /// Pending items per user ID; a key exists only while items wait to be drained. The field
        /// is public, but every access in this class happens under threadLock.
        /// </summary>
        public Dictionary<int, List<AStudioRemoteBatchItem>> m_oThreadData;
        /// <summary>
        /// True for a user while a worker for that user is running or about to start, and reset
        /// only by GetTracker.
        /// </summary>
        Dictionary<int, bool> m_oThreadStarted;

        /// <summary>
        /// Gate for queueing remote notifications: DownloadMarkups opens it, and InitPostRemote or
        /// a failed download closes it.
        /// </summary>
        bool m_bAcceptNotifications;
        bool m_bDownloaded;

        /// <summary>
        /// Enumerates a copy of the list taken under its lock.
        /// </summary>
        public IEnumerator<ISessionMarkup> GetEnumerator()
        {
            List<ISessionMarkup> snapshot;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(m_oMarkups, ref lockTaken);
                snapshot = new List<ISessionMarkup>(m_oMarkups);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_oMarkups);
            }
            // Yields outside the lock, so changes made during iteration do not affect it, and the
            // lock is not held while the caller's loop body runs.
            foreach(ISessionMarkup sessionMarkup in snapshot)
            {
                yield return sessionMarkup;
            }
        }

        /// <summary>
        /// The non-generic form returns the same snapshot enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
