/*
 * Builds the "Actions" drop-down for drawings. When the submenu opens, it asks the injected
 * factory for the open, delete, edit properties, download and download settings items. Each item
 * is bound to the same selection context. The parent command is always enabled and does nothing
 * itself.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class DrawingsMoreActionMenuItemViewModel : AMenuItemViewModel
	{
		/// <summary>
		/// Keeps item construction in the factory, so each child gets whatever dependencies the
		/// factory supplies.
		/// </summary>
		private readonly IDrawingsMenuItemFactory _menuFactory;
		private readonly IStudioItemSelectionContext _selectionContext;

		public DrawingsMoreActionMenuItemViewModel(IDrawingsMenuItemFactory menuFactory, IStudioItemSelectionContext selectionContext)
		{
			// Both dependencies are required and checked at construction, rather than failing
			// later when the menu opens.
			_menuFactory = menuFactory ?? throw new ArgumentNullException(nameof(menuFactory));
			_selectionContext = selectionContext ?? throw new ArgumentNullException(nameof(selectionContext));

			SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute);
		}

		public override string Text => CoreLoc.Translated.StrActions;

		public override string Icon => null;

		public override string ToolTip => CoreLoc.Translated.StrMore;

		public override bool IsVisibleWhenDisabled => true;

		public override IBBCommand SubmenuCommand { get; }

		protected override bool OnCanExecute(object obj)
		{
			return true;
		}

		protected override void OnExecute(object obj)
		{
		}

		/// <summary>
		/// Runs on every opening, so the children are new and their availability reflects the
		/// current selection.
		/// </summary>
		protected virtual void OnSubmenuExecute(object obj)
		{
			if(obj is MenuOpenedEventArgs args)
			{
				var menuItems = CreateMenuItems();

				args.Items = menuItems.Trim();
			}
		}

		/// <summary>
		/// The array order is the display order. Each child is created with the shared selection
		/// context.
		/// </summary>
		protected virtual IList<IMenuItemViewModel> CreateMenuItems()
		{
			return new IMenuItemViewModel[]
			{
				_menuFactory.CreateOpen(_selectionContext),
				_menuFactory.CreateDeleteDrawingVersion(_selectionContext),
				_menuFactory.CreateEditProperties(_selectionContext),
				_menuFactory.CreateDownloadCopy(_selectionContext),
				_menuFactory.CreateDownloadSettings(_selectionContext)
			};
		}
	}
}
