/*
 * Throttles progress reports for one doc object and sends each one to every registered progress ID
 * through _doc.Documents. ProgressInitalize sets the scale factor and minimum step that the update
 * methods then use. An update goes out when progress is 0, or when it has moved far enough and
 * more than REFRESH_LIMITER milliseconds have passed. ProgressReset sends resets and clears the
 * IDs. _idsSyncRoot guards the ID set, because cancellation callbacks can remove IDs from another
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DradeZa.PDFGraphics
{
    public class DocumentProgressReporter : IDocumentProgressUpdate
    {
        private const int REFRESH_LIMITER = 100;

        private HashSet<int> _progressIDs;

        private int _progressMinDiff;

        private int _progressLast;

        private float _progressMaxFactor;

        private DateTime _progressLastTime;

        private DocObject _docObject;

        private Document _doc => _docObject.Document;

        /// <summary>
        /// A progress ID of -1 yields null rather than a reporter, so callers must check for null.
        /// </summary>
        public static DocumentProgressReporter MigrateFromProgressID(DocObject docObject, int pProgressId, CancellationToken cancel)
        {
            if (pProgressId != -1)
                return new DocumentProgressReporter(docObject, pProgressId, cancel);
            return null;
        }

        public DocumentProgressReporter(DocObject docObject, int pProgressID, CancellationToken cancel)
        {
            _docObject = docObject;
            _progressIDs = new HashSet<int>();
            RegisterProgressID(pProgressID, cancel);
        }

        private object _idsSyncRoot = new object();

        public void RegisterProgressID(int pProgressID, CancellationToken cancel)
        {
            // -1 means no progress ID, so nothing is registered and no cancellation hook is
            // attached.
            if (pProgressID == -1)
                return;

            lock (_idsSyncRoot)
                _progressIDs.Add(pProgressID);

            if (cancel.CanBeCanceled)
            {
                // On cancellation the ID is removed and a reset is sent. If the token is already
                // cancelled, Register runs this callback at once.
                cancel.Register(() =>
                {
                    UnregisterProgressID(pProgressID);
                });
            }
        }

        private void UnregisterProgressID(int pProgressID)
        {
            lock (_idsSyncRoot)
            {
                // Remove is false for an ID that is already gone, for example after ProgressReset
                // cleared the set, so no second reset is sent.
                if (_progressIDs.Remove(pProgressID))
                {
                    // Only pages and objects without a parent send resets.
                    if (_docObject is Page || _docObject.Parent == null)
                    {
                        _doc.Documents.DoProgressReset(_doc, pProgressID);
                    }
                }
            }
        }

        public void ProgressInitalize(int pMaxProgressSize)
        {
            _progressLast = 0;
            _progressLastTime = DateTime.Now;

            // The factor turns raw progress into a fraction: a max of 400 gives 0.0025, so
            // progress 200 becomes 0.5. A zero or negative max gives a factor of 1.
            if (pMaxProgressSize > 0)
                _progressMaxFactor = 1f / pMaxProgressSize;
            else
                _progressMaxFactor = 1f;

            // The minimum step is 1% of the max, never below 5: a max of 400 gives 4, raised to 5,
            // and a max of 2000 gives 20.
            _progressMinDiff = (int)(pMaxProgressSize * 0.01f);

            if (_progressMinDiff <= 5)
            {
                _progressMinDiff = 5;
            }
        }

        public void ProgressUpdateDraw(int pProgress, bool pForceUpdate)
        {
            if (_docObject is Page)
            {
                Page pPage = (Page)_docObject;
                // Progress 0 always reports. pForceUpdate skips only the step check; the 100 ms
                // time check still applies.
                if (pProgress == 0 || ((pProgress - _progressLast >= _progressMinDiff || pForceUpdate) && (DateTime.Now - _progressLastTime).TotalMilliseconds > REFRESH_LIMITER))
                {
                    _progressLastTime = DateTime.Now;
                    _progressLast = pProgress;

                    float progress = pProgress * _progressMaxFactor;
                    pPage.DoProgressDraw();

                    lock (_idsSyncRoot)
                        foreach (int pProgressID in _progressIDs)
                            _doc.Documents.DoProgressDraw(pPage, progress, pProgressID);
                }
            }
        }

        public void ProgressUpdateLoad(int pProgress, bool pUpdateLoad)
        {
            // This method has no force flag. pUpdateLoad picks a load or draw event, and the page
            // argument is null for a top-level object that is not a Page.
            if (_docObject is Page || _docObject.Parent == null)
            {
                if (pProgress == 0 || (pProgress - _progressLast >= _progressMinDiff && (DateTime.Now - _progressLastTime).TotalMilliseconds > REFRESH_LIMITER))
                {
                    _progressLastTime = DateTime.Now;
                    _progressLast = pProgress;

                    float progress = _progressLast * _progressMaxFactor;

                    lock (_idsSyncRoot)
                        foreach (int pProgressID in _progressIDs)
                            if (pUpdateLoad)
                                _doc.Documents.DoProgressLoad(_docObject as Page, progress, pProgressID);
                            else
                                _doc.Documents.DoProgressDraw(_docObject as Page, progress, pProgressID);
                }
            }
        }

        public void ProgressReset()
        {
            lock (_idsSyncRoot)
            {
                if (_docObject is Page || _docObject.Parent == null)
                {
                    foreach (int pProgressID in _progressIDs)
                        _doc.Documents.DoProgressReset(_doc, pProgressID);
                }

                _progressIDs.Clear();
            }

            _progressLast = 0;
            // These defaults keep updates working before the next ProgressInitalize: a factor of
            // .01 maps progress 100 to 1.0.
            _progressMinDiff = 5;
            _progressLastTime = DateTime.Now;
            _progressMaxFactor = .01f;
        }
    }
}
