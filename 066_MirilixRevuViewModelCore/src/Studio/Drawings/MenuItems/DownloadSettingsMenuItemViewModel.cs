/*
 * Parent menu entry whose only job is to fill its submenu with the two download-version choices.
 * Its own command does nothing. Each time the submenu opens, new child items are created, and they
 * read the current download setting as they are built.
 */
using System.Collections.Generic;
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	public class DownloadSettingsMenuItemViewModel : ADrawingMenuItemViewModel
	{
		public DownloadSettingsMenuItemViewModel(IStudioProjectViewModel pProject, IStudioItemSelectionContext pSelectionContext) 
			: base(pProject, pSelectionContext)
		{
			// Menu opening is routed through this command, not through the item's own command.
			SubmenuCommand = new RelayCommand<object>(OnSubmenuExecute);
		}

		public override string Text => CoreLoc.Translated.StrDownloadSettings;

		public override string Icon => null;

		public override bool IsVisibleWhenDisabled => true;

		public override IBBCommand SubmenuCommand { get; }

		protected override bool OnCanExecute(object obj)
		{
			return true;
		}

		/// <summary>
		/// Left empty because selecting this entry only opens its submenu.
		/// </summary>
		protected override void OnExecute(object obj)
		{
		}

		protected virtual void OnSubmenuExecute(object obj)
		{
			// Arguments of any other type are ignored. Only a menu-opened event receives items.
			if(obj is MenuOpenedEventArgs args)
			{
				var menuItems = CreateMenuItems();

				args.Items = menuItems.Trim();
			}
		}

		/// <summary>
		/// Virtual so subclasses can change the choices. Both children share this item's project
		/// and selection context.
		/// </summary>
		protected virtual IList<IMenuItemViewModel> CreateMenuItems()
		{
			return new IMenuItemViewModel[]
			{
				new DownloadLatestVersionsMenuItemViewModel(Project, SelectionContext),
				new DownloadAllVersionsMenuItemViewModel(Project, SelectionContext)
			};
		}
	}
}
