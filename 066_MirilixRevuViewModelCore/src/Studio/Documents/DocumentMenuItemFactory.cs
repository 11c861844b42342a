/*
 * Creates the view models for the document explorer's menu entries, and each call returns a new
 * instance. Most entries receive the project view model and document selection context held here,
 * so they all act on one project and one selection. The add-actions and more-actions hosts receive
 * the factory itself, which lets their submenus ask it for further entries. The collapse, expand,
 * command, filter, filter submenu and sort entries are built only from the caller's arguments and
 * use none of the stored state.
 */
using System;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
	/// <summary>
	/// Both fields are set once in the constructor, so items created at different times share the
	/// same project and selection objects.
	/// </summary>
	public class DocumentMenuItemFactory : IDocumentMenuItemFactory
	{
		private readonly IStudioProjectViewModel _projectViewModel;
		private readonly IDocumentItemSelectionContext _selectionContext;

		/// <summary>
		/// Rejects null arguments up front, so the shared project and selection handed to later
		/// items are never null.
		/// </summary>
		public DocumentMenuItemFactory(IStudioProjectViewModel projectViewModel, IDocumentItemSelectionContext selectionContext)
		{
			_projectViewModel = projectViewModel ?? throw new ArgumentNullException(nameof(projectViewModel));
			_selectionContext = selectionContext ?? throw new ArgumentNullException(nameof(selectionContext));
		}

		/// <summary>
		/// Passes this factory so the host's submenu can call back into the Create methods below.
		/// The returned item keeps a reference to the factory.
		/// </summary>
		public IMenuItemViewModel CreateAddActions()
		{
			return new DocumentAddActionMenuItemViewModel(this, _selectionContext);
		}

		/// <summary>
		/// Same pattern as CreateAddActions: the more-actions host gets access to the rest of the
		/// factory.
		/// </summary>
		public IMenuItemViewModel CreateMoreActions()
		{
			return new DocumentMoreActionMenuItemViewModel(this, _selectionContext);
		}

		public IMenuItemViewModel CreateAddToExistingSessionSubMenu()
		{
			return new AddToExistingSessionSubMenuViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateAddToNewSession()
		{
			return new AddToNewSessionMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateCheckIn()
		{
			return new CheckInMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateCheckOut()
		{
			return new CheckOutMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		/// <summary>
		/// Takes the tree root and preferences from the caller instead of the stored project, so it
		/// can target any collection.
		/// </summary>
		public IMenuItemViewModel CreateCollapseAll(IDocumentCollectionViewModel root, INavigationPreferences preferences)
		{
			return new CollapseAllMenuItemViewModel(root, preferences);
		}

		/// <summary>
		/// Wraps any named command. The stored project and selection play no part.
		/// </summary>
		public IMenuItemViewModel CreateCommand(string name, IBBCommand command)
		{
			return new CommandMenuItemViewModel(name, command);
		}

		public IMenuItemViewModel CreateCopy()
		{
			return new CopyMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateCut()
		{
			return new CutMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateDelete()
		{
			// The type built here is DeleteItemMenuItemViewModel, whose name differs from this
			// method's.
			return new DeleteItemMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateDiscardChanges()
		{
			return new DiscardChangesMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateDownload()
		{
			return new DownloadMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateEditOffline()
		{
			return new EditOfflineMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateEmptyNewFolder()
		{
			return new EmptyNewFolderMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateEmptyUploadFiles()
		{
			return new EmptyUploadFilesMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateEmptyUploadFolder()
		{
			return new EmptyUploadFolderMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		/// <summary>
		/// The created item throws ArgumentNullException for a null root but accepts null
		/// preferences.
		/// </summary>
		public IMenuItemViewModel CreateExpandAll(IDocumentCollectionViewModel root, INavigationPreferences preferences)
		{
			return new ExpandAllMenuItemViewModel(root, preferences);
		}

		/// <summary>
		/// The created item reads the filter's IsSelected once when built, so its check mark
		/// matches the filter at that moment.
		/// </summary>
		public IMenuItemViewModel CreateFilter(IExplorerFilterViewModel filter)
		{
			return new FilterMenuItemViewModel(filter);
		}

		/// <summary>
		/// The submenu builds one FilterMenuItemViewModel per filter each time it opens, without
		/// going through this factory.
		/// </summary>
		public IMenuItemViewModel CreateFilterSubMenu(IExplorerFilterCollectionViewModel filters)
		{
			return new FilterSubMenuItemViewModel(filters);
		}

		public IMenuItemViewModel CreateInvite()
		{
			return new InviteMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateJoinSession()
		{
			return new JoinSessionMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateMove()
		{
			return new MoveMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		/// <summary>
		/// NewFolderAction and NewFolder are separate item types. The action variant is disabled
		/// unless the current folder is a DirectoryViewModel.
		/// </summary>
		public IMenuItemViewModel CreateNewFolderAction()
		{
			return new NewFolderActionMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateNewFolder()
		{
			return new NewFolderMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateOpenFile()
		{
			return new OpenFileMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateOpenProjectCopy()
		{
			return new OpenProjectCopyMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreatePaste()
		{
			return new PasteMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateProperties()
		{
			return new PropertiesMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateRefresh()
		{
			return new RefreshMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateRename()
		{
			// The type built here is RenameItemMenuItemViewModel, whose name differs from this
			// method's.
			return new RenameItemMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateReplaceFile()
		{
			return new ReplaceFileMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateRevertChanges()
		{
			return new RevertChangesMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateRevisionHistory()
		{
			return new RevisionHistoryMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateRevokeCheckout()
		{
			return new RevokeCheckoutMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateSaveAs()
		{
			return new SaveAsMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		/// <summary>
		/// Returns a ShareLinkMenuItemViewModel, so search for that type when tracing the Share
		/// entry.
		/// </summary>
		public IMenuItemViewModel CreateShare()
		{
			return new ShareLinkMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateShowCheckoutReviewAction()
		{
			return new ShowCheckoutReviewActionMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateShowCheckoutReview()
		{
			return new ShowCheckoutReviewMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateShowSessions()
		{
			return new ShowSessionsMenuItemViewModel(_projectViewModel, _selectionContext);
		}
		/// <summary>
		/// Uses the caller's column and click callback instead of the stored state, and passes
		/// onColumnClicked through unchanged.
		/// </summary>
		public IMenuItemViewModel CreateSort(IExplorerColumnViewModel column, Action<object> onColumnClicked)
		{
			return new SortMenuItemViewModel(column, onColumnClicked);
		}

		public IMenuItemViewModel CreateSync()
		{
			return new SyncMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateUndoCheckout()
		{
			return new UndoCheckoutMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateUpdateServerCopy()
		{
			return new UpdateServerCopyMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		/// <summary>
		/// Upload files and upload folder each come in an action variant and a plain variant, and
		/// all four are built from the same shared project and selection.
		/// </summary>
		public IMenuItemViewModel CreateUploadFilesAction()
		{
			return new UploadFilesActionMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateUploadFiles()
		{
			return new UploadFilesMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateUploadFolderAction()
		{
			return new UploadFolderActionMenuItemViewModel(_projectViewModel, _selectionContext);
		}

		public IMenuItemViewModel CreateUploadFolder()
		{
			return new UploadFolderMenuItemViewModel(_projectViewModel, _selectionContext);
		}
	}
}
