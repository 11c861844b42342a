using System;
using DradeZa.JavaScript;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class JSUtilTests
    {
        /// <summary>
        /// Zero padding fills the width together with the sign: "%+05d" and "%05d" give five
        /// characters for 42 and -42.
        /// </summary>
        [Fact]
        public void ZeroPaddedNumberKeepsTheWidthWithItsSign()
        {
            var util = new JSUtil(null);

            Assert.Equal("+0042", util.printf("%+05d", 42));
            Assert.Equal("-0042", util.printf("%05d", -42));
        }

        /// <summary>
        /// A one-letter date format prints that one field: "d" gives the day of the month.
        /// </summary>
        [Fact]
        public void OneLetterDateFormatPrintsThatField()
        {
            var util = new JSUtil(null);

            Assert.Equal("5", util.printd("d", new DateTime(2021, 3, 5, 12, 0, 0, DateTimeKind.Local)));
        }
    }
}
