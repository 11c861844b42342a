/*
 * Sends load and draw progress for a page or document to the Documents collection, once for each
 * registered progress id, and limits how often updates go out. The factory returns null for id -1.
 * Ids live in a set guarded by _idsSyncRoot, and a cancellable token removes its id and reports a
 * reset. ProgressInitalize sets the scale factor and the minimum step and should run before any
 * update. Until it runs, the factor is zero and every update reports 0. ProgressReset reports a
 * reset for each id and clears the set.
 */
using System.Collections.Generic;
using System.Threading;


namespace DradeZa.PDFGraphics
{
    public class DocumentProgressReporter : IDocumentProgressUpdate
    {
        #region Factory
        /// <summary>
        /// Callers must handle null, which is returned for id -1.
        /// </summary>
        public static DocumentProgressReporter MigrateFromProgressID(DocObject docObject, int pProgressId, CancellationToken cancel)
        {
            if (pProgressId != -1)
                return new DocumentProgressReporter(docObject, pProgressId, cancel);
            else
                return null;
        }
        #endregion

        private Document _doc { get { return _docObject.Document; } }

        /// <summary>
        /// Minimum gap between updates, in milliseconds.
        /// </summary>
        private const int REFRESH_LIMITER = 100;
        /// <summary>
        /// ProgressID for the job.
        /// </summary>
        private HashSet<int> _progressIDs;

        /// <summary>
        /// Progress need to move by this much before refreshing.
        /// </summary>
        private int _progressMinDiff;

        /// <summary>
        /// Last progress level reached.
        /// </summary>
        private int _progressLast;

        /// <summary>
        /// Progress factor for max progress change.
        /// </summary>
        private float _progressMaxFactor;

        /// <summary>
        /// Last time the progress was udpated.
        /// </summary>
        private System.DateTime _progressLastTime;

        private DocObject _docObject;
        private object _idsSyncRoot = new object();
        /// <summary>
        /// An id of -1 leaves the set empty, so no updates are sent until another id is registered.
        /// </summary>
        public DocumentProgressReporter(DocObject docObject, int pProgressID, CancellationToken cancel)
        {
            _docObject = docObject;
            this._progressIDs = new HashSet<int>();                			
            this.RegisterProgressID(pProgressID, cancel);
        }

        public void RegisterProgressID(int pProgressID, CancellationToken cancel)
        {
            if (pProgressID == -1)
                return;

            lock (_idsSyncRoot)
                this._progressIDs.Add(pProgressID);
            // Tokens that cannot be canceled get no callback. Register runs the callback at once
            // if the token is already canceled.
            if (cancel.CanBeCanceled)
                cancel.Register(() => UnregisterProgressID(pProgressID));
        }

        private void UnregisterProgressID(int pProgressID)
        {
            lock (_idsSyncRoot)
            {
                // A reset is reported only if the id was still in the set, so a cancel after
                // ProgressReset cleared the ids reports nothing twice. Only a page or a root
                // document reports it.
                if (_progressIDs.Remove(pProgressID) && (_docObject is Page || _docObject.Parent == null))
                    _doc.Documents.DoProgressReset(_doc, pProgressID);
            }
        }

        /// <summary>
        /// Intialize the incrimental update.
        /// </summary>
        /// <param name="pMaxProgressSize">The maximum progress that can be reported by this bruh.</param>
        public void ProgressInitalize(int pMaxProgressSize)
        {
            this._progressLast = 0;
            this._progressLastTime = System.DateTime.Now;
            if (pMaxProgressSize > 0)
            {
                // For example, a maximum of 2000 gives 0.0005, so progress 1000 is reported as
                // 0.5.
                this._progressMaxFactor = 1 / (float)pMaxProgressSize;
            }
            else
            {
                this._progressMaxFactor = 1f;
            }
            // One percent of the maximum, but at least 5: a maximum of 2000 gives 20, and 300
            // gives 3, which is raised to 5.
            this._progressMinDiff = (int)(pMaxProgressSize * 0.01f);
            if (this._progressMinDiff <= 5)
                this._progressMinDiff = 5;
        }

        public void ProgressUpdateDraw(int pProgress, bool pForceUpdate)
        {
            Page page = null;
            if (_docObject is Page)
                page = _docObject as Page;
            if (page != null)
            {
                // By operator precedence, progress 0 always passes. Otherwise the step must be
                // reached or pForceUpdate set, and in both cases more than REFRESH_LIMITER
                // milliseconds must have passed since the last update.
                if (pProgress == 0 || ((pProgress - _progressLast) >= _progressMinDiff || pForceUpdate) && (System.DateTime.Now - _progressLastTime).TotalMilliseconds > REFRESH_LIMITER)
                {
                    this._progressLastTime = System.DateTime.Now;
                    this._progressLast = pProgress;
                    float fProgress = this._progressLast * this._progressMaxFactor;
                    // The page's own draw notification comes before the per-id notifications.
                    page.DoProgressDraw();
                    lock (_idsSyncRoot)
                    {
                        foreach (int pProgressUID in this._progressIDs)
                        {
                            this._doc.Documents.DoProgressDraw(page, fProgress, pProgressUID);
                        }
                    }
                }
            }
        }

        public void ProgressUpdateLoad(int pProgress, bool pUpdateLoad)
        {
            // A root object that is not a page still reports, passing a null Page.
            if (_docObject is Page || _docObject.Parent == null)
            {
                // Unlike the draw path, nothing forces an update here: apart from 0, the step and
                // the time limit must both be met.
                if (pProgress == 0 || ((pProgress - _progressLast) >= _progressMinDiff && (System.DateTime.Now - _progressLastTime).TotalMilliseconds > REFRESH_LIMITER))
                {
                    this._progressLastTime = System.DateTime.Now;
                    this._progressLast = pProgress;
                    float fProgress = this._progressLast * this._progressMaxFactor;
                    lock (_idsSyncRoot)
                    {
                        foreach (int pProgressUID in this._progressIDs)
                        {
                            // pUpdateLoad chooses between the load and the draw notification.
                            if (pUpdateLoad)
                                this._doc.Documents.DoProgressLoad(_docObject as Page, fProgress, pProgressUID);
                            else
                                this._doc.Documents.DoProgressDraw(_docObject as Page, fProgress, pProgressUID);
                        }
                    }
                }
            }
        }

        #region Utilities

        public void ProgressReset()
        {
            lock (_idsSyncRoot)
            {
                if (_docObject is Page || _docObject.Parent == null)
                {
                    foreach (int pProgressUID in this._progressIDs)
                    {
                        this._doc.Documents.DoProgressReset(_doc, pProgressUID);
                    }
                }
                this._progressIDs.Clear(); // can only happen after reset is reported
            }

            this._progressLast = 0;
            this._progressMinDiff = 5;
            this._progressLastTime = System.DateTime.Now;
            // Until ProgressInitalize runs again, progress 100 maps to 1.
            this._progressMaxFactor = 0.01f;
        }
        #endregion Utilities
    }
}
