/*
 * Base class for menu items that act on selected drawings. It keeps the project and selection
 * context given at construction and narrows the current selection to drawing items. It also offers
 * event subscriptions for online state, selection and permission changes; each handler asks the
 * command to re-check whether it can run, on the main thread. The constructor subscribes to none
 * of these events, so each subclass must call the Add helpers it needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
	using EventArgs = System.EventArgs;
	public class ADrawingMenuItemViewModel : AMenuItemViewModel
	{
		/// <summary>
		/// Both arguments are required; everything else in the class reads them.
		/// </summary>
		public ADrawingMenuItemViewModel(IStudioProjectViewModel pProject, IStudioItemSelectionContext pSelectionContext)
		{
			if(pProject == null)
			{
				throw new ArgumentNullException(nameof(pProject));
			}

			if(pSelectionContext == null)
			{
				throw new ArgumentNullException(nameof(pSelectionContext));
			}

			Project = pProject;
			SelectionContext = pSelectionContext;
		}

		public IStudioProjectViewModel Project { get; }

		public IStudioItemSelectionContext SelectionContext { get; }

		public override bool IsVisibleWhenDisabled => false;

		/// <summary>
		/// Returns an array of the selected items that implement IDrawingItemViewModel, possibly
		/// empty. The null branch cannot be reached in practice, because the constructor rejects a
		/// null context and the property is get-only.
		/// </summary>
		public IReadOnlyList<IStudioItemViewModel> GetSelectedDrawingItems()
		{
			var selectionContext = SelectionContext;
			if(selectionContext == null)
			{
				return null;
			}

			return selectionContext.GetSelectedItems().OfType<IDrawingItemViewModel>().ToArray();
		}

		/// <summary>
		/// Reaches through the wrapped project model, so Project.Project must be non-null when a
		/// subclass calls this.
		/// </summary>
		protected void AddProjectIsOnlineChangedHandler()
		{
			Project.Project.OnlineChanged += OnProjectIsOnlineChanged;
		}

		protected void AddSelectionContextChangedHandler()
		{
			SelectionContext.SelectionChanged += OnSelectionChangedChanged;
		}

		protected void AddPermissionsChangedHandler()
		{
			Project.Project.ProjectModulePermissionsProvider.PermissionsChanged += OnPermissionsChanged;
		}

		/// <summary>
		/// The handlers are virtual, so subclasses can also raise property changes, as the audit
		/// item does for IsVisible.
		/// </summary>
		protected virtual void OnProjectIsOnlineChanged(object sender, EventArgs e)
		{
			MainThreadInvoker.BeginInvoke(() => Command.RaiseCanExecuteChanged());
		}

		protected virtual void OnSelectionChangedChanged(object sender, EventArgs e)
		{
			MainThreadInvoker.BeginInvoke(() => Command.RaiseCanExecuteChanged());
		}

		protected virtual void OnPermissionsChanged(object sender, EventArgs eventArgs)
		{
			MainThreadInvoker.BeginInvoke(() => Command.RaiseCanExecuteChanged());
		}
	}
}
