/*
 * Base for document menu entries that only host a submenu: running the entry itself does nothing
 * and is always allowed. When SubmenuCommand fires with MenuOpenedEventArgs, the subclass's
 * CreateMenuItems builds a new list, which goes through Trim and is stored on the event args. Any
 * other parameter is ignored.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	public abstract class DocumentActionMenuItemViewModel : AMenuItemViewModel
	{
		/// <summary>
		/// Kept for subclasses, which build their submenu entries through this factory.
		/// </summary>
		protected readonly IDocumentMenuItemFactory _menuFactory;
		protected readonly IStudioItemSelectionContext _selectionContext;

		protected DocumentActionMenuItemViewModel(IDocumentMenuItemFactory menuFactory, IStudioItemSelectionContext selectionContext)
		{
			_menuFactory = menuFactory ?? throw new ArgumentNullException(nameof(menuFactory));
			_selectionContext = selectionContext ?? throw new ArgumentNullException(nameof(selectionContext));

			SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute);
		}

		public override bool IsVisibleWhenDisabled => true;

		public override IBBCommand SubmenuCommand { get; }

		protected override bool OnCanExecute(object obj)
		{
			return true;
		}

		protected override void OnExecute(object obj)
		{
			// Empty Command
		}

		protected virtual void OnSubmenuExecute(object obj)
		{
			if (obj is MenuOpenedEventArgs args)
			{
				// Rebuilt on every opening, so the submenu reflects the selection at that moment.
				IList<IMenuItemViewModel> items = CreateMenuItems();
				args.Items = items.Trim();
			}
		}

		protected abstract IList<IMenuItemViewModel> CreateMenuItems();
	}
}
