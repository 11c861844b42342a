/*
 * Fans progress notifications for one document object out to every progress ID registered with it,
 * through the owning document's Documents collection. ProgressInitalize should run first so the
 * ratio factor and minimum step are set. ProgressUpdateDraw and ProgressUpdateLoad then throttle
 * by that step and a 100 ms gap before notifying each ID, and ProgressReset sends resets and
 * empties the set. ProgressUpdateDraw acts only for a Page, while the load and reset paths act for
 * a Page or an object with no Parent.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DradeZa.PDFGraphics
{
    public class DocumentProgressReporter : IDocumentProgressUpdate
    {
        /// <summary>
        /// Minimum milliseconds between two throttled notifications.
        /// </summary>
        private const int REFRESH_LIMITER = 100;
        /// <summary>
        /// Guarded by _idsSyncRoot since cancellation callbacks can remove IDs; as a HashSet,
        /// adding an ID twice is a no-op.
        /// </summary>
        private HashSet<int> _progressIDs;
        private Object _idsSyncRoot = new Object();
        private int _progressMinDiff;
        private int _progressLast;
        private float _progressMaxFactor;
        private DateTime _progressLastTime;
        private DocObject _docObject;

        private Document _doc => _docObject.Document;

        /// <summary>
        /// Migrates from progress ID system to just DocumentProgressReporter. Creates a new DocumentProgressReporter if given a valid progress ID to migrate from, else just returns null
        /// </summary>
        /// <param name="pProgressId">ID to migrate from - can be -1</param>
        /// <returns>The new DocumentProgressReporter, or null if the progress ID was invalid</returns>
        public static DocumentProgressReporter MigrateFromProgressID(DocObject docObject, int pProgressId, CancellationToken cancel)
        {
            // -1 means no progress ID, so no reporter is created.
            return pProgressId != -1
                ? new DocumentProgressReporter( docObject, pProgressId, cancel )
                : null;
        }
        public DocumentProgressReporter( DocObject docObject, int pProgressID, CancellationToken cancel )
        {
            _docObject = docObject;
            _progressIDs = new HashSet<int>();
            // A -1 ID leaves the set empty, so updates notify no one until another ID is
            // registered.
            RegisterProgressID( pProgressID, cancel );
        }

        public void RegisterProgressID( int pProgressID, CancellationToken cancel )
        {
            if ( pProgressID == -1 )
            {
                return;
            }

            lock ( _idsSyncRoot )
            {
                _progressIDs.Add( pProgressID );
            }

            // Each call with a cancelable token adds another callback, and a token already
            // cancelled runs the callback at once inside Register.
            if (cancel.CanBeCanceled)
            {
                cancel.Register( () => UnregisterProgressID( pProgressID ) );
            }
        }

        private void UnregisterProgressID( int pProgressID )
        {
            lock ( _idsSyncRoot )
            {
                // The reset goes out only if the ID was still present, so a second removal or a
                // cancel after ProgressReset sends nothing.
                if ( _progressIDs.Remove( pProgressID ) && ( _docObject is Page || _docObject.Parent == null ) )
                {
                    _doc.Documents.DoProgressReset( _doc, pProgressID );
                }
            }
        }

        public void ProgressInitalize( int pMaxProgressSize )
        {
            _progressLast = 0;
            _progressLastTime = DateTime.Now;

            if ( pMaxProgressSize > 0 )
            {
                // Ratio = progress / max: max 2000 gives 0.0005, so progress 500 reports 0.25.
                _progressMaxFactor = 1f / pMaxProgressSize;
            }
            else
            {
                _progressMaxFactor = 1f;
            }

            // One percent of the range with a floor of 5: max 2000 gives 20, while max 300 gives
            // 3, which becomes 5.
            _progressMinDiff = (int)( pMaxProgressSize * 0.01f );

            if ( _progressMinDiff <= 5 )
            {
                _progressMinDiff = 5;
            }
        }

        public void ProgressUpdateDraw( int pProgress, bool pForceUpdate )
        {
            Page page = _docObject as Page;
            // Progress 0 always passes; otherwise the step must reach _progressMinDiff or
            // pForceUpdate be set, and more than 100 ms must have passed, so forcing does not skip
            // the time limit.
            if ( page != null
                 && ( ( pProgress == 0 )
                      || ( ( ( pProgress - _progressLast ) >= _progressMinDiff || pForceUpdate ) && ( DateTime.Now - _progressLastTime ).TotalMilliseconds > REFRESH_LIMITER ) ) )
            {
                _progressLastTime = DateTime.Now;
                _progressLast = pProgress;
                float progressRatio = pProgress * _progressMaxFactor;
                // The page is notified once, then each registered ID while the lock is held.
                page.DoProgressDraw();

                lock ( _idsSyncRoot )
                {
                    foreach ( int progressID in _progressIDs )
                    {
                        _doc.Documents.DoProgressDraw( page, progressRatio, progressID );
                    }
                }
            }
        }

        public void ProgressUpdateLoad( int pProgress, bool pUpdateLoad )
        {
            // Unlike ProgressUpdateDraw, a root object that is not a Page also reports here,
            // passing null as the page through the as cast.
            if ( _docObject is Page || _docObject.Parent == null )
            {
                int p = pProgress;
                if ( p == 0
                     || ( ( p - _progressLast ) >= _progressMinDiff && ( DateTime.Now - _progressLastTime ).TotalMilliseconds > REFRESH_LIMITER ) )
                {
                    _progressLastTime = DateTime.Now;
                    _progressLast = p;
                    float progressRatio = _progressLast * _progressMaxFactor;
                    lock ( _idsSyncRoot )
                    {
                        foreach ( int progressID in _progressIDs )
                        {
                            // pUpdateLoad chooses between load and draw notices for the same
                            // ratio.
                            if ( pUpdateLoad )
                            {
                                _doc.Documents.DoProgressLoad( _docObject as Page, progressRatio, progressID );
                            }
                            else
                            {
                                _doc.Documents.DoProgressDraw( _docObject as Page, progressRatio, progressID );
                            }
                        }
                    }
                }
            }
        }

        public void ProgressReset()
        {
            lock ( _idsSyncRoot )
            {
                if ( _docObject is Page || _docObject.Parent == null )
                {
                    foreach ( int progressID in _progressIDs )
                    {
                        _doc.Documents.DoProgressReset( _doc, progressID );
                    }
                }

                // The set is cleared even when no resets were sent.
                _progressIDs.Clear();
            }

            _progressLast = 0;
            // Until the next ProgressInitalize, progress is read as a percentage: factor 0.01
            // makes 100 report 1.0, with a step of 5.
            _progressMinDiff = 5;

            _progressLastTime = DateTime.Now;
            _progressMaxFactor = 0.01f;
        }
    }
}
