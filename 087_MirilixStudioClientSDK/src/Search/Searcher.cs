/*
 * Keeps only the items that every matcher accepts. The async form first waits SearchDelay and then
 * runs the same filter.
 */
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
            // An item is returned once, and only if every matcher accepts it.
            // No matchers returns every item.
            return items
                .Where(item => matchers.All(matcher => matcher.IsMatch(item))).ToList();
        }

        public async Task<List<T>> SearchAsync(IEnumerable<T> items, IEnumerable<IMatcher<T>> matchers, CancellationToken cancelToken)
        {
            try
            {
                // If the token is cancelled during the delay, the exception is swallowed and null
                // is returned. Callers must tell null (cancelled) apart from an empty list
                // (nothing matched).
                await Task.Delay(SearchDelay, cancelToken);
                return this.Search(items, matchers);
            }
            catch (System.OperationCanceledException)
            { }
            return null;
        }
    }
}
