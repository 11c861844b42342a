using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Xunit;

namespace Mirilix.Tests.RevuModelCore
{
    // The document's custom (user-defined) markup columns (041): a column is edited as a copy (Clone) and keyed by its
    // display order; a choice column's options keep at most one default per subject and sort by the header the list
    // was clicked on.
    public class CustomColumnTests
    {
        private static ChoiceItem Item(string pText, string pSubject = "", float pNumber = 0f, bool pDefault = false)
        {
            return new ChoiceItem(pText, pSubject, pNumber != 0f, pNumber, 2, isDefault: pDefault);
        }

        [Fact]
        public void Choice_column_clone_is_an_independent_copy_and_the_key_follows_the_display_order()
        {
            var items = new ChoiceItemCollection { Item("Open"), Item("Closed", pDefault: true) };
            var column = new CustomColumnChoice("Status", 3, ColumnLoadStatus.Loaded, 7,
                ACustomColumnNumeric.NumberFormat.Currency, 2, ACustomColumnNumeric.Currency.Euro, items, true);

            var copy = (CustomColumnChoice)column.Clone();
            copy.ChoiceItems.AddAndUpdate(Item("Rejected", pDefault: true));
            copy.DisplayIndex = 5;

            Assert.Equal(new[] { "Open", "Closed" }, column.ChoiceItems.Select(i => i.Item));
            Assert.True(column.ChoiceItems[1].Default);
            Assert.Equal(new[] { "Open", "Closed", "Rejected" }, copy.ChoiceItems.Select(i => i.Item));
            Assert.Equal(ColumnType.Choice, copy.Type);
            Assert.Equal(ACustomColumnNumeric.Currency.Euro, copy.SelectedCurrency);
            Assert.Equal(7, copy.OriginalIndex);
            Assert.Equal("UserDefined3", column.Key);
            Assert.Equal("UserDefined5", copy.Key);
        }

        [Fact]
        public void A_new_default_clears_the_old_default_of_its_own_subject_only()
        {
            var items = new ChoiceItemCollection { Item("A", "s1", pDefault: true), Item("B", "s2", pDefault: true), Item("C", "s1") };

            items.AddAndUpdate(Item("D", "s1", 4f, pDefault: true));
            Assert.Equal(new[] { "B", "D" }, items.Where(i => i.Default).Select(i => i.Item));
            Assert.Equal(0, items.IndexOf(items.First(i => i.Item == "A")));

            // The replaced slot itself holds the old default: it ends as the new item, the only default of s1.
            items.ReplaceAndUpdateAt(3, Item("E", "s1", pDefault: true));
            Assert.Equal(new[] { "A", "B", "C", "E" }, items.Select(i => i.Item));
            Assert.Equal(new[] { "B", "E" }, items.Where(i => i.Default).Select(i => i.Item));

            // A non-default item leaves the defaults alone; an index outside the list throws.
            items.AddAndUpdate(Item("F", "s2"));
            Assert.Equal(new[] { "B", "E" }, items.Where(i => i.Default).Select(i => i.Item));
            Assert.ThrowsAny<System.ArgumentOutOfRangeException>(() => items.ReplaceAndUpdateAt(9, Item("G", "s3", pDefault: true)));
        }

        [Fact]
        public void Sort_orders_by_the_clicked_header_and_otherwise_puts_defaults_last()
        {
            var items = new ChoiceItemCollection { Item("b", "y", 1f), Item("c", "x", 3f, true), Item("a", "y", 2f) };
            var resets = 0;
            items.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) resets++; };

            items.Sort(CoreLoc.Translated.StrItem);
            Assert.Equal(new[] { "a", "b", "c" }, items.Select(i => i.Item));
            items.Sort(CoreLoc.Translated.StrAutoCompleteCategorySubject);
            Assert.Equal(new[] { "c", "a", "b" }, items.Select(i => i.Item));
            items.Sort(CoreLoc.Translated.StrFieldNumber);
            Assert.Equal(new[] { "b", "a", "c" }, items.Select(i => i.Item));
            items.Sort("no such header");
            Assert.Equal(new[] { "a", "b", "c" }, items.Select(i => i.Item));
            Assert.Equal(4, resets);
        }

        [Fact]
        public void A_precision_change_reaches_each_item_through_its_own_notice_not_the_list()
        {
            var items = new ChoiceItemCollection { Item("a", pNumber: 1.5f), Item("b") };
            var itemNotices = new List<string>();
            foreach (var item in items)
                item.PropertyChanged += (s, e) => itemNotices.Add(((ChoiceItem)s).Item + ":" + e.PropertyName);
            var listEvents = 0;
            items.CollectionChanged += (s, e) => listEvents++;

            items.UpdatePrecision(4);
            items.UpdatePrecision(4);

            Assert.All(items, i => Assert.Equal(4, i.Precision));
            Assert.Equal(new[] { "a:Precision", "b:Precision" }, itemNotices);
            Assert.Equal(0, listEvents);
        }
    }
}
