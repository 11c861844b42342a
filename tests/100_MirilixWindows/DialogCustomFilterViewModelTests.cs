extern alias revu100;
using System.Linq;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Utilities.Collections;
using revu100::Mirilix.Windows.Dialogs.Markup.Filter;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The markups list's custom filter dialog: a saved filter reopens as one row per condition,
    // joined as it was saved, and a comparison of numbers can be confirmed only with a number.
    public class DialogCustomFilterViewModelTests
    {
        [Fact]
        public void A_saved_filter_reopens_as_its_rows_joined_by_or_and_and()
        {
            var saved = new MarkupFilter();
            var either = new FilterAndCondition(MarkupFilterTestEnum.Contains, "Smith");
            either.AddCondition(new FilterCondition(MarkupFilterTestEnum.BeginsWith, "Jo"));
            saved.AddCondition(either);
            saved.AddCondition(new FilterAndCondition(MarkupFilterTestEnum.NotEquals, "Admin"));
            var column = new MarkupListColumnDefinition("Author", MarkupListColumnType.Text, "Author");

            var dialog = new DialogCustomFilterViewModel(saved, new RangeObservableCollection<FilterViewModel>(), column);

            Assert.Equal(3, dialog.Items.Count);
            Assert.Equal(MarkupFilterTestEnum.Contains, ((CustomFilterRule)dialog.Items[0].SelectedFilterRule).Filter);
            Assert.Equal("Smith", dialog.Items[0].InputValue);
            Assert.True(dialog.Items[0].IsOrChecked);
            Assert.Equal(MarkupFilterTestEnum.BeginsWith, ((CustomFilterRule)dialog.Items[1].SelectedFilterRule).Filter);
            Assert.True(dialog.Items[1].IsAndChecked);
            Assert.Equal("Admin", dialog.Items[2].InputValue);
            Assert.Null(dialog.Items[2].IsAndChecked);
            Assert.Null(dialog.Items[2].IsOrChecked);
        }

        [Theory]
        [InlineData("Count", MarkupListColumnType.Number, MarkupFilterTestEnum.GreaterThan, "many")]
        [InlineData("Length", MarkupListColumnType.Measure, MarkupFilterTestEnum.LessThan, "")]
        public void A_comparison_of_numbers_is_confirmed_only_with_a_number(string pName, MarkupListColumnType pType, MarkupFilterTestEnum pRule, string pNotANumber)
        {
            var column = new MarkupListColumnDefinition(pName, pType, pName);
            var dialog = new DialogCustomFilterViewModel(null, new RangeObservableCollection<FilterViewModel>(), column);
            CustomFilterCondition row = Assert.Single(dialog.Items);

            row.SelectedFilterRule = dialog.FilterRules.OfType<CustomFilterRule>().First(r => r.Filter == pRule);
            row.InputValue = pNotANumber;
            Assert.False(dialog.OkCommand.CanExecute(null));

            row.InputValue = "12";
            Assert.True(dialog.OkCommand.CanExecute(null));
        }
    }
}
