/*
 * Groups changes to one document into a batch begun with transaction text and closed by End,
 * Cancel or EndAndForceCanvasRefresh; BatchEnded carries BatchEndedEventArgs.
 */
using Mirilix.Revu.Model.Core.Events;
using System;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IBatchDataManager
	{
		event EventHandler<BatchEndedEventArgs> BatchEnded;
		void Begin(IDocumentModel pDoc, string pTransactionText);
		void End(IDocumentModel pDoc);
		void Cancel(IDocumentModel pDoc);
		bool IsInBatch(IDocumentModel pDoc);
		void EndAndForceCanvasRefresh(IDocumentModel pDoc);
	}
}
