using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Tabs.Search
{
    /// <summary>
    /// The search tab's drop-down of actions on the checked or selected results, built from its view
    /// model each time it opens: the markup and link actions (bookmark and redaction only where the
    /// view model shows them), and the count measures, the five built-in shapes and the tool chests'
    /// count tools under their headers, filtered by the text typed above them. An item is enabled
    /// as its command can execute.
    /// </summary>
    public class SearchActionDropDown : ToolStripDropDown
    {
        private readonly SearchActionsDropDownViewModel _viewModel;
        private readonly ToolStripMenuItem _countMenu;
        private readonly ToolStripTextBox _countSearch;

        public SearchActionDropDown(SearchActionsDropDownViewModel pViewModel)
        {
            _viewModel = pViewModel;
            _countMenu = new ToolStripMenuItem();
            _countSearch = new ToolStripTextBox();
            _countSearch.TextChanged += (s, e) =>
            {
                _viewModel.SearchText = _countSearch.Text;
                BuildCountItems();
            };
            Opening += (s, e) => BuildItems();
        }

        private void BuildItems()
        {
            Items.Clear();
            Items.Add(ActionItem(_viewModel.StrApplyHyperlink, _viewModel.ApplyHyperlink));
            if (_viewModel.ApplyBookmarkVisible)
                Items.Add(ActionItem(_viewModel.StrApplyBookmark, _viewModel.ApplyBookmark));
            if (_viewModel.MarkForRedactionVisible)
                Items.Add(ActionItem(_viewModel.StrMarkForRedaction, _viewModel.ApplyMarkForRedaction));
            Items.Add(new ToolStripSeparator());
            Items.Add(ActionItem(_viewModel.StrApplyHighlight, _viewModel.ApplyHighlight));
            Items.Add(ActionItem(_viewModel.StrApplyUnderline, _viewModel.ApplyUnderline));
            Items.Add(ActionItem(_viewModel.StrApplySquiggly, _viewModel.ApplySquiggly));
            Items.Add(ActionItem(_viewModel.StrApplyStrikethrough, _viewModel.ApplyStrikethrough));
            Items.Add(new ToolStripSeparator());
            _countMenu.Text = _viewModel.StrApplyCountMeasure;
            _countMenu.Enabled = _viewModel.CanCreateMeasure;
            BuildCountItems();
            Items.Add(_countMenu);
        }

        private void BuildCountItems()
        {
            _countMenu.DropDownItems.Clear();
            _countMenu.DropDownItems.Add(ActionItem(CoreLoc.Translated.StrCheckmark, _viewModel.ApplyDefaultCountCheckMark));
            _countMenu.DropDownItems.Add(ActionItem(CoreLoc.Translated.StrTriangle, _viewModel.ApplyDefaultCountTriangle));
            _countMenu.DropDownItems.Add(ActionItem(CoreLoc.Translated.StrSquare, _viewModel.ApplyDefaultCountSquare));
            _countMenu.DropDownItems.Add(ActionItem(CoreLoc.Translated.StrCircle, _viewModel.ApplyDefaultCountCircle));
            _countMenu.DropDownItems.Add(ActionItem(CoreLoc.Translated.StrDiamond, _viewModel.ApplyDefaultCountDiamond));
            _countMenu.DropDownItems.Add(new ToolStripSeparator());
            _countMenu.DropDownItems.Add(_countSearch);
            foreach (IMeasureCountItem countItem in _viewModel.MeasureCountItems)
            {
                if (countItem is SearchActionMeasureCountHeader header)
                {
                    _countMenu.DropDownItems.Add(new ToolStripLabel(header.Name));
                }
                else if (countItem is SearchActionMeasureCount count)
                {
                    ToolStripMenuItem item = ActionItem(count.Subject, count.ApplyCountCommand);
                    item.Image = count.Image;
                    _countMenu.DropDownItems.Add(item);
                }
            }
        }

        private static ToolStripMenuItem ActionItem(string pText, IBBCommand pCommand)
        {
            var item = new ToolStripMenuItem(pText) { Enabled = pCommand.CanExecute(null) };
            item.Click += (s, e) => pCommand.Execute(null);
            return item;
        }
    }
}
