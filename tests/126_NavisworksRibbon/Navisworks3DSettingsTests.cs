using Microsoft.Win32;
using Xunit;
using RenderModeEnum = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum;
using Lighting3DEnum = DradeZa.PDFGraphics3D.Lighting3D.Lighting3DEnum;
using Old = Mirilix.NavisworksPlugin2011;

namespace Mirilix.Tests.NavisworksRibbon
{
    // Both Navisworks add-ins keep their 3D export settings under the same key: one class, so the
    // tests do not run side by side.
    public class Navisworks3DSettingsTests
    {
        private const string Key = @"Software\Mirilix Software\Pushbutton PDF\Navisworks";

        private static void Put(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Key)) key.SetValue(name, value);
        }

        [Fact]
        public void RibbonSettings_AreKeptInTheRegistryAndBadValuesFallBack()
        {
            // The ribbon's handler sets up the utilities first; the numbers are written through DradeZa's PDFUtil.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            var saved = new global::NavisworksRibbon.Settings.ThreeDSettings
            {
                Width = 17f, Height = 11f, RenderMode = RenderModeEnum.Transparent,
                Lighting = Lighting3DEnum.Night, Landscape = false, ShowInViewer = false, SaveTo = 2
            };
            saved.Save();

            var loaded = new global::NavisworksRibbon.Settings.ThreeDSettings();
            loaded.Load();
            Assert.Equal(17f, loaded.Width);
            Assert.Equal(11f, loaded.Height);
            Assert.Equal(RenderModeEnum.Transparent, loaded.RenderMode);
            Assert.Equal(Lighting3DEnum.Night, loaded.Lighting);
            Assert.False(loaded.Landscape);
            Assert.False(loaded.ShowInViewer);
            Assert.Equal(2, loaded.SaveTo);

            Put("3DRenderMode", "transparent");   // the name check is case-sensitive
            Put("3DLandscape", "yes");
            loaded.Load();
            Assert.Equal((RenderModeEnum)0, loaded.RenderMode);
            Assert.False(loaded.Landscape);
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        }

        [Fact]
        public void Plugin2011Settings_AreKeptInTheRegistryAndUnknownModeIsNone()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            var fresh = new Old.ThreeDSettings();
            fresh.Load();
            Assert.Equal(11f, fresh.Width);                       // defaults when nothing is stored
            Assert.Equal(Old.RenderModeEnum.Solid, fresh.RenderMode);
            Assert.True(fresh.Landscape);

            fresh.Width = 8.25f;
            fresh.RenderMode = Old.RenderModeEnum.HiddenWireframe;
            fresh.Lighting = Old.Lighting3DEnum.CAD;
            fresh.ExportProperties = false;
            fresh.Save();
            var loaded = new Old.ThreeDSettings();
            loaded.Load();
            Assert.Equal(8.25f, loaded.Width);
            Assert.Equal(Old.RenderModeEnum.HiddenWireframe, loaded.RenderMode);
            Assert.Equal(Old.Lighting3DEnum.CAD, loaded.Lighting);
            Assert.False(loaded.ExportProperties);

            Put("3DRenderMode", "Glossy");
            loaded.Load();
            Assert.Equal(Old.RenderModeEnum.None, loaded.RenderMode);
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
        }
    }
}
