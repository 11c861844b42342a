using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Services.IssuesCache;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <inheritdoc cref="IIssueCollectionViewModel" />
    public class IssueCollectionViewModel : StudioItemViewModel, IIssueCollectionViewModel
    {
        /// <summary>
        /// Default constructor - this constructor does not immediately load the <see cref="Items"/>
        /// </summary>
        public IssueCollectionViewModel(IIssueCache issueCache)
        {
            _issueCache = issueCache;
            // Lazy, so the cache is first read when Items or Collection is first accessed. Update
            // also triggers that first load.
            _collection = new Lazy<RangeObservableCollectionKeyed<IIssueItemViewModel>>(CreateItems);
        }

        /// <inheritdoc />
        public override string Name { get; } = "Issue Collection";

        /// <inheritdoc cref="IIssueCollectionViewModel.Items" />
        public IReadOnlyCollectionNotifyCollectionChanged<IIssueItemViewModel> Items => _collection.Value;

        /// <summary>
        /// The notification collection of child items.
        /// </summary>
        protected RangeObservableCollectionKeyed<IIssueItemViewModel> Collection => _collection.Value;

        /// <inheritdoc />
        public void Update()
        {
            // Snapshot the current issues from the cache
            var items = _issueCache.GetIssues().ToList();

            // Used to flag issues as removed vs. updated/ created.
            // Remove all issues that no longer exist.
            var ids = new HashSet<string>(items.Select(x => x.Id));
            // Detaching drops the parent link and the Opened handler, so removed items no longer
            // raise Opened through this collection. The collection itself is not changed here,
            // which keeps this enumeration valid.
            foreach (var item in Collection.Where(x => !ids.Contains(x.Key)))
            {
                Detach(item);
            }

            // Create/ update our issues
            var newIssues = new List<IIssueItemViewModel>(items.Count);
            // Existing view models are reused by Id, so their identity and any bindings survive an
            // update.
            foreach (var issue in items)
            {
                // Try to load our existing item
                if (Collection.TryGetValue(issue.Id, out var existing))
                {
                    // Important to note that this will internal raise a property changed event to handle updating the UI
                    existing.Issue = issue;
                }
                else
                {
                    // Otherwise we need to create a new instance of IssueItemViewModel
                    existing = new IssueItemViewModel(issue);
                    // New items are wired up before they are published by ResetToRange.
                    Attach(existing);
                }

                // The list follows the cache's order, which becomes the new collection order.
                newIssues.Add(existing);
            }

            // Finally apply our changes to our collection
            Collection.ResetToRange(newIssues);
        }

        /// <summary>
        /// Create the <see cref="IIssueItemViewModel"/> items from the issue cache
        /// </summary>
        protected virtual RangeObservableCollectionKeyed<IIssueItemViewModel> CreateItems()
        {
            // Every item created here is attached, so its Opened events reach this collection.
            var issues = _issueCache.GetIssues();
            var items = new List<IIssueItemViewModel>();
            foreach (var issue in issues)
            {
                var item = new IssueItemViewModel(issue);
                Attach(item);
                items.Add(item);
            }

            return new RangeObservableCollectionKeyed<IIssueItemViewModel>(items);
        }

        /// <summary>
        /// Call when a child item gets added to this collection.
        /// </summary>
        protected void Attach(IIssueItemViewModel item)
        {
            // Attach and Detach must stay paired. Attaching twice would subscribe the handler
            // twice, and Opened would be raised twice.
            item.Parent = this;
            item.Opened += OnItemOpened;
        }
        
        /// <summary>
        /// Call when a child item gets removed from this collection.
        /// </summary>
        protected void Detach(IIssueItemViewModel item)
        {
            item.Parent = null;
            item.Opened -= OnItemOpened;
        }

        /// <summary>
        /// Call when a child item within this collection is opened.
        /// </summary>
        protected virtual void OnItemOpened(object sender, StudioItemEventArgs e)
        {
            // Simply pass the event up the chain
            RaiseOpened(e);
        }

        private readonly IIssueCache _issueCache;
        private readonly Lazy<RangeObservableCollectionKeyed<IIssueItemViewModel>> _collection;
    }
}
