using System.Data;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>
    /// Asks for a category of a sets template and its filter, new or edited. OK closes only when
    /// both are given and the template's categories and filters stay valid with the entry in
    /// place.
    /// </summary>
    public class DialogNewCategoryViewModel : WindowViewModel
    {
        /// <summary>
        /// The template's categories, column 0 the category and column 1 the filter. It is only
        /// read: the checks run against a copy.
        /// </summary>
        private readonly DataTable _categories;

        public DialogNewCategoryViewModel(DataTable pCategories)
        {
            _categories = pCategories;
            EditIndex = -1;
        }

        public override string Title
        {
            get { return IsInEditMode ? CoreLoc.Translated.StrEditCategory : CoreLoc.Translated.StrNewCategory; }
        }

        public string Category { get; set; }

        public string Filter { get; set; }

        public bool IsInEditMode { get; set; }

        /// <summary>
        /// The row the edited entry replaces.
        /// </summary>
        public int EditIndex { get; set; }

        protected override void OnOkExecute(object arg)
        {
            if (string.IsNullOrEmpty(Category))
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrEmptyCategory, AlertButtons.Ok, AlertIcons.Error);
                return;
            }
            if (string.IsNullOrEmpty(Filter))
            {
                DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrEmptyCategoryFilter, AlertButtons.Ok, AlertIcons.Error);
                return;
            }

            DataTable newTable = _categories.Copy();
            if (IsInEditMode && EditIndex >= 0 && EditIndex < newTable.Rows.Count)
            {
                newTable.Rows[EditIndex][0] = Category;
                newTable.Rows[EditIndex][1] = Filter;
            }
            else
            {
                DataRow newRow = newTable.NewRow();
                newRow[0] = Category;
                newRow[1] = Filter;
                newTable.Rows.Add(newRow);
            }
            if (!PageSetUtilities.ValidateCategories(newTable) || !PageSetUtilities.ValidateFilters(newTable))
            {
                return;
            }
            base.OnOkExecute(arg);
        }
    }
}
