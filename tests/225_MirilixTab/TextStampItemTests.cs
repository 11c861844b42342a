using System.Collections.Generic;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.PluginTabs
{
    // The text stamp tab keeps its stamps in a set with TextStampItemComparer: the same stamp file at the same
    // place and look is one stamp, whatever the case of its path or layout.
    public class TextStampItemTests
    {
        static TextStampItem Item(string path, double x, int rotation = 0)
        {
            var i = new TextStampItem { Path = path, X = x, Y = 10, Rotation = rotation };
            return i;
        }

        [Fact]
        public void TheStampSetHoldsEachStampOnce()
        {
            var stamps = new HashSet<TextStampItem>(new TextStampItemComparer());
            Assert.True(stamps.Add(Item(@"C:\Stamps\Draft.brx", 5)));
            Assert.False(stamps.Add(Item(@"c:\stamps\DRAFT.brx", 5)));     // same file, other case
            Assert.True(stamps.Add(Item(@"C:\Stamps\Draft.brx", 6)));      // other place
            Assert.True(stamps.Add(Item(@"C:\Stamps\Draft.brx", 5, 90)));  // other rotation
            Assert.Equal(3, stamps.Count);

            var row = Item(@"C:\Stamps\Draft.brx", 5);
            Assert.Equal(@"C:\Stamps\Draft.brx", row.SubItems[1].Text);   // the list columns follow the values
            Assert.Equal("5", row.SubItems[2].Text);
        }

        [Fact]
        public void ACopyShowsItsLayoutInTheTabColumn()
        {
            // The tab's Modify edits a copy; its fifth column is the layout, not a leftover "0".
            var copy = new TextStampItem("Model").copy();
            Assert.Equal(5, copy.SubItems.Count);
            Assert.Equal("Model", copy.SubItems[4].Text);
        }
    }
}
