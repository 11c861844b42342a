using System.Globalization;
using System.Threading;
using Mirilix.Core.Localization;
using Xunit;
using CoreResources = Mirilix.Core.Localization.Properties.Resources;
using TranslatedResources = Mirilix.Core.Localization.Properties.Translated.Resources;

namespace Mirilix.Tests.CoreLocalization
{
    public class CoreLocalizationTests
    {
        [Fact]
        public void TranslatedRegionalAndBindingStringsComeFromTheEmbeddedResources()
        {
            Assert.Equal("Transparent background", CoreLoc.Translated.StrTransparentBackground);
            // A format string keeps its placeholder.
            Assert.Equal("About msg version: 21.0", string.Format(CoreLoc.Translated.AboutMsgVersion, "21.0"));
            Assert.Equal("Ellipsis", CoreLoc.Regional.StrEllipsis);
            // The binding class reads the core resource set, including members beside the generated
            // class (StrNeedToCloseTitle).
            var bind = new CoreLocBind();
            Assert.Equal("Need to close title", bind.StrNeedToCloseTitle);
            Assert.Equal("Edit polygon msg", CoreResources.StrEditPolygonMsg);
            Assert.Same(TranslatedResources.ResourceManager, CoreLoc.Translated.GetResourceManager());
            Assert.Null(CoreLoc.Translated.GetResourceManager().GetString("NoSuchKey"));
            Assert.Equal("X:", CoreLoc.Const.StrXColon);
            Assert.Same(CoreLoc.Translated, CoreLoc.Translated);
        }

        [Fact]
        public void AnotherUICultureFallsBackToTheNeutralTexts()
        {
            var saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("Transparent background", CoreLoc.Translated.StrTransparentBackground);
                Assert.Equal("Transparent background",
                    CoreLoc.Translated.GetResourceManager().GetString("StrTransparentBackground", new CultureInfo("fr-CA")));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }
    }
}
