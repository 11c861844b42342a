/*
 * Menu command that collapses every nested document collection below a root and leaves the root
 * itself expanded. It is always enabled. It walks the tree breadth-first from the root, using only
 * children that are already available through each collection's ItemsCore result.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public class CollapseAllMenuItemViewModel : AMenuItemViewModel
    {
        public CollapseAllMenuItemViewModel(IDocumentCollectionViewModel root, INavigationPreferences pPreferences)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }

            this.Root = root;
            // Stored without a null check, unlike the root.
            this.Preferences = pPreferences;
        }

        public IDocumentCollectionViewModel Root { get; }

        public INavigationPreferences Preferences { get; }

        public override string Text
        {
            get { return CoreLoc.Translated.StrCollapseAll; }
        }

        public override string Icon
        {
            get { return null; }
        }

        protected override bool OnCanExecute(object obj)
        {
            return true;
        }

        protected override void OnExecute(object obj)
        {
            CollapseAll(this.Root);
        }

        /// <summary>
        /// Breadth-first walk with a queue. Example: for root → A → B, A and B are collapsed and
        /// root keeps its state, so its direct children stay visible.
        /// </summary>
        private void CollapseAll(IDocumentCollectionViewModel root)
        {
            var queue = new Queue<IDocumentCollectionViewModel>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                var collectionViewModel = queue.Dequeue();
                // The root is skipped so the tree's top level remains open.
                if (collectionViewModel != root)
                {
                    collectionViewModel.IsExpanded = false;
                }

                // A collection whose ItemsCore or its Result is null is still collapsed, but
                // nothing below it is visited.
                var itemsCore = collectionViewModel.ItemsCore?.Result;
                if (itemsCore != null)
                {
                    foreach (var studioItemViewModel in itemsCore)
                    {
                        // Only children that are collections are queued. Plain items have no
                        // expanded state to change.
                        if (studioItemViewModel is IDocumentCollectionViewModel collectionVm)
                        {
                            queue.Enqueue(collectionVm);
                        }
                    }
                }
            }
        }
    }
}
