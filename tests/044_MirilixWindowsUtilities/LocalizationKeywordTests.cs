using Mirilix.Windows.Utilities;
using Xunit;

namespace Mirilix.Tests.WindowsUtilities
{
    // The tabs' layout keywords (141 FileAttachment, 225 TextStampEx) go through 044's LocalizationUtil:
    // shown localized from the part's resources, read back from the combo box unlocalized.
    public class LocalizationKeywordTests
    {
        [Fact]
        public void KeywordsRoundTripThroughTheResourceStrings()
        {
            foreach (var keyword in new[] { "All Pages by Name", "Custom", "Native", "*Current*", "Sheets", "All" })
                Assert.Equal(keyword, LocalizationUtil.GetUnlocalizedKeyword(LocalizationUtil.GetLocalizedKeyword(keyword)));

            // unknown keywords starting with Page/Slide/Native have the prefix (and Page's "Sec") translated and back
            string shown = LocalizationUtil.GetLocalizedKeyword("Page 3 Sec 2");
            Assert.Equal("Page 3 Sec 2", LocalizationUtil.GetUnlocalizedKeyword(shown));
            Assert.Equal("Model", LocalizationUtil.GetLocalizedKeyword("Model"));

            // the tab label comes from the resources; unknown descriptors fall back
            Assert.Equal("Sheet Tab:", LocalizationUtil.GetDescriptorWithTabLabel(LocalizationUtil.PAGE_DESCRIPTOR_SHEET));
            Assert.Equal("Tab:", LocalizationUtil.GetDescriptorWithTabLabel("Drawing"));
            Assert.Equal(LocalizationUtil.ALL_SLIDES, LocalizationUtil.GetPluralAllDescriptor(LocalizationUtil.PAGE_DESCRIPTOR_SLIDE));
            Assert.Equal(LocalizationUtil.ALL_LAYOUTS, LocalizationUtil.GetPluralAllDescriptor("Drawing"));
        }
    }
}
