/*
 * Defines the common shape of items in the studio tree, namely names, icons, creation data, a
 * parent link, an open command, and events for opening and child changes. It also provides
 * extension methods that walk up the parent chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;

namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces
{
	public interface IStudioItemViewModel : IViewModel
	{
		#region Properties

		#region Public Properties

		string Name { get; }

		string CleanName { get; }

		string ToolTip { get; }

		INotifyTask<string> Icon { get; }

		INotifyTask<string> LargeIcon { get; }

		DateTime Created { get; }

		string CreatedBy { get; }

		IStudioItemViewModel Parent { get; set; }

		IBBCommand OpenCommand { get; }

		#endregion //Public Properties

		#endregion //Properties

		#region Events

		event EventHandler<StudioItemEventArgs> Opened;

		event EventHandler<StudioItemChildEventArgs> ChildAdded;

		event EventHandler<StudioItemChildEventArgs> ChildRemoved;

		event EventHandler<StudioItemEventArgs> ChildrenReset;

		#endregion //Events
	}

	public static class IStudioItemViewModelExtensions
	{
		#region Methods

		/// <summary>
		/// Starts at the parent, so the item itself is excluded. The walk is lazy and follows
		/// Parent until null; for example, C under B under A yields B, then A.
		/// </summary>
		public static IEnumerable<IStudioItemViewModel> GetAncestors(this IStudioItemViewModel pItem)
		{
			IStudioItemViewModel parent = pItem.Parent;

			while (parent != null)
			{
				yield return parent;

				parent = parent.Parent;
			}
		}

		public static IEnumerable<IStudioItemViewModel> GetAncestorsAndSelf(this IStudioItemViewModel pItem)
		{
			while (pItem != null)
			{
				yield return pItem;

				pItem = pItem.Parent;
			}
		}

		public static T FindAncestor<T>(this IStudioItemViewModel pItem)
			where T : class, IStudioItemViewModel
		{
			// Returns the nearest ancestor of type T, excluding the item itself, or null when none
			// matches.
			return pItem.GetAncestors().FirstOrDefault(i => i is T) as T;
		}

		#endregion //Methods
	}
}
