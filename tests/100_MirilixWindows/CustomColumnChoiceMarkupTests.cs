extern alias revu100;
using System.Collections.Generic;
using System.Linq;
using revu100::Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // A choice column's option list: a saved list reopens with one default per subject and is
    // written back under the same keys; the duplicate check leaves out the item being edited.
    public class CustomColumnChoiceMarkupTests
    {
        private static Dictionary<string, string> SavedList()
        {
            return new Dictionary<string, string>
            {
                ["ItemCount"] = "3",
                ["DefaultValue"] = "Open",
                ["Item#0"] = "Open",
                ["Item#1"] = "Closed",
                ["Subject#1"] = "Review",
                ["Number#1"] = "2.5",
                ["Default#1"] = "Closed",
                ["Item#2"] = "Void",
                ["Subject#2"] = "Review",
            };
        }

        [Fact]
        public void A_saved_list_reopens_and_is_written_back_with_one_default_per_subject()
        {
            var choice = new CustomColumnChoiceMarkup(SavedList(), null, null);

            Assert.Equal(new[] { "Open", "Closed", "Void" }, choice.ChoiceItems.Select(i => i.Item));
            Assert.Equal(new[] { true, true, false }, choice.ChoiceItems.Select(i => i.Default));
            Assert.Equal("2.5", choice.ChoiceItems[1].NumericValue);

            choice.ClearDefault("Review");
            choice.ChoiceItems[2].Default = true;
            var data = new Dictionary<string, string> { ["Default#1"] = "Closed" };
            Assert.True(choice.SaveChoiceData(data));

            Assert.Equal("3", data["ItemCount"]);
            Assert.Equal("Open", data["DefaultValue"]);
            Assert.False(data.ContainsKey("Default#1"));
            Assert.Equal("Void", data["Default#2"]);
            Assert.Equal("Review", data["Subject#1"]);
            Assert.Equal("2.5", data["Number#1"]);
            Assert.False(data.ContainsKey("Subject#0"));
            Assert.Equal("Normal", data["Format"]);
        }

        [Fact]
        public void The_item_being_edited_is_left_out_of_the_duplicates()
        {
            var choice = new CustomColumnChoiceMarkup(SavedList(), null, null);

            var duplicates = choice.GetDuplicateHash("Closed");

            Assert.Equal(new[] { "Open", "Void" }, duplicates.OrderBy(x => x));
        }
    }
}
