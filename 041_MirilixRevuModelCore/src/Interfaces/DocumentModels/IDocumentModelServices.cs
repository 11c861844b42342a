namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// Provides services used by the document model.
	/// </summary>
	public interface IDocumentModelServices
	{
		/// <summary>
		/// Gets the <see cref="IDocumentLocator"/>.
		/// </summary>
		IDocumentLocator DocumentLocator { get; }
		/// <summary>
		/// Gets the <see cref="IDocumentsEventDispatcher"/>.
		/// </summary>
		IDocumentsEventDispatcher EventDispatcher { get; }
		/// <summary>
		/// Gets the <see cref="IBatchDataManager"/>.
		/// </summary>
		IBatchDataManager BatchDataManager { get; }
		/// <summary>
		/// Gets the <see cref="IRefreshViewDispatcher"/>.
		/// </summary>
		IRefreshViewDispatcher RefreshViewDispatcher { get; }
	}
}
