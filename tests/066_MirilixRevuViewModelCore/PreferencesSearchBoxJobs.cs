using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.MarkupColumns;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The preferences dialog's search box (SearchBoxWithDropDownViewModel): typed text lists the settings whose words start
    // with it, alphabetically; text with a space matches anywhere in the name; no match or no text closes the list;
    // picking an entry closes the list and tells the dialog.
    public class PreferencesSearchBoxJobs
    {
        [Fact]
        public void Typed_text_lists_the_matching_settings_and_picking_one_tells_the_dialog()
        {
            var search = new SearchBoxWithDropDownViewModel
            {
                AllItems = new List<AutoCompleteDropdownItem<object>>
                {
                    new AutoCompleteDropdownItem<object>("Servers", "Current Server"),
                    new AutoCompleteDropdownItem<object>("Markup", "Snap to Content"),
                    new AutoCompleteDropdownItem<object>("Markup", "Show Markup Snaps"),
                    new AutoCompleteDropdownItem<object>("General", "Recent Files"),
                }
            };
            var picked = 0;
            search.OnSearchItemSelected += () => picked++;

            search.OnTextChangedCommand.Execute("sn");
            Assert.True(search.IsDropdownOpen);
            Assert.Equal(new[] { "Show Markup Snaps", "Snap to Content" }, search.DropdownCollection.Select(i => i.DisplayValue).ToArray());

            search.OnTextChangedCommand.Execute("nap");
            Assert.Empty(search.DropdownCollection);
            Assert.False(search.IsDropdownOpen);

            search.OnTextChangedCommand.Execute("nap ");
            Assert.Equal(new[] { "Snap to Content" }, search.DropdownCollection.Select(i => i.DisplayValue).ToArray());
            Assert.True(search.IsDropdownOpen);

            search.SelectItemCommand.Execute(search.DropdownCollection.First());
            Assert.False(search.IsDropdownOpen);
            Assert.Equal(1, picked);

            search.OnTextChangedCommand.Execute("");
            Assert.Empty(search.DropdownCollection);
            Assert.False(search.IsDropdownOpen);
        }
    }
}
