/*
 * Adapts an explorer view model into a selection context. Selected items come straight from the
 * explorer, and its SelectionChanged events are re-raised with the original sender. CurrentFolder
 * is recomputed at construction, on each selection change, and on folder changes when the explorer
 * is a DocumentExplorerViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
	public class ExplorerContextMenuSelectionContext : IDocumentItemSelectionContext
	{
		ExplorerViewModel _viewModel;

		public ExplorerContextMenuSelectionContext(ExplorerViewModel pViewModel)
		{
			if (pViewModel == null) throw new ArgumentNullException("pViewModel");

			_viewModel = pViewModel;

			_viewModel.SelectionChanged += Explorer_SelectionChanged;

			if (_viewModel is DocumentExplorerViewModel)
			{
				(_viewModel as DocumentExplorerViewModel).CurrentFolderChanged += _viewModel_CurrentFolderChanged;
			}

			UpdateCurrentFolder();
		}

		public event EventHandler SelectionChanged;

		public IReadOnlyList<IStudioItemViewModel> GetSelectedItems()
		{
			return _viewModel.GetSelectedItems();
		}

		public IDocumentCollectionViewModel CurrentFolder { get; set; }

		void Explorer_SelectionChanged(object sender, System.EventArgs e)
		{
			// CurrentFolder is refreshed before forwarding the event, so handlers read the folder
			// that matches the new selection.
			UpdateCurrentFolder();

			if (SelectionChanged != null)
			{
				SelectionChanged(sender, e);
			}
		}

		void _viewModel_CurrentFolderChanged(object sender, System.EventArgs e)
		{
			UpdateCurrentFolder();
		}

		void UpdateCurrentFolder()
		{
			var selection = _viewModel?.GetSelectedItems();

			// A null selection makes the lifted comparison false, so it counts as no selection.
			Boolean selectionHappened = selection?.Count() > 0;

			if (selectionHappened)
			{
				this.CurrentFolder = null;
			}
			else
			{
				// An explorer that is not a DocumentExplorerViewModel always yields a null
				// CurrentFolder.
				this.CurrentFolder = (_viewModel as DocumentExplorerViewModel)?.CurrentFolder;
			}
		}
	}
}
