/*
 * Sets up the issues explorer with the issue ID column as its only built-in column. When the ID
 * key is missing from the visible columns, the constructor puts it at the front and saves the list
 * back to the preferences. The ID and title column view models are each created once, on first
 * read, with the shared column commands and their stored preferences.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings
{
    /// <summary>
    /// View model for the view containing issues on the studio project
    /// dashboard.
    /// </summary>
    public class IssuesExplorerViewModel : ExplorerViewModel
    {
        private readonly Lazy<IExplorerColumnViewModel> _idColumn;
        private readonly Lazy<IExplorerColumnViewModel> _titleColumn;

        private IStudioProject _project;

        public IssuesExplorerViewModel(IExplorerPreferences pExplorerPreferences, IStudioProject pProject)
            : base(pExplorerPreferences)
        {
            _project = pProject;

            _idColumn = new Lazy<IExplorerColumnViewModel>(CreateIdColumn);
            _titleColumn = new Lazy<IExplorerColumnViewModel>(CreateTitleColumn);

            // If ID column is missing, insert it.
            if (!VisibleColumns.Contains(ColumnKeys.IssueId))
            {
                VisibleColumns.Insert(0, ColumnKeys.IssueId);
                // Writing the list back keeps the stored preferences in step with the inserted
                // column.
                Preferences.VisibleColumns = VisibleColumns;
            }
        }

        public IExplorerColumnViewModel IdColumn => _idColumn.Value;

        public IExplorerColumnViewModel TitleColumn => _titleColumn.Value;

        /// <summary>
        /// Only the ID column is returned; the title column is built only if TitleColumn is read.
        /// </summary>
        protected override IList<IExplorerColumnViewModel> CreateColumns()
            => new[] { IdColumn };

        protected virtual IExplorerColumnViewModel CreateIdColumn()
        {
            var column = new IssueIdColumnViewModel()
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);

            return column;
        }

        protected virtual IExplorerColumnViewModel CreateTitleColumn()
        {
            var column = new IssueTitleColumnViewModel()
            {
                ClickCommand = ColumnClickCommand,
                ContextMenuCommand = ColumnContextMenuCommand
            };

            LoadColumnPreferences(column);

            return column;
        }
    }
}
