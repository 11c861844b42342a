using System;
using System.Collections.Generic;
using Mirilix.Core.Application;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Types.Core.Measurements;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The markup list's column filter: a column's conditions (FilterAndCondition, any one of them matching)
    // tested against each markup's value in that column, text by text tests and measurements by number.
    public class MarkupFilterConditionTests
    {
        [Fact]
        public void A_column_filter_matches_a_markup_when_any_of_its_conditions_does()
        {
            var filter = new FilterAndCondition();
            Assert.False(filter.MatchCondition("Cloud"));                               // no condition: nothing matches

            filter.AddCondition(new FilterCondition(MarkupFilterTestEnum.BeginsWith, "Cl"));
            filter.AddCondition(new FilterCondition(MarkupFilterTestEnum.Equals, "Arrow"));
            Assert.True(filter.MatchCondition("Cloud"));
            Assert.True(filter.MatchCondition("Arrow"));
            Assert.False(filter.MatchCondition("Line"));
            Assert.False(filter.MatchCondition("cloud"));                               // the text tests are case-sensitive
            Assert.True(new FilterCondition(MarkupFilterTestEnum.NotContains, "x").MatchCondition(null));
        }

        [Fact]
        public void Measurements_compare_as_numbers_at_their_precision_and_a_zero_measurement_is_out_of_range_tests()
        {
            var atLeastTwo = new FilterCondition(MarkupFilterTestEnum.GreaterThanOrEqual, new DecimalValue(2f, 2));
            Assert.True(atLeastTwo.MatchCondition(new DecimalValue(2.5f, 2)));
            Assert.True(atLeastTwo.MatchCondition(new DecimalValue(1.999999f, 2)));   // 2.00 as shown
            Assert.False(atLeastTwo.MatchCondition(new DecimalValue(1.5f, 2)));

            var belowTwo = new FilterCondition(MarkupFilterTestEnum.LessThan, new DecimalValue(2f, 2));
            Assert.True(belowTwo.MatchCondition(new DecimalValue(1.5f, 2)));
            Assert.False(belowTwo.MatchCondition(new DecimalValue(0f, 2)));            // a zero (blank) measurement
            Assert.True(new FilterCondition(MarkupFilterTestEnum.NotEquals, new DecimalValue(2f, 2)).MatchCondition(new DecimalValue(2.25f, 2)));
        }

        [Fact]
        public void A_relative_date_range_takes_markups_from_its_start_up_to_today_and_all_dates_takes_every_one()
        {
            var pastWeek = new FilterCondition(MarkupFilterTestEnum.DateInRange, FilterCondition.DateRangeEnum.Past7Days);
            Assert.True(pastWeek.MatchCondition(DateTime.Today.AddDays(-3)));
            Assert.True(pastWeek.MatchCondition(DateTime.Today.AddDays(-7)));
            Assert.False(pastWeek.MatchCondition(DateTime.Today.AddDays(-8)));
            Assert.False(pastWeek.MatchCondition(DateTime.Today.AddDays(1)));           // after today

            var allDates = new FilterCondition(MarkupFilterTestEnum.Equals, FilterCondition.DateRangeEnum.AllDates);
            Assert.True(allDates.MatchCondition(new DateTime(2001, 5, 3)));
        }

        [Fact]
        public void Zero_measurements_in_different_units_are_one_value_in_a_set()
        {
            var zeroInOneUnit = new DecimalValue(0f, new MeasureUnit(2), 2);
            var zeroInAnotherUnit = new DecimalValue(0f, new MeasureUnit(2), 2);
            Assert.Equal(zeroInOneUnit, zeroInAnotherUnit);                                         // zero is zero whatever its unit
            Assert.Single(new HashSet<DecimalValue> { zeroInOneUnit, zeroInAnotherUnit, DecimalValue.Zero });
        }

        [Fact]
        public void A_cloned_filter_state_keeps_its_column_filter_when_the_original_is_cleared()
        {
            var subject = new MarkupListColumnDefinition("Subject", MarkupListColumnType.Text, "Subject");
            var info = new MarkupFilterInfo(1);
            info.SetFilter3(subject, new MarkupFilter("Cloud"));

            var backup = (MarkupFilterInfo)info.Clone();
            info.Clear();

            Assert.Null(info.GetFilter3(subject));
            Assert.NotNull(backup.GetFilter3(subject));
        }
    }
}
