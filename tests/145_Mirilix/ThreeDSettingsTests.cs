using System.Drawing;
using DradeZa.PDFGraphics3D;
using Microsoft.Win32;
using Mirilix.AcadAddin;
using Xunit;

namespace Mirilix.Tests.AcadAddin
{
    // The add-in's 3D settings (the bsiSettings command's 054 Dialog3DSettings builds a ThreeDSettings from its choices on
    // OK and saves it under the product year's Plugins\AutoCAD key; the next export's ThreeDSettings.Load reads them back).
    // The dialog itself lists the paper sizes of the product's printer, which this machine does not have, so the tests
    // save the settings as its OK does.
    [Collection("AutoCAD host")]
    public class ThreeDSettingsTests
    {
        private static string Key => @"Software\Mirilix Software\"
            + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD";

        [Fact]
        public void DialogChoices_SavedOnOk_AreReadBackByTheNextExport()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            var first = new ThreeDSettings();
            first.Load();
            Assert.Equal(View3DAddType.StandardAxisViewsWithBothPerspAndParall, first.View3DAddType);
            Assert.Equal(RenderMode3D.RenderModeEnum.Solid, first.RenderMode);

            new ThreeDSettings
            {
                Width = 17f, Height = 11f, RenderMode = RenderMode3D.RenderModeEnum.FlatShaded, View3DAddType = View3DAddType.All,
                Background = Color.FromArgb(255, 10, 20, 30), Lighting = Lighting3D.Lighting3DEnum.Night, Landscape = false, ExportPolyLines = false
            }.Save();

            var read = new ThreeDSettings();
            read.Load();
            Assert.Equal(RenderMode3D.RenderModeEnum.FlatShaded, read.RenderMode);
            Assert.Equal(View3DAddType.All, read.View3DAddType);
            Assert.Equal(Lighting3D.Lighting3DEnum.Night, read.Lighting);
            Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), read.Background.ToArgb());
            Assert.Equal(17f, read.Width);
            Assert.Equal(11f, read.Height);
            Assert.False(read.Landscape);
            Assert.False(read.ExportPolyLines);
        }

        [Fact]
        public void UseAcadIDTurnedOff_IsReadBackOff()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            new ThreeDSettings { UseAcadID = false }.Save();
            var read = new ThreeDSettings();
            read.Load();
            Assert.False(read.UseAcadID);
        }

        [Fact]
        public void Load_ARenderModeNameOfAnotherCase_FallsBackToSolid()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            new ThreeDSettings { RenderMode = RenderMode3D.RenderModeEnum.Shaded }.Save();
            var read = new ThreeDSettings();
            read.Load();
            Assert.Equal(RenderMode3D.RenderModeEnum.Shaded, read.RenderMode);

            using (var key = Registry.CurrentUser.CreateSubKey(Key)) key.SetValue("3DRenderMode", "shaded");
            read.Load();
            Assert.Equal(RenderMode3D.RenderModeEnum.Solid, read.RenderMode);
        }
    }
}
