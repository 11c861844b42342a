/*
 * Provides a menu clean-up extension and two event-argument types, one for opened menus and one
 * for selection changes.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
	public static class IMenuItemViewModelExtensions
	{
		/// <summary>
		/// Keeps an item that has a command if the command can execute with a null parameter or the
		/// item is visible when disabled, and keeps a command-less item if IsVisible. Nulls act as
		/// separators: one is added only after a kept item, and a trailing one is removed. For
		/// example, with A and B kept, [null, A, null, null, B, null] gives [A, null, B].
		/// </summary>
		public static IList<IMenuItemViewModel> Trim(this IEnumerable<IMenuItemViewModel> items)
		{
			var menuItems = new List<IMenuItemViewModel>();

			foreach (var item in items)
			{
				if (item != null)
				{
					if (item.Command != null)
					{
						if (item.Command.CanExecute(null) || item.IsVisibleWhenDisabled)
						{
							menuItems.Add(item);
						}
					}
					else if (item.IsVisible)
					{
						menuItems.Add(item);
					}
				}
				else if (menuItems.LastOrDefault() != null)
				{
					menuItems.Add(null);
				}
			}

			if (menuItems.Count > 0 && menuItems.Last() == null)
			{
				menuItems.RemoveAt(menuItems.Count - 1);
			}

			return menuItems;
		}
	}

	public class MenuOpenedEventArgs : System.EventArgs
	{
		public IEnumerable<IMenuItemViewModel> Items { get; set; }
	}

	public class SelectionChangedEventArgs : System.EventArgs
	{
		private readonly System.Func<System.Collections.Generic.IEnumerable<object>> _getSelectedItems;

		public SelectionChangedEventArgs(System.Func<System.Collections.Generic.IEnumerable<object>> getSelectedItems)
		{
			if (getSelectedItems == null)
			{
				throw new System.ArgumentNullException(nameof(getSelectedItems));
			}
			_getSelectedItems = getSelectedItems;
		}

		public System.Collections.Generic.IEnumerable<object> GetSelectedItems()
		{
			// Invokes the supplied function on every call, so the selection is computed when read
			// rather than when the event is created.
			return _getSelectedItems.Invoke();
		}
	}

}
