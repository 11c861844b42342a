using System.Globalization;
using System.Threading;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.PluginTabs
{
    // The Word page setup tab's size boxes: text typed in any unit is kept in points and shown in the box's unit.
    public class UnitHandlingUpDownTests
    {
        static T InCulture<T>(System.Func<T> f)
        {
            var old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try { return f(); } finally { Thread.CurrentThread.CurrentCulture = old; }
        }

        [Fact]
        public void TypedSizeIsKeptInPointsShownInTheBoxUnitAndStepsByATenth()
        {
            InCulture(() =>
            {
                var box = new UnitHandlingUpDown { Unit = UnitHandlingUpDown.UnitHandlingEnum.MM };
                box.Text = "1 in";
                Assert.True(box.UpdateText());
                Assert.Equal(72.0, box.InternalValue, 6);
                Assert.Equal("25.40 mm", box.Text);

                box.Unit = UnitHandlingUpDown.UnitHandlingEnum.Inches;
                box.Text = "2\"";
                box.UpButton();                              // 2.1 inches
                Assert.Equal(151.2, box.InternalValue, 6);
                Assert.Equal("2.10\"", box.Text);
                return 0;
            });
        }

        [Fact]
        public void BareNumbersTakeTheBoxUnitAndUnreadableTextChangesNothing()
        {
            InCulture(() =>
            {
                var box = new UnitHandlingUpDown { Unit = UnitHandlingUpDown.UnitHandlingEnum.Picas };
                box.Text = "3";
                Assert.True(box.UpdateText());
                Assert.Equal(36.0, box.InternalValue, 6);
                Assert.Equal("3.00 pi", box.Text);

                box.Text = "none";                           // no digit
                Assert.False(box.UpdateText());
                box.Text = "1.2.3 pt";                       // a number that does not parse
                Assert.False(box.UpdateText());
                Assert.Equal(36.0, box.InternalValue, 6);

                // A unit change alone keeps the old text; setting the value rewrites it.
                box.Text = "3.00 pi";
                box.Unit = UnitHandlingUpDown.UnitHandlingEnum.Points;
                Assert.Equal("3.00 pi", box.Text);
                box.InternalValue = 10;
                Assert.Equal("10.00 pt", box.Text);
                return 0;
            });
        }
    }
}
