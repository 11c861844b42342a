/*
 * Builds the breadcrumb trail for a document tab's current collection. The list is built lazily on
 * first read of Items and cached. When the tab's current collection changes, the cache is dropped
 * and Items is announced as changed, so the next read rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
	using EventArgs = System.EventArgs;
	public class DocumentBreadcrumbsViewModel : ViewModel, IBreadcrumbsViewModel
	{
		private List<IBreadcrumbViewModel> _items;

		public DocumentBreadcrumbsViewModel(IDocumentTabViewModel documentTab)
		{
			if (documentTab == null)
				throw new ArgumentNullException("documentTab");
			DocumentTab = documentTab;

			DocumentTab.CurrentCollectionChanged += OnDocumentTabCurrentCollectionChanged;
		}

		public IDocumentTabViewModel DocumentTab { get; }

		public List<IBreadcrumbViewModel> Items
		{
			get { return _items ?? (_items = CreateItems()); }
		}

		private void OnDocumentTabCurrentCollectionChanged(object sender, EventArgs e)
		{
			ResetItems();
		}

		protected void ResetItems()
		{
			// Clearing the cache before raising the notification means that listeners reading
			// Items get a freshly built list.
			_items = null;
			RaisePropertyChanged("Items");
		}

		protected List<IBreadcrumbViewModel> CreateItems()
		{
			var current = DocumentTab.CurrentCollection;
			var hierarchyModel = current?.GetAncestorsAndSelf().OfType<IDirectoryViewModel>().Reverse().ToArray();
			// With no current collection, count is 0 and Items is an empty list rather than null.
			var count = hierarchyModel?.Length ?? 0;
			var model = new List<IBreadcrumbViewModel>(count);
			for (var i = 0; i < count; i++)
			{
				var directory = hierarchyModel[i];
				var isFirst = i == 0;
				// Index 0 becomes IsFirst. Only the directory equal to the current collection is
				// disabled. For example, with three directories where the current collection is
				// the last one, the items are (first, enabled), (enabled) and (disabled).
				var item = new DocumentBreadcrumbViewModel(directory, isFirst, (directory != current));
				model.Add(item);
			}
			return model;
		}
	}
}
