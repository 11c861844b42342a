using Mirilix.Core.XFA.PictureClause;
using Xunit;

namespace Mirilix.Tests.XFAPictureClause
{
    // The picture-clause job as XFA fields and FormCalc's Date2Num / Num2Date use it: PictureClauseParser reads the
    // pattern, then formats a stored value for display (OutputFormat) or reads a typed value back (InputParse).
    public class PictureClauseParserTests
    {
        [Fact]
        public void FormatsAndParsesADateByAPicture()
        {
            var picture = new PictureClauseParser("DD/MM/YYYY");
            Assert.Equal("25/12/2024", picture.OutputFormat("2024-12-25"));
            Assert.Equal("2024-12-25", picture.InputParse("25/12/2024"));

            // keyword form, month names and a quoted comment
            var named = new PictureClauseParser("date{MMM D, YYYY 'is the day'}");
            Assert.Equal("Jan 5, 2024 is the day", named.OutputFormat("2024-01-05"));
            Assert.Equal("2024-01-05", named.InputParse("Jan 5, 2024 is the day"));
        }

        [Fact]
        public void NumberPicturesGroupAndRoundDigits()
        {
            var money = new PictureClauseParser("num{z,zz9.99}");
            Assert.Equal("1,234.50", money.OutputFormat("1234.5"));
            // z is a digit or nothing, Z a digit or a space
            Assert.Equal("7.00", money.OutputFormat("7"));
            Assert.Equal("  7", new PictureClauseParser("num{ZZ9}").OutputFormat("7"));
            Assert.Equal("1234.5", money.InputParse("1,234.50"));
            // the first alternative that fits the value is used
            var either = new PictureClauseParser("num{99}|num{9,999}");
            Assert.Equal("12", either.OutputFormat("12"));
            Assert.Equal("1,234", either.OutputFormat("1234"));
        }

        [Fact]
        public void WeeksHourlessTimesDateTimesAndExponents()
        {
            // 30 December 2024 is a Monday of ISO week 1 of 2025
            Assert.Equal("01", new PictureClauseParser("date{WW}").OutputFormat("2024-12-30"));
            // a time without an hour is in hour 0
            Assert.Equal("00:30:15.000", new PictureClauseParser("time{MM:SS}").InputParse("30:15"));
            // a date and a time, each with its locale, read one after the other
            Assert.Equal("2009-01-02T10:30:00.000", new PictureClauseParser("date(en_US){MM/DD/YYYY} time(en_US){HH:MM}").InputParse("01/02/2009 10:30"));
            // the sign is no digit of the mantissa
            Assert.Equal("-1.23E+4", new PictureClauseParser("num{9.99E}").OutputFormat("-12345"));
        }

        [Fact]
        public void ValuesThatDoNotFitThePictureAreRefused()
        {
            var date = new PictureClauseParser("DD/MM/YYYY");
            // 31 April, a letter where a digit stands, text left over: not valid, and handed back unchanged
            Assert.False(date.Validate("31/04/2024"));
            Assert.False(date.Validate("2x/04/2024"));
            Assert.Equal("01/01/2024 extra", date.InputParse("01/01/2024 extra"));
            Assert.True(date.Validate("30/04/2024"));
            // a number too long for its picture cannot be shown with it and comes back as stored
            Assert.Equal("123456", new PictureClauseParser("num{999}").OutputFormat("123456"));
            // a pattern that is no picture clause
            Assert.False(new PictureClauseParser("date{DD").Validate("01"));
        }
    }
}
