extern alias dorsavio;
using System.Drawing;
using dorsavio::DorsaVio;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.DorsaVio
{
    // The SketchUp exporter's 3D settings, kept per user in the registry between exports.
    public class ThreeDSettingsTests
    {
        // The job: the settings dialog saves the user's choices; the next export loads them back.
        // Rule: a render mode name the exporter does not know loads as None.
        [Fact]
        public void SavedSettingsLoadBackAndUnknownRenderModeIsNone()
        {
            WinUtilitiesFactory.Create(true);
            string key = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Sketchup";
            try
            {
                var saved = new ThreeDSettings
                {
                    Width = 17.5f, Height = 4.25f, Background = Color.FromArgb(255, 10, 20, 30),
                    RenderMode = RenderModeEnum.Wireframe, Lighting = (Lighting3DEnum)2,
                    Landscape = false, AddFileViews = false, ExportPolyLines = false
                };
                saved.Save();

                var loaded = new ThreeDSettings();
                loaded.Load();
                Assert.Equal(17.5f, loaded.Width);
                Assert.Equal(4.25f, loaded.Height);
                Assert.Equal(saved.Background.ToArgb(), loaded.Background.ToArgb());
                Assert.Equal(RenderModeEnum.Wireframe, loaded.RenderMode);
                Assert.Equal((Lighting3DEnum)2, loaded.Lighting);
                Assert.False(loaded.Landscape);
                Assert.False(loaded.AddFileViews);
                Assert.False(loaded.ExportPolyLines);

                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key, true))
                {
                    k.SetValue("3DRenderMode", "Glass");
                }
                loaded.Load();
                Assert.Equal(RenderModeEnum.None, loaded.RenderMode);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }
    }
}
