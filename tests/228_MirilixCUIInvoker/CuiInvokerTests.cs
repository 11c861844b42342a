using System.IO;
using Mirilix.CUIInvoker;
using Xunit;

namespace Mirilix.Tests.CUIInvoker
{
    // Installs and removes the plug-in's partial menu in AutoCAD's main customization file through
    // AcCui.dll, loaded from a folder as the installer passes it (here the stand-in stubs/AcCui).
    public class CuiInvokerTests
    {
        [Fact]
        public void Install_AddsThePartialMenuOnce_AndUninstallRemovesIt()
        {
            var dir = Path.Combine(Path.GetTempPath(), "cui-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                var accui = Path.GetDirectoryName(typeof(Autodesk.AutoCAD.Customization.CustomizationSection).Assembly.Location);
                var main = Path.Combine(dir, "acad.cuix");
                var partial = Path.Combine(dir, "Mirilix.cuix");
                File.WriteAllText(main, "<CustomizationSection />");
                File.WriteAllText(partial, "<CustomizationSection />");

                new CuiInvoker().Do(true, accui, main, partial);
                Assert.Contains("Mirilix.cuix", File.ReadAllText(main));

                var stamp = new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                File.SetLastWriteTimeUtc(main, stamp);
                new CuiInvoker().Do(true, accui, main, partial);         // already there: nothing changes, nothing saved
                Assert.Equal(stamp, File.GetLastWriteTimeUtc(main));

                new CuiInvoker().Do(false, accui, main, partial);
                Assert.DoesNotContain("Mirilix.cuix", File.ReadAllText(main));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void MissingAcCui_Throws()
        {
            Assert.Throws<FileNotFoundException>(() => new CuiInvoker().Do(true, Path.GetTempPath() + "no-acad", "a.cuix", "b.cuix"));
        }
    }
}
