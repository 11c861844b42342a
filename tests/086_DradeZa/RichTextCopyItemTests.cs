using DradeZa.Fonts.RichText;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class RichTextCopyItemTests
    {
        /// <summary>
        /// A pasted single space followed by a paragraph mark is two characters, not a lone space.
        /// </summary>
        [Fact]
        public void SpaceFollowedByParagraphIsNotASpaceChar()
        {
            RichTextCopyItem item = new RichTextCopyItem();
            item.AddRTF(@"{\rtf1\ansi\pard  \par}");

            Assert.Equal(" \r", item.GetText());
            Assert.Equal(2, item.TextLength);
            Assert.False(item.IsSpaceChar);
        }

        /// <summary>
        /// Body text that follows the header words directly, with no paragraph word before it, is
        /// read as the pasted text.
        /// </summary>
        [Fact]
        public void TextRightAfterTheHeaderWordsIsPasted()
        {
            RichTextCopyItem item = new RichTextCopyItem();
            item.AddRTF(@"{\rtf1\ansi Hello}");

            Assert.Equal("Hello", item.GetText());
        }

        /// <summary>
        /// The plain fallback character after a \u word is skipped, and an optional hyphen (\-)
        /// leaves the letters after it in the text.
        /// </summary>
        [Fact]
        public void UnicodeFallbackIsSkippedAndOptionalHyphenKeepsTheWord()
        {
            RichTextCopyItem item = new RichTextCopyItem();
            item.AddRTF(@"{\rtf1\ansi\uc1 A\u8364?B}");
            Assert.Equal("A\u20acB", item.GetText());

            item = new RichTextCopyItem();
            item.AddRTF(@"{\rtf1\ansi hy\-phen}");
            Assert.Equal("hyphen", item.GetText());
        }
    }
}
