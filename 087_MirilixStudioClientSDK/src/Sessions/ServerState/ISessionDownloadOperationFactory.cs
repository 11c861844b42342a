/*
 * Creates session download operations asynchronously: one for a document by id, one for a
 * document's markups, one for markup resources and one for a document's views. The markup,
 * resource and views operations each expose a Download method that takes a function choosing what
 * to fetch and a function that saves it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.TransferOperations;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
	public interface ISessionDownloadOperationFactory
	{
		Task<IDownloadOperation> DocumentDownload(StudioSessionDocumentId documentId);
		Task<ISessionMarkupDownloadOperation> MarkupDownload(StudioSessionDocumentId document, IEnumerable<SessionMarkupInfo> markups);
		Task<ISessionMarkupResourceDownloadOperation> MarkupResourceDownload(IEnumerable<SessionMarkupResourceInfo> resources);
		Task<ISessionViewsDownloadOperation> ViewsDownload(StudioSessionDocumentId document, IEnumerable<SessionViewInfo> views);
	}
}
