using System;
using Microsoft.Win32;
using Mirilix.Admin.Library;
using Mirilix.Plugin.Localization;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.AdminLibrary
{
    /// <summary>
    /// The admin manager's AutoCAD page sizes as the admin console drives them: the cached sizes the AutoCAD add-in
    /// keeps under Plugins\Media\AutoCAD\Printer (or ...\Heidi), filtered by family, saved and loaded again.
    /// </summary>
    public class AcadPageSizesTests : IDisposable
    {
        public AcadPageSizesTests()
        {
            // the programs' AdminManager.StaticInit also builds and shows the message box: only its logger is set here,
            // in a method of its own, so AdminManager's static initializer (it reads the factory's brand) runs after Create
            SetLog(WinUtilitiesFactory.Create(true).GetLogger());
            Dispose(); // (a method of its own: Mono runs Media's static initializer when it compiles the method that reads it)
        }

        private static void SetLog(Mirilix.Core.Logger.ILogger pLogger)
        {
            AdminManager.log = pLogger;
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Media.REG_KEY_MEDIA + "AutoCAD", false);
        }

        private static ManageAcadPageSizes Loaded()
        {
            ManageAcadPageSizes sizes = new AdminManager(null) { Silent = true }.ManageAcadPageSize;
            Assert.True(sizes.Load());
            return sizes;
        }

        [Fact]
        public void FamilyFilterAndPrinterTypeAreSavedAndLoadedBack()
        {
            new Media("AutoCAD\\Printer", "ISO_A3_(297.00_x_420.00_MM)", "ISO A3 (297.00 x 420.00 MM)", 297, 420, true).Save();
            new Media("AutoCAD\\Printer", "ANSI_D_(22.00_x_34.00_Inches)", "ANSI D (22.00 x 34.00 Inches)", 22, 34, true).Save();
            new Media("AutoCAD\\Printer", "ANSI_B_(11.00_x_17.00_Inches)", "ANSI B (11.00 x 17.00 Inches)", 11, 17, true).Save();

            ManageAcadPageSizes sizes = Loaded();
            Assert.True(sizes.PrintTypePS); // nothing stored: the Mirilix printer
            Assert.True(sizes.RefreshMedia);
            Assert.Equal(new[] { "ANSI B ", "ANSI D ", "ISO A3 " }, sizes.Media.ConvertAll(m => m.FormName).ToArray());

            sizes.PageSizeFilter("ANSI", false);
            sizes.FilterOff = true; // the console sets the family boxes itself: no filtering then
            sizes.PageSizeFilter("ISO", false);
            sizes.FilterOff = false;
            Assert.True(sizes.Save());

            sizes = Loaded();
            Assert.Equal(new[] { false, false, true }, sizes.Media.ConvertAll(m => m.Display).ToArray());

            // the console's second printer type is the Heidi driver: its own (empty) list, stored for the add-in
            sizes.SetPrinterType(CoreLoc.Translated.ComboBoxPrinterTypeItems1);
            Assert.False(sizes.PrintTypePS);
            Assert.Empty(sizes.Media);
            Assert.True(sizes.Save());
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Media.REG_KEY_MEDIA + "AutoCAD"))
            {
                Assert.Equal("Heidi", key.GetValue("PrinterType"));
            }
            sizes = Loaded();
            Assert.False(sizes.PrintTypePS);

            // back on the printer, Clear drops the cached sizes so the add-in reads them from the PC3 again
            sizes.SetPrinterType(CoreLoc.Translated.TabPagePrinter);
            Assert.Equal(3, sizes.Media.Count);
            sizes.MediaClear();
            Assert.Empty(sizes.Media);
            Assert.Null(Registry.CurrentUser.OpenSubKey(Media.REG_KEY_MEDIA + "AutoCAD\\Printer"));
        }
    }
}
