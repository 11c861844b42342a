using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using Xunit;

namespace Mirilix.Tests.PluginLocalization
{
    using Utilities = Mirilix.Plugin.Localization.Utilities;

    public class PluginLocalizationTests
    {
        [Fact]
        public void TranslatedReadsTextsFromTheEmbeddedResources()
        {
            Assert.Equal("PDF files (*.pdf)|*.pdf", CoreLoc.Translated.StrPDFFilter);
            Assert.Equal("Version 2.1", string.Format(CoreLoc.Translated.AboutMsgVersion, "2.1"));
            Assert.Same(Mirilix.Plugin.Localization.Properties.Translated.Resources.ResourceManager, CoreLoc.Translated.GetResourceManager());
            Assert.False(string.IsNullOrEmpty(CoreLoc.Translated.QuestionPrinterConfigFileChanged));
        }

        [Fact]
        public void KeywordsLocalizeAndComeBack()
        {
            Assert.Equal("Custom setup", Utilities.GetLocalizedKeyword(Utilities.PAGESETUP_CUSTOM));
            Assert.Equal(Utilities.PAGESETUP_CUSTOM, Utilities.GetUnlocalizedKeyword("Custom setup"));
            Assert.Equal("Drawing sheet", Utilities.GetLocalizedKeyword("Sheet"));
            Assert.Equal("Sheet", Utilities.GetUnlocalizedKeyword("Drawing sheet"));
            // Prefixed names: every "Page" and "Sec" is swapped, not only the first word.
            Assert.Equal("Page 3 Section 2", Utilities.GetLocalizedKeyword("Page 3 Sec 2"));
            Assert.Equal("Page 3 Sec 2", Utilities.GetUnlocalizedKeyword("Page 3 Section 2"));
            Assert.Equal("Native setup 1", Utilities.GetLocalizedKeyword("Native 1"));
            Assert.Equal("Native 1", Utilities.GetUnlocalizedKeyword("Native setup 1"));
            // Unknown words pass through both ways.
            Assert.Equal("Model", Utilities.GetLocalizedKeyword("Model"));
            Assert.Equal("Model", Utilities.GetUnlocalizedKeyword("Model"));
            Assert.Equal("Sheet tab:", Utilities.GetDescriptorWithTabLabel("Sheet"));
            Assert.Equal("Tab:", Utilities.GetDescriptorWithTabLabel("Model"));
        }

        [Fact]
        public void LanguageCodeAndLocalizedFileFollowTheUICulture()
        {
            var saved = Thread.CurrentThread.CurrentUICulture;
            var dir = Path.Combine(Path.GetTempPath(), "loc193-" + Guid.NewGuid().ToString("N"));
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
                Assert.Equal("en-GB", Utilities.GetLanguageCode());
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("nb-NO");
                Assert.Equal("no", Utilities.GetLanguageCode());
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-AT");
                Assert.Equal("de", Utilities.GetLanguageCode());

                Directory.CreateDirectory(Path.Combine(dir, "de"));
                File.WriteAllText(Path.Combine(dir, "a.txt"), "neutral");
                File.WriteAllText(Path.Combine(dir, "de", "a.txt"), "german");
                File.WriteAllText(Path.Combine(dir, "b.txt"), "neutral b");
                Assert.True(Utilities.CopyLocalizedFile(Path.Combine(dir, "a.txt"), Path.Combine(dir, "outA.txt"), false));
                Assert.Equal("german", File.ReadAllText(Path.Combine(dir, "outA.txt")));
                // The language folder lacks b.txt: the neutral file is copied.
                Assert.True(Utilities.CopyLocalizedFile(Path.Combine(dir, "b.txt"), Path.Combine(dir, "outB.txt"), false));
                Assert.Equal("neutral b", File.ReadAllText(Path.Combine(dir, "outB.txt")));
                // Existing target without overwrite, and a missing source, both fail quietly.
                Assert.False(Utilities.CopyLocalizedFile(Path.Combine(dir, "b.txt"), Path.Combine(dir, "outB.txt"), false));
                Assert.False(Utilities.CopyLocalizedFile(Path.Combine(dir, "none.txt"), Path.Combine(dir, "outC.txt"), true));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ControlsAreWidenedToTheWidestAndShiftedLeft()
        {
            var a = new Control { Width = 80, Location = new System.Drawing.Point(200, 0) };
            var b = new Control { Width = 90, Location = new System.Drawing.Point(300, 0) };
            var c = new Control { Width = 100, Location = new System.Drawing.Point(400, 0) };
            Assert.Equal(30, FormAdjustment.AdjustFormControlsToRight(a, b, c));
            Assert.Equal(new[] { 100, 100, 100 }, new[] { a.Width, b.Width, c.Width });
            Assert.Equal(new[] { 170, 290, 400 }, new[] { a.Left, b.Left, c.Left });
        }
    }
}
