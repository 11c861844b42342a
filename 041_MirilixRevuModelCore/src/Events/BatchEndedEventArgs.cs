// The event data of IBatchDataManager.BatchEnded: 065's batch manager raises it with the ended batch's
// document and RefreshViewDispatcher reads that document back.
using System;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.Events
{
    public class BatchEndedEventArgs : EventArgs
    {
        public BatchEndedEventArgs(IDocumentModel pDocument)
        {
            Document = pDocument;
        }

        public IDocumentModel Document { get; }
    }
}
