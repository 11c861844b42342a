/*
 * Menu entry that expands a document tree from a given root down through every nested collection.
 * The walk is breadth-first with a queue: each folder is marked expanded, then its items task is
 * awaited, and any child that is itself a collection is queued. For a root with subfolders A and
 * B, where A holds C, the order is root, A, B, C.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	public class ExpandAllMenuItemViewModel : AMenuItemViewModel
	{
		public ExpandAllMenuItemViewModel(IDocumentCollectionViewModel root, INavigationPreferences pPreferences)
		{
			if (root == null)
			{
				throw new ArgumentNullException(nameof(root));
			}

			Root = root;
			Preferences = pPreferences;
		}
		public override string Text => CoreLoc.Translated.StrExpandAll;
		public override string Icon => null;

		public IDocumentCollectionViewModel Root { get; }
		public INavigationPreferences Preferences { get; }

		protected override bool OnCanExecute(object obj)
		{
			return true;
		}

		protected override async void OnExecute(object obj)
		{
			// Awaiting the walk lets a failure rethrow on the calling context instead of being
			// lost on an unobserved task.
			await ExpandAll(Root);
		}

		private async Task ExpandAll(IDocumentCollectionViewModel root)
		{
			var queue = new Queue<IDocumentCollectionViewModel>();
			queue.Enqueue(root);

			while(queue.Count > 0)
			{
				var folder = queue.Dequeue();
				folder.IsExpanded = true;

				var nodes = await folder.Items.TaskCompleted;
				// A folder whose items resolve to null stays expanded but adds nothing to the
				// queue.
				if (nodes == null)
				{
					continue;
				}

				foreach (var node in nodes)
				{
					if (node is IDocumentCollectionViewModel collectionVm)
					{
						queue.Enqueue(collectionVm);
					}
				}
			}
		}
	}
}
