/*
 * Pairs a Refresh request for a document and RefreshTypeEnum with a RefreshRequired event.
 */
using Mirilix.Revu.Model.Core.ApplicationModel;
using System;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IRefreshViewDispatcher
	{
		event EventHandler<RefreshRequiredEventArgs> RefreshRequired;

		void Refresh(IDocumentModel document, RefreshTypeEnum refreshType);
	}
}
