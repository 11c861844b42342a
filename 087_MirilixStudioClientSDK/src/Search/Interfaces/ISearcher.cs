using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Search.Interfaces
{
	/// <summary>
	/// Searcher interface
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public interface ISearcher<T>
	{
		/// <summary>
		/// Takes a list of items and with a list of matchers and returns a list
		/// of items that match the matchers. Uses AND to append the matchers.
		/// </summary>
		/// <param name="items"></param>
		/// <param name="matchers"></param>
		/// <returns></returns>
		List<T> Search(IEnumerable<T> items, IEnumerable<IMatcher<T>> matchers);

		/// <summary>
		/// Performs a search asynchronously
		/// </summary>
		/// <param name="items"></param>
		/// <param name="matchers"></param>
		/// <param name="cancelToken"></param>
		/// <returns></returns>
		Task<List<T>> SearchAsync(IEnumerable<T> items, IEnumerable<IMatcher<T>> matchers, CancellationToken cancelToken);
	}
}
