/*
 * Explorer view model for one project's issues that builds the issue columns, the menus and the
 * search predicate, and opens an issue's web page on double-click. Columns are wrapped in Lazy
 * fields and made the first time their properties are read, which CreateColumns triggers, and each
 * column loads saved preferences. The constructor creates the filter set from the project's user
 * id and issue cache and registers its individual filters with the base explorer. The same filter
 * set is also the only item of the layouts menu. GetFilter snapshots the search text and matches
 * it against each issue's number and title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Diagnostics;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;

using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class IssuesExplorerViewModel : ExplorerViewModel
   {
      #region Initializers

      /// <summary>
      /// Public construction for explorer view model.
      /// </summary>
      /// <param name="pExplorerPreferences">the explorer preferences</param>
      /// <param name="pProjectViewModel">the project view model</param>
      /// <param name="activity">the issues activity</param>
      /// <param name="menuFactory">the menu item factory</param>
      public IssuesExplorerViewModel(IExplorerPreferences pExplorerPreferences, IStudioProjectViewModel pProjectViewModel, IIssuesActivityViewModel activity, IIssuesMenuItemFactory menuFactory) :
          base(pExplorerPreferences)
      {
         // All three dependencies are required; a null throws before any column or filter is set
         // up.
         ProjectViewModel = pProjectViewModel ?? throw new ArgumentNullException(nameof(pProjectViewModel));
         Activity         = activity          ?? throw new ArgumentNullException(nameof(activity));
         _menuFactory     = menuFactory       ?? throw new ArgumentNullException(nameof(menuFactory));

         ContextMenuCommand = new RelayCommand<object>(OnContextMenuExecute);

         // Creation is deferred until first access; each creator then reads ColumnClickCommand,
         // ColumnContextMenuCommand and stored preferences.
         _numberColumn   = new Lazy<IExplorerColumnViewModel>(CreateNumberColumn);
         _titleColumn    = new Lazy<IExplorerColumnViewModel>(CreateTitleColumn);
         _assigneeColumn = new Lazy<IExplorerColumnViewModel>(CreateAssigneeColumn);
         _statusColumn   = new Lazy<IExplorerColumnViewModel>(CreateStatusColumn);
         _priorityColumn = new Lazy<IExplorerColumnViewModel>(CreatePriorityColumn);
         _dueDateColumn  = new Lazy<IExplorerColumnViewModel>(CreateDueDateColumn);

         // The issue number column is forced into the visible set at the front, even when saved
         // preferences left it out.
         if (!VisibleColumns.Contains(ColumnKeys.IssueNumber))
         {
            VisibleColumns.Insert(0, ColumnKeys.IssueNumber);
         }

         // Built from the project's user id and issue cache, so UserId must hold a value when the
         // explorer is constructed.
         _filters = new Issues.IssuesFiltersViewModel(pProjectViewModel.Project.UserId.Value, pProjectViewModel.Project.IssueCache);
         _filters.FilterToggle = true;

         AddFilter(_filters.AssignedToMeFilter);
         AddFilter(_filters.OverdueReverseFilter);
         AddFilter(_filters.ClosedReverseFilter);
         AddFilter(_filters.PriorityFilters);
         AddFilter(_filters.StatusFilters);
         AddFilter(_filters.TagFilters);
      }

      #endregion

      #region Properties

      /// <summary>
      /// The project covered by this explorer.
      /// </summary>
      public IStudioProjectViewModel ProjectViewModel { get; }

      /// <summary>
      /// The project covered by this explorer.
      /// </summary>
      public IStudioProject Project => ProjectViewModel.Project;

      /// <inheritdoc />
      public override IBBCommand ContextMenuCommand { get; }

      /// <summary>
      /// The issues activity with which this explorer is associated.
      /// </summary>
      public IIssuesActivityViewModel Activity { get; }

      /// <summary>
      /// The issue number column.
      /// </summary>
      public IExplorerColumnViewModel NumberColumn => _numberColumn.Value;

      /// <summary>
      /// The issue title column.
      /// </summary>
      public IExplorerColumnViewModel TitleColumn => _titleColumn.Value;

      /// <summary>
      /// The issue assignee column.
      /// </summary>
      public IExplorerColumnViewModel AssigneeColumn => _assigneeColumn.Value;

      /// <summary>
      /// The issue major status column.
      /// </summary>
      public IExplorerColumnViewModel StatusColumn => _statusColumn.Value;

      /// <summary>
      /// The issue priority column.
      /// </summary>
      public IExplorerColumnViewModel PriorityColumn => _priorityColumn.Value;

      /// <summary>
      /// The issue due date column.
      /// </summary>
      public IExplorerColumnViewModel DueDateColumn => _dueDateColumn.Value;

      /// <summary>
      /// The collection of filters for this explorer.
      /// </summary>
      public Issues.IIssuesFiltersViewModel Filters => _filters;

      #endregion

      #region Methods

      protected override ActionMenuViewModel CreateActionMenu()
      {
         // Starts from the base menu and replaces its items with refresh, new issue and download
         // entries from the factory.
         var actionMenu = base.CreateActionMenu();
         actionMenu.Items = new IMenuItemViewModel[] {
            _menuFactory.CreateRefresh(),
            _menuFactory.CreateNewIssue(this),
            _menuFactory.CreateDownload(this),
         };

         return actionMenu;
      }

      protected virtual void OnContextMenuExecute(object obj)
      {
         // Only menu-opened events carry an item list to fill; any other argument is ignored.
         var e = obj as MenuOpenedEventArgs;
         if (e == null)
         {
            return;
         }

         var items = CreateContextMenuItems();
         e.Items = items.Trim();
      }

      protected override void OnDoubleClickExecute(object obj)
      {
         // Double-clicks on anything other than an issue item do nothing.
         if ((obj as IIssueItemViewModel) is not { } issue)
         {
            return;
         }

         // The detail page address is built from the project's short guid and the issue id, then
         // opened through the project view model.
         var url = ProjectViewModel.Project.GetUwaFactory().GetIssueDetailUrl(Project.Info.ShortGuid, issue.Issue.Id);
         ProjectViewModel.OpenWebPage(url);
      }

      protected virtual IList<IMenuItemViewModel> CreateContextMenuItems()
      {
         // Virtual so subclasses can extend the list; this class offers a single open-issue entry.
         return new List<IMenuItemViewModel> {
            new Issues.MenuItems.OpenIssueMenuItemViewModel(ProjectViewModel, this),
         };
      }

      protected override ActionMenuViewModel CreateLayoutsActionMenu()
      {
         // Built as a new menu rather than from the base layouts menu, with the whole filter set
         // as its single item.
         var filterActionMenu = new ActionMenuViewModel();
         filterActionMenu.Items = new IMenuItemViewModel[] {
            _filters,
         };

         return filterActionMenu;
      }

      protected override IList<IExplorerColumnViewModel> CreateColumns()
      {
         // Reading each property forces its Lazy column to be created; the array lists number,
         // title, assignee, status, priority and due date in that order.
         return new IExplorerColumnViewModel[] {
            NumberColumn,
            TitleColumn,
            AssigneeColumn,
            StatusColumn,
            PriorityColumn,
            DueDateColumn,
         };
      }

      public override Func<IStudioItemViewModel, bool> GetFilter()
      {
         // Trimmed once when the predicate is built, so later edits need a new GetFilter call.
         // Null or all-blank text leaves every item visible.
         var searchText = SearchText?.Trim();

         return item => {
            if (string.IsNullOrEmpty(searchText))
            {
               return true;
            }

            // While a search is active, items that are not issues never match.
            if ((item as IIssueItemViewModel) is not { } issue)
            {
               return false;
            }

            // Case-insensitive substring match, tried on the number before the title. Example:
            // typing " 12 " searches for "12", which matches the number "A-120" or a title
            // containing "12px".
            var index = issue.Number.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
               return true;
            }

            index = issue.Title.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
               return true;
            }

            return false;
         };
      }

      /// <summary>
      /// Each column creator wires the shared column click and context menu commands, then applies
      /// stored preferences before the column is returned. The creators are virtual so a subclass
      /// can supply another column type.
      /// </summary>
      protected virtual IExplorerColumnViewModel CreateNumberColumn()
      {
         var column = new IssueNumberColumnViewModel() {
            ClickCommand = ColumnClickCommand,
            ContextMenuCommand = ColumnContextMenuCommand,
         };
         LoadColumnPreferences(column);
         return column;
      }

      protected virtual IExplorerColumnViewModel CreateTitleColumn()
      {
         var column = new IssueTitleColumnViewModel() {
            ClickCommand = ColumnClickCommand,
            ContextMenuCommand = ColumnContextMenuCommand,
         };
         LoadColumnPreferences(column);
         return column;
      }

      protected virtual IExplorerColumnViewModel CreateAssigneeColumn()
      {
         var column = new IssueAssigneeColumnViewModel() {
            ClickCommand = ColumnClickCommand,
            ContextMenuCommand = ColumnContextMenuCommand,
         };
         LoadColumnPreferences(column);
         return column;
      }

      protected virtual IExplorerColumnViewModel CreateStatusColumn()
      {
         var column = new IssueStatusColumnViewModel() {
            ClickCommand = ColumnClickCommand,
            ContextMenuCommand = ColumnContextMenuCommand,
         };
         LoadColumnPreferences(column);
         return column;
      }

      protected virtual IExplorerColumnViewModel CreatePriorityColumn()
      {
         var column = new IssuePriorityColumnViewModel() {
            ClickCommand = ColumnClickCommand,
            ContextMenuCommand = ColumnContextMenuCommand,
         };
         LoadColumnPreferences(column);
         return column;
      }

      protected virtual IExplorerColumnViewModel CreateDueDateColumn()
      {
         var column = new IssueDueDateColumnViewModel() {
            ClickCommand = ColumnClickCommand,
            ContextMenuCommand = ColumnContextMenuCommand,
         };
         LoadColumnPreferences(column);
         return column;
      }

      #endregion

      #region Fields

      /// <summary>
      /// These fields stay unevaluated until a column property or CreateColumns reads them.
      /// </summary>
      private readonly Lazy<IExplorerColumnViewModel> _numberColumn;
      private readonly Lazy<IExplorerColumnViewModel> _titleColumn;
      private readonly Lazy<IExplorerColumnViewModel> _assigneeColumn;
      private readonly Lazy<IExplorerColumnViewModel> _statusColumn;
      private readonly Lazy<IExplorerColumnViewModel> _priorityColumn;
      private readonly Lazy<IExplorerColumnViewModel> _dueDateColumn;
      /// <summary>
      /// Held as the concrete filter set type so the constructor can set FilterToggle and reach
      /// each filter; outside code sees it through the interface.
      /// </summary>
      private readonly Issues.IssuesFiltersViewModel  _filters;
      private readonly IIssuesMenuItemFactory         _menuFactory;

      #endregion
   }
}
