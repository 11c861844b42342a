using System.Globalization;
using System.Threading;
using DradeZa.Tags;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class TagsTests
    {
        /// <summary>
        /// A region with fractional coordinates clones to the same values under a culture that
        /// writes a decimal comma.
        /// </summary>
        [Fact]
        public void RegionCloneKeepsFractionsUnderCommaCulture()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                TagRegion region = TagRegion.FromString("1.5 2.25 3 4 | 612 792");

                TagRegion copy = region.Clone();

                Assert.Equal(1.5f, copy.Rect.X);
                Assert.Equal(2.25f, copy.Rect.Y);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        /// <summary>
        /// A field made from a page's drawn-by tag without automark leaves the known field as it
        /// is: a new drawn-by field still extracts with automark.
        /// </summary>
        [Fact]
        public void FieldFromATagLeavesTheKnownFieldsAutomark()
        {
            TagField field = TagField.CreateFromTag(new TextTag(TagId.DrawnBy));

            Assert.False(field.ExtractWithAutomark);
            Assert.True(new TagField(TagId.DrawnBy).ExtractWithAutomark);
        }

        /// <summary>
        /// A number too long for an int is refused and the tag keeps its value.
        /// </summary>
        [Fact]
        public void NumberTooLongKeepsTheValue()
        {
            var tag = new NumberTag("Count", 7);

            Assert.False(tag.ParseValue("99999999999"));
            Assert.Equal(7, tag.Value);
        }
    }
}
