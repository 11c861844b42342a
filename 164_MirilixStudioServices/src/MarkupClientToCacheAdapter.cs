namespace Mirilix.Studio.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Mirilix.Core.Utilities.Dependencies;
    using Converters;
    using Markups.DtoModels;

    /// <summary>
    /// An adapter for converting a markup client into a markup cache.
    /// </summary>
    [Obsolete("Remove?", true)]
    public class MarkupClientToCacheAdapter : IMarkupCache
    {
        /// <summary>
        /// Used only to turn service DTOs into markups; nothing is stored locally.
        /// </summary>
        private readonly IMarkupsClient _client;
        private readonly MarkupDtoConverter _converter = new MarkupDtoConverter();

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkupClientToCacheAdapter"/> class.
        /// </summary>
        /// <param name="client">A markup client.</param>
        /// <param name="projectId">A project ID.</param>
        /// <exception cref="ArgumentNullException">The client or project ID is null.</exception>
        public MarkupClientToCacheAdapter(IMarkupsClient client, string projectId)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
            ProjectId = projectId ?? throw new ArgumentNullException(nameof(projectId));
        }

        /// <inheritdoc/>
        public string ProjectId { get; }

        /// <inheritdoc/>
        public DateTimeOffset LastUpdated { get; private set; }

        /// <inheritdoc/>
        public event EventHandler Updated;

        /// <inheritdoc/>
        public void Update()
        {
            // UpdateAsync finishes synchronously, so the update is complete by the time this
            // returns.
            UpdateAsync();
        }

        /// <inheritdoc/>
        public Task UpdateAsync()
        {
            // No data is fetched here: only the timestamp moves and listeners are notified,
            // because reads always go straight to the client.
            LastUpdated = DateTimeOffset.UtcNow;
            Updated?.Invoke(this, EventArgs.Empty);
            return Task.FromResult<object>(null);
        }

        /// <inheritdoc/>
        public IReadOnlyList<IMarkup> GetMarkups(string sheetVersionId)
        {
            // Runs the client call on the thread pool and blocks until it returns, so every call
            // is a live service request.
            return Task.Run(() =>
            {
                return _client.GetMarkupsForSheet(sheetVersionId);
            })
            .Result.Select(m => _converter.CreateMarkup(m)).ToArray();
        }

        /// <inheritdoc/>
        public IReadOnlyList<IMarkup> GetActiveMarkups(string sheetVersionId)
        {
            return GetMarkups(sheetVersionId).Where(x => x.Status == MarkupStatus.Active).ToList();
        }
    }
}
