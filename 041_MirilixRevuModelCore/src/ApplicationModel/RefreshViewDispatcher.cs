/*
 * Forwards refresh requests for a document as RefreshRequired events, holding them back while that
 * document is inside a batch on the injected batch manager. Outside a batch, Refresh raises the
 * event at once. Inside one, it records a single pending refresh type per document in
 * _queuedRefreshes. When the batch manager reports that a batch has ended, the pending entry for
 * that document is raised once and then removed.
 */
using System;
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    public class RefreshViewDispatcher : IRefreshViewDispatcher
    {
        #region --- Attributes ----------------------------------
        readonly IBatchDataManager _batchManager;
        readonly Dictionary<IDocumentModel, RefreshTypeEnum> _queuedRefreshes;
        #endregion

        #region --- Events --------------------------------------
        public event EventHandler<RefreshRequiredEventArgs> RefreshRequired;
        #endregion

        #region --- Constructors --------------------------------
        public RefreshViewDispatcher(IBatchDataManager batchManager)
        {
            _batchManager = batchManager;
            _queuedRefreshes = new Dictionary<IDocumentModel, RefreshTypeEnum>();
            _batchManager.BatchEnded += BatchManagerOnBatchEnded;
        }
        #endregion

        #region --- Private methods ---------------------------------
        void BatchManagerOnBatchEnded(object sender, BatchEndedEventArgs e)
        {
            if (e.Document != null)
            {
                // A batch that ends with no queued refresh for its document raises nothing.
                if (_queuedRefreshes.ContainsKey(e.Document))
                {
                    RefreshRequired?.Invoke(this, new RefreshRequiredEventArgs(e.Document, _queuedRefreshes[e.Document]));
                    _queuedRefreshes.Remove(e.Document);
                }
            }
        }
        #endregion

        #region --- Public methods ----------------------------------
        public void Refresh(IDocumentModel document, RefreshTypeEnum refreshType)
        {
            // If we're in a batch, queue up the refreshes but only dispatch the most complete refresh type
            if (_batchManager.IsInBatch(document))
            {
                // A queued DataAndAppearance is never replaced, while any other queued type is
                // overwritten by the latest request. For example, a request of another type
                // followed by DataAndAppearance and then another type again still ends as
                // DataAndAppearance.
                if (!_queuedRefreshes.ContainsKey(document) || _queuedRefreshes[document] != RefreshTypeEnum.DataAndAppearance)
                {
                    _queuedRefreshes[document] = refreshType;
                }

                return;
            }

            RefreshRequired?.Invoke(this, new RefreshRequiredEventArgs(document, refreshType));
        }
        #endregion
    }
}
