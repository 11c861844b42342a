using System.Collections.Generic;
using DradeZa.Fonts.RTF;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class RTFWriterTests
    {
        /// <summary>
        /// A letter written after a hex escape follows it directly, even when a control word came
        /// before the escape: "\b\'e9x", not "\b\'e9 x".
        /// </summary>
        [Fact]
        public void NoSpaceIsWrittenAfterAHexEscape()
        {
            var writer = new RTFWriter();
            writer.Begin();
            writer.AddFonts(new HashSet<string>());
            writer.AddColors(new HashSet<string>());
            writer.SetBold(true);
            writer.Append("\u00e9x");

            Assert.Equal(@"{\rtf1\ansi\deff0\uc1{\fonttbl}{\colortbl}\b\'e9x}", writer.End());
        }

        /// <summary>
        /// A character above U+7FFF is written as a signed 16-bit \u value: U+AC00 is "\u-21504?".
        /// </summary>
        [Fact]
        public void ACharacterAbove7FFFIsWrittenAsANegativeUnicodeValue()
        {
            var writer = new RTFWriter();
            writer.Begin();
            writer.AddFonts(new HashSet<string>());
            writer.AddColors(new HashSet<string>());
            writer.Append("\uAC00");

            Assert.Equal(@"{\rtf1\ansi\deff0\uc1{\fonttbl}{\colortbl}\u-21504?}", writer.End());
        }
    }
}
