using Mirilix.Studio.Client.SDK.Search.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Mirilix.Studio.Client.SDK.Search
{
    public class Searcher<T> : ISearcher<T>
    {
        public System.TimeSpan SearchDelay { get; set; } = System.TimeSpan.FromSeconds(.5);
        public List<T> Search(IEnumerable<T> items, IEnumerable<IMatcher<T>> matchers)
        {
            // An item is returned once for each matcher that accepts it, so two matching matchers
            // give duplicates. No matchers gives an empty list.
            return items
                .SelectMany(item => matchers, (item, matcher) => new { item, matcher })
                .Where(a => a.matcher.IsMatch(a.item)).Select(a => a.item).ToList();
        }

        /// <summary>
        /// Debounces a search: if cancelled during the delay, it returns null rather than throwing.
        /// A cancel after the delay has no effect.
        /// </summary>
        public async Task<List<T>> SearchAsync(IEnumerable<T> items, IEnumerable<IMatcher<T>> matchers, CancellationToken cancelToken)
        {
            try
            {
                await Task.Delay(SearchDelay, cancelToken);
                return this.Search(items, matchers);
            }
            catch (System.OperationCanceledException)
            { }
            return null;
        }
    }
}
