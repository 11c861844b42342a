extern alias revu100;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using revu100::Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // A date column's custom date: text that does not parse in the chosen pattern falls back to
    // today, whatever date separator the current culture uses.
    public class CustomColumnDateMarkupTests
    {
        [Fact]
        public void Invalid_text_falls_back_to_today_under_a_culture_with_dots()
        {
            var date = new CustomColumnDateMarkup(new Dictionary<string, string>());
            date.SelectedDateFormatOption = date.DateFormatOptions.First(o => o.Value == "M/d/yyyy");
            date.CustomDisplayDate = "not a date";
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

                date.ReformatDateTextboxValue();

                Assert.Equal(DateTime.Now.Date, date.CustomDate);
                Assert.Equal(DateTime.Now.Date.ToString("M/d/yyyy", CultureInfo.InvariantCulture), date.CustomDisplayDate);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }
    }
}
