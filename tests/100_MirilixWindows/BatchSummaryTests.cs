extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Graphics;
using Newtonsoft.Json;
using revu100::Mirilix.Windows.Dialogs.BatchSummary;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The markup summary's column list (which columns the report shows, and in which order) and its
    // configuration file (columns with their filters and the sorts, saved and loaded as JSON).
    public class BatchSummaryTests : IDisposable
    {
        private readonly string m_sFile = Path.Combine(Path.GetTempPath(), "summary-" + Guid.NewGuid().ToString("N") + ".bcf");

        public void Dispose()
        {
            if (File.Exists(m_sFile)) File.Delete(m_sFile);
        }

        private static BatchSummaryColumnItem Column(BatchSummaryColumnsViewModel pVm, string pName, bool pChecked)
        {
            var definition = new MarkupListColumnDefinition(pName, MarkupListColumnType.Text, pName);
            var item = new BatchSummaryColumnItem(pName, "sample", BatchSummaryColumnItem.GetColumnType(definition), "TextBlock", pName, pChecked, BBColor.White, null, definition);
            item.PropertyChanged += pVm.ColumnItem_PropertyChanged;
            return item;
        }

        [Fact]
        public void AllColumnsCheckedFollowsTheItemsAndChecksThemAll()
        {
            var vm = new BatchSummaryColumnsViewModel();
            vm.SetColumns(new List<BatchSummaryColumnItem> { Column(vm, "Subject", true), Column(vm, "Author", false), Column(vm, "Date", true) });
            vm.UpdateAllColumnsChecked();
            Assert.False(vm.AllColumnsChecked);

            vm.AllColumnsChecked = true;
            Assert.All(vm.ColumnItems, c => Assert.True(c.IsChecked));

            vm.ColumnItems[1].IsChecked = false;
            Assert.False(vm.AllColumnsChecked);
            Assert.True(vm.ColumnItems[0].IsChecked);
        }

        [Fact]
        public void OrderColumnsPacksTheNamedColumnsToTheFront()
        {
            var vm = new BatchSummaryColumnsViewModel();
            vm.SetColumns(new List<BatchSummaryColumnItem> { Column(vm, "A", true), Column(vm, "B", true), Column(vm, "C", true) });

            vm.OrderColumns(new List<string> { "C", "X", "A" });

            Assert.Equal(new[] { "C", "A", "B" }, vm.ColumnItems.Select(c => c.Name));
        }

        [Fact]
        public void ConfigurationKeepsFilterValuesOfTheirKindThroughTheFile()
        {
            var date = new DateTime(2024, 3, 5, 14, 30, 0);
            var dateFilter = new MarkupFilter();
            dateFilter.AddCondition(new FilterAndCondition(MarkupFilterTestEnum.GreaterThan, date));
            var colorFilter = new MarkupFilter();
            colorFilter.AddCondition(new FilterAndCondition(MarkupFilterTestEnum.Equals, new BBColor(0xFF336699u)));

            var config = new BatchSummaryConfiguration();
            config.Columns.Add(new BatchSummaryColumnConfiguration("Date", "Date", MarkupListColumnType.Date) { Filter = dateFilter });
            config.Columns.Add(new BatchSummaryColumnConfiguration("Color", "Color", MarkupListColumnType.Color) { Filter = colorFilter, FilterOnly = true });
            config.Sorts.Add(new Tuple<string, bool>("Date", false));
            Assert.True(config.SaveToFile(m_sFile));

            // Read back as LoadFromFile reads it (its error path shows a WPF message box, which this
            // runtime lacks).
            var loaded = JsonConvert.DeserializeObject<BatchSummaryConfiguration>(File.ReadAllText(m_sFile), new FilterConditionConverter());

            var dateCondition = loaded.Columns[0].Filter.AndConditions.Single().OrConditions.Single();
            Assert.Equal(MarkupFilterTestEnum.GreaterThan, dateCondition.Test);
            Assert.Equal(date, Assert.IsType<DateTime>(dateCondition.Value));
            var colorCondition = loaded.Columns[1].Filter.AndConditions.Single().OrConditions.Single();
            Assert.Equal(new BBColor(0xFF336699u), Assert.IsType<BBColor>(colorCondition.Value));
            Assert.True(loaded.Columns[1].FilterOnly);
            Assert.Equal(MarkupListColumnType.Color, loaded.Columns[1].Type);
            Assert.Equal(new Tuple<string, bool>("Date", false), loaded.Sorts.Single());
        }
    }
}
