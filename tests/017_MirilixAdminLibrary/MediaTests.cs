using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Mirilix.Admin.Library;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.AdminLibrary
{
    /// <summary>
    /// The admin library's page sizes (Media): what the administrator keeps per host program under the user's
    /// Plugins\Media key, how a size is read from its printer-driver name, and the order and likeness the page-size
    /// list rests on.
    /// </summary>
    public class MediaTests : IDisposable
    {
        private readonly string _app = "G16Test" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public MediaTests()
        {
            WinUtilitiesFactory.Create(true); // the brand's product year names the Media key
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Media.REG_KEY_MEDIA + _app, false);
        }

        [Fact]
        public void ASavedPageSizeIsReadBackForItsProgram()
        {
            new Media(_app, "ANSI_D", "ANSI D (22.00 x 34.00 Inches)", 22, 34, false).Save();

            var read = new Media(_app, "ANSI_D");

            Assert.Equal("ANSI D (22.00 x 34.00 Inches)", read.LocalName);
            Assert.Equal(22.0, read.Width);
            Assert.Equal(34.0, read.Height);
            Assert.False(read.Display);
            Assert.Equal("ANSI D ", read.FormName);
            Assert.True(read.IsMirilix);
            Assert.Equal(Media.ANSI_FORM_TYPE, read.FormType);
            Assert.Equal(MediaUnits.Inches, read.Units);
            using (var key = Registry.CurrentUser.OpenSubKey(Media.REG_KEY_MEDIA + _app + "\\ANSI_D"))
            {
                Assert.Equal("22", key.GetValue("Width"));
                Assert.Equal("0", key.GetValue("Display"));
            }
            // a size never saved reads as nothing
            Assert.Null(new Media(_app, "ISO_A0").LocalName);
        }

        [Fact]
        public void TheNameTellsKindTypeAndUnits()
        {
            // a system form: no bracket, no type, no units
            var letter = new Media(_app, "Letter", "Letter", 8.5, 11, true);
            Assert.False(letter.IsMirilix);
            Assert.Equal("Letter", letter.FormName);
            Assert.Null(letter.FormType);
            Assert.Equal(MediaUnits.Unknown, letter.Units);
            // millimetres named as "MM" or "mm"; the given units apply when the name names none
            var iso = new Media(_app, "ISO_A0", "ISO A0 (841.00 x 1189.00 MM)", 33.11, 46.81, true);
            Assert.Equal(Media.ISO_FORM_TYPE, iso.FormType);
            Assert.Equal(MediaUnits.Millimeters, iso.Units);
            Assert.Equal(MediaUnits.Millimeters, new Media(_app, "A1", "A1 (594 x 841 mm)", 23.4, 33.1, true).Units);
            var given = new Media(_app, "ARCH_E1", 30, 42, true, MediaUnits.Inches);
            Assert.Equal("ARCH E1", given.LocalName);
            Assert.Equal(Media.ARCH_FORM_TYPE, given.FormType);
            Assert.Equal(MediaUnits.Inches, given.Units);
        }

        [Fact]
        public void SizesSortByNameThenSizeAndMatchTurned()
        {
            var list = new List<Media>
            {
                new Media(_app, "0_A0", "0 A0 Mirilix", 33.11, 46.81, true),
                new Media(_app, "ANSI_E", "ANSI E", 34, 44, true),
                new Media(_app, "ANSI_D2", "ANSI D", 24, 36, true),
                new Media(_app, "ANSI_D1", "ANSI D", 22, 34, true),
            };
            list.Sort();
            Assert.Equal(new[] { "ANSI_D1", "ANSI_D2", "ANSI_E", "0_A0" }, list.ConvertAll(m => m.MediaName).ToArray());

            var letter = new Media(_app, "Letter", "Letter", 8.5, 11, true);
            Assert.True(letter.Equals(new Media(_app, "LetterR", "Letter", 11, 8.55, true)));
            Assert.False(letter.Equals(new Media(_app, "Legal", "Legal", 8.5, 14, true)));
        }
    }
}
